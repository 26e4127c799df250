/*
 * Sends SQL text to a local service through PCSpeedUpSvcProxy and decodes the binary reply. The
 * reply is a run of Int32 values read with BitConverter and UTF-16 strings, each string preceded
 * by its byte length. Every reply handled by the public methods starts with a status Int32, where
 * 1 means success; any other value is followed by an error message, and the method throws with
 * that message and the query appended. ExecuteNonQuery checks only the status, ExecuteScalar
 * returns one text value, and ExecuteReader fills a SQLiteResultSet of strings. PopulateTable
 * reads another layout into DataTable and DataColumn and sets each column's type from the field
 * type codes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PCSpeedUp.Misc;

namespace Community.CsharpSqlite
{
    /// <summary>
    /// Type codes the service sends for each value. SQLITE_TEXT and SQLITE3_TEXT share one value,
    /// so a switch can label only one of them.
    /// </summary>
    public class SqlTypes
    {
        public const int SQLITE_INTEGER = 1;
        public const int SQLITE_FLOAT = 2;
        public const int SQLITE_BLOB = 4;
        public const int SQLITE_NULL = 5;
        public const int SQLITE_TEXT = 3;
        public const int SQLITE3_TEXT = 3;
    }

    public class SQLiteDatabase
    {
        public SQLiteDatabase()
        {
        }

        public void ExecuteNonQuery(String query)
        {
            byte[] answer = null;
            bool callResult;

            callResult = PCSpeedUpSvcProxy.Instance.Execute("DB.ExecuteNonQuery", out answer, query);

            // A false result throws before the reply is read at all.
            if (!callResult)
            {
                throw new Exception("ERROR: DB.ExecuteNonQuery: Execute(): " + query);
            }

            //parse the results
            int offset = 0;

            int retVal = BitConverter.ToInt32(answer, offset);
            offset = offset + 4;

            // A failed status is followed by an Int32 byte count and that many bytes of UTF-16
            // text; a count of 8, for example, decodes to a four-character message.
            if (retVal != 1)
            {
                int textLength = BitConverter.ToInt32(answer, offset);
                offset = offset + 4;
                String errMessage = Encoding.Unicode.GetString(answer, offset, textLength);

                throw new Exception("ERROR: DB.ExecuteNonQuery: RetVal=" + retVal + ": " + errMessage + ": " + query);
            }
        }

        /// <summary>
        /// Returns the value only when the service reports it as text or null; any other type code,
        /// numbers included, throws with that code. The type code comes after the status, and a
        /// text value follows as a byte length and UTF-16 bytes.
        /// </summary>
        public String ExecuteScalar(String query)
        {
            byte[] answer = null;
            bool callResult;

            callResult = PCSpeedUpSvcProxy.Instance.Execute("DB.ExecuteScalar", out answer, query);

            if (!callResult)
            {
                throw new Exception("ERROR: DB.ExecuteScalar: Execute(): " + query);
            }

            //parse the results

            int offset = 0;

            int retVal = BitConverter.ToInt32(answer, offset);
            offset = offset + 4;

            if (retVal != 1)
            {
                int textLength = BitConverter.ToInt32(answer, offset);
                offset = offset + 4;
                String errMessage = Encoding.Unicode.GetString(answer, offset, textLength);

                throw new Exception("ERROR: DB.ExecuteScalar: RetVal=" + retVal + ": " + errMessage + ": " + query);
            }

            String value = null;
            int valueType = BitConverter.ToInt32(answer, offset);
            offset = offset + 4;

            switch (valueType)
            {
                case SqlTypes.SQLITE3_TEXT:
                    //note SQLITE_TEXT == SQLITE3_TEXT
                    int length = BitConverter.ToInt32(answer, offset);
                    offset = offset + 4;
                    value = Encoding.Unicode.GetString(answer, offset, length);
                    break;

                // A null value carries no length or bytes, so nothing more is read.
                case SqlTypes.SQLITE_NULL:
                    return value;

                default:
                    throw new Exception("ERROR: DB.ExecuteScalar: ValueType=" + valueType + ": " + query);
            }

            return value;
        }


        /// <summary>
        /// Reads the status, the row count and the column count. Only when rows exist does it go on
        /// to read a total size, the column names and the values, each a length-prefixed UTF-16
        /// string. Values arrive row by row, so the second row's first value follows the first
        /// row's last one, which is the order GetRow relies on.
        /// </summary>
        public SQLiteResultSet ExecuteReader(String query)
        {
            byte[] answer = null;
            bool callResult;

            callResult = PCSpeedUpSvcProxy.Instance.Execute("DB.ExecuteReader", out answer, query);

            if (!callResult)
            {
                throw new Exception("ERROR: DB.ExecuteReader: Execute(): " + query);
            }

            //parse the results
            int offset = 0;

            int retVal = BitConverter.ToInt32(answer, offset);
            offset = offset + 4;

            if (retVal != 1)
            {
                int textLength = BitConverter.ToInt32(answer, offset);
                offset = offset + 4;
                String errMessage = Encoding.Unicode.GetString(answer, offset, textLength);

                throw new Exception("ERROR: DB.ExecuteReader: RetVal=" + retVal + ": " + errMessage + ": " + query);
            }

            int rows = BitConverter.ToInt32(answer, offset);
            offset = offset + 4;
            int columnTotal = BitConverter.ToInt32(answer, offset);
            offset = offset + 4;
            
            // The set is built before any names are read, so an empty result still reports its
            // column count but holds no names.
            SQLiteResultSet ret = new SQLiteResultSet(rows, columnTotal);

            //"If the SELECT statement does not return any rows, then rows == 0 and no names are returned."
            if (rows == 0)
            {                
                return ret;
            }

            // The total size is the final offset the reply must reach, counted from its first
            // byte, and it is checked once everything is read.
            int totalSize = BitConverter.ToInt32(answer, offset);
            offset = offset + 4;

            for (int i = 0; i < columnTotal; i++)
            {
                int size = BitConverter.ToInt32(answer, offset);
                String value = Encoding.Unicode.GetString(answer, offset + 4, size);
                ret.AddColumn(value);
                offset = offset + size + 4;
            }

            int valueTotal = rows * columnTotal;
            for (int i = 0; i < valueTotal; i++)
            {
                int size = BitConverter.ToInt32(answer, offset);

                // A length of -1 marks a null value with no bytes after it, so only the 4-byte
                // prefix is skipped.
                if (size == -1)
                {
                    ret.AddValue(null);
                    offset = offset + 4;
                }
                else
                {
                    try
                    {
                        String svalue = Encoding.Unicode.GetString(answer, offset + 4, size);
                        ret.AddValue(svalue);
                        offset = offset + size + 4;
                    }
                    catch (Exception)
                    {
                        throw new Exception("error i=" + i + " vallen=" + size + " index=" + offset + " totalsize="+totalSize);
                    }
                }
                
            }

            // Example: one row and one column named "id" with value "7". The header ends at 16,
            // the name takes 4+4 bytes up to 24, and the value takes 4+2 up to 30, so totalSize
            // must be 30 or the reply is rejected.
            if (totalSize != offset)
            {
                throw new Exception("ERROR: DB.ExecuteReader: sizes don't match: expected " + totalSize + " and got " + offset + ".");
            }

            return ret;
        }


        /// <summary>
        /// Fills table from a layout unlike ExecuteReader's: reading starts at byte 4, the status
        /// comes next, and column count comes before row count. A status of 0 returns with the
        /// table untouched. Each row has a size prefix and then, for each column, a type code, a
        /// byte length and UTF-16 text whose last two bytes are counted in the length but not
        /// decoded.
        /// </summary>
        private void PopulateTable(DataTable table, byte[] stream, String query)
        {
            //gets the answer in bytes format and returns a datatable with all values
            int streamIdx = 4;

            int retVal = BitConverter.ToInt32(stream, streamIdx);
            streamIdx += 4;

            if (retVal == 0) return; //error!

            int columnCount = BitConverter.ToInt32(stream, streamIdx);
            streamIdx += 4;

            int rowCount = BitConverter.ToInt32(stream, streamIdx);
            streamIdx += 4;

            this.ReadColumnNames(table, stream, ref streamIdx, columnCount);

            object[] drValues = new object[columnCount];
            for (int x = 0; x < rowCount; x++)
            {
                int rowSize = BitConverter.ToInt32(stream, streamIdx);
                // The row size is read only to step past it; the field lengths alone move the
                // position.
                streamIdx += 4;

                for (int z = 0; z < columnCount; z++)
                {
                    int fieldType = BitConverter.ToInt32(stream, streamIdx);
                    streamIdx += 4;

                    int fieldLength = BitConverter.ToInt32(stream, streamIdx);
                    streamIdx += 4;

                    String fieldValue = Encoding.Unicode.GetString(stream, streamIdx, fieldLength - 2);
                    streamIdx += fieldLength;

                    // A field counts as null when its text is "NULL" or its type code is
                    // SQLITE_NULL. When only one of the two holds, the mismatch is logged, but the
                    // value is still stored as DBNull.
                    if (fieldValue == "NULL" || fieldType == SqlTypes.SQLITE_NULL)
                    {                        
                        if (fieldValue != "NULL" || fieldType != SqlTypes.SQLITE_NULL)
                        {
                            Logger.Instance.LogMessage(String.Format("Field value is {0} and field sqltype is {1} (5 is SQLITE_NULL)", fieldValue, fieldType), Logger.MessageType.Error);
                        }

                        drValues[z] = DBNull.Value;
                        // Column metadata is rewritten for every non-text field, so after the loop
                        // each column's SqlType and DataType describe the last such field seen in
                        // it, not the first.
                        table.Columns[z].SqlType = SqlTypes.SQLITE_NULL;
                        table.Columns[z].DataType = typeof(DBNull);
                        continue;
                    } 
                    
                    long integerValue;
                    switch (fieldType)
                    {
                        case SqlTypes.SQLITE_INTEGER:                                                        
                            // Integer text that doesn't parse is stored as 0 and logged instead of
                            // throwing.
                            if (Int64.TryParse(fieldValue, out integerValue))
                            {
                                drValues[z] = integerValue;                            
                            }
                            else
                            {
                                drValues[z] = 0;
                                Logger.Instance.LogMessage(String.Format("Error converting Int64 value ({0}). Query: {1}", fieldValue, query), Logger.MessageType.Error);                            
                            }

                            
                            table.Columns[z].SqlType = SqlTypes.SQLITE_INTEGER;
                            table.Columns[z].DataType = typeof(System.Int64);                                                         
                            break;

                        case SqlTypes.SQLITE_FLOAT:
                            drValues[z] = Double.Parse(fieldValue);
                            table.Columns[z].SqlType = SqlTypes.SQLITE_FLOAT;
                            table.Columns[z].DataType = typeof(System.Double);
                            break;

                        // Text leaves the column's metadata as it is: the String and SQLITE_TEXT
                        // set by ReadColumnNames, unless an earlier row changed it.
                        case SqlTypes.SQLITE_TEXT:
                            drValues[z] = fieldValue;
                            break;

                        case SqlTypes.SQLITE_BLOB:                            
                            drValues[z] = fieldValue.ToCharArray();
                            table.Columns[z].SqlType = SqlTypes.SQLITE_BLOB;
                            table.Columns[z].DataType = typeof(System.Char[]);
                            break;

                        // Unknown type codes become an empty string and leave the column metadata
                        // unchanged.
                        default:
                            drValues[z] = "";
                            break;
                    }
                }

                table.Rows.Add(drValues);
                // A new array is needed for each row because Rows keeps the array reference
                // itself; reusing one array would make every stored row show the last row's
                // values.
                drValues = new object[columnCount];                
            }
        }

        /// <summary>
        /// Reads columnCount names, each an Int32 byte length followed by UTF-16 text whose final
        /// two bytes are skipped. Each name is added as a String column of type SQLITE_TEXT, and
        /// streamIdx is advanced for the caller. Returns the table's column count, or 0 if decoding
        /// fails, with the columns added before the failure left in place.
        /// </summary>
        private int ReadColumnNames(DataTable table, byte[] stream, ref int streamIdx, int columnCount)
        {
            String colName = "";
            try
            {
                for (int z = 0; z < columnCount; z++)
                {
                    int fieldLength = BitConverter.ToInt32(stream, streamIdx);
                    streamIdx = streamIdx + 4;
                    colName = Encoding.Unicode.GetString(stream, streamIdx, fieldLength - 2);
                    streamIdx = streamIdx + fieldLength;

                    table.Columns.Add(new DataColumn(colName, Type.GetType("System.String"), SqlTypes.SQLITE_TEXT));
                }
            }
            catch
            {
                return 0;
            }

            return table.Columns.Count;
        }
    }

    /// <summary>
    /// PopulateTable overwrites DataType and SqlType as it reads values, so they start as the
    /// constructor's values but end up matching the data.
    /// </summary>
    public class DataColumn
    {
            private Type dataType = typeof(int);

            public Type DataType
            {
                get { return dataType; }
                set { dataType = value; }
            }
            private String name = String.Empty;

            public String Name
            {
                get { return name; }
                set { name = value; }
            }
            private int sqlType = SqlTypes.SQLITE_INTEGER;

            public int SqlType
            {
                get { return sqlType; }
                set { sqlType = value; }
            }

            public DataColumn(String name, Type dataType, int sqlType)
            {
                this.name = name;
                this.dataType = dataType;
                this.sqlType = sqlType;
            }
        }

    /// <summary>
    /// Each row is an object array whose positions line up with Columns.
    /// </summary>
    public class DataTable
    {
        private String name = String.Empty;

        public DataTable()
        {
        }

        public DataTable(String name)
        {
            this.name = name;
        }
        private IList<DataColumn> columns = new List<DataColumn>(3);

        public IList<DataColumn> Columns
        {
            get { return columns; }
        }
        private IList<Object[]> rows = new List<Object[]>(5);

        public IList<Object[]> Rows
        {
            get { return rows; }
        }
    }

    /// <summary>
    /// Keeps column names, and all values as strings, in one flat row-major list. Before GetRow is
    /// called there must be exactly ColumnCount names and RowCount × ColumnCount values, which
    /// ExecuteReader supplies whenever rows exist.
    /// </summary>
    public class SQLiteResultSet
    {
        private int rowCount;
        private int columnCount;
        private List<String> lColumns;
        private List<String> lValues;

        public int RowCount
        {
            get { return rowCount; }
        }

        public int ColumnCount
        {
            get { return columnCount; }
        }

        public SQLiteResultSet(int rows, int columns)
        {
            rowCount = rows;
            columnCount = columns;
            lColumns = new List<String>(columns);
            lValues = new List<String>(rows * columns);
        }

        public void AddColumn(String columnName)
        {
            lColumns.Add(columnName);
        }

        public void AddValue(String value)
        {
            lValues.Add(value);
        }

        /// <summary>
        /// Builds a name-to-value dictionary for one row by slicing the flat list: with 3 columns,
        /// row 2 reads positions 6, 7 and 8. Duplicate column names make Dictionary.Add throw, and
        /// a set with no rows rejects every index.
        /// </summary>
        public Dictionary<String, String> GetRow(int index)
        {
            if (index < 0 || index >= rowCount)
            {
                throw new ArgumentOutOfRangeException("index", "Index == " + index + ", RowCount == " + rowCount);
            }

            Dictionary<String, String> ret = new Dictionary<String, String>(columnCount);
            for (int i = 0; i < columnCount; i++)
            {
                ret.Add(lColumns[i], lValues[index * columnCount + i]);
            }

            return ret;
        }
    }
}
