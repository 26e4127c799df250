using System;
using System.Collections.Generic;
using System.Linq;
using PCSpeedUp.Misc;
using Community.CsharpSqlite;

namespace PCSpeedUp.Database
{
    #region SQLiteParameter
    /// <summary>
    /// Name and value pair for a command; the value's runtime type is recorded when it is
    /// constructed.
    /// </summary>
    public class SQLiteParameter
    {
        #region Fields

        private string name;
        private object value;
        private Type type;

        #endregion Fields

        #region Properties

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public object Value
        {
            get { return value; }
            set { this.value = value; }
        }

        public Type Type
        {
            get { return type; }
            set { type = value; }
        }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Creates a new Parameter with the specified name and value.
        /// </summary>
        /// <param name="parameterName">The name of the parameter.</param>
        /// <param name="value">The value of the parameter.</param>
        /// <remarks>
        /// The type of the parameter is inferred from the value.
        /// </remarks>
        public SQLiteParameter(string parameterName, object value)
        {
            this.name = parameterName;
            this.value = value;

            // A null value leaves Type unset (null). Strings are quoted once, by Utils.ParseSqlCommand.
            if (value != null)
            {
                this.type = this.value.GetType();
            }
        }
        #endregion Constructors
    }
    #endregion SQLiteParameter

    #region SQLiteTransaction
    /// <summary>
    /// Represents a transaction to be made in a SQLite database.
    /// </summary>
    public sealed class SQLiteTransaction : IDisposable
    {
        #region IDisposable Members

        /// <summary>
        /// Dispose, Commit and Rollback do nothing, so using this type has no effect on the
        /// database.
        /// </summary>
        void IDisposable.Dispose()
        {
        }

        #endregion IDisposable Members
        #region Public Methods

        public void Commit()
        {

        }

        public void Rollback()
        {
        }

        #endregion Public Methods
    }
    #endregion SQLiteTransaction

    #region SQLiteParameterCollection
    /// <summary>
    /// Represents a collection of parameters relevant to a SQLiteCommand.
    /// </summary>
    public class SQLiteParameterCollection : IList<SQLiteParameter>
    {
        #region Fields
        /// <summary>
        /// Thin IList wrapper over a List; order of insertion is kept and duplicates and nulls are
        /// allowed.
        /// </summary>
        private List<SQLiteParameter> parameters = new List<SQLiteParameter>(3);

        #endregion Fields
        #region Methods

        #region IList<SQLiteParameter> Members

        public int IndexOf(SQLiteParameter item)
        {
            return parameters.IndexOf(item);
        }

        public void Insert(int index, SQLiteParameter item)
        {
            parameters.Insert(index, item);
        }

        public void RemoveAt(int index)
        {
            parameters.RemoveAt(index);
        }

        public SQLiteParameter this[int index]
        {
            get
            {
                return parameters[index];
            } 
            set
            {
                parameters[index] = value;
            }
        }

        public void Add(SQLiteParameter item)
        {
            parameters.Add(item);
        }

        public void Clear()
        {
            parameters.Clear();
        }

        public bool Contains(SQLiteParameter item)
        {
            return parameters.Contains(item);
        }

        public void CopyTo(SQLiteParameter[] array, int arrayIndex)
        {
            parameters.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return parameters.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool Remove(SQLiteParameter item)
        {
            return parameters.Remove(item);
        }

        #endregion

        #region IEnumerable<SQLiteParameter> Members

        public IEnumerator<SQLiteParameter> GetEnumerator()
        {
            return parameters.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return parameters.GetEnumerator();
        }

        #endregion

        #endregion Methods
    }
    #endregion SQLiteParameterCollection

    #region SQLiteDataReader

    /// <summary>
    /// Forward-only cursor over a DataTable already in memory; Close and Dispose release nothing.
    /// </summary>
    public class SQLiteDataReader : IDisposable
    {
        #region Fields

        private DataTable dt;

