/*
 * Builds the app's SQLite database file if it is missing, then upgrades it in one pass.
 * CreateGeneralBase records whether the file already existed and creates it if not. For a new file
 * it issues the full base set of CREATE TABLE statements, inserts two default schedules and builds
 * indexes. It then falls through, for new and old files alike, to a chain of upgrade steps: first
 * blocks guarded by the Database11 through Database15 checks, then blocks keyed on one version
 * number read by DBversion15, each adding tables or columns and appending its own number to the
 * version table. The steps run top to bottom, and the _creating flag stays raised for the whole
 * run.
 */
using System;
using Mono.Data.Sqlite;
using System.IO;
using Android.Content;
using Android.App;

namespace keydepositor
{
    public partial class RACSDataBase
    {
        /// <summary>
        /// The Android Context is used only to look up the localized names of the two default
        /// schedules and to pass on to AddIndexes. The method has a single return at its end, so
        /// every run that reaches it returns true and the result carries no success or failure
        /// information.
        /// </summary>
        public bool CreateGeneralBase(Context apcontext)
        {
            // _creating is raised before any file or schema work and is lowered only just before
            // the final return, after the last upgrade step has been issued.
            _creating = true;
			// The path is rebuilt from the two fields on every call, so both must be set before
			// this method runs; Path.Combine throws on a null argument.
			string _path = System.IO.Path.Combine(_DbFilePath, _DbFileName);

			// filecreate is true when the file was already present on entry. It must be captured
			// before CreateFile, because afterwards the file exists in every case and the
			// base-schema branch below could no longer tell a new file from an old one.
			bool filecreate = File.Exists(_path);
			if (!filecreate)
			{
                // CreateFile only writes an empty SQLite file; every table is added afterwards
                // through the connection.
                Mono.Data.Sqlite.SqliteConnection.CreateFile(_path);
			};

			// Every CREATE, ALTER and version INSERT below is issued on this one connection. The
			// helpers called in between (DBAddScheduleOld, AddIndexes and TryCopyRange) are not
			// handed it.
			SqliteConnection _conn = GetConnection();


			// The base schema is built only for a file that did not exist on entry; plain CREATE
			// TABLE fails in SQLite when the table is already there. All table and column names
			// come from RACSDataBaseModifier.GetName, so the SQL here and any code reading these
			// tables share one naming source.
			if (!filecreate)
			{
				// pozostale tabele beda w wersji 15

				//user table

				string asql = "CREATE TABLE " + RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUser) + " (" +
					RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUserId) + " int primary key, " +
					RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUserName) + " nvarchar(32), " +
					RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUserDeleted) + " boolean, " +
					RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUserFastGet) + " boolean, " +
					RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUserSamouczek) + " nvarchar(32), " +
					RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUserGroups) + " nvarchar(32))";
				// SQLite does not enforce the 32 in nvarchar(32); longer strings are stored whole.
				// The id is declared int primary key, which SQLite keeps unique but, unlike
				// INTEGER PRIMARY KEY, does not turn into an alias of the rowid. The caller
				// therefore has to supply the id; it is not assigned automatically.
				ExecuteNonQuery(_conn, asql);

                asql = "CREATE INDEX " + RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUserIndex) + " ON " +
                    RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUser) + "(" +
                    RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUserId) + ")";
                // This index is on the user id column of the user table.
                ExecuteNonQuery(_conn, asql);

				//credential table

				asql = "CREATE TABLE " + RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredential) + " (" +
					RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredentialId) + " int, " +
					RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredentialUserId) + " int, " +
					RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredentialDeleted) + " boolean, " +
					RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredentialName) + " nvarchar(32), " +
					RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredentialThreadLvl) + " nvarchar(32), " +
					RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredentialMaster) + " boolean, " +
					"FOREIGN KEY(" + RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredentialUserId) + ") REFERENCES " +
					RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUser) + "(" +
					RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUserId) + ")" +
					"PRIMARY KEY (" + RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredentialId) + "))";
				// Each credential points at a user through the foreign key on its user id column,
				// and the credential id is the primary key. SQLite checks the foreign key only on
				// connections that switch foreign key enforcement on.
				ExecuteNonQuery(_conn, asql);

                asql = "CREATE INDEX " + RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredentialIndex) + " ON " +
					RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredential) + "(" +
					RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredentialUserId) + ")";
				// The credential table is indexed by its user id column rather than by its own id.
				ExecuteNonQuery(_conn, asql);

				//factor table

				asql = "CREATE TABLE " + RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactor) + " (" +
					RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactorId) + " int, " +
					RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactorCredentialId) + " int, " +
					RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactorDeleted) + " boolean, " +
					RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactorName) + " nvarchar(32), " +
					RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactorValue) + " nvarchar(32), " +
					RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactorType) + " int, " +
					RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactorStatus) + " int, " +
					"FOREIGN KEY(" + RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactorCredentialId) + ") REFERENCES " +
					RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredential) + "(" +
					RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredentialId) + "))";
				// Each factor row refers to a credential through the credential id column. This
				// table declares no primary key, so the database itself does not reject two rows
				// with the same factor id.
				ExecuteNonQuery(_conn, asql);

				//cred 2 rights

				asql = "CREATE TABLE " + RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredential2Right) + " (" +
						RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredential2RightId) + " int, " +
						RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredential2RightCredId) + " int, " +
						RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredential2RightRightId) + " int, " +
						RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredential2RightEnable) + " boolean)";
				// This is a link table between credentials and rights, with an enable flag per
				// link. Like the right-to-function, right-to-rule, user-to-group and
				// group-to-right tables below, it declares no key of its own.
				ExecuteNonQuery(_conn, asql);

				//right table

				asql = "CREATE TABLE " + RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRight) + " (" +
					RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRightId) + " int, " +
					RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRightName) + " nvarchar(32), " +
					RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRightDeleted) + " boolean, " +
					RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRightEnable) + " nvarchar(32))";
				// The enable column of rights is declared as text, while the enable columns of the
				// link tables are boolean. Code writing it must match that type.
				ExecuteNonQuery(_conn, asql);

				//function
				asql = "CREATE TABLE " + RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFunction) + " (" +
					RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFunctionId) + " int, " +
					RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFunctionName) + " nvarchar(32))";
				// The function table has only an id and a name. It is linked to rights through the
				// table created next.
				ExecuteNonQuery(_conn, asql);

				//right 2 function
				asql = "CREATE TABLE " + RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRight2Function) + " (" +
						RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRight2FunctionId) + " int, " +
						RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRight2FunctionRightId) + " int, " +
						RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRight2FunctionFunctionId) + " int, " +
						RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRight2FunctionEnable) + " boolean)";
				// This table links rights to functions, with one enable flag per pair.
				ExecuteNonQuery(_conn, asql);

				//right 2 rule
				asql = "CREATE TABLE " + RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRight2Rule) + " (" +
					    RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRight2RuleId) + " int, " +
					    RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRight2RuleRightId) + " int, " +
					    RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRight2RuleRuleId) + " int, " +
					    RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRight2RuleEnable) + " boolean)";
				// This table links rights to access rules, with one enable flag per pair.
				ExecuteNonQuery(_conn, asql);


				//access rule table
				asql = "CREATE TABLE " + RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableAccessRule) + " (" + 
				RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableAccessRuleId) + " int, " +
				RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableAccessRuleName) + " nvarchar(32), " +
				RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableAccessRuleType) + " boolean, " +
				RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableAccessRuleSchedule) + " int, " +
				RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableAccessRuleLocation) + " int)";
				// The rule type is stored as boolean. The schedule and location columns are plain
				// ints with no foreign key, so the database does not check that they name existing
				// rows.
				ExecuteNonQuery(_conn, asql);

				//schedule table

				asql = "CREATE TABLE " + RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableSchedule) + " (" +
					RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableScheduleId) + " int auto_increment, " +
					RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableScheduleName) + " nvarchar(32), " +
					RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableScheduleType) + " nvarchar(32))";
				// The schedule table holds an id, a name and a type stored as text.
				ExecuteNonQuery(_conn, asql);

				//schedule range table
				asql = "CREATE TABLE " + RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableScheduleRange2) + " (" +
						RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableScheduleRangeId) + " int, " +
						RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableScheduleRangeScheduleId) + " int, " +
						RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableScheduleRangeD1) + " boolean, " +
						RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableScheduleRangeD2) + " boolean, " +
						RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableScheduleRangeD3) + " boolean, " +
						RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableScheduleRangeD4) + " boolean, " +
						RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableScheduleRangeD5) + " boolean, " +
						RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableScheduleRangeD6) + " boolean, " +
						RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableScheduleRangeD7) + " boolean, " +
						RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableScheduleRangeT1) + " nvarchar(32), " +
						RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableScheduleRangeT2) + " nvarchar(32))";
				// The schedule range table has seven boolean day columns D1 to D7 and two text
				// time columns T1 and T2, all tied to a schedule id. The same column list is
				// repeated in the Database14 step below, so a change here must be made there too.
				ExecuteNonQuery(_conn, asql);

				//dodanie domyslnych harmonogramow!

				//1 zawszedostepny
				//2 zawszeniedostepny

				DBAddScheduleOld(1, apcontext.GetString(Resource.String.CkForScheduleAllways), true);
				DBAddScheduleOld(2, apcontext.GetString(Resource.String.CkForScheduleNegotShedule), false);

				//access door key fob table

				asql = "CREATE TABLE " + RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableAccessDoorKeyFob) + " (" +
					RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableAccessDoorKeyFobId) + " int, " +
					RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableAccessDoorKeyRulesId) + " int, " +
					RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableAccessDoorKeyFobName) + " nvarchar(32), " +
					RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableAccessDoorKeyFobValue) + " nvarchar(32), " +
					RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableAccessDoorKeyFobStatus) + " int, " +
					RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableAccessDoorKeyFobEspoId) + " int, " +
					RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableAccessDoorKeyFobThreadLevel) + " int, " +
                    RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableAccessDoorKeyFobDeleted) + " boolean)";
                // Key fob rows carry the rule id, status, thread level and another id as plain
                // ints. Later steps add columns to this table with ALTER TABLE: zone (12), office
                // lock, commission and login mode (21), comment and group (27), time mode and time
                // value (28), and external authorization (33).
                ExecuteNonQuery(_conn, asql);

				// reservation table

				asql = "CREATE TABLE " + RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableReservation) + " (" +
					RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableReservationId) + " int, " +
					RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableReservationCredId) + " int, " +
					RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableReservationFrom) + " nvarchar(32), " +
					RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableReservationTo) + " nvarchar(32), " +
					RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableReservationFobId) + " int, " +
					RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableReservationLevel) + " int)";
				// Reservation start and end are stored as text, not as numbers, so any ordering or
				// comparison of them in SQL follows string rules.
				ExecuteNonQuery(_conn, asql);

				//grupy uzytkownikow!
				asql = "CREATE TABLE " + RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUGroup) + " (" +
					RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUGroupId) + " int, " +
					RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUGroupName) + " nvarchar(32), " +
					RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUGroupRights) + " nvarchar(32))";
				// The group table stores its rights as a text column, alongside the separate
				// group-to-right link table created below.
				ExecuteNonQuery(_conn, asql);

				asql = "CREATE TABLE " + RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUser2Group) + " (" +
						RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUser2GroupId) + " int, " +
						RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUser2GroupUserId) + " int, " +
						RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUser2GroupGroupId) + " int, " +
						RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUser2GroupEnable) + " boolean)";
				// This table links users to groups, with an enable flag per pair.
				ExecuteNonQuery(_conn, asql);


				asql = "CREATE TABLE " + RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUserGroup2Right) + " (" +
						RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUserGroup2RightId) + " int, " +
						RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUserGroup2RightGroupId) + " int, " +
						RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUserGroup2RightRightId) + " int, " +
						RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUserGroup2RightEnable) + " boolean)";

				// This table links user groups to rights, with an enable flag per pair.
				ExecuteNonQuery(_conn, asql);

                // AddIndexes is the last call of the new-file branch, so every base table exists
                // when it runs.
                AddIndexes(apcontext);

            }

			//not created feature!
			if (File.Exists(_path) && !Database11())
			{
				//dodanie nowej tablicy!
				//table fob office sched
				
				string asql = "CREATE TABLE " + RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFobOfficeSched) + " (" +
					RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFobOfficeSchedFobId) + " int, " +
					RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFobOfficeSchedFobOfficeSched) + " int, " +
					RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFobOfficeSchedFobOfficeMode) + " int)";
				// The three int columns link a fob id to an office schedule and an office mode.
				ExecuteNonQuery(_conn, asql);
			};

			// From here on, each block is gated by its own check and runs only when that check
			// comes back false. A new file passes through here too, right after its base tables.
			if (File.Exists(_path))
			{
				// This version 12 step adds two tables, a user-to-fob list and a fob-to-zone map,
				// plus a zone column on the key fob table.
				if (!Database12())
				{

					string asql = "CREATE TABLE " + RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUserFobList) + " (" +
						RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUserFobListUserId) + " int, " +
						RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUserFobListFobId) + " int)";
					ExecuteNonQuery(_conn, asql);

					asql = "CREATE TABLE " + RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableInsideZone) + " (" +
						RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableInsideZoneFobid) + " int, " +
					RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableInsideZoneZoneid) + " int)";
					ExecuteNonQuery(_conn, asql);

					string asqlp1 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableAccessDoorKeyFob);
					string asqlp2 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableAccessDoorKeyFobZoneId);

					// Key fob rows already present read the new zone column as 0, because SQLite
					// supplies an added column's DEFAULT for existing rows.
					string asql3 = string.Format("ALTER TABLE {0} ADD COLUMN {1} int DEFAULT 0", asqlp1, asqlp2);

					ExecuteNonQuery(_conn, asql3);
				}

				if (!Database13())
				{
					string asql = "CREATE TABLE " + RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFobTime) + " (" +
					RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFobTimeFobId) + " int, " +
					RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFobTimeTime) + " int, " +
					RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFobTimeDay) + " int)";
					// The fob time table stores a fob id with a time and a day, both as ints.
					ExecuteNonQuery(_conn, asql);
				}

				if (!Database14())
				{
					//musi byc kopia tablicy i trzeba skreowac nowa,
					string asql = "CREATE TABLE " + RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableScheduleRange2) + " (" +
					RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableScheduleRangeId) + " int, " +
					RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableScheduleRangeScheduleId) + " int, " +
					RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableScheduleRangeD1) + " boolean, " +
					RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableScheduleRangeD2) + " boolean, " +
					RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableScheduleRangeD3) + " boolean, " +
					RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableScheduleRangeD4) + " boolean, " +
					RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableScheduleRangeD5) + " boolean, " +
					RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableScheduleRangeD6) + " boolean, " +
					RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableScheduleRangeD7) + " boolean, " +
					RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableScheduleRangeT1) + " nvarchar(32), " +
					RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableScheduleRangeT2) + " nvarchar(32))";
					// This recreates the schedule range table under the same name with the same
					// column list as the base schema; the two lists must stay identical.
					ExecuteNonQuery(_conn, asql);

					// TryCopyRange is called only after the CREATE above has been issued.
					TryCopyRange();
				}


				if (!Database15())
				{
					// This creates the version table that every later step writes to. It must run
					// before DBversion15 is read below, or there would be no table to read. Only
					// the id column is ever filled by these steps, so the name column stays NULL.
					string asql = "CREATE TABLE " + RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableVersion) + " (" +
						RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableVersionName) + " nvarchar(32), " +
						RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableVersionId) + " int)";

					ExecuteNonQuery(_conn, asql);

					string asqlp1 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableVersion);
					string asqlp2 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableVersionId);

					// The 15 is written as a quoted string, but the int column's integer affinity
					// in SQLite stores it as the number 15. Every later version insert follows the
					// same pattern.
					string asql3 = string.Format("INSERT INTO {0} ({1}) VALUES ('{2}')",
						asqlp1, asqlp2, "15");

					ExecuteNonQuery(_conn, asql3);


					//uzupelnianie dla "wolnego dostępu"
					string asqlp4 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableAccessRule);
					string asqlp5 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableAccessRuleAll);


					// Access rules gain an all flag, and existing rules read the default.
					string asql5 = string.Format("ALTER TABLE {0} ADD COLUMN {1} boolean DEFAULT False",
						asqlp4, asqlp5);

					ExecuteNonQuery(_conn, asql5);
				}

				// The version is read once, after the Database15 block has had its chance to
				// create the version table, and every step below compares against this same value
				// without re-reading it. Example: with 20 read here, the steps for 16 through 20
				// are skipped, and the steps for 21 through 33 run in ascending order, appending
				// rows 21, 22 and so on up to 33.
				int currentversion = DBversion15();

				// Users gain a box id column, and existing users read -1 from its default.
				if (currentversion < 16)
				{
					//user factor table! tu bedziemy domyslnie zapisywalaý box Id
					string asqlp6 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUser);
					string asqlp7 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUserBoxId);

					string asql6 = string.Format("ALTER TABLE {0} ADD COLUMN {1} int DEFAULT -1",
						asqlp6, asqlp7);

					ExecuteNonQuery(_conn, asql6);

					string asqlp8 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableVersion);
					string asqlp9 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableVersionId);

					string asql9 = string.Format("INSERT INTO {0} ({1}) VALUES ('{2}')",
						asqlp8, asqlp9, "16");

					// Each step uses INSERT rather than UPDATE, so the version table gains one row
					// per applied step instead of holding a single current value.
					ExecuteNonQuery(_conn, asql9);
				}

				// Step 17 adds the same trio of columns to rights, credentials and schedules:
				// valid-from and valid-to as text defaulting to an empty string, and a
				// specific-valid flag defaulting to False.
				if (currentversion < 17)
				{
					string asqlp6 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRight);
					string asqlp7 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRightValidFrom);

					// SQLite accepts single-quoted names as identifiers in this position, so these
					// statements name the same table and column as the unquoted form used in other
					// steps.
					string asql6 = string.Format("ALTER TABLE '{0}' ADD COLUMN '{1}' nvarchar(50) DEFAULT ''",
						asqlp6, asqlp7);

					ExecuteNonQuery(_conn, asql6);


					asqlp6 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRight);
					asqlp7 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRightValidTo);

					asql6 = string.Format("ALTER TABLE '{0}' ADD COLUMN '{1}' nvarchar(50) DEFAULT ''",
						asqlp6, asqlp7);

					ExecuteNonQuery(_conn, asql6);


					asqlp6 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRight);
					asqlp7 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRightSpecificValid);

					asql6 = string.Format("ALTER TABLE {0} ADD COLUMN {1} boolean DEFAULT False",
						asqlp6, asqlp7);

					ExecuteNonQuery(_conn, asql6);

					//drugie 3 w dalszych tabelach
					asqlp6 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredential);
					asqlp7 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredentialValidFrom);

					asql6 = string.Format("ALTER TABLE '{0}' ADD COLUMN '{1}' nvarchar(50) DEFAULT ''",
						asqlp6, asqlp7);

					ExecuteNonQuery(_conn, asql6);


					asqlp6 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredential);
					asqlp7 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredentialValidTo);

					asql6 = string.Format("ALTER TABLE '{0}' ADD COLUMN '{1}' nvarchar(50) DEFAULT ''",
						asqlp6, asqlp7);

					ExecuteNonQuery(_conn, asql6);


					asqlp6 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredential);
					asqlp7 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredentialSpecificValid);

					asql6 = string.Format("ALTER TABLE {0} ADD COLUMN {1} boolean DEFAULT False",
						asqlp6, asqlp7);

					ExecuteNonQuery(_conn, asql6);

					asqlp6 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableSchedule);
					asqlp7 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableScheduleValidFrom);

					asql6 = string.Format("ALTER TABLE '{0}' ADD COLUMN '{1}' nvarchar(50) DEFAULT ''",
						asqlp6, asqlp7);

					ExecuteNonQuery(_conn, asql6);


					asqlp6 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableSchedule);
					asqlp7 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableScheduleValidTo);

					asql6 = string.Format("ALTER TABLE '{0}' ADD COLUMN '{1}' nvarchar(50) DEFAULT ''",
						asqlp6, asqlp7);

					ExecuteNonQuery(_conn, asql6);


					asqlp6 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableSchedule);
					asqlp7 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableScheduleSpecificValid);

					asql6 = string.Format("ALTER TABLE {0} ADD COLUMN {1} boolean DEFAULT False",
						asqlp6, asqlp7);

					ExecuteNonQuery(_conn, asql6);

					//wersja na 17!

					string asqlp8 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableVersion);
					string asqlp9 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableVersionId);

					string asql9 = string.Format("INSERT INTO {0} ({1}) VALUES ('{2}')",
						asqlp8, asqlp9, "17");

					// The row for 17 is written only after all nine ALTER statements of this step
					// have been issued.
					ExecuteNonQuery(_conn, asql9);
				}

				 
				// Step 18 adds an all flag to rights, next to the one that step 15 gave access
				// rules.
				if (currentversion < 18)
				{
					string asqlp6 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRight);
					string asqlp7 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRightAll);

					string asql6 = string.Format("ALTER TABLE {0} ADD COLUMN {1} boolean DEFAULT False",
						asqlp6, asqlp7);

					ExecuteNonQuery(_conn, asql6);

					string asqlp8 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableVersion);
					string asqlp9 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableVersionId);

					string asql9 = string.Format("INSERT INTO {0} ({1}) VALUES ('{2}')",
						asqlp8, asqlp9, "18");

					ExecuteNonQuery(_conn, asql9);
				}

				// Step 19 adds a fob limit column to users; existing users read 0.
				if(currentversion < 19)
				{
					//uzytkownik musi mieć index pierwszego FOBa
					string asqlp6 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUser);
					string asqlp7 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUserFobLimit);

					string asql6 = string.Format("ALTER TABLE {0} ADD COLUMN {1} int DEFAULT 0",
						asqlp6, asqlp7);

					ExecuteNonQuery(_conn, asql6);
					
					string asqlp8 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableVersion);
					string asqlp9 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableVersionId);

					string asql9 = string.Format("INSERT INTO {0} ({1}) VALUES ('{2}')",
						asqlp8, asqlp9, "19");

					ExecuteNonQuery(_conn, asql9);
				}

				// Step 20 adds a user-to-box link table and a table of box names with a
				// 50-character name column.
				if(currentversion < 20)
				{
					//w tej wesji user2 boks
					string asql = "CREATE TABLE " + RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUB) + " (" +
					RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUBUser) + " int, " +
					RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUBBox) + " int)";
                    
					ExecuteNonQuery(_conn, asql);

					//nowa tabela - nazwy boxow
					asql = "CREATE TABLE " + RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableBoxName) + " (" +
					RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableBoxNameId) + " int, " +
					RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableBoxNameName) + " nvarchar(50))";

					ExecuteNonQuery(_conn, asql);

					string asqlp8 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableVersion);
					string asqlp9 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableVersionId);

					string asql9 = string.Format("INSERT INTO {0} ({1}) VALUES ('{2}')",
						asqlp8, asqlp9, "20");

					ExecuteNonQuery(_conn, asql9);

				}


				// Step 21 adds three columns to the key fob table: office lock and commission
				// flags defaulting to False, and an int login mode defaulting to 0.
				if(currentversion < 21)
				{
					string asqlp6 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableAccessDoorKeyFob);
					string asqlp7 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableAccessDoorKeyFobOfficeLock);

					string asql6 = string.Format("ALTER TABLE {0} ADD COLUMN {1} boolean DEFAULT False",
						asqlp6, asqlp7);

					ExecuteNonQuery(_conn, asql6);

					//drugie
					asqlp6 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableAccessDoorKeyFob);
					asqlp7 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableAccessDoorKeyFobCommision);

					asql6 = string.Format("ALTER TABLE {0} ADD COLUMN {1} boolean DEFAULT False",
						asqlp6, asqlp7);

					ExecuteNonQuery(_conn, asql6);

					//trzecie
					asqlp6 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableAccessDoorKeyFob);
					asqlp7 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableAccessDoorKeyFobLoginMode);

					asql6 = string.Format("ALTER TABLE {0} ADD COLUMN {1} int DEFAULT 0",
						asqlp6, asqlp7);

					ExecuteNonQuery(_conn, asql6);

					//zapisujemy wersje bazy 21!
					string asqlp8 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableVersion);
					string asqlp9 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableVersionId);

					string asql9 = string.Format("INSERT INTO {0} ({1}) VALUES ('{2}')",
						asqlp8, asqlp9, "21");

					ExecuteNonQuery(_conn, asql9);
				}


                // Step 22 adds a table holding a type, an id and a description of up to 150
                // characters.
                if(currentversion < 22)
                {
					//tablica dev

					string asql = "CREATE TABLE " + RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableDev) + " (" +
						RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableDevType) + " int, " +
						RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableDevHumanId) + " int, " +
						RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableDevDesc) + " nvarchar(150))";
					
					ExecuteNonQuery(_conn, asql);


					string asqlp8 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableVersion);
					string asqlp9 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableVersionId);

					string asql9 = string.Format("INSERT INTO {0} ({1}) VALUES ('{2}')",
					    asqlp8, asqlp9, "22");

					ExecuteNonQuery(_conn, asql9);
				}


                // Step 23 adds a table holding an address, a number and a description of up to 150
                // characters.
                if(currentversion < 23)
                {
                    string asql = "CREATE TABLE " + RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableObj) + " (" +
                        RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableObjAdr) + " int, " +
                        RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableObjNr) + " int, " +
                        RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableObjDe) + " nvarchar(150))";

                    ExecuteNonQuery(_conn, asql);


					string asqlp8 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableVersion);
					string asqlp9 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableVersionId);

					string asql9 = string.Format("INSERT INTO {0} ({1}) VALUES ('{2}')",
					    asqlp8, asqlp9, "23");

					ExecuteNonQuery(_conn, asql9);
                }

				if(currentversion < 24)
				{
					string asql = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableBoxName);
					string asql1 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableBoxNameSize);

					string asql2 = string.Format("ALTER TABLE {0} ADD COLUMN {1} int DEFAULT 0",
						asql, asql1);

					asql = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactor);
					asql1 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactorOneUse);

					asql2 = string.Format("ALTER TABLE {0} ADD COLUMN {1} bolean DEFAULT false",
						asql, asql1);

					ExecuteNonQuery(_conn, asql2);

					// asql still holds the factor table name from the assignment above, so this
					// second column also goes to the factor table.
					asql1 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactorOneUseUsed);
                    asql2 = string.Format("ALTER TABLE {0} ADD COLUMN {1} bolean DEFAULT false",
                        asql, asql1);

                    ExecuteNonQuery(_conn, asql2);

                    // The row for 24 is appended once both factor column statements have been
                    // issued.
                    string asqlp8 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableVersion);
                    string asqlp9 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableVersionId);

                    string asql9 = string.Format("INSERT INTO {0} ({1}) VALUES ('{2}')",
                        asqlp8, asqlp9, "24");

                    ExecuteNonQuery(_conn, asql9);
                }

				// Step 25 adds an int size column to credentials; existing credentials read 0.
				if (currentversion < 25)
                {
					//tutaj wlasciciel boxa! Szczerze to chyba mozna przestac dodawac nowe wersje wielkosci, bo to tylko snap do screena
					//TableCredentialBoxSize
					string asql = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredential);
                    string asql1 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredentialBoxSize);

					string asql2 = string.Format("ALTER TABLE {0} ADD COLUMN {1} int DEFAULT 0",
						asql, asql1);

					//dodanie kolumny dla wielkosci do tablicy credentiala
					ExecuteNonQuery(_conn, asql2);

					string asqlp8 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableVersion);
                    string asqlp9 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableVersionId);

                    string asql9 = string.Format("INSERT INTO {0} ({1}) VALUES ('{2}')",
                        asqlp8, asqlp9, "25");

                    ExecuteNonQuery(_conn, asql9);
                }

                // Step 26 adds an int size column to the box name table; existing boxes read 0.
                if (currentversion < 26)
                {
                    //wielkosc boxa - z boxa!
                    string asql = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableBoxName);
                    string asql1 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableBoxNameSize);

                    string asql2 = string.Format("ALTER TABLE {0} ADD COLUMN {1} int DEFAULT 0",
                        asql, asql1);

                    ExecuteNonQuery(_conn, asql2);

                    string asqlp8 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableVersion);
                    string asqlp9 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableVersionId);

                    string asql9 = string.Format("INSERT INTO {0} ({1}) VALUES ('{2}')",
                        asqlp8, asqlp9, "26");

                    ExecuteNonQuery(_conn, asql9);
                }


                // Step 27 adds a text comment column and an int group column to the key fob table.
                if (currentversion < 27)
                {
                    string asqlp8 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableAccessDoorKeyFob);
                    string asqlp9 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableAccessDoorKeyFobComment);

                    string asql9 = string.Format("ALTER TABLE '{0}' ADD COLUMN '{1}' nvarchar(50) DEFAULT ''",
                        asqlp8, asqlp9);

                    ExecuteNonQuery(_conn, asql9);

					asqlp8 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableAccessDoorKeyFob);
					asqlp9 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableAccessDoorKeyFobGroup);

					// The group default is written as the quoted '0', while most int defaults in
					// other steps are written as a bare 0.
					asql9 = string.Format("ALTER TABLE '{0}' ADD COLUMN '{1}' int DEFAULT '0'",
						asqlp8, asqlp9);

					ExecuteNonQuery(_conn, asql9);

                    //wrzucamy nowa wersje
                    asqlp8 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableVersion);
                    asqlp9 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableVersionId);

                    asql9 = string.Format("INSERT INTO {0} ({1}) VALUES ('{2}')",
                    asqlp8, asqlp9, "27");

                    ExecuteNonQuery(_conn, asql9);
				}


				if (currentversion < 28)
				{
					string asqlp8 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableAccessDoorKeyFob);
					string asqlp9 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableAccessDoorKeyFobTimeMode);

					string asql9 = string.Format("ALTER TABLE '{0}' ADD COLUMN '{1}' int DEFAULT '0'",
						asqlp8, asqlp9);

					ExecuteNonQuery(_conn, asql9);

					// Only the column name changes here; asqlp8 still names the key fob table from
					// the ALTER just above.
					asqlp9 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableAccessDoorKeyFobTimeValue);

					asql9 = string.Format("ALTER TABLE '{0}' ADD COLUMN '{1}' nvarchar(50) DEFAULT ''",
						asqlp8, asqlp9);

					ExecuteNonQuery(_conn, asql9);

                    //wrzucamy nowa wersje
                    asqlp8 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableVersion);
                    asqlp9 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableVersionId);

                    asql9 = string.Format("INSERT INTO {0} ({1}) VALUES ('{2}')",
                    asqlp8, asqlp9, "28");

                    ExecuteNonQuery(_conn, asql9);
                }


                // Step 29 adds a box group table holding an id and a name of up to 150 characters.
                if (currentversion < 29) //nowa tablica bo
				{
					string asqlp8 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableBoxGroup);
					string asqlp9 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableBoxGroupId);

					string asql = "CREATE TABLE " + RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableBoxGroup) + " (" +
						RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableBoxGroupId) + " int, " +
						RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableBoxGroupName) + " nvarchar(150))";

					ExecuteNonQuery(_conn, asql);

                    //wrzucamy nowa wersje
                    asqlp8 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableVersion);
                    asqlp9 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableVersionId);

                    asql = string.Format("INSERT INTO {0} ({1}) VALUES ('{2}')",
                    asqlp8, asqlp9, "29");

                    ExecuteNonQuery(_conn, asql);
                }

				// Step 30 adds an int type column to users; existing users read 0.
				if (currentversion < 30) //user Type
				{

					string asqlp8 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUser);
					string asqlp9 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUserType);
					
					string asql = string.Format("ALTER TABLE '{0}' ADD COLUMN '{1}' int DEFAULT '0'",
						asqlp8, asqlp9);
					
					ExecuteNonQuery(_conn, asql);

					//wrzucamy nowa wersje
					asqlp8 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableVersion);
					asqlp9 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableVersionId);

					asql = string.Format("INSERT INTO {0} ({1}) VALUES ('{2}')",
					asqlp8, asqlp9, "30");

					ExecuteNonQuery(_conn, asql);
				}

				// Step 31 adds a mail column to users; existing users read an empty string.
				if (currentversion < 31) //user mail
				{

					string asqlp8 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUser);
					string asqlp9 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUserMail);

					string asql = string.Format("ALTER TABLE '{0}' ADD COLUMN '{1}' nvarchar(50) DEFAULT ''",
						asqlp8, asqlp9);

					ExecuteNonQuery(_conn, asql);

					//wrzucamy nowa wersje
					asqlp8 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableVersion);
					asqlp9 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableVersionId);

					asql = string.Format("INSERT INTO {0} ({1}) VALUES ('{2}')",
					asqlp8, asqlp9, "31");

					ExecuteNonQuery(_conn, asql);
				}


				// Step 32 adds an int type column to the box name table; existing boxes read 0.
				if (currentversion < 32) //typ boxa
				{

					string asqlp8 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableBoxName);
					string asqlp9 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableBoxNameType);

					string asql = string.Format("ALTER TABLE {0} ADD COLUMN {1} int DEFAULT 0",
						asqlp8, asqlp9);

					ExecuteNonQuery(_conn, asql);

					//wrzucamy nowa wersje
					asqlp8 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableVersion);
					asqlp9 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableVersionId);

					asql = string.Format("INSERT INTO {0} ({1}) VALUES ('{2}')",
					asqlp8, asqlp9, "32");

					ExecuteNonQuery(_conn, asql);
				}

				// Step 33 adds external authorization columns to two tables: key fobs and
				// credentials.
				if (currentversion < 33)
				{
					//external authorization!
					//aktualizowane w fobie
					string asqlp8 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableAccessDoorKeyExternalAuth);
					string asqlp9 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableAccessDoorKeyFob);

					// In this step asqlp8 holds the column name and asqlp9 the table name, the
					// reverse of the other steps. They are passed in swapped order so that the
					// table still fills {0} and the column fills {1}.
					string asql = string.Format("ALTER TABLE {0} ADD COLUMN {1} int DEFAULT 0",
						asqlp9, asqlp8);

					ExecuteNonQuery(_conn, asql);

					//aktualizowane z credentiala
					asqlp8 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredential);
					// Credentials gain an int external allow column; existing rows read 0.
					asqlp9 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredentialExternalAllow);

					asql = string.Format("ALTER TABLE {0} ADD COLUMN {1} int DEFAULT 0",
						asqlp8, asqlp9);

					ExecuteNonQuery(_conn, asql);

					//wrzucamy nowa wersje
					asqlp8 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableVersion);
					asqlp9 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableVersionId);

					asql = string.Format("INSERT INTO {0} ({1}) VALUES ('{2}')",
					asqlp8, asqlp9, "33");

					// Version 33 is the highest number this method writes. A new step must go
					// after this block with the next number and its own version insert.
					ExecuteNonQuery(_conn, asql);
				}

			}

			// The flag is lowered only once every step above has been issued.
			_creating = false;
	
			// There is no other return path, so callers always receive true.
			return true;
        }

    }


}
