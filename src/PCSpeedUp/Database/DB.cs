/*
 * Keeps one shared SQLite connection behind static helpers and stores the tune-up data in 26
 * tables. Those tables hold scans and the startup entries, services and executables they find,
 * boot timings and per-process boot statistics, registry changes grouped by action timestamp,
 * browser add-on lists and detections, drive statistics and name/value settings. The static
 * constructor checks that all 26 tables exist and otherwise runs CreateDB, whose IF NOT EXISTS and
 * ALTER TABLE steps add what is missing without dropping data. Every query goes through
 * ExecuteNonQuery, ExecuteScalar or ExecuteReader, which log failures instead of throwing, so
 * callers see null, -1, empty results or skipped writes. The Get...ID methods turn detail records
 * into row IDs, inserting them on first sight, and those IDs feed the scan link tables. Status
 * columns (0 or NULL for pending, 1 for sent) let the status readers gather rows for the online
 * service and the UpdateSent... methods mark them afterwards.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;
using Community.CsharpSqlite;
using PCSpeedUp.Misc;
using PCSpeedUpFree;
using System.Text;

namespace PCSpeedUp.Database
{
    /// <summary>
    /// Holds only static members. The first access to any of them runs the static constructor,
    /// which creates the SQLiteDatabase instance and makes sure the schema exists before the
    /// caller's own query runs.
    /// </summary>
    public class DB
	{
        /// <summary>
        /// Single shared connection used by every helper. ExecuteNonQuery and ExecuteReader return
        /// without doing anything when it is null, while ExecuteScalar and DeleteLastToolbarResult
        /// call it directly and rely on their catch blocks instead.
        /// </summary>
        private static SQLiteDatabase db;

        #region Public

        /// <summary>
        /// Runs once before the first use of DB. It counts how many of the 26 expected table names
        /// exist in sqlite_master and calls CreateDB when the count is anything else, including
        /// when the query fails and returns null. Adding or removing a table means updating both
        /// the name list and the literal "26" in the comparison, or CreateDB runs on every start.
        /// </summary>
        static DB()
        {
            db = new SQLiteDatabase();
            // The count comes back as text, so it is compared with the string "26" rather than a
            // number. Example: a database missing only UC_SETTINGS yields "25", which triggers
            // CreateDB.
            string data = ExecuteScalar("SELECT COUNT(*) FROM sqlite_master WHERE type='table' AND name IN ('Applications', 'ApplicationsActions', 'BGApplications', 'BGApplicationsActions', 'BootApplications', 'Boots', 'Fixes','Locations', 'RegistryProblems', 'ScanServiceApplications', 'ScanStartupApplications', 'Scans', 'SentApplications', 'Services', 'Settings', 'StartupLocations', 'Startups', 'BLToolbars', 'BLToolbarResults', 'pd_ApplicationsWithServices', 'pd_DeactivatedApplicationsImages', 'pd_DeactivatedServices', 'UC_STAT', 'UC_DRIVES', 'UC_HDINFO', 'UC_SETTINGS');");
            if (data != "26")
            {
                // Read before CreateDB so the report shows which stored version had the incomplete
                // schema. If Settings itself is missing, the lookup fails inside ExecuteScalar,
                // returns null, and the message carries an empty version.
                string oldVersion = GetSettingValue("Version");
                Logger.Instance.LogAndReportException(new Exception("Incorrect number of tables in database. Re-creating the tables. Count == " + data + ", OldVersion=" + (string.IsNullOrEmpty(oldVersion) ? "" : oldVersion)));
                // CreateDB only adds what is missing, since every table uses IF NOT EXISTS, so
                // existing rows survive; it also rewrites the seeded StartupLocations and
                // BLToolbars rows with their fixed IDs.
                CreateDB();
                return;
            }
        }

        /// <summary>
        /// Convenience overload for statements that carry no @ parameters.
        /// </summary>
        public static void ExecuteNonQuery(string commandText, bool reportException)
        {
            ExecuteNonQuery(commandText, null, reportException);
        }

        /// <summary>
        /// Runs a statement and never reports failure to the caller: a null db returns early and
        /// any exception is logged, and also reported when reportException is true. Callers that
        /// must know whether a write happened have to check the data afterwards. reportException
        /// false is used for statements expected to fail, such as ALTER TABLE on a column that
        /// already exists.
        /// </summary>
        public static void ExecuteNonQuery(string commandText, SQLiteParameter[] parameters, bool reportException)
        {
            if (db == null)
                return;

            try
            {
                // db.ExecuteNonQuery takes only a string, so the parameters reach SQLite solely
                // through the text returned by Utils.ParseSqlCommand.
                commandText = Utils.ParseSqlCommand(commandText, parameters);
                db.ExecuteNonQuery(commandText);
            }
            catch (Exception e)
            {
                // The flag only chooses between logging with a report and logging alone; in both
                // cases the exception stops here.
                if (reportException)
                    Logger.Instance.LogAndReportException(e);
                else
                    Logger.Instance.LogException(e);
            }
        }

        /// <summary>
        /// Overload that lets a caller silence reporting for a parameterless scalar query.
        /// </summary>
        public static string ExecuteScalar(string commandText, bool reportException)
        {
            return ExecuteScalar(commandText, null, reportException);
        }

        /// <summary>
        /// The one-argument and parameters-only overloads both report failures; only the overload
        /// with an explicit reportException can downgrade to plain logging.
        /// </summary>
        public static string ExecuteScalar(string commandText)
        {
            return ExecuteScalar(commandText, null, true);
        }

        public static string ExecuteScalar(string commandText, SQLiteParameter[] parameters)
        {
            return ExecuteScalar(commandText, parameters, true);
        }

        /// <summary>
        /// Returns the scalar result as a string, or null when the statement fails. Callers also
        /// treat null as "no such row", so a failed lookup and a missing row look the same, and the
        /// Get...ID methods answer either by attempting an insert. Unlike ExecuteNonQuery there is
        /// no null check on db; a null db raises inside the try and ends in the same null return.
        /// </summary>
        public static string ExecuteScalar(string commandText, SQLiteParameter[] parameters, bool reportException)
        {
            try
            {
                // Same parameter handling as ExecuteNonQuery: the statement that runs is the text
                // returned here.
                commandText = Utils.ParseSqlCommand(commandText, parameters);
                return db.ExecuteScalar(commandText);
            }
            catch (Exception e)
            {
                if (reportException)
                    Logger.Instance.LogAndReportException(e);
                else
                    Logger.Instance.LogException(e);
            }
            return null;
        }

        /// <summary>
        /// Runs a query and calls action once per result row, in row order, with the row as a
        /// column-name to value map; callers treat a null value as a missing column value. There is
        /// no parameter array, so callers build the SQL by concatenation and pass text through
        /// EscapeSqlString. An exception thrown by action ends the loop and the remaining rows are
        /// skipped, which is why most callbacks catch their own per-row errors.
        /// </summary>
        public static void ExecuteReader(string commandText, Action<Dictionary<string, string>> action)
        {
            if (db == null)
                return;

            try
            {
                var reader = db.ExecuteReader(commandText);
                // All rows are fetched before the loop, so action sees a finished result set and
                // may itself run other queries on the same connection.
                for (int i = 0; i < reader.RowCount; i++)
                {
                    var row = reader.GetRow(i);
                    action(row);
                }
            }
            catch (Exception e)
            {
                // Errors are always reported here; there is no quiet variant for reads.
                Logger.Instance.LogAndReportException(e);
            }
        }

        #region Scans

        /// <summary>
        /// Opens a scan record with no End and Status 0 and returns its row ID, taken from
        /// last_insert_rowid() in the same call; -1 means the insert failed. Pass the ID to
        /// ScanEnded when the scan finishes.
        /// </summary>
        public static long ScanStarted()
        {
            string result = ExecuteScalar("INSERT INTO Scans(End, Status) VALUES(NULL, 0); SELECT last_insert_rowid();");
            // The ID arrives as text and is converted to a long; a null result, meaning failure,
            // maps to -1.
            if (result != null) return Convert.ToInt64(result);
            return -1;
        }

        public static void ScanEnded(long scanID, int status)
        {
            if (scanID == -1)
                return;

            // Status is added to rather than replaced, so repeated calls accumulate: starting from
            // 0, ScanEnded(id, 2) leaves 2 and a later ScanEnded(id, 1) leaves 3. End is
            // overwritten with the time of the latest call. A -1 ID from a failed ScanStarted is
            // ignored above.
            ExecuteNonQuery("UPDATE Scans SET End=CURRENT_TIMESTAMP, Status=Status+" + status + " WHERE ID=" + scanID + ";", true);
        }

        #endregion

        #region Fixes

        /// <summary>
        /// Creates a Fixes row tied to the newest scan and to the boot ID one past the current
        /// largest Boots.ID. Example: if the largest Boots.ID is 41, ID_Boots becomes 42; with an
        /// empty Boots table IFNULL makes it 1. When Scans is empty the SELECT yields no row and
        /// nothing is inserted. Returns the new ID or -1.
        /// </summary>
        public static long FixStarted()
        {
            string result = ExecuteScalar("INSERT INTO Fixes (ID_Scan,ID_Boots,Start,Status) SELECT ID,(SELECT IFNULL(MAX(ID)+1,1) FROM Boots),CURRENT_TIMESTAMP,0 FROM Scans WHERE ID = (SELECT MAX(ID) FROM Scans); SELECT last_insert_rowid();");
            if (result != null) return Convert.ToInt64(result);
            return -1;
        }

        /// <summary>
        /// Completes a Fixes row opened by FixStarted: sets End and overwrites Status, unlike
        /// ScanEnded, which adds, together with the six per-category numbers. The format indexes do
        /// not follow the column order: {0} is fixID, {1} status, and {2} to {7} are startup,
        /// backgroundApp, services, defrag, system and junkFiles. An ID of -1 from a failed
        /// FixStarted is ignored.
        /// </summary>
        public static void FixEnded(long fixID, int status, int startup, int backgroundApp, int services, int defrag, int system, int junkFiles)
        {
            if (fixID == -1)
                return;

            ExecuteNonQuery(string.Format("UPDATE Fixes SET End=CURRENT_TIMESTAMP, Cat_SystemStartup={2}, Cat_BackgroundApp={3}, Cat_Services={4}, Cat_Defrag={5}, Cat_System={6}, Cat_JunkFiles={7}, Status={1} WHERE ID={0};", fixID, status, startup, backgroundApp, services, defrag, system, junkFiles), true);
        }

        #endregion

        #region StartupLocations

        /// <summary>
        /// Returns the Path column of StartupLocations, filtered by Type when given and unfiltered
        /// when type is null. CreateDB seeds Type 1 with registry key paths and Type 2 with folder
        /// paths containing environment variables, so callers pick one group or both. The query has
        /// no ORDER BY, so the order is whatever SQLite returns.
        /// </summary>
        public static string[] GetStartupLocations(int? type)
        {
            List<string> startupLocations = new List<string>();

            ExecuteReader("SELECT * FROM StartupLocations" + (!type.HasValue ? "" : " WHERE Type=" + type),
                (row) =>
                {
                    // Each row adds exactly one path, so the array length equals the number of
                    // matching rows, and it is empty when none match or the query fails.
                    startupLocations.Add(row["Path"]);
                });

            return startupLocations.ToArray();
        }

        #endregion

        #region Applications

        /// <summary>
        /// Lookup only: returns the ID of the Applications row whose ID, FileLength and FilePath
        /// all match, or -1 when none does; it never inserts.
        /// </summary>
        public static long GetApplicationID(long ID, long fileLength, string filePath)
        {
            SQLiteParameter[] parameters = new SQLiteParameter[] {
                new SQLiteParameter("@ID", ID),
				new SQLiteParameter("@FileLength", fileLength),
				new SQLiteParameter("@FilePath", filePath),
			};

            string result = ExecuteScalar("SELECT ID FROM Applications WHERE ID=@ID AND FileLength=@FileLength AND FilePath=@FilePath;", parameters);
            if (result != null) return Convert.ToInt64(result);
            return -1;
        }

        /// <summary>
        /// Resolves an executable to its Applications ID, inserting it the first time. Identity is
        /// FileLength plus FileHash, the pair covered by the unique index IDX_APPLICATIONS_UQ1. The
        /// same file found at a new path therefore maps to the existing row and only FilePath is
        /// refreshed; company, product, version and the other metadata keep the values from the
        /// first insert. Returns -1 when both lookup and insert fail.
        /// </summary>
        public static long GetApplicationID(ApplicationDetails ad)
        {
            // One array serves all three statements below; each statement names only the @
            // parameters it uses.
            SQLiteParameter[] parameters = new SQLiteParameter[] {
                new SQLiteParameter("@CompanyName", ad.CompanyName),						
				new SQLiteParameter("@ProductName", ad.ProductName),						
				new SQLiteParameter("@ProductVersion", ad.ProductVersion),						
				new SQLiteParameter("@FileLength", ad.FileLength),						
				new SQLiteParameter("@FileHash", ad.FileHash),							
				new SQLiteParameter("@FilePath", ad.FilePath),						
				new SQLiteParameter("@FileVersion", ad.FileVersion),						
				new SQLiteParameter("@FileDescription", ad.FileDescription),						
				new SQLiteParameter("@Language", ad.Language),							
			};

            // Only length and hash decide identity; two files with equal hash and different length
            // are separate rows.
            string result = ExecuteScalar("SELECT ID FROM Applications WHERE FileLength=@FileLength AND FileHash=@FileHash;", parameters);
            if (result == null)
            {
                result = ExecuteScalar("INSERT INTO Applications(CompanyName, ProductName, ProductVersion, FileLength, FileHash, FilePath, FileVersion, FileDescription, Language) VALUES(@CompanyName, @ProductName, @ProductVersion, @FileLength, @FileHash, @FilePath, @FileVersion, @FileDescription, @Language); SELECT last_insert_rowid();", parameters, true);
            }
            else
            {
                // The ID came from the database as a number and is concatenated, while the new
                // path goes through @FilePath. The last path seen wins.
                ExecuteNonQuery("UPDATE Applications SET FilePath=@FilePath WHERE ID=" + result + ";", parameters, true);
            }

            if (result != null) return Convert.ToInt64(result);
            return -1;
        }

        #endregion

        #region Locations

        /// <summary>
        /// Finds or inserts a Locations row by Path and Type. The schema makes Path alone UNIQUE,
        /// so a path already stored with a different Type is not found by the lookup, its insert is
        /// rejected, and the method returns -1.
        /// </summary>
        public static long GetLocationID(LocationDetails ld)
        {
            SQLiteParameter[] parameters = new SQLiteParameter[] {
                new SQLiteParameter("@Path", ld.Path),
				new SQLiteParameter("@Type", (int)ld.Type),
			};

            // A null from this lookup, whether from no row or from an error, leads to the insert
            // attempt below.
            string result = ExecuteScalar("SELECT ID FROM Locations WHERE Path=@Path AND Type=@Type;", parameters);
            if (result == null)
            {
                result = ExecuteScalar("INSERT INTO Locations(Path, Type) VALUES(@Path, @Type); SELECT last_insert_rowid();", parameters, true);
            }

            if (result != null) return Convert.ToInt64(result);
            return -1;
        }

        #endregion

        #region Startups

        /// <summary>
        /// Finds or inserts a Startups row. The three matched values are the columns of
        /// IDX_STARTUPS_UQ1, so at most one row can match. A new row starts with Action,
        /// DefaultAction, UseDefaultAction and the text columns NULL, which
        /// GetBootApplicationsSummary reads as ActionType.Null, ActionType.Running, true and empty
        /// strings.
        /// </summary>
        public static long GetStartupID(StartupDetails sd)
        {
            SQLiteParameter[] parameters = new SQLiteParameter[] {
                new SQLiteParameter("@ValueName", sd.ValueName),
				new SQLiteParameter("@ValueData", sd.ValueData),
				new SQLiteParameter("@ValueType", sd.ValueType),
			};

            // Matching is exact on all three texts, so a changed command line in ValueData
            // produces a new startup row rather than updating the old one.
            string result = ExecuteScalar("SELECT ID FROM Startups WHERE ValueName=@ValueName AND ValueData=@ValueData AND ValueType=@ValueType;", parameters);
            if (result == null)
            {
                result = ExecuteScalar("INSERT INTO Startups(ValueName, ValueData, ValueType) VALUES(@ValueName, @ValueData, @ValueType); SELECT last_insert_rowid();", parameters, true);
            }

            if (result != null) return Convert.ToInt64(result);
            return -1;
        }

        /// <summary>
        /// Records a user choice for one startup entry: Action holds the ActionType as its integer
        /// value and UseDefaultAction the flag as 0 or 1. The result is -1 only for the -1 ID
        /// guard; otherwise it is 1 whether or not a row matched, because ExecuteNonQuery hides
        /// failures.
        /// </summary>
        public static long UpdateStartupAction(long startupID, BootApplicationSummary.ActionType action, bool useDefaultAction)
        {
            if (startupID == -1)
                return -1;

            SQLiteParameter[] parameters = new SQLiteParameter[] {
                new SQLiteParameter("@ID", startupID),
				new SQLiteParameter("@Action", (int)action),
				new SQLiteParameter("@UseDefaultAction", (useDefaultAction?1:0))
			};
            ExecuteNonQuery("UPDATE Startups SET Action=@Action, UseDefaultAction=@UseDefaultAction WHERE ID=@ID;", parameters, true);
            return 1;
        }

        /// <summary>
        /// Turns an answer to a startup question into a default action. Hints, written by
        /// UpdateApplicationsDetails, must be exactly three characters, one digit per answer: index
        /// 0 for TRUE, 1 for FALSE, 2 for NONE. Example: Hints "201" with Answer.FALSE picks '0'
        /// and stores DefaultAction 0. Every Startups row carrying the same Question text is
        /// updated, with Answer stored as the enum name and UseDefaultAction set to 1.
        /// </summary>
        public static long UpdateStartupAction(string question, Answer answer)
        {
            if (string.IsNullOrEmpty(question))
                return -1;

            SQLiteParameter[] parameters = new SQLiteParameter[] {
                new SQLiteParameter("@Question", question)
            };

            // Only one matching row's Hints are read, yet all rows with this Question are updated
            // below.
            string hints = ExecuteScalar("SELECT Hints FROM Startups WHERE Question=@Question", parameters, true);
            if (string.IsNullOrEmpty(hints) || hints.Length != 3)
                return -1;

            // -1 survives only when answer is none of the three handled values, which makes the
            // method return -1 without writing.
            int defaultAction = -1;
            switch (answer)
            {
                // Each hint character is parsed as a single digit, so hints can express default
                // actions 0 to 9 only.
                case Answer.TRUE: defaultAction = int.Parse(hints[0].ToString()); break;
                case Answer.FALSE: defaultAction = int.Parse(hints[1].ToString()); break;
                case Answer.NONE: defaultAction = int.Parse(hints[2].ToString()); break;
            }

            if (defaultAction == -1)
                return -1;

            // A fresh array is built because the update needs the answer text and the chosen
            // action in addition to the question.
            parameters = new SQLiteParameter[] {
                new SQLiteParameter("@Question", question),
				new SQLiteParameter("@Answer", answer.ToString()),
				new SQLiteParameter("@DefaultAction", defaultAction),
				new SQLiteParameter("@UseDefaultAction", 1)
			};
            // Setting UseDefaultAction to 1 makes the newly derived default the effective choice
            // for these entries.
            ExecuteNonQuery("UPDATE Startups SET Answer=@Answer, DefaultAction=@DefaultAction, UseDefaultAction=@UseDefaultAction WHERE Question=@Question;", parameters, true);

            return 1;
        }

        /// <summary>
        /// Same as the startup overload but for BGApplications, keyed by the UNIQUE Hash column;
        /// Action is taken as a plain integer here. Returns -1 for an empty hash and 1 otherwise,
        /// regardless of whether any row matched.
        /// </summary>
        public static long UpdateBackgroundApplicationAction(string hash, int action, bool useDefaultAction)
        {
            if (string.IsNullOrEmpty(hash))
                return -1;

            SQLiteParameter[] parameters = new SQLiteParameter[] {
                new SQLiteParameter("@Hash", hash),
				new SQLiteParameter("@Action", action),
				new SQLiteParameter("@UseDefaultAction", (useDefaultAction?1:0))
			};
            ExecuteNonQuery("UPDATE BGApplications SET Action=@Action, UseDefaultAction=@UseDefaultAction WHERE Hash=@Hash;", parameters, true);
            return 1;
        }

        #endregion

        #region Services

        /// <summary>
        /// Finds or inserts a Services row. The four values are the columns of the unique index
        /// IDX_SERVICES_UQ1, so a service whose Start or Type changes gets a new row and a new ID
        /// rather than an update.
        /// </summary>
        public static long GetServiceID(ServiceDetails sd)
        {
            SQLiteParameter[] parameters = new SQLiteParameter[] {
                new SQLiteParameter("@SubKeyName", sd.SubKeyName),
				new SQLiteParameter("@ImagePath", sd.ImagePath),
				new SQLiteParameter("@Type", sd.Type),
				new SQLiteParameter("@Start", sd.Start),
			};

            string result = ExecuteScalar("SELECT ID FROM Services WHERE SubKeyName=@SubKeyName AND ImagePath=@ImagePath AND Type=@Type AND Start=@Start;", parameters);
            if (result == null)
            {
                result = ExecuteScalar("INSERT INTO Services(SubKeyName, ImagePath, Type, Start) VALUES(@SubKeyName, @ImagePath, @Type, @Start); SELECT last_insert_rowid();", parameters, true);
            }

            if (result != null) return Convert.ToInt64(result);
            return -1;
        }

        #endregion

        #region SentApplications

        /// <summary>
        /// Finds or inserts the record that an application, seen with this command line and service
        /// flag, is queued for the online service. New rows get Status 0, pending;
        /// UpdateSentApplications later sets all pending rows to 1, and GetSentApplications reads
        /// them by status. The flag is stored as 0 or 1 to match the IsService column and the
        /// unique index IDX_SENTAPPLICATIONS_.
        /// </summary>
        public static long GetSentApplicationID(long IDApplication, string commandLine, bool isService)
        {
            SQLiteParameter[] parameters = new SQLiteParameter[] {
                new SQLiteParameter("@IDApplication", IDApplication),
				new SQLiteParameter("@CommandLine", commandLine),
				new SQLiteParameter("@IsService", (isService?1:0)),
			};

            // An existing row keeps its Status, so an application already sent is not queued again
            // by this call.
            string result = ExecuteScalar("SELECT ID FROM SentApplications WHERE IDApplication=@IDApplication AND CommandLine=@CommandLine AND IsService=@IsService;", parameters);
            if (result == null)
            {
                result = ExecuteScalar("INSERT INTO SentApplications(IDApplication, CommandLine, IsService, Status) VALUES(@IDApplication, @CommandLine, @IsService, 0); SELECT last_insert_rowid();", parameters, true);
            }

            if (result != null) return Convert.ToInt64(result);
            return -1;
        }

        /// <summary>
        /// Applies the service's answers and then closes the pending batch. Each result with a
        /// DefaultAction other than -1 sets DefaultAction on every Applications row with that
        /// FileHash, which can be several rows when the same hash occurs with different file
        /// lengths; null and -1 results are skipped. Afterwards every SentApplications row still at
        /// Status 0 becomes 1, including rows the results did not mention, so call this only after
        /// the request built from the pending rows has been answered.
        /// </summary>
        public static void UpdateSentApplications(PCSpeedUpFree.LogStartupApplicationsServices.StartupAppResult[] results)
        {
            for (int i = 0; i < results.Length; i++)
                if (results[i] != null && results[i].DefaultAction != -1)
                    try
                    {
                        SQLiteParameter[] parameters = new SQLiteParameter[]{
                            new SQLiteParameter("@FileHash", results[i].FileHash),
                            new SQLiteParameter("@DefaultAction", results[i].DefaultAction)
                        };
                        ExecuteNonQuery("UPDATE Applications SET DefaultAction=@DefaultAction WHERE FileHash=@FileHash;", parameters, true);
                    }
                    catch (Exception e)
                    {
                        Logger.Instance.LogException(e);
                    }

            // Runs even when results is empty, so every pending row is marked as sent.
            ExecuteNonQuery("UPDATE SentApplications SET Status=1 WHERE Status=0;", true);
        }

        /// <summary>
        /// Background counterpart of UpdateSentApplications. BGApplications holds both the default
        /// action and its own Status, so the same table is updated per hash and then marked from 0
        /// to 1 as a whole, including hashes missing from results.
        /// </summary>
        public static void UpdateSentBackgroundApplications(PCSpeedUpFree.LogStartupApplicationsServices.BackgroundAppResult[] results)
        {
            for (int i = 0; i < results.Length; i++)
                if (results[i] != null && results[i].DefaultAction != -1)
                    try
                    {
                        SQLiteParameter[] parameters = new SQLiteParameter[]{
                            new SQLiteParameter("@Hash", results[i].Hash),
                            new SQLiteParameter("@DefaultAction", results[i].DefaultAction)
                        };
                        ExecuteNonQuery("UPDATE BGApplications SET DefaultAction=@DefaultAction WHERE Hash=@Hash;", parameters, true);
                    }
                    catch (Exception e)
                    {
                        Logger.Instance.LogException(e);
                    }

            ExecuteNonQuery("UPDATE BGApplications SET Status=1 WHERE Status=0;", true);
        }

        /// <summary>
        /// Builds the payload describing queued applications by joining SentApplications to
        /// Applications. A null status returns every row; a value such as 0 limits it to pending
        /// rows. FileLength goes through Convert.ToInt32, so the stored length must fit in an int
        /// or the row throws and ends the read.
        /// </summary>
        public static PCSpeedUpFree.LogStartupApplicationsServices.StartupApp[] GetSentApplications(int? status)
        {
            List<PCSpeedUpFree.LogStartupApplicationsServices.StartupApp> applications = new List<PCSpeedUpFree.LogStartupApplicationsServices.StartupApp>();
            ExecuteReader(
                "SELECT CommandLine, CompanyName, FileDescription, FileHash, FileLength, FileVersion, IsService, Language, ProductName, ProductVersion FROM SentApplications sa, Applications a WHERE (a.ID = sa.IDApplication)" + (!status.HasValue ? ";" : " AND (sa.Status=" + status + ");"),
                (row) =>
                {
                    PCSpeedUpFree.LogStartupApplicationsServices.StartupApp dsa = new PCSpeedUpFree.LogStartupApplicationsServices.StartupApp();
                    // NULL text columns become empty strings so the payload never carries nulls.
                    dsa.commandLine = (row["CommandLine"] == null ? "" : row["CommandLine"]);
                    dsa.companyName = (row["CompanyName"] == null ? "" : row["CompanyName"]);
                    dsa.fileDescription = (row["FileDescription"] == null ? "" : row["FileDescription"]);
                    dsa.fileHash = (row["FileHash"] == null ? "" : row["FileHash"]);
                    dsa.fileLength = Convert.ToInt32(row["FileLength"]);
                    dsa.fileVersion = (row["FileVersion"] == null ? "" : row["FileVersion"]);
                    dsa.installPath = "";
                    // IsService is stored as 0 or 1; "1" gives true and "0" false. installPath
                    // above is always empty.
                    dsa.isService = Convert.ToBoolean(int.Parse(row["IsService"], CultureInfo.InvariantCulture));
                    dsa.language = (row["Language"] == null ? "" : row["Language"]);
                    dsa.productName = (row["ProductName"] == null ? "" : row["ProductName"]);
                    dsa.productVersion = (row["ProductVersion"] == null ? "" : row["ProductVersion"]);
                    applications.Add(dsa);
                });

            return applications.ToArray();
        }

        /// <summary>
        /// Builds the background-application payload by joining BGApplications to
        /// pd_ApplicationsWithServices through IDAppWithServices; rows without a matching
        /// application record are left out by the inner join. A null status means all rows, 0 the
        /// pending ones.
        /// </summary>
        public static PCSpeedUpFree.LogStartupApplicationsServices.BackgroundApp[] GetSentBackgroundApplications(int? status)
        {
            List<PCSpeedUpFree.LogStartupApplicationsServices.BackgroundApp> applications = new List<PCSpeedUpFree.LogStartupApplicationsServices.BackgroundApp>();

            ExecuteReader(
                "SELECT a.DisplayName, a.Publisher, a.Services, ba.Hash FROM BGApplications ba, pd_ApplicationsWithServices a WHERE (a.ID = ba.IDAppWithServices)" + (!status.HasValue ? ";" : " AND (ba.Status=" + status + ");"),
                (row) =>
                {
                    PCSpeedUpFree.LogStartupApplicationsServices.BackgroundApp bga = new PCSpeedUpFree.LogStartupApplicationsServices.BackgroundApp();
                    bga.Hash = (row["Hash"] == null ? "" : row["Hash"]);
                    // The publisher column is sent as CompanyName, and NULL text becomes empty.
                    bga.CompanyName = (row["Publisher"] == null ? "" : row["Publisher"]);
                    bga.DisplayName = (row["DisplayName"] == null ? "" : row["DisplayName"]);
                    bga.Services = (row["Services"] == null ? "" : row["Services"]);
                    applications.Add(bga);
                });

            return applications.ToArray();
        }

        /// <summary>
        /// Converts the user's startup choices into per-file actions for the online service. For
        /// each summary entry it looks up the hash of the executable recorded for that location and
        /// command line and pairs it with the entry's Action as an integer. Entries without a
        /// recorded executable are dropped, so the result can be shorter than apps; an exception
        /// for one entry is logged and the loop continues.
        /// </summary>
        public static PCSpeedUpFree.LogStartupApplicationsServices.StartupAppAction[] GetStartupActions(BootApplicationSummary[] apps)
        {
            List<PCSpeedUpFree.LogStartupApplicationsServices.StartupAppAction> actions = new List<PCSpeedUpFree.LogStartupApplicationsServices.StartupAppAction>(apps.Length);
            for (int i = 0; i < apps.Length; i++)
                try
                {
                    SQLiteParameter[] parameters = new SQLiteParameter[] {
                        new SQLiteParameter("@Path", apps[i].Path),
				        new SQLiteParameter("@Data", apps[i].Value)
			        };
                    // @Path is lowered with lower() but l.Path is compared unchanged, so only
                    // Locations paths stored in lower case can match. ExecuteScalar yields a
                    // single value, so if the location and command line link to several
                    // executables, only one of their hashes is used.
                    string result = ExecuteScalar(
                        "SELECT DISTINCT a.FileHash FROM applications a, locations l, scanstartupapplications ssua, startups su WHERE(l.Path = lower(@Path)) AND (su.ValueData = @Data) AND (ssua.IDLocation = l.ID) AND (ssua.IDStartup = su.ID) AND (ssua.IDApplication = a.ID)",
                        parameters);

                    if (result != null)
                    {
                        PCSpeedUpFree.LogStartupApplicationsServices.StartupAppAction appAction = new PCSpeedUpFree.LogStartupApplicationsServices.StartupAppAction();
                        appAction.fileHash = result;
                        // Action is sent as its integer value, including ActionType.Null when the
                        // user made no choice.
                        appAction.action = (int)apps[i].Action;
                        actions.Add(appAction);
                    }
                }
                catch (Exception e)
                {
                    Logger.Instance.LogException(e);
                }

            return actions.ToArray();
        }

        /// <summary>
        /// Returns the background applications whose UseDefaultAction is stored as 0, the ones
        /// where a user choice overrides the default. A NULL flag counts as true, so those rows are
        /// left out. A NULL Action becomes -1.
        /// </summary>
        public static PCSpeedUpFree.LogStartupApplicationsServices.BackgroundAppAction[] GetBackgroundApplicationsActions()
        {
            List<PCSpeedUpFree.LogStartupApplicationsServices.BackgroundAppAction> actions = new List<PCSpeedUpFree.LogStartupApplicationsServices.BackgroundAppAction>();
            try
            {
                ExecuteReader(
                    "SELECT Hash, Action, DefaultAction, UseDefaultAction FROM BGApplications;",
                    (row) =>
                    {
                        PCSpeedUpFree.LogStartupApplicationsServices.BackgroundAppAction bga = new PCSpeedUpFree.LogStartupApplicationsServices.BackgroundAppAction();
                        bga.Hash = (row["Hash"] == null ? "" : row["Hash"]);
                        int defaultAction = (row["DefaultAction"] == null ? -1 : int.Parse(row["DefaultAction"], CultureInfo.InvariantCulture));
                        bool useDefaultAction = (row["UseDefaultAction"] == null ? true : Convert.ToBoolean(int.Parse(row["UseDefaultAction"], CultureInfo.InvariantCulture)));
                        bga.action = (row["Action"] == null ? -1 : int.Parse(row["Action"], CultureInfo.InvariantCulture));

                        // Rows are filtered after parsing, so a malformed number in any row still
                        // throws and ends the read early.
                        if (!useDefaultAction)
                            actions.Add(bga);
                    });
            }
            catch (Exception e)
            {
                Logger.Instance.LogAndReportException(e);
            }
            return actions.ToArray();
        }

        /// <summary>
        /// Stores per-file action statistics from the online service and derives a default action
        /// from them. The entry with the highest Count per hash becomes the default; ties keep the
        /// entry seen first because the comparison is strict. Example: for one hash, (Action 0,
        /// Count 5), (1, 9), (2, 9) give default 1. Entries that are null or carry -1 as Action or
        /// Count are skipped. Returns false if an exception reached one of the loops.
        /// </summary>
        public static bool UpdateApplicationsActions(PCSpeedUpFree.LogStartupApplicationsServices.StartupAppActionInfo[] actions)
        {
            bool res = true;
            Dictionary<string, PCSpeedUpFree.LogStartupApplicationsServices.StartupAppActionInfo> hashToDefaultAction = new Dictionary<string, PCSpeedUpFree.LogStartupApplicationsServices.StartupAppActionInfo>();
            for (int i = 0; i < actions.Length; i++)
                if (actions[i] != null && actions[i].Action != -1 && actions[i].Count != -1)
                    try
                    {
                        SQLiteParameter[] parameters = new SQLiteParameter[] {
                            new SQLiteParameter("@FileHash", actions[i].FileHash),
                            new SQLiteParameter("@Action", actions[i].Action),
                            new SQLiteParameter("@Count", actions[i].Count)
                        };

                        // INSERT OR REPLACE keyed by (FileHash, Action), the table's primary key,
                        // keeps one count per pair, so a later report overwrites the earlier count
                        // instead of adding to it.
                        ExecuteNonQuery("INSERT OR REPLACE INTO ApplicationsActions(FileHash, Action, Count) VALUES(@FileHash, @Action, @Count);", parameters, true);

                        // The map keeps, for each hash, the entry with the largest Count seen so
                        // far in this call.
                        if (hashToDefaultAction.ContainsKey(actions[i].FileHash))
                        {
                            if (hashToDefaultAction[actions[i].FileHash].Count < actions[i].Count)
                                hashToDefaultAction[actions[i].FileHash] = actions[i];
                        }
                        else
                            hashToDefaultAction.Add(actions[i].FileHash, actions[i]);
                    }
                    catch (Exception e)
                    {
                        Logger.Instance.LogException(e);
                        res = false;
                    }

            // Defaults are written only after all counts are stored, once per hash, using the
            // winning entry's Action.
            foreach (KeyValuePair<string, PCSpeedUpFree.LogStartupApplicationsServices.StartupAppActionInfo> de in hashToDefaultAction)
                try
                {
                    SQLiteParameter[] parameters = new SQLiteParameter[] {
                            new SQLiteParameter("@FileHash", de.Value.FileHash),
                            new SQLiteParameter("@DefaultAction", de.Value.Action),
                        };
                    // The default goes into Applications and into every Startups row linked,
                    // through any scan, to an executable with this hash, so
                    // GetBootApplicationsSummary shows it as that entry's DefaultAction. Both
                    // statements travel in one command string.
                    ExecuteNonQuery("UPDATE Applications SET DefaultAction=@DefaultAction WHERE FileHash=@FileHash; UPDATE Startups SET DefaultAction=@DefaultAction WHERE ID IN (SELECT DISTINCT s.ID FROM Applications a, Startups s, ScanStartupApplications ssa WHERE (a.FileHash=@FileHash) AND (a.ID=ssa.IDApplication) AND (s.ID=ssa.IDStartup));", parameters, true);
                }
                catch (Exception e)
                {
                    Logger.Instance.LogException(e);
                    res = false;
                }

            return res;
        }

        /// <summary>
        /// Writes the service's texts to every Startups row linked, through any scan, to an
        /// executable with the given hash. QuestionParams is split on '|'; all pieces are passed as
        /// format arguments to Question and the last piece becomes Hints, the three-digit string
        /// read by UpdateStartupAction. Example: Question "Do you use {0}?" with QuestionParams
        /// "Editor|102" stores "Do you use Editor?" and Hints "102". A failing entry is logged,
        /// sets the result to false and does not stop the others.
        /// </summary>
        public static bool UpdateApplicationsDetails(PCSpeedUpFree.LogStartupApplicationsServices.StartupAppActionDetail[] details)
        {
            bool res = true;
            for (int i = 0; i < details.Length; i++)
                try
                {
                    string question = "";
                    string hints = "";
                    string[] questionParams = details[i].QuestionParams.Split(new char[] { '|' });
                    // String.Split returns at least one element for any non-null string, so this
                    // branch always runs; a QuestionParams without '|' yields a one-element array
                    // used as both the format argument and Hints.
                    if (questionParams.Length > 0)
                    {
                        // A format item numbered beyond the available pieces makes string.Format
                        // throw, which is caught below and skips this entry.
                        question = string.Format(details[i].Question, questionParams);
                        hints = questionParams.Last<string>();
                    }

                    SQLiteParameter[] parameters = new SQLiteParameter[] {
                            new SQLiteParameter("@FileHash", details[i].FileHash),
                            new SQLiteParameter("@Description", details[i].Description),
                            new SQLiteParameter("@Question", question),
                            new SQLiteParameter("@Hints", hints),
                            new SQLiteParameter("@Note", details[i].Note)
                        };
                    // The text fields are applied to all matching startup rows at once, so entries
                    // sharing an executable get the same question and hints.
                    ExecuteNonQuery("UPDATE Startups SET Description=@Description, Question=@Question, Hints=@Hints, Note=@Note WHERE ID IN (SELECT DISTINCT s.ID FROM Applications a, Startups s, ScanStartupApplications ssa WHERE (a.FileHash=@FileHash) AND (a.ID=ssa.IDApplication) AND (s.ID=ssa.IDStartup));", parameters, true);
                }
                catch (Exception e)
                {
                    Logger.Instance.LogException(e);
                    res = false;
                }

            return res;
        }

        /// <summary>
        /// Background counterpart of UpdateApplicationsActions: the (Hash, Action) counts go into
        /// BGApplicationsActions, and the most frequent action per hash, first seen on ties,
        /// becomes BGApplications.DefaultAction. Nothing is propagated to Startups here.
        /// </summary>
        public static bool UpdateBackgroundApplicationsActions(PCSpeedUpFree.LogStartupApplicationsServices.BackgroundAppActionInfo[] actions)
        {
            bool res = true;
            Dictionary<string, PCSpeedUpFree.LogStartupApplicationsServices.BackgroundAppActionInfo> hashToDefaultAction = new Dictionary<string, PCSpeedUpFree.LogStartupApplicationsServices.BackgroundAppActionInfo>();
            for (int i = 0; i < actions.Length; i++)
                if (actions[i] != null && actions[i].Action != -1 && actions[i].Count != -1)
                    try
                    {
                        SQLiteParameter[] parameters = new SQLiteParameter[] {
                            new SQLiteParameter("@Hash", actions[i].Hash),
                            new SQLiteParameter("@Action", actions[i].Action),
                            new SQLiteParameter("@Count", actions[i].Count)
                        };

                        // The primary key (Hash, Action) makes this overwrite the stored count for
                        // the pair rather than add to it.
                        ExecuteNonQuery("INSERT OR REPLACE INTO BGApplicationsActions(Hash, Action, Count) VALUES(@Hash, @Action, @Count);", parameters, true);

                        if (hashToDefaultAction.ContainsKey(actions[i].Hash))
                        {
                            if (hashToDefaultAction[actions[i].Hash].Count < actions[i].Count)
                                hashToDefaultAction[actions[i].Hash] = actions[i];
                        }
                        else
                            hashToDefaultAction.Add(actions[i].Hash, actions[i]);
                    }
                    catch (Exception e)
                    {
                        Logger.Instance.LogException(e);
                        res = false;
                    }

            // One DefaultAction update per distinct hash, using the entry with the largest Count.
            foreach (KeyValuePair<string, PCSpeedUpFree.LogStartupApplicationsServices.BackgroundAppActionInfo> de in hashToDefaultAction)
                try
                {
                    SQLiteParameter[] parameters = new SQLiteParameter[] {
                            new SQLiteParameter("@Hash", de.Value.Hash),
                            new SQLiteParameter("@DefaultAction", de.Value.Action),
                        };
                    ExecuteNonQuery("UPDATE BGApplications SET DefaultAction=@DefaultAction WHERE Hash=@Hash;", parameters, true);
                }
                catch (Exception e)
                {
                    Logger.Instance.LogException(e);
                    res = false;
                }

            return res;
        }

        /// <summary>
        /// Sums the service's action counts for the executables linked to one startup entry into a
        /// three-slot array indexed by action 0, 1 and 2. DISTINCT removes duplicates produced when
        /// the same executable is linked in several scans. Example: rows (H1, 0, 4), (H1, 2, 1),
        /// (H2, 0, 3) give [7, 0, 1]. Actions outside 0 to 2 and NULL or negative counts are
        /// skipped; with no rows the result stays [0, 0, 0].
        /// </summary>
        public static double[] GetStartupAppsActions(long IDStartup)
        {
            double[] actions = new double[3];
            try
            {
                ExecuteReader(
                    "SELECT DISTINCT aa.FileHash, aa.Action, aa.Count " +
                    "FROM Startups s, ScanStartupApplications ssa, Applications a, ApplicationsActions aa " +
                    "WHERE (s.ID=" + IDStartup + ") AND (a.FileHash=aa.FileHash) AND (s.ID = ssa.IDStartup) AND (ssa.IDApplication = a.ID)",
                    (row) =>
                    {
                        // fileHash is read only to complete the row; the sum depends on action and
                        // count alone.
                        string fileHash = row["FileHash"];
                        long action = (row["Action"] == null ? -1 : Convert.ToInt32(row["Action"]));
                        long count = (row["Count"] == null ? -1 : Convert.ToInt32(row["Count"]));
                        if ((action > -1) &&
                            (action < 3) &&
                            (count > -1))
                        {
                            // action is range-checked above, so it can index the array directly.
                            actions[action] += count;
                        }
                    });
            }
            catch (Exception e)
            {
                Logger.Instance.LogAndReportException(e);
            }
            return actions;
        }

        /// <summary>
        /// Hashes of every executable that appears under any startup entry in any scan, each once;
        /// NULL or empty hashes are dropped.
        /// </summary>
        public static string[] GetStartupAppsHashes()
        {
            List<string> hashes = new List<string>();
            ExecuteReader(
                "SELECT DISTINCT a.FileHash " +
                "FROM Startups s, ScanStartupApplications ssa, Applications a " +
                "WHERE (s.ID = ssa.IDStartup) AND (ssa.IDApplication = a.ID)",
                (row) =>
                {
                    string hash = row["FileHash"];
                    if (!string.IsNullOrEmpty(hash))
                        hashes.Add(hash);
                });
            return hashes.ToArray();
        }

        /// <summary>
        /// Every stored background-application hash, once each, skipping empty values.
        /// </summary>
        public static string[] GetBackgroundAppsHashes()
        {
            List<string> hashes = new List<string>();
            ExecuteReader(
                "SELECT DISTINCT Hash FROM BGApplications",
                (row) =>
                {
                    string hash = row["Hash"];
                    if (!string.IsNullOrEmpty(hash))
                        hashes.Add(hash);
                });
            return hashes.ToArray();
        }

        /// <summary>
        /// Maps each startup entry ID to a file description of its executable. Rows come ordered by
        /// startup ID and then scan ID, and a later row overwrites an earlier one, so the
        /// description from the highest-numbered scan wins. Example: startup 5 linked in scan 2 to
        /// a file described "A" and in scan 7 to one described "B" maps to "B". Entries whose
        /// executables have no description are absent.
        /// </summary>
        public static Dictionary<long, string> GetStartupAppsDescriptions()
        {
            Dictionary<long, string> descriptions = new Dictionary<long, string>();
            ExecuteReader(
                "SELECT DISTINCT s.ID, a.FileDescription " +
                "FROM Startups s, ScanStartupApplications ssa, Applications a " +
                "WHERE (s.ID = ssa.IDStartup) AND (ssa.IDApplication = a.ID) ORDER BY s.ID ASC, ssa.IDScan ASC",
                (row) =>
                {
                    long id = (row["ID"] == null ? -1 : Convert.ToInt32(row["ID"]));
                    string description = row["FileDescription"];
                    if (id != -1 && !string.IsNullOrEmpty(description))
                    {
                        // Overwriting instead of skipping is what lets the newest scan's
                        // description replace older ones.
                        if (!descriptions.ContainsKey(id))
                            descriptions.Add(id, description);
                        else
                            descriptions[id] = description;
                    }
                });
            return descriptions;
        }

        /// <summary>
        /// Links one scan to a startup entry found at a location, with the executable it runs when
        /// one was identified. Location and startup must already carry IDs from GetLocationID and
        /// GetStartupID, and a present ApplicationDetails must carry one from GetApplicationID; any
        /// -1 makes the method return -1 without writing. A missing ApplicationDetails is stored as
        /// NULL.
        /// </summary>
        public static long SaveScanStartupApplication(long scanID, StartupApplication sa)
        {
            if (sa == null || sa.LocationDetails == null || sa.StartupDetails == null || sa.LocationDetails.ID == -1 || sa.StartupDetails.ID == -1 || (sa.ApplicationDetails != null && sa.ApplicationDetails.ID == -1))
                return -1;

            // INSERT OR REPLACE on the four-column primary key means recording the same
            // combination twice in one scan leaves a single row. All IDs are numbers and are
            // concatenated.
            string result = ExecuteScalar("INSERT OR REPLACE INTO ScanStartupApplications(IDScan, IDLocation, IDStartup, IDApplication) VALUES(" + scanID + ", " + sa.LocationDetails.ID + ", " + sa.StartupDetails.ID + ", " + (sa.ApplicationDetails == null ? "NULL" : sa.ApplicationDetails.ID.ToString()) + "); SELECT last_insert_rowid();", true);
            if (result != null) return Convert.ToInt64(result);
            return -1;
        }

        /// <summary>
        /// Service counterpart of SaveScanStartupApplication with the same -1 preconditions. It
        /// uses plain INSERT, so repeating the same combination can violate the primary key; that
        /// failure is logged and reported and -1 is returned.
        /// </summary>
        public static long SaveScanServiceApplication(long scanID, ServiceApplication sa)
        {
            if (sa == null || sa.ServiceDetails == null || sa.ServiceDetails.ID == -1 || (sa.ApplicationDetails != null && sa.ApplicationDetails.ID == -1))
                return -1;

            string result = ExecuteScalar("INSERT INTO ScanServiceApplications(IDScan, IDService, IDApplication) VALUES(" + scanID + ", " + sa.ServiceDetails.ID + ", " + (sa.ApplicationDetails == null ? "NULL" : sa.ApplicationDetails.ID.ToString()) + "); SELECT last_insert_rowid();");
            if (result != null) return Convert.ToInt64(result);
            return -1;
        }

        #endregion

        #region Settings

        /// <summary>
        /// Returns defaultValue only when the lookup gives null, meaning the setting is absent or
        /// the query failed.
        /// </summary>
        public static string GetSettingValue(string name, string defaultValue)
        {
            string result = GetSettingValue(name);
            if (result == null)
                result = defaultValue;
            return result;
        }

        /// <summary>
        /// A null or empty name returns null without querying. Name is UNIQUE in Settings, so at
        /// most one value can match.
        /// </summary>
        public static string GetSettingValue(string name)
        {
            string result = null;
            if (!string.IsNullOrEmpty(name))
            {
                SQLiteParameter[] parameters = new SQLiteParameter[] { new SQLiteParameter("@Name", name), };
                result = ExecuteScalar("SELECT Value FROM Settings WHERE Name=@Name;", parameters);
            }
            return result;
        }

        /// <summary>
        /// Parses a setting with the invariant culture, the same culture SetSettingValue(string,
        /// DateTime) writes with, so values round-trip regardless of regional settings. Missing or
        /// empty values give DateTime.MinValue; a parse failure also gives MinValue and is logged
        /// and reported with the setting name.
        /// </summary>
        public static DateTime GetSettingValueAsDateTime(string name)
        {
            try
            {
                string value = GetSettingValue(name);
                if (string.IsNullOrEmpty(value))
                    return DateTime.MinValue;
                else
                    return DateTime.Parse(value, CultureInfo.InvariantCulture);
            }
            catch (Exception ee)
            {
                string message = string.Format("Error GetSettingValueAsDateTime, name=[{0}]; ", name);
                Logger.Instance.LogAndReportException(message, ee);
            }
            return DateTime.MinValue;
        }

        /// <summary>
        /// Name is UNIQUE, so INSERT OR REPLACE overwrites an existing setting: the old row is
        /// deleted and a new one inserted with a new ID.
        /// </summary>
        public static void SetSettingValue(string name, string value)
        {
            SQLiteParameter[] parameters = new SQLiteParameter[] {
                new SQLiteParameter("@Name", name),
				new SQLiteParameter("@Value", value)
			};
            ExecuteNonQuery("INSERT OR REPLACE INTO Settings(Name, Value) VALUES(@Name, @Value);", parameters, true);
        }

        /// <summary>
        /// Writes the DateTime in invariant form, month/day/year with a 24-hour time, so
        /// GetSettingValueAsDateTime can parse it back on any machine.
        /// </summary>
        public static void SetSettingValue(string name, DateTime value)
        {
            SetSettingValue(name, value.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// After this, GetSettingValue returns null and the defaultValue overload its default.
        /// </summary>
        public static void DeleteSettingValue(string name)
        {
            SQLiteParameter[] parameters = new SQLiteParameter[] { new SQLiteParameter("@Name", name), };
            ExecuteNonQuery("DELETE FROM Settings WHERE Name=@Name;", parameters, true);
        }

        /// <summary>
        /// Writes the user's current view of each service problem into its Description as
        /// "&lt;needed&gt;;&lt;QuestionCategory&gt;;&lt;SafetyLevel&gt;", where needed is -1 for no
        /// answer, or True or False. The format arguments are out of column order: {0} is the
        /// needed flag, {1} QuestionCategory, {2} and {3} the escaped key and value names in the
        /// WHERE clause, and {4} SafetyLevel. Example: IsNeeded true, category 3 and safety 2 give
        /// "True;3;2".
        /// </summary>
        public static void UpdateUnnecessaryService(ObservableCollection<ServiceProblem> serviceProblems)
        {
            StringBuilder commandUpdateStr = new StringBuilder();
            foreach (ServiceProblem sp in serviceProblems)
            {
                commandUpdateStr.Append(string.Format("UPDATE RegistryProblems SET Description='{0};{1};{4}' WHERE Category='SERVICE' AND KeyName='{2}' AND ValueName='{3}'; ",
                    (sp.IsNeeded==null)?"-1":(((bool)sp.IsNeeded)?"True":"False"),sp.QuestionCategory, EscapeSqlString(sp.KeyName), EscapeSqlString(sp.ValueName), sp.SafetyLevel));
                
            }
            // All updates travel as one batch string in a single call.
            ExecuteNonQuery(commandUpdateStr.ToString(), true);
        }

        /// <summary>
        /// Same update as UpdateUnnecessaryService but with the prefix ANSWERED, giving
        /// "ANSWERED;&lt;needed&gt;;&lt;QuestionCategory&gt;;&lt;SafetyLevel&gt;", for example
        /// "ANSWERED;False;3;2". DeleteOldUnAnsweredServiceProblems keeps exactly the SERVICE rows
        /// whose Description starts with that prefix. The argument order differs from
        /// UpdateUnnecessaryService: here {0} and {1} are the key and value names.
        /// </summary>
        public static void SavedAnsweredUnnecessaryService(ObservableCollection<ServiceProblem> serviceProblems)
        {
            StringBuilder commandUpdateStr = new StringBuilder();
            foreach (ServiceProblem sp in serviceProblems)
            {
                commandUpdateStr.Append(string.Format("UPDATE RegistryProblems SET Description='ANSWERED;{2};{3};{4}' WHERE Category='SERVICE' AND KeyName='{0}' AND ValueName='{1}'; ",EscapeSqlString(sp.KeyName), EscapeSqlString(sp.ValueName),
                    (sp.IsNeeded == null) ? "-1" : (((bool)sp.IsNeeded) ? "True" : "False"), sp.QuestionCategory, sp.SafetyLevel));
            }
            ExecuteNonQuery(commandUpdateStr.ToString(), true);
        }

        #endregion

        #region RegistryProblems

        /// <summary>
        /// Records one registry change with its category. Inserted is App.lastActionStart, so every
        /// problem saved during the same action shares one timestamp, which LoadRestorationPoints
        /// lists and DeleteRegistryProblem and LoadRegistryProblems select by. The unique index on
        /// (Category, KeyName, ValueName, Inserted) rejects the same key and value twice within one
        /// action. LoadRegistryProblems expects Binary and Unknown values as Base64 text and DWord
        /// and QWord values as decimal text.
        /// </summary>
        public static void AddRegistryProblem(string category, RegistryProblem registryProblem)
        {
            if (string.IsNullOrEmpty(category) || registryProblem == null)
                return;

            // ValueKind and Action are stored by enum name so LoadRegistryProblems can parse them
            // back.
            SQLiteParameter[] parameters = new SQLiteParameter[] {
                new SQLiteParameter("@Category", category),
				new SQLiteParameter("@KeyName", registryProblem.KeyName),
				new SQLiteParameter("@ValueName", registryProblem.ValueName),
				new SQLiteParameter("@ValueKind", registryProblem.ValueKind.ToString()),
				new SQLiteParameter("@Value", registryProblem.Value),
				new SQLiteParameter("@OldValue", registryProblem.OldValue),
				new SQLiteParameter("@Action", registryProblem.Action.ToString()),
				new SQLiteParameter("@Description", registryProblem.Description),
				new SQLiteParameter("@Inserted", App.lastActionStart),
			};
            ExecuteNonQuery("INSERT INTO RegistryProblems(Category, KeyName, ValueName, ValueKind, Value, OldValue, Action, Description, Inserted) VALUES(@Category, @KeyName, @ValueName, @ValueKind, @Value, @OldValue, @Action, @Description, @Inserted);", parameters, true);
        }

        /// <summary>
        /// Removes one recorded change from a given action. restorationPoint is matched against
        /// DATETIME(Inserted), SQLite's normalised "YYYY-MM-DD HH:MM:SS" text, so it must be in
        /// that form; it is escaped and concatenated while the key fields are parameters.
        /// </summary>
        public static void DeleteRegistryProblem(string category, RegistryProblem registryProblem, string restorationPoint)
        {
            if (string.IsNullOrEmpty(category) || registryProblem == null)
                return;

            SQLiteParameter[] parameters = new SQLiteParameter[] {
                new SQLiteParameter("@Category", category),
				new SQLiteParameter("@KeyName", registryProblem.KeyName),
				new SQLiteParameter("@ValueName", registryProblem.ValueName),
			};
            ExecuteNonQuery("DELETE FROM RegistryProblems WHERE Category=@Category AND KeyName=@KeyName AND ValueName=@ValueName AND DATETIME(Inserted) = '" + EscapeSqlString(restorationPoint) + "';", parameters, true);
        }

        /// <summary>
        /// Deletes every SERVICE problem for the services whose entry in the map has the value
        /// "False" (bool.FalseString, compared case-sensitively). Keys have the form
        /// "&lt;KeyName&gt;?&lt;rest&gt;" and only the part before the first '?' is used, so all
        /// value names under that key go. Example: {"Svc?Start": "False"} deletes every SERVICE row
        /// with KeyName 'Svc'; {"Svc?Start": "True"} deletes nothing.
        /// </summary>
        public static void DeleteUnansweredService(Dictionary<string, string> service)
        {
            StringBuilder commandUpdateStr = new StringBuilder();
            foreach (KeyValuePair<string, string> kvp in service)
            {
                if (kvp.Value == bool.FalseString)
                {
                    // A key without '?' splits into one element, the whole key, which is then used
                    // as KeyName.
                    string[] keyParts = kvp.Key.Split('?');

                    if (!string.IsNullOrEmpty(keyParts[0]))
                    {
                        string key=keyParts[0];
                        commandUpdateStr.Append(string.Format("DELETE FROM RegistryProblems WHERE Category='SERVICE' AND KeyName='{0}'; ", EscapeSqlString(key) ));
                    }
                }
            }
            ExecuteNonQuery(commandUpdateStr.ToString(), true);
        }

        /// <summary>
        /// Clears every category except RESTORE and SERVICE, so restoration data and service
        /// answers survive.
        /// </summary>
        public static void DeleteOldRegistryProblems()
        {
            ExecuteNonQuery("DELETE FROM RegistryProblems WHERE Category<>'RESTORE' AND Category<>'SERVICE';", true);
        }

        /// <summary>
        /// Keeps SERVICE rows whose Description begins with ANSWERED, as written by
        /// SavedAnsweredUnnecessaryService, and deletes the rest of that category. SQLite's LIKE
        /// ignores case for ASCII letters, so a lower-case prefix also counts as answered.
        /// </summary>
        public static void DeleteOldUnAnsweredServiceProblems()
        {
            ExecuteNonQuery("DELETE FROM RegistryProblems WHERE Category='SERVICE' AND Description not like 'ANSWERED%';", true);
        }

        /// <summary>
        /// Removes answered and unanswered service problems alike.
        /// </summary>
        public static void DeleteAllServiceProblems()
        {
            ExecuteNonQuery("DELETE FROM RegistryProblems WHERE Category='SERVICE';", true);
        }

        /// <summary>
        /// Loads one category's problems, optionally only those from one action timestamp. inserted
        /// is compared with DATETIME(Inserted), so it must use SQLite's "YYYY-MM-DD HH:MM:SS" form;
        /// null or empty means all timestamps. An unparsable Action or ValueKind name throws inside
        /// the callback, which ends ExecuteReader's loop, so the rows after it are not returned.
        /// </summary>
        public static List<RegistryProblem> LoadRegistryProblems(string category, string inserted)
        {
            List<RegistryProblem> registryProblems = new List<RegistryProblem>();
            ExecuteReader("SELECT * FROM RegistryProblems WHERE Category='" + EscapeSqlString(category) + "'" + (string.IsNullOrEmpty(inserted) ? "" : " AND DATETIME(Inserted) = '" + EscapeSqlString(inserted) + "'") + ";",
                (row) =>
                {
                    RegistryProblem registryProblem = new RegistryProblem();
                    // Enum names are parsed ignoring case, so stored text need only match a member
                    // name in letters.
                    registryProblem.Action = (RegistryProblem.ActionType)(Enum.Parse(typeof(RegistryProblem.ActionType), row["Action"], true));
                    registryProblem.Description = row["Description"];
                    registryProblem.Category = row["Category"];
                    registryProblem.KeyName = row["KeyName"];
                    registryProblem.ValueName = row["ValueName"];
                    registryProblem.ValueKind = (RegistryValueKind)(Enum.Parse(typeof(RegistryValueKind), row["ValueKind"], true));
                    registryProblem.Value = row["Value"];
                    registryProblem.OldValue = row["OldValue"];
                    // Value and OldValue come back as text. String, ExpandString and MultiString
                    // keep that text; other kinds are converted back to their registry types
                    // below.
                    if (registryProblem.ValueKind != RegistryValueKind.String &&
                        registryProblem.ValueKind != RegistryValueKind.ExpandString &&
                        registryProblem.ValueKind != RegistryValueKind.MultiString)
                    {
                        // An empty stored value becomes null for non-string kinds rather than an
                        // empty array or zero.
                        if (string.IsNullOrEmpty((string)registryProblem.Value))
                            registryProblem.Value = null;
                        else
                            switch (registryProblem.ValueKind)
                            {
                                case RegistryValueKind.Unknown:
                                // Unknown is grouped with Binary, so both decode from Base64 to a
                                // byte array. Kinds not listed, such as None, keep the raw text.
                                case RegistryValueKind.Binary: registryProblem.Value = Convert.FromBase64String((string)registryProblem.Value); break;
                                // DWord and QWord are parsed as decimal integers; for example
                                // "255" becomes the int 255.
                                case RegistryValueKind.DWord: registryProblem.Value = Convert.ToInt32((string)registryProblem.Value); break;
                                case RegistryValueKind.QWord: registryProblem.Value = Convert.ToInt64((string)registryProblem.Value); break;
                            }

                        // OldValue follows the same rules as Value, so the original typed value is
                        // available to write back.
                        if (string.IsNullOrEmpty((string)registryProblem.OldValue))
                            registryProblem.OldValue = null;
                        else
                            switch (registryProblem.ValueKind)
                            {
                                case RegistryValueKind.Unknown:
                                case RegistryValueKind.Binary: registryProblem.OldValue = Convert.FromBase64String((string)registryProblem.OldValue); break;
                                case RegistryValueKind.DWord: registryProblem.OldValue = Convert.ToInt32((string)registryProblem.OldValue); break;
                                case RegistryValueKind.QWord: registryProblem.OldValue = Convert.ToInt64((string)registryProblem.OldValue); break;
                            }
                    }
                    
                    registryProblems.Add(registryProblem);
                });
            return registryProblems;
        }

        /// <summary>
        /// Lists each distinct action timestamp that has RESTORE rows, as the raw stored text.
        /// There is no ORDER BY, so the order is whatever SQLite returns.
        /// </summary>
        public static List<string> LoadRestorationPoints()
        {
            List<string> restorationPoints = new List<string>();
            ExecuteReader("SELECT DISTINCT(Inserted) FROM RegistryProblems WHERE Category='RESTORE'",
                (row) =>
                {
                    string restorationPoint = row["Inserted"];
                    restorationPoints.Add(restorationPoint);
                });
            return restorationPoints;
        }

        #endregion

        #region BootApplications

        /// <summary>
        /// Stores one process observed during a boot. IDBoot must already point at a Boots row; a
        /// null argument or -1 returns -1. The *Children columns are not set by this insert, and
        /// GetBootApplicationsSummary reads NULL there as 0. Returns the new ID or -1.
        /// </summary>
        public static long SaveBootApplication(BootApplicationDetails bad)
        {
            if (bad == null || bad.IDBoot == -1)
                return -1;

            SQLiteParameter[] parameters = new SQLiteParameter[] {
                new SQLiteParameter("@IDBoot", bad.IDBoot),
				new SQLiteParameter("@ProcessId", bad.ProcessId),
				new SQLiteParameter("@ParentProcessId", bad.ParentProcessId),
				new SQLiteParameter("@Name", bad.Name),
				new SQLiteParameter("@CommandLine", bad.CommandLine),
				new SQLiteParameter("@CreationDate", bad.CreationDate),
				new SQLiteParameter("@LoadTime", bad.LoadTime),
				new SQLiteParameter("@TotalProcessorTime", bad.TotalProcessorTime),
				new SQLiteParameter("@TotalTransferCount", bad.TotalTransferCount),
				new SQLiteParameter("@PeakVirtualMemory", bad.PeakVirtualMemory),
			};

            string result = ExecuteScalar("INSERT INTO BootApplications(IDBoot, ProcessId, ParentProcessId, Name, CommandLine, CreationDate, LoadTime, TotalProcessorTime, TotalTransferCount, PeakVirtualMemory) VALUES(@IDBoot, @ProcessId, @ParentProcessId, @Name, @CommandLine, @CreationDate, @LoadTime, @TotalProcessorTime, @TotalTransferCount, @PeakVirtualMemory); SELECT last_insert_rowid();", parameters, true);
            if (result != null) return Convert.ToInt64(result);
            return -1;
        }

        /// <summary>
        /// Builds the startup list shown to the user: each startup entry linked to an executable,
        /// with location, actions, service texts and boot statistics averaged over all boots.
        /// skipUseDefaultActions true keeps only entries whose UseDefaultAction is false. Sorting
        /// puts the slowest first by average load time, 0.5 when there is no boot data, plus the
        /// children's average, 0 when absent; ties sort by name ignoring case. Example: 2.0 + 1.5 =
        /// 3.5 sorts before an entry with no boot data at 0.5.
        /// </summary>
        public static BootApplicationSummary[] GetBootApplicationsSummary(bool skipUseDefaultActions)
        {
            List<BootApplicationSummary> applications = new List<BootApplicationSummary>();
            // Joins Startups to their scan links and locations, then to q, the per-CommandLine
            // averages over every BootApplications row, matched to ValueData exactly or after
            // trimming spaces and double quotes from both ends, then to Applications for the path.
            // s.DefaultAction is qualified because Applications also has a DefaultAction column.
            // The IS NOT NULL filter drops entries never linked to an executable, so the outer
            // join on ScanStartupApplications acts like an inner one. DISTINCT collapses repeats
            // from the same link in several scans.
            ExecuteReader("SELECT DISTINCT s.ID, ssa.IDApplication, a.FilePath, " +
                "ValueName, Path, ValueData, ValueType, " +
                "Action, s.DefaultAction, UseDefaultAction, Description, Question, Answer, Hints, Note, " +
                "q.* " +
                "FROM Startups s LEFT OUTER JOIN ScanStartupApplications ssa ON (s.ID = ssa.IDStartup) " +
                "LEFT OUTER JOIN Locations l ON (ssa.IDLocation = l.ID) " +
                "LEFT OUTER JOIN (SELECT CommandLine, AVG(LoadTime) AS AvgLoadingTime, AVG(TotalProcessorTime) AS AvgTotalProcessorTime, AVG(TotalTransferCount) AS AvgTotalTransferCount, AVG(PeakVirtualMemory) AS AvgPeakVirtualMemory, AVG(LoadTimeChildren) AS AvgLoadingTimeCH, AVG(TotalProcessorTimeChildren) AS AvgTotalProcessorTimeCH, AVG(TotalTransferCountChildren) AS AvgTotalTransferCountCH, AVG(PeakVirtualMemoryChildren) AS AvgPeakVirtualMemoryCH FROM BootApplications GROUP BY CommandLine) q ON (q.CommandLine = ValueData) OR (TRIM(q.CommandLine, ' \"') = TRIM(ValueData, ' \"')) " +
                "LEFT OUTER JOIN Applications a ON (ssa.IDApplication = a.ID) WHERE ssa.IDApplication IS NOT NULL " +
                "ORDER BY (IFNULL(AvgLoadingTime, 0.5)+IFNULL(AvgLoadingTimeCH, 0)) DESC, ValueName COLLATE NOCASE ASC;",
                (row) =>
                {
                    BootApplicationSummary bas = new BootApplicationSummary();
                    bas.ID = (row["ID"] == null ? -1 : long.Parse(row["ID"], CultureInfo.InvariantCulture));
                    bas.IDApplication = (row["IDApplication"] == null ? -1 : long.Parse(row["IDApplication"], CultureInfo.InvariantCulture));
                    bas.FilePath = (row["FilePath"] == null ? "" : row["FilePath"]);
                    bas.Name = (row["ValueName"] == null ? "" : row["ValueName"]);
                    bas.Path = (row["Path"] == null ? "" : row["Path"]);
                    bas.Value = (row["ValueData"] == null ? "" : row["ValueData"]);
                    bas.Type = (row["ValueType"] == null ? "" : row["ValueType"]);
                    // A NULL DefaultAction shows as Running and a NULL Action as Null, so an entry
                    // without service data or user choice reads as running with no choice made; a
                    // NULL UseDefaultAction counts as true.
                    bas.DefaultAction = (row["DefaultAction"] == null ? BootApplicationSummary.ActionType.Running : (BootApplicationSummary.ActionType)Enum.ToObject(typeof(BootApplicationSummary.ActionType), long.Parse(row["DefaultAction"], CultureInfo.InvariantCulture)));
                    bas.UseDefaultAction = (row["UseDefaultAction"] == null ? true : Convert.ToBoolean(int.Parse(row["UseDefaultAction"], CultureInfo.InvariantCulture)));
                    bas.Action = (row["Action"] == null ? BootApplicationSummary.ActionType.Null : (BootApplicationSummary.ActionType)Enum.ToObject(typeof(BootApplicationSummary.ActionType), long.Parse(row["Action"], CultureInfo.InvariantCulture)));
                    bas.Description = (row["Description"] == null ? "" : row["Description"]);
                    bas.Question = (row["Question"] == null ? "" : row["Question"]);
                    bas.Answer = (row["Answer"] == null ? "" : row["Answer"]);
                    bas.Hints = (row["Hints"] == null ? "" : row["Hints"]);
                    bas.Note = (row["Note"] == null ? "" : row["Note"]);
                    // A missing average load time becomes 1, not the 0.5 used for sorting, while
                    // the other missing averages become 0.
                    bas.AverageLoadingTime = (row["AvgLoadingTime"] == null ? 1 : double.Parse(row["AvgLoadingTime"], CultureInfo.InvariantCulture));
                    bas.AverageTotalProcessorTime = (row["AvgTotalProcessorTime"] == null ? 0 : double.Parse(row["AvgTotalProcessorTime"], CultureInfo.InvariantCulture));
                    bas.AverageTotalTransferCount = (row["AvgTotalTransferCount"] == null ? 0 : double.Parse(row["AvgTotalTransferCount"], CultureInfo.InvariantCulture));
                    bas.AveragePeakVirtualMemory = (row["AvgPeakVirtualMemory"] == null ? 0 : double.Parse(row["AvgPeakVirtualMemory"], CultureInfo.InvariantCulture));
                    bas.AverageLoadingTimeChildren = (row["AvgLoadingTimeCH"] == null ? 0 : double.Parse(row["AvgLoadingTimeCH"], CultureInfo.InvariantCulture));
                    bas.AverageTotalProcessorTimeChildren = (row["AvgTotalProcessorTimeCH"] == null ? 0 : double.Parse(row["AvgTotalProcessorTimeCH"], CultureInfo.InvariantCulture));
                    bas.AverageTotalTransferCountChildren = (row["AvgTotalTransferCountCH"] == null ? 0 : double.Parse(row["AvgTotalTransferCountCH"], CultureInfo.InvariantCulture));
                    bas.AveragePeakVirtualMemoryChildren = (row["AvgPeakVirtualMemoryCH"] == null ? 0 : double.Parse(row["AvgPeakVirtualMemoryCH"], CultureInfo.InvariantCulture));
                    bas.IsSelected = false;
                    // With skipUseDefaultActions false every row is kept; with true only rows
                    // carrying an explicit override.
                    if (!skipUseDefaultActions || !bas.UseDefaultAction)
                        applications.Add(bas);
                });

            return applications.ToArray();
        }

        #endregion

        #region Boots

        /// <summary>
        /// Returns the newest boot and, through previous, the one before it, both limited to boots
        /// whose UptimeAtIdle is at most 900. Rows arrive newest first by ID, and the counter i
        /// sends the first to the return value and the second to previous; either is null when
        /// fewer rows exist. NULL numeric columns become -1.
        /// </summary>
        public static BootDetails GetLastBootDetails(out BootDetails previous)
        {
            BootDetails last = null;
            BootDetails preLast = null;
            // Counts rows delivered so far; LIMIT 2 keeps it at 0 or 1 inside the callback.
            int i = 0;
            ExecuteReader("SELECT * FROM Boots WHERE UptimeAtIdle <= 900 ORDER BY ID DESC LIMIT 2",
                (row) =>
                {
                    DateTime idle = DateTime.MinValue;
                    try
                    {
                        // Idle is parsed from the compact 14-character "yyyyMMddHHmmss" form when
                        // it has that length and with DateTime.Parse otherwise. A failure is
                        // reported and leaves DateTime.MinValue, and the boot is still returned.
                        if (row["Idle"] != null)
                        {
                            if (row["Idle"].Length == 14)
                                idle = DateTime.ParseExact(row["Idle"], "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
                            else
                                idle = DateTime.Parse(row["Idle"]);
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.Instance.LogAndReportException("[Idle]=" + row["Idle"], e);
                    }
                    if (i == 0)
                    {
                        last = new BootDetails();
                        last.ID = (row["ID"] == null ? -1 : Convert.ToInt64(row["ID"]));
                        last.Idle = idle;
                        last.LoginToIdle = (row["LoginToIdle"] == null ? -1 : double.Parse(row["LoginToIdle"], CultureInfo.InvariantCulture));
                        last.WinlogonToIdle = (row["WinlogonToIdle"] == null ? -1 : double.Parse(row["WinlogonToIdle"], CultureInfo.InvariantCulture));
                        last.UptimeAtIdle = (row["UptimeAtIdle"] == null ? -1 : double.Parse(row["UptimeAtIdle"], CultureInfo.InvariantCulture));
                        last.USBCacheActive = (row["USBCacheActive"] == null ? -1 : int.Parse(row["USBCacheActive"], CultureInfo.InvariantCulture));
                    }
                    else if (i == 1)
                    {
                        preLast = new BootDetails();
                        preLast.ID = (row["ID"] == null ? -1 : Convert.ToInt64(row["ID"]));
                        preLast.Idle = idle;
                        preLast.LoginToIdle = (row["LoginToIdle"] == null ? -1 : double.Parse(row["LoginToIdle"], CultureInfo.InvariantCulture));
                        preLast.WinlogonToIdle = (row["WinlogonToIdle"] == null ? -1 : double.Parse(row["WinlogonToIdle"], CultureInfo.InvariantCulture));
                        preLast.UptimeAtIdle = (row["UptimeAtIdle"] == null ? -1 : double.Parse(row["UptimeAtIdle"], CultureInfo.InvariantCulture));
                        preLast.USBCacheActive = (row["USBCacheActive"] == null ? -1 : int.Parse(row["USBCacheActive"], CultureInfo.InvariantCulture));
                    }
                    i++;
                });

            // previous is assigned here rather than in the callback because an out parameter
            // cannot be used inside a lambda.
            previous = preLast;

            return last;
        }

        /// <summary>
        /// Returns list of windows boot times from DB
        /// </summary>
        /// <param name="maxDays">Maximum day count for boot times</param>
        /// <returns>list of boot times</returns>
        public static List<HistoryStartupControl.WindowsBoottime> GetLastBootDetails(int maxDays)
        {
            // Rows are collected in any order and sorted at the end.
            var listOfBoots = new ObservableCollection<HistoryStartupControl.WindowsBoottime>();
            // Same UptimeAtIdle limit as the two-boot overload, but over all boots.
            ExecuteReader("SELECT * FROM Boots WHERE UptimeAtIdle <= 900;",
                delegate(Dictionary<string, string> row)
                {
                    DateTime idle = DateTime.MinValue;
                    try
                    {
                        // Same Idle parsing as the two-boot overload: compact 14-character form or
                        // general parse, with MinValue on failure.
                        if (row["Idle"] != null)
                        {
                            if (row["Idle"].Length == 14)
                                idle = DateTime.ParseExact(row["Idle"], "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
                            else
                                idle = DateTime.Parse(row["Idle"]);
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.Instance.LogAndReportException("[Idle]=" + row["Idle"], e);
                    }

                    // maxDays -1 disables the age filter; otherwise a boot is kept while the whole
                    // days since Idle are fewer than maxDays. Example with maxDays 7: a boot 6
                    // days 23 hours ago has Days 6 and is kept, one 7 days 1 hour ago has Days 7
                    // and is dropped. A failed Idle parse leaves MinValue, which counts as
                    // hundreds of thousands of days old.
                    if (maxDays == -1 || (DateTime.Now - idle).Days < maxDays)
                    {
                        HistoryStartupControl.WindowsBoottime wt =
                            new HistoryStartupControl.WindowsBoottime();
                        wt.TimeCreated = idle;
                        wt.BootTime = string.IsNullOrEmpty(row["UptimeAtIdle"]) ? -1 : double.Parse(row["UptimeAtIdle"], CultureInfo.InvariantCulture);
                        // Boots with an empty UptimeAtIdle get -1 and are left out of the list.
                        if (wt.BootTime != -1)
                        {
                            listOfBoots.Add(wt);
                        }
                    }
                });

            // Newest Idle first.
            return listOfBoots.OrderByDescending(x => x.TimeCreated).ToList();
        }

        /// <summary>
        /// Collects boot timings for the online service by send status: null selects rows whose
        /// Status is still NULL, which UpdateSentBoottimeInfos later sets to 1; a number selects
        /// rows with that Status. Timings are rounded to Int16 and the cache flag to SByte.
        /// </summary>
        public static List<PCSpeedUpFree.LogStartupApplicationsServices.BoottimeInfo> GetBoottimeInfos(int? status)
        {
            List<PCSpeedUpFree.LogStartupApplicationsServices.BoottimeInfo> list = new List<PCSpeedUpFree.LogStartupApplicationsServices.BoottimeInfo>();
            ExecuteReader("SELECT * FROM Boots WHERE Status " + (!status.HasValue ? "IS NULL" : " = " + status.ToString()) + ";",
                delegate(Dictionary<string, string> row)
                {
                    DateTime idle = DateTime.MinValue;
                    try
                    {
                        if (row["Idle"] != null)
                        {
                            if (row["Idle"].Length == 14)
                                idle = DateTime.ParseExact(row["Idle"], "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
                            else
                                idle = DateTime.Parse(row["Idle"]);
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.Instance.LogAndReportException("[Idle]=" + row["Idle"], e);
                    }
                    try
                    {
                        PCSpeedUpFree.LogStartupApplicationsServices.BoottimeInfo bt = new PCSpeedUpFree.LogStartupApplicationsServices.BoottimeInfo();
                        bt.IdleAt = idle;
                        // Convert.ToInt16 rounds to the nearest integer, halves to even: "45.6"
                        // gives 46 and "44.5" gives 44. A value outside -32768 to 32767 throws
                        // OverflowException; that row is logged with its raw values and skipped
                        // while the rest continue.
                        bt.LoginToIdle = Convert.ToInt16(string.IsNullOrEmpty(row["LoginToIdle"]) ? -1 : double.Parse(row["LoginToIdle"], CultureInfo.InvariantCulture));
                        bt.WinlogonToIdle = Convert.ToInt16(string.IsNullOrEmpty(row["WinlogonToIdle"]) ? -1 : double.Parse(row["WinlogonToIdle"], CultureInfo.InvariantCulture));
                        bt.UptimeAtIdle = Convert.ToInt16(string.IsNullOrEmpty(row["UptimeAtIdle"]) ? -1 : double.Parse(row["UptimeAtIdle"], CultureInfo.InvariantCulture));
                        // The cache flag must fit in a signed byte; a missing value becomes -1.
                        bt.CacheActive = Convert.ToSByte(string.IsNullOrEmpty(row["USBCacheActive"]) ? -1 : int.Parse(row["USBCacheActive"], CultureInfo.InvariantCulture));
                        list.Add(bt);
                    }
                    catch (OverflowException oe)
                    {
                        Logger.Instance.LogException(new ArgumentException("LoginToIdle=" + row["LoginToIdle"] + ", WinlogonToIdle=" + row["WinlogonToIdle"] + ", UptimeAtIdle=" + row["UptimeAtIdle"] + ", USBCacheActive=" + row["USBCacheActive"], oe));
                    }
                });
            return list;
        }

        /// <summary>
        /// Marks every unsent boot row as sent. Rows added after the unsent list was read but
        /// before this call are marked too, so call it right after the send that used that list.
        /// </summary>
        public static void UpdateSentBoottimeInfos()
        {
            try
            {
                ExecuteNonQuery("UPDATE Boots SET Status=1 WHERE Status IS NULL;", true);
            }
            catch (Exception e)
            {
                Logger.Instance.LogException(e);
            }
        }

        #endregion

        #region UC_STAT

        /// <summary>
        /// Returns the speed in bytes per second and access time in milliseconds of the fixed drive
        /// with the lowest letter, or null when there is no fixed drive or its values do not parse.
        /// </summary>
        public static Tuple<long, double> GetHDDSpeed()
        {
            Tuple<long, double> retVal = null;
            ExecuteReader("SELECT drive, SpeedInBytesPerSec, AccessTimeInMs FROM UC_DRIVES WHERE DriveType='fixed' ORDER BY drive ASC LIMIT 1;",
                delegate(Dictionary<string, string> row)
                {
                    try
                    {
                        // Appending "" turns a null column into an empty string, so Int64.Parse
                        // throws a format error that is caught and reported below.
                        long speed = Int64.Parse(row["SpeedInBytesPerSec"] + "");
                        double accesstime = Double.Parse(row["AccessTimeInMs"] + "", CultureInfo.InvariantCulture);
                        retVal = Tuple.Create(speed, accesstime);
                    }
                    catch (Exception e)
                    {
                        Logger.Instance.LogAndReportException(e);
                    }
                });
            return retVal;
        }

        /// <summary>
        /// Returns the fixed drives whose measured access time is below 3.0 ms, keyed by letter
        /// with a colon appended, for example "C:", mapped to that access time. drive is the
        /// UC_DRIVES primary key, so no key repeats; a row with an empty letter is skipped.
        /// </summary>
        public static Dictionary<string, double> GetSSDDrive()
        {
            var listSSD = new Dictionary<string,double>();
            ExecuteReader("SELECT drive, AccessTimeInMs FROM UC_DRIVES WHERE DriveType='fixed' AND AccessTimeInMs < 3.0;",
                delegate(Dictionary<string, string> row)
                {
                    try
                    {
                        var driveInfo = new DBDriveInfo();
                        driveInfo.Name = row["drive"] == null ? String.Empty : row["drive"] + "";
                        if (!String.IsNullOrEmpty(driveInfo.Name))
                        {
                            // The colon is added only after the emptiness check, so an empty name
                            // never becomes ":".
                            driveInfo.Name += ":";
                            driveInfo.AccessTime = Double.Parse(row["AccessTimeInMs"] + "", CultureInfo.InvariantCulture);
                            listSSD.Add(driveInfo.Name, driveInfo.AccessTime);
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.Instance.LogAndReportException(e);
                    }
                });
            return listSSD;
        }
        #endregion

        /// <summary>
        /// Method delete last toolbar result
        /// </summary>
        public static void DeleteLastToolbarResult()
        {
            try
            {
                // Calls db directly rather than ExecuteNonQuery, so there is no parameter
                // processing or null check; a null db throws here and is caught below. Every row
                // is removed, not only the newest results.
                db.ExecuteNonQuery("DELETE FROM BLToolbarResults;");
            }
            catch (Exception e)
            {
                Logger.Instance.LogAndReportException(e);
            }
        }

        /// <summary>
        /// Method get toolbar list from DB
        /// </summary>
        /// <returns>List of type BrowserExtensionProblem</returns>
        public static ObservableCollection<BrowserExtensionProblem> GetToolbarList()
        {
            ObservableCollection<BrowserExtensionProblem> listOfToolbars = new ObservableCollection<BrowserExtensionProblem>();
            try
            {
                // The union selects every row for a specific browser (WebBrowser not '0') plus the
                // '0' rows whose Silent is 'true'; other '0' rows are never listed. UNION also
                // removes duplicate rows. Sorting is by name, then browser code.
                ExecuteReader("Select a.Name, a.Location , a.WebBrowser , a.Silent FROM " +
                    "( " +
                    "Select Name, Location ,WebBrowser , Silent from BLToolbars WHERE WebBrowser != '0' " +
                    "Union " +
                    "Select Name, Location ,WebBrowser , Silent from BLToolbars WHERE Silent like 'true') a order by a.Name,a.WebBrowser;",
                    delegate(Dictionary<string, string> row)
                    {
                        try
                        {
                            BrowserExtensionProblem browserProblem = new BrowserExtensionProblem();
                            browserProblem.Name = row["Name"]+"";
                            // WebBrowser holds codes '0' to '3'; Enum.Parse accepts numeric
                            // strings, so each maps to the BrowserType member with that underlying
                            // value.
                            browserProblem.TypeOfBrowser = (BrowserType)Enum.Parse(typeof(BrowserType), row["WebBrowser"], false);
                            browserProblem.Location = row["Location"] + "";
                            // Silent is true only for a non-empty value that bool.Parse reads as
                            // true; a value it cannot read throws, and the row is reported and
                            // skipped.
                            browserProblem.Silent = !string.IsNullOrEmpty(row["Silent"]) && bool.Parse(row["Silent"]);
                            listOfToolbars.Add(browserProblem);
                        }
                        catch (Exception e)
                        {
                            Logger.Instance.LogAndReportException(e);
                        }
                    });
            }
            catch (Exception e)
            {
                Logger.Instance.LogAndReportException(e);
            }
            return listOfToolbars;        
        }

        /// <summary>
        /// Method get list of detected toolbars
        /// </summary>
        /// <returns>List of type BrowserExtensionProblem</returns>
        public static ObservableCollection<BrowserExtensionProblem> GetDetectedToolbars(Status status)
        {
            ObservableCollection<BrowserExtensionProblem> listOfDetectedToolbars = new ObservableCollection<BrowserExtensionProblem>();
            try
            {
                // Status is matched against the text that AddDetectedToolbar stores from
                // ExtensionStatus.ToString(), so both sides must use the same enum names.
                string query = string.Format("Select Name, WebBrowser, ExtensionType, Location from BLToolbarResults WHERE Status='{0}' order by ExtensionType,WebBrowser;", status.ToString());
                ExecuteReader(query,
                    delegate(Dictionary<string, string> row)
                    {
                        try
                        {
                            BrowserExtensionProblem browserProblem = new BrowserExtensionProblem();
                            browserProblem.Name = row["Name"] + "";
                            // Entries whose names contain either of two listed names start
                            // unselected; every other detection starts selected.
                            if (browserProblem.Name.Contains("AVG Security") || browserProblem.Name.Contains("McAfee SiteAdvisor"))
                                browserProblem.IsSelected = false;
                            else
                                browserProblem.IsSelected = true;
                            browserProblem.TypeOfBrowser = (BrowserType)Enum.Parse(typeof(BrowserType), row["WebBrowser"], false);
                            browserProblem.ExtensionType = (ExtensionType)Enum.Parse(typeof(ExtensionType), row["ExtensionType"], false);
                            // REGISTRY locations may hold "key;value". Exactly two parts fill
                            // KeyName and ValueName and keep the full text as Location; any other
                            // count uses only the first part for both Location and KeyName and
                            // leaves ValueName unset. Example: "HKEY_LOCAL_MACHINE\X;Y" gives
                            // KeyName "HKEY_LOCAL_MACHINE\X" and ValueName "Y".
                            if (browserProblem.ExtensionType == ExtensionType.REGISTRY)
                            {
                                string[] locationSplitted = row["Location"].Split(';');
                                if (locationSplitted.Length == 2)
                                {
                                    browserProblem.KeyName = locationSplitted[0];
                                    browserProblem.ValueName = locationSplitted[1];
                                    browserProblem.Location = row["Location"] + "";
                                }
                                else
                                    browserProblem.Location = browserProblem.KeyName = locationSplitted[0];
                            }
                            else
                                browserProblem.Location = row["Location"] + "";
                            listOfDetectedToolbars.Add(browserProblem);
                        }
                        catch (Exception e)
                        {
                            Logger.Instance.LogAndReportException(e);
                        }
                    });
            }
            catch (Exception e)
            {
                Logger.Instance.LogAndReportException(e);
            }
            
            return listOfDetectedToolbars;
        }

        /// <summary>
        /// Method add processed result to DB
        /// </summary>
        /// <param name="problem">BrowserExtensionProblem</param>
        public static void AddDetectedToolbar(BrowserExtensionProblem problem)
        {
            // Enum values are stored by name so GetDetectedToolbars can parse them back with
            // Enum.Parse; a null problem is ignored. Every call inserts a new row, so the same
            // detection saved twice appears twice until DeleteLastToolbarResult clears the table.
            try
            {
                if (problem != null)
                {
                    SQLiteParameter[] parameters = new SQLiteParameter[] {
                        new SQLiteParameter("@Name", problem.Name),
                        new SQLiteParameter("@WebBrowser", problem.TypeOfBrowser.ToString()),
                        new SQLiteParameter("@ExtensionType", problem.ExtensionType.ToString()),
                        new SQLiteParameter("@Location", problem.Location),
                        new SQLiteParameter("@Status", problem.ExtensionStatus.ToString())
                        };

                    ExecuteNonQuery("INSERT INTO BLToolbarResults(Name, WebBrowser, ExtensionType, Location, Status) VALUES(@Name, @WebBrowser, @ExtensionType, @Location, @Status);", parameters, true);
                }
            }
            catch (Exception e)
            {
                Logger.Instance.LogAndReportException(e);
            }
        }

        /// <summary>
        /// Reads drive statistics: all drives for a null, empty or blank driveType, otherwise only
        /// that type, escaped into the SQL. Drives with a cache come first, then by falling speed.
        /// NULL numbers become 0, NULL text becomes empty, and CacheInstalled is true only for the
        /// stored value 1. A row that fails to parse is reported and skipped.
        /// </summary>
        public static List<DBDriveInfo> GetDrivesInfos(string driveType)
        {
            var listOfDrives = new List<DBDriveInfo>();
            ExecuteReader("SELECT drive, TotalSizeInBytes, FreeSizeInBytes, FsType, DriveType, SpeedInBytesPerSec, AccessTimeInMs, CacheInstalled, CacheSizeInBytes, CacheUsageInBytes, VolumeGUID FROM UC_DRIVES " +
                (String.IsNullOrWhiteSpace(driveType) ? "" : "WHERE DriveType='" + EscapeSqlString(driveType) + "'") + " ORDER BY CacheInstalled DESC, SpeedInBytesPerSec DESC;",
                delegate(Dictionary<string, string> row)
                {
                    try
                    {
                        var driveInfo = new DBDriveInfo();
                        driveInfo.Name = row["drive"] == null ? "" : row["drive"] + "";
                        driveInfo.TotalSize = row["TotalSizeInBytes"] == null ? 0 : Int64.Parse(row["TotalSizeInBytes"] + "");
                        driveInfo.FreeSize = row["FreeSizeInBytes"] == null ? 0 : Int64.Parse(row["FreeSizeInBytes"] + "");
                        driveInfo.FileSystem = row["FsType"] == null ? "" : row["FsType"] + "";
                        driveInfo.Type = row["DriveType"] == null ? "" : row["DriveType"] + "";
                        driveInfo.Speed = row["SpeedInBytesPerSec"] == null ? 0 : int.Parse(row["SpeedInBytesPerSec"] + "");
                        driveInfo.AccessTime = row["AccessTimeInMs"] == null ? 0 : Double.Parse(row["AccessTimeInMs"] + "", CultureInfo.InvariantCulture);
                        driveInfo.CacheInstalled = row["CacheInstalled"] != null && int.Parse(row["CacheInstalled"] + "") == 1;
                        driveInfo.CacheSize = row["CacheSizeInBytes"] == null ? 0 : Int64.Parse(row["CacheSizeInBytes"] + "");
                        driveInfo.CacheUsage = row["CacheUsageInBytes"] == null ? 0 : Int64.Parse(row["CacheUsageInBytes"] + "");
                        driveInfo.GUID = row["VolumeGUID"] == null ? "" : row["VolumeGUID"] + "";
                        // A GUID in text form is 36 characters; a longer stored value is cut to
                        // the 36 characters after its first '{'. Example:
                        // "prefix{aaaaaaaa-bbbb-cccc-dddd-eeeeeeeeeeee}\" yields the bare
                        // 36-character GUID. Without a '{', IndexOf gives -1 and the first 36
                        // characters are taken.
                        if (driveInfo.GUID.Length > 36)
                        {
                            driveInfo.GUID = driveInfo.GUID.Substring(driveInfo.GUID.IndexOf('{') + 1, 36);
                        }
                        listOfDrives.Add(driveInfo);
                    }
                    catch (Exception e)
                    {
                        Logger.Instance.LogAndReportException(e);
                    }
                });
            return listOfDrives;
        }

        /// <summary>
        /// Builds the hardware description from the first UC_HDINFO row and adds App.UniqueID;
        /// returns null when the table is empty or reading fails.
        /// </summary>
        public static PCSpeedUpFree.LogStartupApplicationsServices.PCInfo GetPCInfo()
        {
            PCSpeedUpFree.LogStartupApplicationsServices.PCInfo pcInfo = null;
            try
            {
                ExecuteReader("SELECT OS, Bit, CPU, MemoryInBytes FROM UC_HDINFO LIMIT 1;",
                    delegate(Dictionary<string, string> row)
                    {
                        pcInfo = new PCSpeedUpFree.LogStartupApplicationsServices.PCInfo();
                        pcInfo.UniqueID = App.UniqueID;
                        pcInfo.OSInfo = row["OS"] == null ? "" : row["OS"];
                        // Bit is cast to a byte, so values above 255 wrap around.
                        pcInfo.OSBits = (byte)(row["Bit"] == null ? 0 : int.Parse(row["Bit"], CultureInfo.InvariantCulture));
                        pcInfo.CPUInfo = row["CPU"] == null ? "" : row["CPU"];
                        pcInfo.RAMSize = row["MemoryInBytes"] == null ? 0 : Int64.Parse(row["MemoryInBytes"], CultureInfo.InvariantCulture);
                    });
            }
            catch (Exception e)
            {
                Logger.Instance.LogAndReportException(e);
            }
            return pcInfo;
        }

        /// <summary>
        /// Joins OS, bitness, CPU and RAM size with '|' into the form kept in the "PCInfo" setting;
        /// for example, 64-bit with 8589934592 bytes of RAM gives
        /// "&lt;OS&gt;|64|&lt;CPU&gt;|8589934592". A change in any of the four parts changes the
        /// string.
        /// </summary>
        public static string PCInfoToString(PCSpeedUpFree.LogStartupApplicationsServices.PCInfo pcInfo)
        {
            return pcInfo.OSInfo + "|" + pcInfo.OSBits.ToString() + "|" + pcInfo.CPUInfo + "|" + pcInfo.RAMSize.ToString();
        }
        /// <summary>
        /// Returns true when the hardware description should be sent: no "PCInfo" setting yet, or
        /// one that differs from PCInfoToString(pcInfo). It does not store the new string, so it
        /// keeps returning true until the caller saves it under "PCInfo". Any failure, including a
        /// null pcInfo, gives false.
        /// </summary>
        public static bool SendPCInfo(PCSpeedUpFree.LogStartupApplicationsServices.PCInfo pcInfo)
        {
            try
            {
                string oldPCInfo = GetSettingValue("PCInfo");
                return (string.IsNullOrEmpty(oldPCInfo) || oldPCInfo != PCInfoToString(pcInfo));
            }
            catch (Exception e)
            {
                Logger.Instance.LogAndReportException(e);
                return false;
            }
        }

        #endregion

        #region Private

        /// <summary>
        /// Doubles each single quote so the text can sit inside a '...' SQL literal: it's becomes
        /// it''s. null stays null, which string concatenation turns into empty text.
        /// </summary>
        private static string EscapeSqlString(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Brings the schema up to date without dropping data and sets App.IsDBUpdated. Every
        /// CREATE uses IF NOT EXISTS, so existing tables are left alone, and the ALTER TABLE ADD
        /// COLUMN statements after some of them add columns that older tables lack. Those ALTERs
        /// run with reportException false because SQLite rejects adding a column that already
        /// exists, the normal case on an up-to-date database.
        /// </summary>
        private static void CreateDB()
        {
            App.IsDBUpdated = true;
            string command =
            "CREATE TABLE IF NOT EXISTS [Applications] ( " +
            "[ID] INTEGER  PRIMARY KEY AUTOINCREMENT NOT NULL, " +
            "[CompanyName] TEXT  NULL, " +
            "[ProductName] TEXT  NULL, " +
            "[ProductVersion] TEXT  NULL, " +
            "[FileLength] INTEGER  NOT NULL, " +
            "[FileHash] TEXT  NOT NULL, " +
            "[FileVersion] TEXT  NULL, " +
            "[FileDescription] TEXT  NULL, " +
            "[Language] TEXT  NULL, " +
            "[DefaultAction] INTEGER  NULL, " +
            "[FilePath] TEXT  NULL " +
            ");";
            ExecuteNonQuery(command, true);

            // Fails quietly when DefaultAction already exists; on older Applications tables it
            // adds the column that UpdateApplicationsActions writes.
            ExecuteNonQuery("ALTER TABLE Applications ADD COLUMN [DefaultAction] INTEGER  NULL;", false);

            // The (FileLength, FileHash) unique index is the identity GetApplicationID relies on
            // for its find-or-insert.
            command =
            "CREATE UNIQUE INDEX IF NOT EXISTS [IDX_APPLICATIONS_UQ1] ON [Applications]( " +
            "[FileLength]  ASC, " +
            "[FileHash]  ASC " +
            ");";
            ExecuteNonQuery(command, true);

            // One count per (FileHash, Action); the primary key lets INSERT OR REPLACE in
            // UpdateApplicationsActions overwrite a count.
            command =
            "CREATE TABLE IF NOT EXISTS [ApplicationsActions] ( " +
            "[FileHash] TEXT  NOT NULL, " +
            "[Action] INTEGER  NOT NULL, " +
            "[Count] INTEGER  NOT NULL, " +
            "PRIMARY KEY ([FileHash],[Action]) " +
            ");";
            ExecuteNonQuery(command, true);

            // Idle is UNIQUE, so a second row for the same idle moment is rejected. A NULL Status
            // marks a boot as not yet sent.
            command =
            "CREATE TABLE IF NOT EXISTS [Boots] ( " +
            "[ID] INTEGER  PRIMARY KEY AUTOINCREMENT NOT NULL, " +
            "[Idle] TIMESTAMP  UNIQUE NOT NULL, " +
            "[LoginToIdle] REAL  NOT NULL, " +
            "[WinlogonToIdle] REAL  NOT NULL, " +
            "[UptimeAtIdle] REAL  NOT NULL, " +
            "[USBCacheActive] INTEGER  NULL," +
            "[Status] INTEGER  NULL" +
            ");";
            ExecuteNonQuery(command, true);
            // Older Boots tables gain USBCacheActive and Status here; on current ones both
            // statements fail quietly.
            ExecuteNonQuery("ALTER TABLE Boots ADD COLUMN [USBCacheActive] INTEGER  NULL;", false);
            ExecuteNonQuery("ALTER TABLE Boots ADD COLUMN [Status] INTEGER  NULL;", false);

            // Each row is one process of one boot; the *Children columns, added below for older
            // tables, are averaged in GetBootApplicationsSummary next to the process's own values.
            command =
            "CREATE TABLE IF NOT EXISTS [BootApplications] ( " +
            "[ID] INTEGER  NOT NULL PRIMARY KEY AUTOINCREMENT, " +
            "[IDBoot] INTEGER  NOT NULL, " +
            "[ProcessId] INTEGER  NOT NULL, " +
            "[ParentProcessId] INTEGER  NOT NULL, " +
            "[Name] TEXT  NOT NULL, " +
            "[CommandLine] TEXT  NULL, " +
            "[CreationDate] TIMESTAMP  NULL, " +
            "[LoadTime] REAL  NULL, " +
            "[TotalProcessorTime] REAL  NULL, " +
            "[TotalTransferCount] REAL  NULL, " +
            "[PeakVirtualMemory] REAL  NULL, " +
            "[LoadTimeChildren] REAL  NULL," +
            "[TotalProcessorTimeChildren] REAL  NULL," +
            "[TotalTransferCountChildren] REAL  NULL," +
            "[PeakVirtualMemoryChildren] REAL  NULL," +
            "FOREIGN KEY(IDBoot) REFERENCES Boots(ID) " +
            ");";
            ExecuteNonQuery(command, true);
            ExecuteNonQuery("ALTER TABLE BootApplications ADD COLUMN [LoadTimeChildren] REAL NULL;", false);
            ExecuteNonQuery("ALTER TABLE BootApplications ADD COLUMN [TotalProcessorTimeChildren] REAL NULL;", false);
            ExecuteNonQuery("ALTER TABLE BootApplications ADD COLUMN [TotalTransferCountChildren] REAL NULL;", false);
            ExecuteNonQuery("ALTER TABLE BootApplications ADD COLUMN [PeakVirtualMemoryChildren] REAL NULL;", false);


            // Path is UNIQUE on its own even though GetLocationID looks rows up by Path and Type.
            command =
            "CREATE TABLE IF NOT EXISTS [Locations] ( " +
            "[ID] INTEGER  NOT NULL PRIMARY KEY AUTOINCREMENT, " +
            "[Path] TEXT  UNIQUE NOT NULL, " +
            "[Type] INTEGER  NOT NULL " +
            ");";
            ExecuteNonQuery(command, true);

            // Inserted is the action timestamp that groups rows into restoration points, together
            // with Category.
            command =
            "CREATE TABLE IF NOT EXISTS [RegistryProblems] ( " +
            "[ID] INTEGER  PRIMARY KEY AUTOINCREMENT NOT NULL, " +
            "[Category] TEXT  NOT NULL, " +
            "[KeyName] TEXT  NOT NULL, " +
            "[ValueName] TEXT  NOT NULL, " +
            "[ValueKind] TEXT  NOT NULL, " +
            "[Value] TEXT  NULL, " +
            "[OldValue] TEXT  NULL, " +
            "[Action] TEXT  NOT NULL, " +
            "[Description] TEXT  NOT NULL, " +
            "[Inserted] TIMESTAMP  NOT NULL" +
            ");";
            ExecuteNonQuery(command, true);

            // Allows one row per key and value within each category and action timestamp;
            // AddRegistryProblem depends on this.
            command =
            "CREATE UNIQUE INDEX IF NOT EXISTS [IDX_REGISTRYPROBLEMS_UQ1] ON [RegistryProblems]( " +
            "[Category]  ASC, " +
            "[KeyName]  ASC, " +
            "[ValueName]  ASC, " +
            "[Inserted]  ASC " +
            ");";
            ExecuteNonQuery(command, true);

            // Link table of scan, service and optional executable; IDApplication is NULL when the
            // executable was not identified.
            command =
            "CREATE TABLE IF NOT EXISTS [ScanServiceApplications] ( " +
            "[IDScan] INTEGER  NOT NULL, " +
            "[IDService] INTEGER  NOT NULL, " +
            "[IDApplication] INTEGER  NULL, " +
            "PRIMARY KEY ([IDScan],[IDService],[IDApplication]), " +
            "FOREIGN KEY(IDScan) REFERENCES Scans(ID), " +
            "FOREIGN KEY(IDService) REFERENCES Services(ID), " +
            "FOREIGN KEY(IDApplication) REFERENCES Applications(ID) " +
            ");";
            ExecuteNonQuery(command, true);

            // Ties each scan to the startup entries found at each location and to the executables
            // they run; most startup queries in this class join through it.
            command =
            "CREATE TABLE IF NOT EXISTS [ScanStartupApplications] ( " +
            "[IDScan] INTEGER  NOT NULL, " +
            "[IDLocation] INTEGER  NOT NULL, " +
            "[IDStartup] INTEGER  NOT NULL, " +
            "[IDApplication] INTEGER  NULL, " +
            "PRIMARY KEY ([IDScan],[IDLocation],[IDStartup],[IDApplication]), " +
            "FOREIGN KEY(IDScan) REFERENCES Scans(ID), " +
            "FOREIGN KEY(IDLocation) REFERENCES Locations(ID), " +
            "FOREIGN KEY(IDStartup) REFERENCES Startups(ID), " +
            "FOREIGN KEY(IDApplication) REFERENCES Applications(ID) " +
            ");";
            ExecuteNonQuery(command, true);

            // Start defaults to the insert time, so ScanStarted supplies only End and Status.
            command =
            "CREATE TABLE IF NOT EXISTS [Scans] ( " +
            "[ID] INTEGER  PRIMARY KEY AUTOINCREMENT NOT NULL, " +
            "[Start] TIMESTAMP DEFAULT CURRENT_TIMESTAMP NOT NULL, " +
            "[End] TIMESTAMP  NULL, " +
            "[Status] INTEGER  NOT NULL " +
            ");";
            ExecuteNonQuery(command, true);

            // ID_Boots is filled by FixStarted; the Cat_ columns stay NULL until FixEnded.
            command =
            "CREATE TABLE IF NOT EXISTS [Fixes] ( " +
            "[ID] INTEGER  PRIMARY KEY AUTOINCREMENT NOT NULL, " +
            "[ID_Scan] INTEGER  NOT NULL, " +
            "[ID_Boots] INTEGER  NOT NULL, " +
            "[Start] TIMESTAMP DEFAULT CURRENT_TIMESTAMP NOT NULL, " +
            "[End] TIMESTAMP  NULL, " +
            "[Cat_SystemStartup] INTEGER  NULL, " +
            "[Cat_BackgroundApp] INTEGER  NULL, " +
            "[Cat_Services] INTEGER  NULL, " +
            "[Cat_Defrag] INTEGER  NULL, " +
            "[Cat_System] INTEGER  NULL, " +
            "[Cat_JunkFiles] INTEGER  NULL, " +
            "[Status] INTEGER  NOT NULL, " +
            "FOREIGN KEY(ID_Scan) REFERENCES Scans(ID) " +
            ");";
            ExecuteNonQuery(command, true);

            // Status 0 means queued and 1 sent; IsService is written as 0 or 1.
            command =
            "CREATE TABLE IF NOT EXISTS [SentApplications] ( " +
            "[ID] INTEGER  PRIMARY KEY AUTOINCREMENT NOT NULL, " +
            "[IDApplication] INTEGER  NOT NULL, " +
            "[CommandLine] TEXT  NULL, " +
            "[IsService] BOOLEAN  NOT NULL, " +
            "[Status] INTEGER  NOT NULL " +
            ");";
            ExecuteNonQuery(command, true);

            // Makes (IDApplication, CommandLine, IsService) unique, matching the lookup in
            // GetSentApplicationID.
            command =
            "CREATE UNIQUE INDEX IF NOT EXISTS [IDX_SENTAPPLICATIONS_] ON [SentApplications]( " +
            "[IDApplication]  ASC, " +
            "[CommandLine]  ASC, " +
            "[IsService]  ASC " +
            ");";
            ExecuteNonQuery(command, true);

            command =
            "CREATE TABLE IF NOT EXISTS [Services] ( " +
            "[ID] INTEGER  PRIMARY KEY AUTOINCREMENT NOT NULL, " +
            "[SubKeyName] TEXT  NOT NULL, " +
            "[ImagePath] TEXT  NOT NULL, " +
            "[Type] INTEGER  NOT NULL, " +
            "[Start] INTEGER  NOT NULL " +
            ");";
            ExecuteNonQuery(command, true);

            // Matches the four-value lookup in GetServiceID, so at most one row exists per
            // combination.
            command =
            "CREATE UNIQUE INDEX IF NOT EXISTS [IDX_SERVICES_UQ1] ON [Services]( " +
            "[SubKeyName]  ASC, " +
            "[ImagePath]  ASC, " +
            "[Type]  ASC, " +
            "[Start]  ASC " +
            ");";
            ExecuteNonQuery(command, true);

            // Name UNIQUE is what lets SetSettingValue replace values with INSERT OR REPLACE.
            command =
            "CREATE TABLE IF NOT EXISTS [Settings] ( " +
            "[ID] INTEGER  NOT NULL PRIMARY KEY AUTOINCREMENT, " +
            "[Name] TEXT  UNIQUE NOT NULL, " +
            "[Value] TEXT  NOT NULL " +
            ");";
            ExecuteNonQuery(command, true);

            command =
            "CREATE TABLE IF NOT EXISTS [StartupLocations] ( " +
            "[ID] INTEGER  NOT NULL PRIMARY KEY AUTOINCREMENT, " +
            "[Path] TEXT  UNIQUE NOT NULL, " +
            "[Type] INTEGER  NOT NULL " +
            ");";
            ExecuteNonQuery(command, true);

            // Startup entries; the columns after ValueType hold user choices and the service's
            // texts, and are added below for older tables.
            command =
            "CREATE TABLE IF NOT EXISTS [Startups] ( " +
            "[ID] INTEGER  PRIMARY KEY AUTOINCREMENT NOT NULL, " +
            "[ValueName] TEXT  NOT NULL, " +
            "[ValueData] TEXT  NOT NULL, " +
            "[ValueType] TEXT  NOT NULL, " +
            "[Action] INTEGER  NULL, " +
            "[DefaultAction] INTEGER  NULL, " +
            "[UseDefaultAction] BOOLEAN  NULL, " +
            "[Description] TEXT  NULL, " +
            "[Question] TEXT  NULL, " +
            "[Answer] TEXT  NULL, " +
            "[Hints] TEXT  NULL, " +
            "[Note] TEXT  NULL" +
            ");";
            ExecuteNonQuery(command, true);

            // Each ALTER adds one column missing from older Startups tables and fails quietly
            // where it already exists.
            ExecuteNonQuery("ALTER TABLE Startups ADD COLUMN [Action] INTEGER  NULL;", false);
            ExecuteNonQuery("ALTER TABLE Startups ADD COLUMN [DefaultAction] INTEGER  NULL;", false);
            ExecuteNonQuery("ALTER TABLE Startups ADD COLUMN [UseDefaultAction] BOOLEAN  NULL;", false);
            ExecuteNonQuery("ALTER TABLE Startups ADD COLUMN [Description] TEXT  NULL;", false);
            ExecuteNonQuery("ALTER TABLE Startups ADD COLUMN [Question] TEXT  NULL;", false);
            ExecuteNonQuery("ALTER TABLE Startups ADD COLUMN [Answer] TEXT  NULL;", false);
            ExecuteNonQuery("ALTER TABLE Startups ADD COLUMN [Hints] TEXT  NULL;", false);
            ExecuteNonQuery("ALTER TABLE Startups ADD COLUMN [Note] TEXT  NULL;", false);

            // Matches the three-value lookup in GetStartupID.
            command =
            "CREATE UNIQUE INDEX IF NOT EXISTS [IDX_STARTUPS_UQ1] ON [Startups]( " +
            "[ValueName]  ASC, " +
            "[ValueData]  ASC, " +
            "[ValueType]  ASC " +
            ");";
            ExecuteNonQuery(command, true);

            // Background applications keyed by UNIQUE Hash; Status defaults to 0, so every new row
            // starts as pending for UpdateSentBackgroundApplications.
            command =
            "CREATE TABLE IF NOT EXISTS [BGApplications] ( " +
            "[ID] INTEGER  PRIMARY KEY AUTOINCREMENT NOT NULL, " +
            "[IDAppWithServices] INTEGER  NOT NULL, " +
            "[Hash] TEXT  UNIQUE NOT NULL, " +
            "[Action] INTEGER  NULL, " +
            "[DefaultAction] INTEGER  NULL, " +
            "[UseDefaultAction] BOOLEAN  NULL, " +
            "[Status] INTEGER DEFAULT 0 NOT NULL " +
            ");";
            ExecuteNonQuery(command, true);

            // Per (Hash, Action) counts from the service, replaced by
            // UpdateBackgroundApplicationsActions.
            command =
            "CREATE TABLE IF NOT EXISTS [BGApplicationsActions] ( " +
            "[Hash] TEXT  NOT NULL, " +
            "[Action] INTEGER  NOT NULL, " +
            "[Count] INTEGER  NOT NULL, " +
            "PRIMARY KEY ([Hash],[Action]) " +
            ");";
            ExecuteNonQuery(command, true);

            // Seeds the locations scanned for startup entries with fixed IDs: 1 to 28 are registry
            // keys (Type 1), and 100 and 101 are startup folders (Type 2) with environment
            // variables left unexpanded. INSERT OR REPLACE with fixed IDs means rerunning restores
            // these rows instead of duplicating them; rows with other IDs are left alone.
            command =
            "INSERT OR REPLACE INTO [StartupLocations] " +
            "SELECT 1, 'HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\RunServicesOnce' AS Path, 1 AS Type " +
            "UNION SELECT 2, 'HKEY_LOCAL_MACHINE\\SOFTWARE\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\RunServicesOnce' AS Path, 1 AS Type " +
            "UNION SELECT 3, 'HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\RunServices' AS Path, 1 AS Type " +
            "UNION SELECT 4, 'HKEY_LOCAL_MACHINE\\SOFTWARE\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\RunServices' AS Path, 1 AS Type " +
            "UNION SELECT 5, 'HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\RunOnce' AS Path, 1 AS Type " +
            "UNION SELECT 6, 'HKEY_LOCAL_MACHINE\\SOFTWARE\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\RunOnce' AS Path, 1 AS Type " +
            "UNION SELECT 7, 'HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\RunOnce\\Setup' AS Path, 1 AS Type " +
            "UNION SELECT 8, 'HKEY_LOCAL_MACHINE\\SOFTWARE\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\RunOnce\\Setup' AS Path, 1 AS Type " +
            "UNION SELECT 9, 'HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run' AS Path, 1 AS Type " +
            "UNION SELECT 10, 'HKEY_LOCAL_MACHINE\\SOFTWARE\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\Run' AS Path, 1 AS Type " +
            "UNION SELECT 11, 'HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\RunOnceEx' AS Path, 1 AS Type " +
            "UNION SELECT 12, 'HKEY_LOCAL_MACHINE\\SOFTWARE\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\RunOnceEx' AS Path, 1 AS Type " +
            "UNION SELECT 13, 'HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\RunEx' AS Path, 1 AS Type " +
            "UNION SELECT 14, 'HKEY_LOCAL_MACHINE\\SOFTWARE\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\RunEx' AS Path, 1 AS Type " +
            "UNION SELECT 15, 'HKEY_CURRENT_USER\\Software\\Microsoft\\Windows\\CurrentVersion\\RunOnce' AS Path, 1 AS Type " +
            "UNION SELECT 16, 'HKEY_CURRENT_USER\\Software\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\RunOnce' AS Path, 1 AS Type " +
            "UNION SELECT 17, 'HKEY_CURRENT_USER\\Software\\Microsoft\\Windows\\CurrentVersion\\RunOnce\\Setup' AS Path, 1 AS Type " +
            "UNION SELECT 18, 'HKEY_CURRENT_USER\\Software\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\RunOnce\\Setup' AS Path, 1 AS Type " +
            "UNION SELECT 19, 'HKEY_CURRENT_USER\\Software\\Microsoft\\Windows\\CurrentVersion\\Run' AS Path, 1 AS Type " +
            "UNION SELECT 20, 'HKEY_CURRENT_USER\\Software\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\Run' AS Path, 1 AS Type " +
            "UNION SELECT 21, 'HKEY_CURRENT_USER\\Software\\Microsoft\\Windows\\CurrentVersion\\RunOnceEx' AS Path, 1 AS Type " +
            "UNION SELECT 22, 'HKEY_CURRENT_USER\\Software\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\RunOnceEx' AS Path, 1 AS Type " +
            "UNION SELECT 23, 'HKEY_CURRENT_USER\\Software\\Microsoft\\Windows\\CurrentVersion\\RunEx' AS Path, 1 AS Type " +
            "UNION SELECT 24, 'HKEY_CURRENT_USER\\Software\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\RunEx' AS Path, 1 AS Type " +
            "UNION SELECT 25, 'HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Policies\\Explorer\\Run' AS Path, 1 AS Type " +
            "UNION SELECT 26, 'HKEY_LOCAL_MACHINE\\SOFTWARE\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\Policies\\Explorer\\Run' AS Path, 1 AS Type " +
            "UNION SELECT 27, 'HKEY_CURRENT_USER\\Software\\Microsoft\\Windows\\CurrentVersion\\Policies\\Explorer\\Run' AS Path, 1 AS Type " +
            "UNION SELECT 28, 'HKEY_CURRENT_USER\\Software\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\Policies\\Explorer\\Run' AS Path, 1 AS Type " +
            "UNION SELECT 100, '%ALLUSERSPROFILE%\\Start Menu\\Programs\\Startup' AS Path, 2 AS Type " +
            "UNION SELECT 101, '%USERPROFILE%\\Start Menu\\Programs\\Startup' AS Path, 2 AS Type";
            // Sent with reportException false, so a failure here is only logged.
            ExecuteNonQuery(command, false);

            // Reference list of known browser add-ons, filled by UpdateToolbarsData right after
            // the table exists.
            command =
            "CREATE TABLE IF NOT EXISTS [BLToolbars] ( " +
            "[ID] INTEGER  PRIMARY KEY AUTOINCREMENT NOT NULL, " +
            "[Name] TEXT NOT NULL, " +
            "[WebBrowser] TEXT NOT NULL, " +
            "[Location] TEXT NOT NULL, " +
            "[Silent] TEXT NULL " +
            ");";
            ExecuteNonQuery(command, true);

            // Results of the last detection, written by AddDetectedToolbar and cleared by
            // DeleteLastToolbarResult.
            command =
            "CREATE TABLE IF NOT EXISTS [BLToolbarResults] ( " +
            "[ID] INTEGER  PRIMARY KEY AUTOINCREMENT NOT NULL, " +
            "[Name] TEXT NOT NULL, " +
            "[WebBrowser] TEXT NOT NULL, " +
            "[ExtensionType] TEXT NOT NULL, " +
            "[Location] TEXT NOT NULL, " +
            "[Status] TEXT NOT NULL " +
            ");";
            ExecuteNonQuery(command, true);
            
            // Must follow the BLToolbars CREATE, because it inserts into that table.
            UpdateToolbarsData();

            // Applications that own services; GetSentBackgroundApplications joins to it, and the
            // next two tables reference it by IDApplication.
            command =
                "CREATE TABLE IF NOT EXISTS [pd_ApplicationsWithServices] ( " +
                    "[ID] INTEGER PRIMARY KEY AUTOINCREMENT, " +
                    "[DisplayName] TEXT NOT NULL, " +
                    "[Publisher] TEXT NOT NULL, " +
                    "[InstallLocation] TEXT NOT NULL, " +
                    "[RegistryPath] TEXT NOT NULL UNIQUE, " +
                    "[Icon] TEXT NOT NULL, " +
                    "[Services] TEXT NOT NULL, " +
                    "Disabled INTEGER NOT NULL DEFAULT 0" +
                ");";
            ExecuteNonQuery(command, true);

            command =
                "CREATE TABLE IF NOT EXISTS [pd_DeactivatedApplicationsImages] ( " +
                    "[ID] INTEGER PRIMARY KEY AUTOINCREMENT, " +
                    "[IDApplication] INTEGER NOT NULL, " +
                    "[RegistryFolder] TEXT NOT NULL, " +
                    "[ImagePath] TEXT NOT NULL, " +
                    "FOREIGN KEY(IDApplication) REFERENCES pd_ApplicationsWithServices(ID)" +
                ");";
            ExecuteNonQuery(command, true);
            command =
                "CREATE UNIQUE INDEX IF NOT EXISTS [pd_DeactivatedApplicationsImages_RegistryFolder_idx] " +
                    "ON [pd_DeactivatedApplicationsImages](RegistryFolder);";
            ExecuteNonQuery(command, true);

            command =
                "CREATE TABLE IF NOT EXISTS [pd_DeactivatedServices] ( " +
                    "[ID] INTEGER PRIMARY KEY AUTOINCREMENT, " +
                    "[IDApplication] INTEGER NOT NULL, " +
                    "[ServiceName] TEXT NOT NULL, " +
                    "[DisplayName] TEXT NOT NULL, " +
                    "[Publisher] TEXT NOT NULL, " +
                    "[OriginalStart] INTEGER NOT NULL DEFAULT 0, " +
                    "FOREIGN KEY(IDApplication) REFERENCES pd_ApplicationsWithServices(ID)" +
                ");";
            ExecuteNonQuery(command, true);

            // The UC_ tables hold file read counters, per-drive statistics with one row per drive
            // letter, hardware info read by GetPCInfo, and integer settings.
            command =
            "CREATE TABLE IF NOT EXISTS UC_STAT (" +
            "file TEXT PRIMARY KEY," +
            "read_counter LONG" +
            ");";

            ExecuteNonQuery(command, true);

            // drive is a one-character primary key, so each letter has at most one row, which
            // GetSSDDrive relies on for unique keys.
            command =
            "CREATE TABLE IF NOT EXISTS UC_DRIVES (" +
            "drive CHAR (1) PRIMARY KEY," +
            "TotalSizeInBytes BIGINT," +
            "FreeSizeInBytes BIGINT," +
            "FsType TEXT," +
            "DriveType TEXT," +
            "SpeedInBytesPerSec INTEGER," +
            "AccessTimeInMs REAL," +
            "CacheInstalled BOOLEAN," +
            "CacheSizeInBytes BIGINT," +
            "CacheUsageInBytes BIGINT," +
            "VolumeGUID TEXT" +
            ");";

            ExecuteNonQuery(command, true);

            command =
            "CREATE TABLE IF NOT EXISTS UC_HDINFO (" +
            "OS TEXT PRIMARY KEY," +
            "Bit INTEGER," +
            "CPU TEXT," +
            "MemoryInBytes BIGINT" +
            ");";

            ExecuteNonQuery(command, true);

            command =
            "CREATE TABLE IF NOT EXISTS UC_SETTINGS (" +
            "key TEXT PRIMARY KEY," +
            "value INTEGER" +
            ");";

            ExecuteNonQuery(command, true);

            
        }

        /// <summary>
        /// Method run command to update toolbars data
        /// </summary>
        public static void UpdateToolbarsData()
        {
            // Replaces the reference rows of BLToolbars by fixed ID in one INSERT OR REPLACE, so
            // rerunning refreshes them without duplicates and leaves rows with other IDs
            // untouched. Each row is (ID, Name, WebBrowser code '0' to '3', Location, Silent).
            // Locations are registry paths, add-on identifiers, or "key;value" pairs; this method
            // does not format the string, so the {0} inside paths is stored literally. Silent
            // 'true' marks the '0'-code rows that GetToolbarList still lists.
            string command =
            /****BabylonToolbar*******************************************************************************************************/
            "INSERT OR REPLACE INTO [BLToolbars] (ID, Name, WebBrowser, Location, Silent) " +
            "SELECT 1, 'Babylon Toolbar', '0', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Microsoft\\Windows\\CurrentVersion\\Uninstall\\BabylonToolbar', '' " +
            "UNION ALL " +
            "SELECT 2, 'Babylon Toolbar', '0', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Microsoft\\Windows\\CurrentVersion\\Uninstall\\{E55E7026-EF2A-4A17-AAA7-DB98EA3FD1B1}', 'true' " +
            "UNION ALL " +
            "SELECT 3, 'Babylon Toolbar', '1', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Microsoft\\Windows\\CurrentVersion\\Explorer\\Browser Helper Objects\\{2EECD738-5844-4a99-B4B6-146BF802613B}', '' " +
            "UNION ALL " +
            "SELECT 5, 'Babylon Toolbar', '2', 'ffxtlbr@babylon.com', '' " +
            "UNION ALL " +
            "SELECT 6, 'Babylon Toolbar', '3', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Google\\Chrome\\Extensions\\dhkplhfnhceodhffomolpfigojocbpcb', '' " +
            /****BrothersoftToolbar****************************************************************************************************/
            "UNION ALL " +
            "SELECT 7, 'Brothersoft Toolbar', '0', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Microsoft\\Windows\\CurrentVersion\\Uninstall\\Brothersoft Toolbar', '' " +
            "UNION ALL " +
            "SELECT 8, 'BrotherSoft Extreme Toolbar', '0', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Microsoft\\Windows\\CurrentVersion\\Uninstall\\BrotherSoft_Extreme3 Toolbar', '' " +
            "UNION ALL " +
            "SELECT 9, 'Brothersoft Toolbar', '1', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Microsoft\\Windows\\CurrentVersion\\Explorer\\Browser Helper Objects\\{62d40876-df18-411f-9d34-a9dd7a197bc5}', '' " +
            "UNION ALL " +
            "SELECT 10, 'Brothersoft Toolbar', '2', '{62d40876-df18-411f-9d34-a9dd7a197bc5}', '' " +
            "UNION ALL " +
            "SELECT 11, 'Brothersoft Toolbar', '3', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Google\\Chrome\\Extensions\\bhnjjbcnbmjmhgpliahlamecmbejpaol', '' " +
            /****Ask****************************************************************************************************/
            "UNION ALL " +
            "SELECT 12, 'ASK Toolbar', '0', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Microsoft\\Windows\\CurrentVersion\\Uninstall\\{86D4B82A-ABED-442A-BE86-96357B70F4FE}', 'true' " +
            "UNION ALL " +
            "SELECT 13, 'ASK Toolbar', '1', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Microsoft\\Windows\\CurrentVersion\\Explorer\\Browser Helper Objects\\{D4027C7F-154A-4066-A1AD-4243D8127440}', '' " +
            "UNION ALL " +
            "SELECT 14, 'ASK Toolbar', '2', 'toolbar@ask.com', '' " +
            "UNION ALL " +
            "SELECT 15, 'ASK Toolbar', '3', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Google\\Chrome\\Extensions\\aaaapjanjmpekndokbeikcfkglmcedkn', '' " +
            /****IBAR*****************************************************************************************************/
            "UNION ALL " +
            "SELECT 16, 'Incredibar Toolbar', '0', 'HKEY_CURRENT_USER\\Software\\{0}Microsoft\\Windows\\CurrentVersion\\Uninstall\\Incredibar', '' " +
            "UNION ALL " +
            "SELECT 17, 'Incredibar Toolbar', '1', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Microsoft\\Windows\\CurrentVersion\\Explorer\\Browser Helper Objects\\{238d4b4c-d63c-42a7-b6d8-dc96c8c0f5b9}', '' " +
            "UNION ALL " +
            "SELECT 18, 'Incredibar Toolbar', '2', '{238d4b4c-d63c-42a7-b6d8-dc96c8c0f5b9}', '' " +
            "UNION ALL " +
            "SELECT 19, 'Incredibar Toolbar', '3', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Google\\Chrome\\Extensions\\dpimglhojapikoeeifcifanbeinephdm', '' " +
            "UNION ALL " +
            "SELECT 20, 'Incredibar Toolbar', '3', 'HKEY_CURRENT_USER\\Software\\{0}Google\\Chrome\\Extensions\\dpimglhojapikoeeifcifanbeinephdm', '' " +
            /****AOLToolbar*****************************************************************************************************/
            "UNION ALL " +
            "SELECT 21, 'AOL Toolbar', '0', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Microsoft\\Windows\\CurrentVersion\\Uninstall\\AOL Toolbar', '' " +
            "UNION ALL " +
            "SELECT 22, 'AOL Toolbar', '1', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Microsoft\\Windows\\CurrentVersion\\Explorer\\Browser Helper Objects\\{3ef64538-8b54-4573-b48f-4d34b0238ab2}', '' " +
            "UNION ALL " +
            "SELECT 23, 'AOL Toolbar', '2', '{7affbfae-c4e2-4915-8c0f-00fa3ec610a1}', '' " +
            /****WhiteSmoke****************************************************************************************************/
            "UNION ALL " +
            "SELECT 24, 'WhiteSmoke Toolbar', '0', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Microsoft\\Windows\\CurrentVersion\\Uninstall\\WhiteSmoke_US_New Toolbar', '' " +
            "UNION ALL " +
            "SELECT 25, 'WhiteSmoke Toolbar', '1', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Microsoft\\Windows\\CurrentVersion\\Explorer\\Browser Helper Objects\\{462be121-2b54-4218-bf00-b9bf8135b23f}', '' " +
            "UNION ALL " +
            "SELECT 26, 'WhiteSmoke Toolbar', '2', '{462be121-2b54-4218-bf00-b9bf8135b23f}', '' " +
            "UNION ALL " +
            "SELECT 27, 'WhiteSmoke Toolbar', '3', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Google\\Chrome\\Extensions\\kfkcangbigakljkjeglcofaomihpejif', '' " +
            /****V9 Toolar****************************************************************************************************/
            "UNION ALL " +
            "SELECT 28, 'V9 Toolbar', '0', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Microsoft\\Windows\\CurrentVersion\\Uninstall\\V9 Toolbar', '' " +
            "UNION ALL " +
            "SELECT 29, 'V9 Toolbar', '1', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Microsoft\\Windows\\CurrentVersion\\Explorer\\Browser Helper Objects\\{543dbbdc-4958-4d39-be57-af33e0484392}', '' " +
            "UNION ALL " +
            "SELECT 30, 'V9 Toolbar', '2', '{543dbbdc-4958-4d39-be57-af33e0484392}', '' " +
            "UNION ALL " +
            "SELECT 31, 'V9 Toolbar', '3', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Google\\Chrome\\Extensions\\dechhhaoipfjfdfgpibchiiifpifhdga', '' " +
            /****ALOT Toolar****************************************************************************************************/
            "UNION ALL " +
            "SELECT 32, 'ALOT Toolbar', '0', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Microsoft\\Windows\\CurrentVersion\\Uninstall\\alotToolbar', '' " +
            "UNION ALL " +
            "SELECT 33, 'ALOT Toolbar', '1', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Microsoft\\Windows\\CurrentVersion\\Explorer\\Browser Helper Objects\\{14CEEAFF-96DD-4101-AE37-D5ECDC23C3F6}', '' " +
            /****Torrent Toolbar – torrentSeek***************************************************************************************/
            "UNION ALL " +
            "SELECT 34, 'Torrent Toolbar – torrentSeek', '0', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Microsoft\\Windows\\CurrentVersion\\Uninstall\\TorrentSeek Toolbar', '' " +
            /****Torrents-Search-Engine Toolbar***************************************************************************************/
            "UNION ALL " +
            "SELECT 35, 'Torrents-Search-Engine Toolbar', '0', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Microsoft\\Windows\\CurrentVersion\\Uninstall\\Torrents-Search-Engine Toolbar', '' " +
            /****Utorrentbar Toolbar***************************************************************************************/
            "UNION ALL " +
            "SELECT 36, 'Utorrentbar Toolbar', '0', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Microsoft\\Windows\\CurrentVersion\\Uninstall\\uTorrentBar Toolbar', '' " +
            "UNION ALL " +
            "SELECT 37, 'Utorrentbar Toolbar', '1', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Microsoft\\Windows\\CurrentVersion\\Explorer\\Browser Helper Objects\\{bf7380fa-e3b4-4db2-af3e-9d8783a45bfc}', '' " +
            "UNION ALL " +
            "SELECT 38, 'Utorrentbar Toolbar', '2', '{bf7380fa-e3b4-4db2-af3e-9d8783a45bfc}', '' " +
            "UNION ALL " +
            "SELECT 39, 'Utorrentbar Toolbar', '3', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Google\\Chrome\\Extensions\\bejbohlohkkgompgecdcbbglkpjfjgdj', '' " +
            /****Yahoo Toolbar***************************************************************************************/
            "UNION ALL " +
            "SELECT 40, 'Yahoo Toolbar', '0', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Microsoft\\Windows\\CurrentVersion\\Uninstall\\Yahoo! Toolbar', '' " +
            "UNION ALL " +
            "SELECT 41, 'Yahoo Toolbar', '2', '{635abd67-4fe9-1b23-4f01-e679fa7484c1}', '' " +
            /****BingToolbar***************************************************************************************/
            "UNION ALL " +
            "SELECT 42, 'Bing Toolbar', '0', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Microsoft\\Windows\\CurrentVersion\\Uninstall\\{297CE337-53C9-4D81-B8B8-25C19EDC70E4}', '' " +
            /****SweetIM Toolbar***************************************************************************************/
            "UNION ALL " +
            "SELECT 43, 'SweetIM Toolbar', '0', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Microsoft\\Windows\\CurrentVersion\\Uninstall\\{96E2E493-C484-43E3-9B95-D62EE7D40D3A}', 'true' " +
            "UNION ALL " +
            "SELECT 44, 'SweetIM Toolbar', '1', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Microsoft\\Windows\\CurrentVersion\\Explorer\\Browser Helper Objects\\{EEE6C35C-6118-11DC-9C72-001320C79847}', '' " +
            "UNION ALL " +
            "SELECT 45, 'SweetIM Toolbar', '2', '{EEE6C361-6118-11DC-9C72-001320C79847}.xpi', '' " +
            "UNION ALL " +
            "SELECT 46, 'SweetIM Toolbar', '3', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Google\\Chrome\\Extensions\\ogccgbmabaphcakpiclgcnmcnimhokcj', '' " +
            /****McAfee SiteAdvisor Toolbar***************************************************************************************/
            "UNION ALL " +
            "SELECT 47, 'McAfee SiteAdvisor Toolbar', '0', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Microsoft\\Windows\\CurrentVersion\\Uninstall\\{35ED3F83-4BDC-4c44-8EC6-6A8301C7413A}', '' " +
            "UNION ALL " +
            "SELECT 48, 'McAfee SiteAdvisor Toolbar', '1', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Microsoft\\Windows\\CurrentVersion\\Explorer\\Browser Helper Objects\\{B164E929-A1B6-4A06-B104-2CD0E90A88FF}', '' " +
            "UNION ALL " +
            "SELECT 49, 'McAfee SiteAdvisor Toolbar', '2', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Mozilla\\Firefox\\Extensions;{4ED1F68A-5463-4931-9384-8FFF5ED91D92}', '' " +
            "UNION ALL " +
            "SELECT 50, 'McAfee SiteAdvisor Toolbar', '3', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Google\\Chrome\\Extensions\\fheoggkfdfchfphceeifdbepaooicaho', '' " +
            /****AVG Security Toolbar***************************************************************************************/
            "UNION ALL " +
            "SELECT 51, 'AVG Security Toolbar', '0', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Microsoft\\Windows\\CurrentVersion\\Uninstall\\AVG Secure Search', '' " +
            "UNION ALL " +
            "SELECT 52, 'AVG Security Toolbar', '1', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Microsoft\\Windows\\CurrentVersion\\Explorer\\Browser Helper Objects\\{95B7759C-8C7F-4BF1-B163-73684A933233}', '' " +
            "UNION ALL " +
            "SELECT 53, 'AVG Security Toolbar', '2', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Mozilla\\Firefox\\Extensions;avg@toolbar', '' " +
            "UNION ALL " +
            "SELECT 54, 'AVG Security Toolbar', '3', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Google\\Chrome\\Extensions\\ndibdjnfmopecpmkdieinmbadjfpblof', '' " +
            /****GamesXite Toolbar***************************************************************************************/
            "UNION ALL " +
            "SELECT 55, 'GamesXite Toolbar', '3', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Google\\Chrome\\Extensions\\lmdcegejboegojndljmpbigkhdceache', '' " +
            /****Quixley Community Toolbar***************************************************************************************/
            "UNION ALL " +
            "SELECT 56, 'Quixley Community Toolbar', '3', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Google\\Chrome\\Extensions\\iikpejmcpfhdokjhhhpodcijpnhaindo', '' " +
            /****WiseConvert 2.1 Community Toolbar***************************************************************************************/
            "UNION ALL " +
            "SELECT 57, 'WiseConvert 2.1 Community Toolbar', '3', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Google\\Chrome\\Extensions\\lemilgpbnfoecfjhpfchannnnkeefjmj', '' " +
            /****Funmoods Toolbar***************************************************************************************/
            "UNION ALL " +
            "SELECT 58, 'Funmoods Toolbar', '0', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Microsoft\\Windows\\CurrentVersion\\Uninstall\\funmoods', '' " +
            "UNION ALL " +
            "SELECT 59, 'Funmoods Toolbar', '1', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Microsoft\\Windows\\CurrentVersion\\Explorer\\Browser Helper Objects\\{75EBB0AA-4214-4CB4-90EC-E3E07ECD04F7}', '' " +
            "UNION ALL " +
            "SELECT 60, 'Funmoods Toolbar', '2', 'ffxtlbr@funmoods.com', '' " +
            "UNION ALL " +
            "SELECT 61, 'Funmoods Toolbar', '3', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Google\\Chrome\\Extensions\\bbjciahceamgodcoidkjpchnokgfpphh', '' " +
            /****Ashampoo Toolbar***************************************************************************************/
            "UNION ALL " +
            "SELECT 62, 'Ashampoo Toolbar', '1', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Microsoft\\Windows\\CurrentVersion\\Explorer\\Browser Helper Objects\\{124d001a-bdcb-472f-aa59-bbe7e4bc3204}', '' " +
            "UNION ALL " +
            "SELECT 63, 'Ashampoo Toolbar', '1', 'HKEY_CLASSES_ROOT\\CLSID\\{124d001a-bdcb-472f-aa59-bbe7e4bc3204}\\InprocServer32;default', '' " +
            "UNION ALL " +
            "SELECT 64, 'Ashampoo Toolbar', '2', '{124d001a-bdcb-472f-aa59-bbe7e4bc3204}', '' " +
            "UNION ALL " +
            "SELECT 65, 'Ashampoo Toolbar', '3', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Google\\Chrome\\Extensions\\ggagiiobgjmfpdadhecbofeoelcpidec', '' " +
            /****IB Updater***************************************************************************************/
            "UNION ALL " +
            "SELECT 66, 'IB Updater', '0', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Microsoft\\Windows\\CurrentVersion\\Uninstall\\{336D0C35-8A85-403a-B9D2-65C292C39087}_is1', 'true' " +
            "UNION ALL " +
            "SELECT 67, 'IB Updater', '1', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Microsoft\\Windows\\CurrentVersion\\Explorer\\Browser Helper Objects\\{336D0C35-8A85-403a-B9D2-65C292C39087}', '' " +
            "UNION ALL " +
            "SELECT 68, 'IB Updater', '2', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Mozilla\\Firefox\\Extensions;{336D0C35-8A85-403a-B9D2-65C292C39087}', '' " +
            "UNION ALL " +
            "SELECT 69, 'IB Updater', '3', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Google\\Chrome\\Extensions\\dlnembnfbcpjnepmfjmngjenhhajpdfd', '' " +
            /****Baidu Toolbar***************************************************************************************/
            "UNION ALL " +
            "SELECT 70, 'Baidu Toolbar', '3', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Google\\Chrome\\Extensions\\kdaelaofbikonpnkekfmdmbmcpelnmpi', '' " +
            /****BearShare Toolbar***************************************************************************************/
            "UNION ALL " +
            "SELECT 71, 'Bearshare Toolbar', '0', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Microsoft\\Windows\\CurrentVersion\\Uninstall\\bearsharetoolbargaw', '' " +
            "UNION ALL " +
            "SELECT 72, 'Bearshare Toolbar', '1', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Microsoft\\Windows\\CurrentVersion\\Explorer\\Browser Helper Objects\\{B939CF93-F2CB-443d-956C-DC523D85C9DB}', '' " +
            /****Yahoo Toolbar***************************************************************************************/
            "UNION ALL " +
            "SELECT 73, 'Yahoo Toolbar', '1', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Microsoft\\Internet Explorer\\Toolbar;{EF99BD32-C1FB-11D2-892F-0090271D4F88}', '' " +
            /****Bing Toolbar***************************************************************************************/
            "UNION ALL " +
            "SELECT 74, 'Bing Toolbar', '1', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Microsoft\\Internet Explorer\\Toolbar;{8dcb7100-df86-4384-8842-8fa844297b3f}', '' " +
            "UNION ALL " +
            "SELECT 75, 'Bing Toolbar', '1', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Microsoft\\Windows\\CurrentVersion\\Explorer\\Browser Helper Objects\\{d2ce3e00-f94a-4740-988e-03dc2f38c34f}', '' " +
            /****Torrent Toolbar – torrentSeek***************************************************************************************/
            "UNION ALL " +
            "SELECT 76, 'Torrent Toolbar – torrentSeek', '1', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Microsoft\\Internet Explorer\\Toolbar;{6bcb43af-a20f-4996-8860-48f511a222db}', '' " +
            /****Torrents-Search-Engine Toolbar***************************************************************************************/
            "UNION ALL " +
            "SELECT 77, 'Torrents-Search-Engine Toolbar', '1', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Microsoft\\Windows\\CurrentVersion\\Explorer\\Browser Helper Objects\\{3b419ee1-1fa8-47b9-9aec-6b60ac2e3fca}', '' " +
            /****Funmoods Toolbar***************************************************************************************/
            "UNION ALL " +
            "SELECT 78, 'Funmoods Toolbar', '1', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Microsoft\\Internet Explorer\\Toolbar;{A4C272EC-ED9E-4ACE-A6F2-9558C7F29EF3}', '' " +
            /****ALOT Toolbar***************************************************************************************/
            "UNION ALL " +
            "SELECT 79, 'ALOT Toolbar', '1', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Microsoft\\Internet Explorer\\Toolbar;{5AA2BA46-9913-4dc7-9620-69AB0FA17AE7}', '' " +
            /****Baidu Toolbar***************************************************************************************/
            "UNION ALL " +
            "SELECT 80, 'Baidu Toolbar', '1', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Microsoft\\Windows\\CurrentVersion\\Explorer\\Browser Helper Objects\\{0a07b1ca-4b2d-4e32-a470-51b80fe07d72}', '' " +
            /****Search-Results Toolbar***************************************************************************************/
            "UNION ALL " +
            "SELECT 81, 'Search-Results Toolbar', '1', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Microsoft\\Windows\\CurrentVersion\\Explorer\\Browser Helper Objects\\{15a0413e-9f45-4d45-9a75-2c20b15b5b51}', '' " +
            "UNION ALL " +
            "SELECT 82, 'Search-Results Toolbar', '2', '{15a0413e-9f45-4d45-9a75-2c20b15b5b51}', '' " +
            /****Quixley Community Toolbar***************************************************************************************/
            "UNION ALL " +
            "SELECT 83, 'Quixley Community Toolbar', '1', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Microsoft\\Windows\\CurrentVersion\\Explorer\\Browser Helper Objects\\{b494d4bb-ec87-4361-8587-10da6a83edfc}', '' " +
            "UNION ALL " +
            "SELECT 84, 'Quixley Community Toolbar', '2', '{b494d4bb-ec87-4361-8587-10da6a83edfc}', '' " +
            /****GamesXite Toolbar***************************************************************************************/
            "UNION ALL " +
            "SELECT 85, 'GamesXite Toolbar', '1', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Microsoft\\Windows\\CurrentVersion\\Explorer\\Browser Helper Objects\\{7ceb0da9-f981-47d4-9829-c60a75ee2766}', '' " +
            /****WiseConvert 2.1 Community Toolbar***************************************************************************************/
            "UNION ALL " +
            "SELECT 86, 'WiseConvert 2.1 Community Toolbar', '2', '{ecce0073-a837-45a2-95b9-600420505f7e}', '' " +
            "UNION ALL " +
            "SELECT 87, 'WiseConvert 2.1 Community Toolbar', '1', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Microsoft\\Windows\\CurrentVersion\\Explorer\\Browser Helper Objects\\{ecce0073-a837-45a2-95b9-600420505f7e}', '' " +
            /****Bro***************************************************************************************/
            "UNION ALL " +
            "SELECT 88, 'BrotherSoft Extreme Toolbar', '1', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Microsoft\\Windows\\CurrentVersion\\Explorer\\Browser Helper Objects\\{51a86bb3-6602-4c85-92a5-130ee4864f13}', '' " +
            "UNION ALL " +
            "SELECT 89, 'BrotherSoft Extreme Toolbar', '2', '{51a86bb3-6602-4c85-92a5-130ee4864f13}', '' " +
            "UNION ALL " +
            "SELECT 90, 'BrotherSoft Extreme Toolbar', '3', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Google\\Chrome\\Extensions\\naipdapbimiiikbbgjcpbgmfhnlbagpj', '' " +
            /****AOLToolbar*****************************************************************************************************/
            "UNION ALL " +
            "SELECT 91, 'AOL Toolbar', '3', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Google\\Chrome\\Extensions\\akjmepfpamjinmdiolmgckghbkfoocff', '' " +
            /****V9 Toolbar*****************************************************************************************************/
            "UNION ALL " +
            "SELECT 92, 'V9 Toolbar', '3', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Google\\Chrome\\Extensions\\dechhhaoipfjfdfgpibchiiifpifhdga', '' " +
            /****BabylonToolbar*******************************************************************************************************/
            "UNION ALL " +
            "SELECT 93, 'Babylon Toolbar', '1', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Microsoft\\Internet Explorer\\Toolbar;{98889811-442D-49DD-99D7-DC866BE87DBC}', '' " +
            /****DealPly***************************************************************************************/
            "UNION ALL " +
            "SELECT 94, 'DealPly', '0', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Microsoft\\Windows\\CurrentVersion\\Uninstall\\DealPly', '' " +
            "UNION ALL " +
            "SELECT 95, 'DealPly', '1', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Microsoft\\Windows\\CurrentVersion\\Explorer\\Browser Helper Objects\\{A6174F27-1FFF-E1D6-A93F-BA48AD5DD448}', '' " +
            "UNION ALL " +
            "SELECT 96, 'DealPly', '3', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Google\\Chrome\\Extensions\\gaiilaahiahdejapggenmdmafpmbipje', '' " +
            /****PriceGong***************************************************************************************/
            "UNION ALL " +
            "SELECT 97, 'PriceGong', '0', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Microsoft\\Windows\\CurrentVersion\\Uninstall\\PriceGong', '' " +
            "UNION ALL " +
            "SELECT 98, 'PriceGong', '1', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Microsoft\\Windows\\CurrentVersion\\Explorer\\Browser Helper Objects\\{1631550F-191D-4826-B069-D9439253D926}', '' " +
            "UNION ALL " +
            "SELECT 99, 'PriceGong', '2', '{8A9386B4-E958-4c4c-ADF4-8F26DB3E4829}', '' " +
            "UNION ALL " +
            "SELECT 100, 'PriceGong', '3', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Google\\Chrome\\Extensions\\bkomkajifikmkfnjgphkjcfeepbnojok', '' " +
            /****Baidu Toolbar***************************************************************************************/
            "UNION ALL " +
            "SELECT 101, 'Baidu Toolbar', '0', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Microsoft\\Windows\\CurrentVersion\\Uninstall\\Baidu Toolbar', '' " +
            "UNION ALL " +
            "SELECT 102, 'Baidu Toolbar', '2', '{0a07b1ca-4b2d-4e32-a470-51b80fe07d72}', '' " +
            /****SweetIM Toolbar***************************************************************************************/
            "UNION ALL " +
            "SELECT 103, 'SweetIM Toolbar', '0', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Microsoft\\Windows\\CurrentVersion\\Uninstall\\SweetIM Bundle by SweetPacks', '' " +
            "UNION ALL " +
            "SELECT 104, 'SweetIM Toolbar', '1', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Microsoft\\Windows\\CurrentVersion\\Explorer\\Browser Helper Objects\\{EEE6C35B-6118-11DC-9C72-001320C79847}', '' " +
            "UNION ALL " +
            "SELECT 105, 'SweetIM Toolbar', '1', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Microsoft\\Windows\\CurrentVersion\\Explorer\\Browser Helper Objects\\{5351568c-ac00-4794-8f5e-dbf52cb1f567}', '' " +
            "UNION ALL " +
            "SELECT 106, 'SweetIM Toolbar', '3', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Google\\Chrome\\Extensions\\hfickolafphffdjcblpcjbkhljaoicno', '' " +
            /****ASK***************************************************************************************/
            "UNION ALL " +
            "SELECT 107, 'ASK Toolbar', '0', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Microsoft\\Windows\\CurrentVersion\\Uninstall\\{54425F44-454D-4F5F-5637-A758B70C0100}', 'true' " +
            "UNION ALL " +
            "SELECT 108, 'ASK Toolbar', '1', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Microsoft\\Windows\\CurrentVersion\\Explorer\\Browser Helper Objects\\{54425F44-454D-4F5F-5637-7A786E7484D7}', '' " +
            "UNION ALL " +
            "SELECT 109, 'ASK Toolbar', '3', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Google\\Chrome\\Extensions\\aaaaiddepleipfflojecdmpckokpgfnc', '' " +
            /****DealPly***************************************************************************************/
            "UNION ALL " +
            "SELECT 110, 'DealPly', '1', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Microsoft\\Windows\\CurrentVersion\\Explorer\\Browser Helper Objects\\{10929ffa-677d-4e52-9c40-3a67c1b911db}', '' " +
            "UNION ALL " +
            "SELECT 111, 'DealPly', '2', '{7ec9bffd-69cc-4316-867e-eb92e2bee2d8}', '' " +
            "UNION ALL " +
            "SELECT 112, 'DealPly', '3', 'HKEY_LOCAL_MACHINE\\SOFTWARE\\{0}Google\\Chrome\\Extensions\\debipekfdkglkmbbilkejdacgofbpkjj', '' " +
            /****SweetIM Toolbar***************************************************************************************/
            "UNION ALL " +
            "SELECT 113, 'SweetIM Toolbar', '2', '{5351568c-ac00-4794-8f5e-dbf52cb1f567}', '';";

            // One statement inserts all rows; if any row fails, SQLite aborts the whole statement,
            // none of the list is refreshed, and the failure is logged and reported.
            ExecuteNonQuery(command, true);
        }
        #endregion
    }
}