        /// <summary>
        /// Both indexes start at -1, so the first Read moves to row 0 and an empty or null table
        /// makes Read return false straight away.
        /// </summary>
        private int maxRowsIndex = -1; // Start Index
        private int curRowsIndex = -1; // Start Index

        Dictionary<string, int> columnIndexes = new Dictionary<string, int>(10);

        #endregion Fields

        #region Public Methods
        public SQLiteDataReader(DataTable dt, string commandText)
        {
            this.dt = dt;
            // Column names are mapped only when at least one row exists, so a table with no rows
            // leaves every name lookup returning null.
            if (this.dt != null && this.dt.Rows != null && this.dt.Rows.Count > 0 && this.dt.Columns != null)
            {
                this.maxRowsIndex = dt.Rows.Count - 1;

                // i counts every column, duplicates included, so mapped indexes stay aligned with
                // column positions.
                int i = 0;

                foreach (DataColumn c in this.dt.Columns)
                {
                    if (!this.columnIndexes.ContainsKey(c.Name))
                    {
                        this.columnIndexes.Add(c.Name, i++);
                    }
                    else
                    {
                        Logger.Instance.LogMessage(string.Format("Duplicate column name {0}, reading the result from query [{1}], renaming the column as {2}.", c.Name, commandText, c.Name +c.DataType.ToString() + c.SqlType + i), Logger.MessageType.Error);
                        // A repeated name gets a key made from the name, its data type, SQL type
                        // and position, so a third column of the same name and types gets its own.
                        this.columnIndexes.Add(c.Name+c.DataType.ToString()+c.SqlType+i, i++);
                    }

                }
            }
        }

        public void Close()
        {

        }

        /// <summary>
        /// Advances the DataReader object to the next row.
        /// </summary>
        /// <returns>true if there are more rows; otherwise false.</returns>
        public bool Read()
        {
            // The cursor stops on the last row; later calls return false without moving.
            if (this.curRowsIndex < this.maxRowsIndex)
            {
                this.curRowsIndex++;
                return true;
            }
            return false;
        }
        #endregion Public Methods

        #region Properties

        /// <summary>
        /// Gets a value indicating the data value at the specified indexer.
        /// </summary>
        public object this[int i]
        {
            // Reading before the first successful Read uses row index -1 and fails.
            get { return this.dt.Rows[this.curRowsIndex].GetValue(i); }
        }

        /// <summary>
        /// Gets a value indicating the data value at the specified indexer.
        /// </summary>
        public object this[string name]
        {
            get
            {
                int index = GetColumnIndex(name);
                
                // An unknown column name gives null rather than an exception, so a mistyped name
                // reads the same as a NULL value.
                if (index>=0)
                {
                    return this.dt.Rows[this.curRowsIndex].GetValue(index);
                }
                return null;
            }
        }

        private int GetColumnIndex(string name)
        {
            if (this.columnIndexes.Keys.Contains(name))
            {
                return this.columnIndexes[name];
            }
            else
            {
                return -1;
            }
        }

        #endregion Properties

        #region IDisposable Members

        void IDisposable.Dispose()
        {
        }

        #endregion
    }
    #endregion SQLiteDataReader

    #region DBDriveInfo
    /// <summary>
    /// Drive details; sizes are in bytes, and ToString shows them in GB.
    /// </summary>
    public class DBDriveInfo
    {
        public string Name;

        public long TotalSize;
        public long FreeSize;
        public string FileSystem;

        public string Type;

        public int Speed;
        public double AccessTime;

        public bool CacheInstalled;
        public long CacheSize;
        public long CacheUsage;
        public string GUID;

        public override string ToString()
        {
            // Free space comes first, then the total in brackets. For example, 53687091200 free of
            // 107374182400 total prints "C: 50.0 (100.0) GB".
            return string.Format("{0}: {1:0.0} ({2:0.0}) GB", Name, FreeSize / 1024.0 / 1024.0/ 1024.0, TotalSize / 1024.0 / 1024.0/ 1024.0);
        }
    }
    #endregion
}
