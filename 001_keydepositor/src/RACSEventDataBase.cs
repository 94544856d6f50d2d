/*
 * Keeps the app's access-event history in a SQLite file under the Android context's files
 * directory, and hands out one shared instance that is created on first use. Construction finds
 * the file path and runs CreateEventBase. That method creates the event table for a new file, then
 * applies numbered schema steps and records each one as a row in eventDBver. Because those steps
 * add columns in a fixed order, the positions that SELECT * readers use follow the same order.
 * Insert methods take the next id as the current maximum plus one, shift event types by
 * eventoffset, and raise mAddEvent while the MQTT service flag is set. Read methods load whole
 * result sets through a new connection per call and filter date ranges in memory, while update
 * methods change the confirmed and sended flags by id.
 */
using System;
using Mono.Data.Sqlite;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Data;

namespace keydepositor
{
    public partial class RACSEventDataBase
    {
        /// <summary>
        /// Raised by the three event-insert methods after the row is written, and only when
        /// ControllerStates.Instance.MQTTconnected_service is true at that moment. The payload
        /// carries the stored id, the offset type, the date parsed by Makedata and sended set to
        /// false.
        /// </summary>
        public event EventHandler<MQTTEvent> mAddEvent;

        /// <summary>
        /// Name comes from RACSEventDataBaseModifier. It is joined with _DbFilePath by both
        /// CreateEventBase and GetConnection, so the constructor sets both fields before calling
        /// CreateEventBase.
        /// </summary>
        private string _DbFileName;
        private string _DbFilePath;
        /// <summary>
        /// Read only in the constructor to get FilesDir.
        /// </summary>
        private Android.Content.Context _context;
        /// <summary>
        /// Filled by the Instance getter. The constructor is public, so other objects can still be
        /// built, and each one reruns CreateEventBase on the same file.
        /// </summary>
        private static RACSEventDataBase _instance;
        private byte _register;

        /// <summary>
        /// Worked example: type 5 is stored as 10005, and the MQTT event raised on insert also
        /// carries 10005. QueryEvents with VISOmode false subtracts it back to 5, while VISOmode
        /// true returns 10005.
        /// </summary>
        private int eventoffset = 10000;// смещение event_type для mqtt

        public static RACSEventDataBase Instance {
            get
            {
                // The lock covers only the null check and the creation. Concurrent first reads
                // therefore get one object, and the file creation and schema steps in the
                // constructor run while the lock is held.
                lock (Lock)
                {
                    if (_instance == null)
                        _instance = new RACSEventDataBase();
                }
                return _instance;
            }
        }

        public RACSEventDataBase()
        {
            // Both the name and the directory must be known before CreateEventBase runs, because
            // it combines them into the file path.
            _DbFileName = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.eventdatabasename);
            // LoginActivity.apcontext is used first, and SplashActivity.apcontexts only when the
            // first is null. If both are null, the FilesDir read below throws and no instance is
            // produced.
            _context = LoginActivity.apcontext;
            if (_context == null) _context = SplashActivity.apcontexts;

            _DbFilePath = _context.FilesDir.Path;
            // When this returns normally, the file holds the event table, the instant table and
            // the mail table, and eventDBver reports version 16.
            CreateEventBase();
        }

        private static readonly object Lock = new object();

        #region New Event Database
        // -----------------------Создание Базы Событий ------------------- //
        // версия БД записывается в таблицу eventDBver, которая так же является признаком
        // наличия БД

        /// <summary>
        /// Создание Базы Событий
        /// </summary>
        public void CreateEventBase()
        {
            // The existence check is made before CreateFile, so the event table below is created
            // only in a file this call has just made. An existing file keeps its tables and goes
            // straight to the version steps.
            string filePath = System.IO.Path.Combine(_DbFilePath, _DbFileName);
            bool FileExists = System.IO.File.Exists(filePath);
            if (!FileExists)
            {
                SqliteConnection.CreateFile(filePath);
            }
            // One connection object serves every DDL statement below. ExecuteNonQuery opens and
            // closes it around each statement, so the object is reused but never held open between
            // steps.
            SqliteConnection connection = GetConnection();
            if (!FileExists)
            {
                // Создаём таблицу событий
                string event_table = "CREATE TABLE " +
                RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEvent) + " (" +
                RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventId) + " int, " +
                RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventType) + " int, " +
                RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventDate) + " datetime, " +
                RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventLocalization) + " nvarchar(255), " +
                RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventCred) + " int, " +
                RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventFobid) + " int, " +
                RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventValue) + " nvarchar(255))";

                // Column positions 0 to 6 (id, type, date, localization, credential, fob id,
                // value) are what QueryEvents reads by index. Later steps append columns after
                // these.
                ExecuteNonQuery(connection, event_table);
            }
            // переход к БД с версией 11 (бывшей 13 - как таковой версии не было, но в мобильном приложении
            // версия БД была 12)
            if (!Database11())
            {
                // This step runs when no eventDBver table exists, which includes a file created
                // just above. Its order is: create the version table, record 11, then add the
                // confirmed column.
                string create_table = "CREATE TABLE eventDBver (DBver int)";
                ExecuteNonQuery(connection, create_table);
                string insert_new_data11 = string.Format("INSERT INTO {0} ({1}) VALUES ('{2}')",
                "eventDBver",
                "DBver",
                11);
                // Version rows are only ever appended. DBversionGet reads MAX, so after a full run
                // on a new file the table holds the rows 11 through 16.
                ExecuteNonQuery(connection, insert_new_data11);

                // добавление в таблицу столбца с подтвержденностью
                string event_table = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEvent);
                string event_table_conf = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventConfirmed);
                // The confirmed column lands at position 7 with default 1. Every existing row and
                // every later insert, none of which set it, start at 1. EDBGetAllEventsUnconfirmed
                // selects 1, and the confirm methods write 0.
                string modify_table = string.Format("ALTER TABLE {0} ADD COLUMN {1} int DEFAULT 1",
                    event_table, event_table_conf);
                ExecuteNonQuery(connection, modify_table);
            }
            // переход к БД с версией 12
            if (!Database12())
            {
                // Database12 reads the version through a separate connection. It returns false
                // while MAX is below 12, for example right after the version 11 step.
                string event_table = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEvent);
                string event_table_sended = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventSended);
                // The sended column lands at position 8. The inserts write it as the text of a
                // bool, True or False, and QueryEvents compares that text with "True".
                string modify_table = string.Format("ALTER TABLE {0} ADD COLUMN {1} boolean DEFAULT True",
                    event_table, event_table_sended);
                ExecuteNonQuery(connection, modify_table);

                string insert_new_data12 = string.Format("INSERT INTO {0} ({1}) VALUES ('{2}')",
                "eventDBver",
                "DBver",
                12);
                // The version row is written after the ALTER. If the ALTER throws, nothing is
                // recorded and this step is attempted again on the next construction.
                ExecuteNonQuery(connection, insert_new_data12);

            }
            // переход к БД с версией 13
            if (!Database13())
            {
                string event_table = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEvent);
                string event_table_sourcetype = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventSourceType);
                // The source type column lands at position 9 with default 0, and QueryEvents reads
                // it with GetInt32.
                string modify_table = string.Format("ALTER TABLE {0} ADD COLUMN {1} int DEFAULT 0",
                    event_table, event_table_sourcetype);
                ExecuteNonQuery(connection, modify_table);

                string insert_new_data13 = string.Format("INSERT INTO {0} ({1}) VALUES ('{2}')",
                "eventDBver",
                "DBver",
                13);
                ExecuteNonQuery(connection, insert_new_data13);

            }
            // переход к БД с версией 14
            if (!Database14())
            {
                // Instant table columns: id, date, box, PIN at positions 0 to 3, as QueryBoxPin
                // reads them. The id column here receives the kind value 1 or 2 from EDAddPinBox
                // and EDARemovePinBox rather than a row number.
                string create_table_instant = "CREATE TABLE " +
                RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableInstant) + " (" +
                RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventId) + " int, " +
                RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventDate) + " datetime, " +
                RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventBox) + " nvarchar(255), " +
                RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventPIN) + " nvarchar(255))";

                ExecuteNonQuery(connection, create_table_instant);

                string insert_new_data14 = string.Format("INSERT INTO {0} ({1}) VALUES ('{2}')",
                "eventDBver",
                "DBver",
                14);
                // Recorded only after the table exists, so a failed CREATE leaves the version at
                // 13 and the step runs again next time.
                ExecuteNonQuery(connection, insert_new_data14);

            }
            // переход к БД с версией 15
            if (DBversionGet() < 15)
            {
                string modify_eventtable = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEvent);
                string modify_eventphoto = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventPhoto);
                // The photo column lands at position 10. The photo overload of EDBAddEvent writes
                // True there, and QueryEvents compares it with "True".
                string modify_table_event = string.Format("ALTER TABLE {0} ADD COLUMN {1} boolean DEFAULT false",
                    modify_eventtable, modify_eventphoto);
                ExecuteNonQuery(connection, modify_table_event);

                string insert_new_data15 = string.Format("INSERT INTO {0} ({1}) VALUES ('{2}')",
                "eventDBver",
                "DBver",
                15);
                ExecuteNonQuery(connection, insert_new_data15);
            }
            // переход к БД с версией 16
            if (DBversionGet() < 16)
            {
                // Mail table columns id, date, PIN, credential id, QR flag, QR file name and
                // sended are at positions 0 to 6, the order QueryEventMail reads them in.
                string create_table_mail = "CREATE TABLE " +
                    RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableMail) + " (" +
                    RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableMailId) + " int, " +
                    RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableMailDate) + " datetime, " +
                    RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableMailPin) + " nvarchar(255), " +
                    RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableMailCredId) + " int, " +
                    RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableMailQr) + " boolean, " +
                    RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableMailQrFile) + " nvarchar(255), " +
                    RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableMailSended) + " boolean)";
                ExecuteNonQuery(connection, create_table_mail);
                string modify_eventinstanttable = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableInstant);
                string modify_instantcred = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableInstantCredential);
                // Appends the credential column at position 4 of the instant table with default
                // -1. EDARemovePinBox does not set it, so its rows get -1, and QueryBoxPin reads
                // the column with GetInt64.
                string modify_table_instant = string.Format("ALTER TABLE {0} ADD COLUMN {1} int DEFAULT -1",
                    modify_eventinstanttable, modify_instantcred);
                ExecuteNonQuery(connection, modify_table_instant);

                string insert_new_data16 = string.Format("INSERT INTO {0} ({1}) VALUES ('{2}')",
                "eventDBver",
                "DBver",
                16);
                // This is the last step. A later schema change would follow the same pattern: a
                // `DBversionGet() < N` guard, then the DDL, then a new version row.
                ExecuteNonQuery(connection, insert_new_data16);
            }
        }

        /// <summary>
        /// Проверка наличия БД с версией 11
        /// </summary>
        /// <returns>true в случае наличия</returns>
        private bool Database11()
        {
            // Returns false only when sqlite_master has no table named eventDBver. Existence alone
            // counts as version 11 or higher, and the rows in the table are not read here.
            bool answer = true;
            string table = "eventDBver";
            string llite_table_query = string.Format("SELECT name FROM sqlite_master WHERE type = 'table' AND name = '{0}'"
            , table);
            if (QueryTableString(llite_table_query).Count == 0)
            {
                answer = false;
            }
            return answer;
        }
        private bool Database12()
        {
            // DBversionGet returns 0 when the version table cannot be read, so any failure there
            // also sends control into the version 12 step.
            if (DBversionGet() < 12)
            {
                return false;
            }
            return true;
        }

        private bool Database13()
        {
            if (DBversionGet() < 13)
            {
                return false;
            }
            return true;
        }

        private bool Database14()
        {
            if (DBversionGet() < 14)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// запрос наибольшей версии БД
        /// </summary>
        /// <returns></returns>
        public int DBversionGet()
        {
            string query_table = "eventDBver";
            string query_column = "DBver";
            // For example, stored rows 11, 12 and 13 give 13. QueryTableLong turns any read
            // failure, such as a missing table, into 0, and the long result is narrowed to int
            // here.
            string query = string.Format("SELECT MAX({1}) FROM {0}", query_table, query_column);
            return (int)QueryTableLong(query);
        }

        /// <summary>
        /// Чтение таблины возвращет список стрингов, одна строка - один стринг
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        private List<string> QueryTableString(string query)
        {
            // Each row adds the text of column 0, so the result has one entry per row, in reader
            // order. Errors are not caught here and reach the caller.
            List<string> answer = new List<string>();
            using (SqliteConnection connection = GetConnection())
            {
                connection.Open();
                using (SqliteCommand command = connection.CreateCommand())
                {
                    command.CommandText = query;
                    using (SqliteDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            answer.Add(reader.GetString(0));
                        }
                        reader.Close();
                    }
                }
                if (connection.State == ConnectionState.Open)
                { connection.Close(); }
            }
            return answer;
        }

        /// <summary>
        /// Получить последний id записи в таблице почты
        /// </summary>
        /// <returns></returns>
        private long getLastMailId()
        {
            // EAddEventMail adds 1 to this value. When QueryTableLong yields 0, the first mail id
            // written is 1.
            string query = string.Format("SELECT MAX({1}) FROM {0}",
                RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableMail),
                RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableMailId));
            return QueryTableLong(query);
        }

        /// <summary>
        /// Получить последний id записи в таблице событий
        /// </summary>
        /// <returns></returns>
        private long getLastId()
        {
            // The event inserts add 1 to this value. For example, if the largest stored id is 41,
            // the next row gets 42, and a result of 0 makes the first id 1.
            string query = string.Format("SELECT MAX({1}) FROM {0}",
                RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEvent),
                RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventId));
            return QueryTableLong(query);
        }

        /// <summary>
        /// Удалить все события
        /// </summary>
        public void EDBDelEvents()
        {
            // Clears every row of the event table in one statement. The instant and mail tables
            // are untouched, and the eventDBver rows stay, so the version is unchanged.
            string base_table = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEvent);
            string delete_query = string.Format("DELETE FROM {0}", base_table);
            SqliteConnection connection = GetConnection();
            ExecuteNonQuery(connection, delete_query);
        }
        public void EDBDelEvents(DateTime dt)
        {
            // The window runs from 100 years before dt up to dt, passed as yyyy.MM.dd text.
            // EDBGetAllEvents parses that text back with the current culture, adds one day to the
            // upper bound and uses VISOmode false.
            string query_from = dt.AddYears(-100).ToString("yyyy.MM.dd");
            string query_to = dt.ToString("yyyy.MM.dd");
            List<RACSEvent> events = EDBGetAllEvents(query_from, query_to, false);
            if (events != null)
            {
                // Sorting ascending by ID puts the largest id in the window last.
                events = events.OrderBy(o => o.ID).ToList();
                // With zero or one event in the window, nothing is deleted.
                if (events.Count > 1)
                {
                    string base_table = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEvent);
                    string modifiercolumn = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventId);
                    long id2 = events[events.Count - 1].ID;
                    // Deletes every row whose id is below the largest id found in the window,
                    // whatever its date, and keeps that row. Example: window ids 3, 8 and 12
                    // produce a DELETE of ids below 12.
                    string delete_query = string.Format("DELETE FROM {0} WHERE {1} < {2}", base_table, modifiercolumn, id2);
                    SqliteConnection connection = GetConnection();
                    ExecuteNonQuery(connection, delete_query);
                }
            }
        }

        /// <summary>
        /// Удалить все события старше заданной даты
        /// </summary>
        public void EDBDelEventsOlderThanMonth(DateTime dateTimeToDeleteFrom)
        {
            string base_table = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEvent);
            string modifiercolumn = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventDate);
            // Uses the invariant culture with a zero-padded layout. The <= comparison runs on
            // text, which follows time order only when stored dates use this same layout, the one
            // Makedata parses.
            string dateToDelete = dateTimeToDeleteFrom.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            string delete_query = string.Format("DELETE FROM {0} WHERE {1} <= {2}", base_table, modifiercolumn, "'" + dateToDelete + "'");
            SqliteConnection connection = GetConnection();
            ExecuteNonQuery(connection, delete_query);
        }

        /// <summary>
        /// Удалить событие по id
        /// </summary>
        /// <param name="id"></param>
        public void EDBDelEventById(long id)
        {
            string base_table = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEvent);
            string modifiercolumn = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventId);
            // Matches the numeric id exactly. A missing id deletes nothing and raises no error.
            string delete_query = string.Format("DELETE FROM {0} WHERE {1} = {2}", base_table, modifiercolumn, id);
            SqliteConnection connection = GetConnection();
            ExecuteNonQuery(connection, delete_query);
        }

        /// <summary>
        /// Добавить событие почты
        /// </summary>
        public long EAddEventMail(keydepositor.Config.RACSEventMail mail)
        {
            // The next id is the largest stored mail id plus one, passed through int. For example,
            // a largest id of 7 gives 8.
            long lastid = (int)getLastMailId() + 1;

            string base_table = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableMail);
            string base_col_id = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableMailId);
            string base_col_date = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableMailDate);
            string base_col_pin = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableMailPin);
            string base_col_creid = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableMailCredId);
            string base_col_qr = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableMailQr);
            string base_col_qf = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableMailQrFile);
            string base_col_sended = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableMailSended);

            // The date is formatted into the SQL with the invariant culture. Qr and Sended are
            // written as True/False text, which QueryEventMail compares with "True". The PIN and
            // file name are bound as parameters, with null replaced by empty text.
            string insert_query = string.Format(CultureInfo.InvariantCulture, "INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}, {7}) VALUES ('{8}', '{9:yyyy-MM-dd HH:mm:ss}', @pin, '{10}', '{11}', @qrfile, '{12}')",
                base_table, base_col_id, base_col_date, base_col_pin, base_col_creid, base_col_qr, base_col_qf, base_col_sended, lastid, mail.Date, mail.CredId, mail.Qr, mail.Sended);

            SqliteConnection connection = GetConnection();
            ExecuteNonQuery(connection, insert_query,
                new SqliteParameter("@pin", (object)mail.PIN ?? string.Empty),
                new SqliteParameter("@qrfile", (object)mail.QrFileName ?? string.Empty));
            // Returns the id written, so callers can refer to this mail row later.
            return lastid;
        }

        /// <summary>
        /// Получить все события из таблицы
        /// </summary>
        public List<keydepositor.Config.RACSEventMail> EGetAllEventMail()
        {
            List<keydepositor.Config.RACSEventMail> events = new List<keydepositor.Config.RACSEventMail>();
            // Reads the whole mail table in SQLite's order, with no filtering or sorting.
            string query = string.Format("SELECT * FROM {0}", RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableMail));
            events = QueryEventMail(query);
            return events;
        }


        /// <summary>
        /// Добавление PIN и Бокса
        /// </summary>
        public void EDAddPinBox(string date, string PIN, long BoxId)
        {
            string base_table = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableInstant);
            string base_col_id = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventId);
            string base_col_date = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventDate);
            string base_col_box = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventBox);
            string base_col_pin = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventPIN);
            string base_col_cred = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableInstantCredential);

            // The id column receives the constant 1 marked as a type, and credential is written as
            // -1, the same value as the column default. BoxId goes into a text column, and
            // QueryBoxPin turns it back with int.Parse, so a BoxId outside the int range is stored
            // but fails when read.
            string insert_query = string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}) VALUES ('{6}', @date, '{7}', @pin, '{8}')",
                base_table, base_col_id, base_col_date, base_col_box, base_col_pin, base_col_cred,
                1/*type*/, BoxId, -1);
            SqliteConnection connection = GetConnection();
            ExecuteNonQuery(connection, insert_query,
                new SqliteParameter("@date", date ?? string.Empty),
                new SqliteParameter("@pin", PIN ?? string.Empty));
        }
        public void EDAddPinBox(string date, string PIN, long BoxId, long Credential)
        {
            string base_table = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableInstant);
            string base_col_id = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventId);
            string base_col_date = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventDate);
            string base_col_box = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventBox);
            string base_col_pin = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventPIN);
            string base_col_cred = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableInstantCredential);

            // Same row as the three-argument overload, except that the given Credential is stored
            // instead of -1.
            string insert_query = string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}) VALUES ('{6}', @date, '{7}', @pin, '{8}')",
                base_table, base_col_id, base_col_date, base_col_box, base_col_pin, base_col_cred,
                1/*type*/, BoxId, Credential);
            SqliteConnection connection = GetConnection();
            ExecuteNonQuery(connection, insert_query,
                new SqliteParameter("@date", date ?? string.Empty),
                new SqliteParameter("@pin", PIN ?? string.Empty));
        }
        /// <summary>
        /// Удаление PIN и Бокса
        /// </summary>
        public void EDARemovePinBox(string date, string PIN, long BoxId)
        {
            string base_table = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableInstant);
            string base_col_id = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventId);
            string base_col_date = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventDate);
            string base_col_box = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventBox);
            string base_col_pin = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventPIN);
            // Writes the kind value 2 in the id column, so removals sit in the same table as
            // additions, which use 1. Credential is omitted and takes the column default of -1.
            string insert_query = string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES ('{5}', @date, '{6}', @pin)",
                base_table, base_col_id, base_col_date, base_col_box, base_col_pin,
                2/*type*/, BoxId);
            SqliteConnection connection = GetConnection();
            ExecuteNonQuery(connection, insert_query,
                new SqliteParameter("@date", date ?? string.Empty),
                new SqliteParameter("@pin", PIN ?? string.Empty));
        }

        /// <summary>
        /// Добавление события
        /// </summary>
        /// <param name="type">тип события</param>
        /// <param name="date">дата события</param>
        /// <param name="location">место доступа</param>
        /// <param name="credential">карта доступа</param>
        /// <param name="value">FOB, если есть</param>
        public void EDBAddEvent(int type, string date, string location, long credential, string value, int SourceType)
        {
            // The next id is the largest event id plus one, through int. The type is shifted by
            // eventoffset, and the fob column gets 0. The sended column gets the current MQTT flag
            // as True/False text. The confirmed column is left at its default of 1.
            int lastid = (int)getLastId() + 1;
            string base_table = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEvent);
            string base_col_id = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventId);
            string base_col_type = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventType);
            string base_col_date = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventDate);
            string base_col_value = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventValue);
            string base_col_local = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventLocalization);
            string base_col_cred = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventCred);
            string base_col_fobid = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventFobid);
            string base_col_sended = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventSended);
            string base_col_sourcetype = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventSourceType);

            string insert_query = string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9}) VALUES ('{10}', '{11}', @date, @location, '{12}', @value, '{13}', '{14}', '{15}')",
                base_table,
                base_col_id, base_col_type, base_col_date, base_col_local,
                base_col_cred, base_col_value, base_col_fobid, base_col_sended, base_col_sourcetype,
                lastid, (type + eventoffset), credential, 0L/*fobid*/, ControllerStates.Instance.MQTTconnected_service, SourceType);
            SqliteConnection connection = GetConnection();
            // Null date, location or value become empty text. An empty date later fails Makedata's
            // parse and reads back as the fallback timestamp.
            ExecuteNonQuery(connection, insert_query,
                new SqliteParameter("@date", date ?? string.Empty),
                new SqliteParameter("@location", location ?? string.Empty),
                new SqliteParameter("@value", value ?? string.Empty));
            // Both a subscriber and a connected MQTT service are required. An event written while
            // the service is disconnected is stored with sended False and is not raised here.
            if ((mAddEvent != null) && ControllerStates.Instance.MQTTconnected_service)
            {
                // The raised event carries fob id -1 and the flags false, and uses the same lastid
                // and shifted type as the stored row.
                mAddEvent.Invoke(this, new MQTTEvent(new RACSEvent(lastid, (type + eventoffset), Makedata(date), location, credential, -1L, value, false, SourceType, false)));
            }
        }
        /// <summary>
        /// Добавить событие с фотографией по тревоге
        /// </summary>
        public void EDBAddEvent(int type, string date, string location, long credential, string value, int SourceType, string PhotoName)
        {
            // Same steps as the overload without a photo, with placeholders 16 and 17 appended so
            // the photo column is written as True.
            int lastid = (int)getLastId() + 1;
            string base_table = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEvent);
            string base_col_id = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventId);
            string base_col_type = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventType);
            string base_col_date = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventDate);
            string base_col_value = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventValue);
            string base_col_local = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventLocalization);
            string base_col_cred = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventCred);
            string base_col_fobid = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventFobid);
            string base_col_sended = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventSended);
            string base_col_sourcetype = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventSourceType);
            string base_col_photo = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventPhoto);

            // The column list ends with {16} and the values list with '{17}'. The format arguments
            // keep placeholders 0 to 15 in the same meaning as in the other insert methods.
            string insert_query = string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9}, {16}) VALUES ('{10}', '{11}', @date, @location, '{12}', @value, '{13}', '{14}', '{15}', '{17}')",
                base_table,
                base_col_id, base_col_type, base_col_date, base_col_local,
                base_col_cred, base_col_value, base_col_fobid, base_col_sended, base_col_sourcetype,
                lastid, (type + eventoffset), credential, 0L/*fobid*/, ControllerStates.Instance.MQTTconnected_service, SourceType, base_col_photo, true);
            SqliteConnection connection = GetConnection();
            ExecuteNonQuery(connection, insert_query,
                new SqliteParameter("@date", date ?? string.Empty),
                new SqliteParameter("@location", location ?? string.Empty),
                new SqliteParameter("@value", value ?? string.Empty));
            if ((mAddEvent != null) && ControllerStates.Instance.MQTTconnected_service)
            {
                // The raised event is built exactly as in the overload without a photo, so it
                // reports photo false.
                mAddEvent.Invoke(this, new MQTTEvent(new RACSEvent(lastid, (type + eventoffset), Makedata(date), location, credential, -1L, value, false, SourceType, false)));
            }
        }
        /// <summary>
        /// Добавление события с FOB
        /// </summary>
        /// <param name="type">тип события</param>
        /// <param name="date">дата события</param>
        /// <param name="location">место доступа</param>
        /// <param name="credential">карта доступа</param>
        /// <param name="FobId">FOB id в списке</param>
        /// <param name="value">FOB, если есть</param>
        public void EDBAddEventWithFob(int type, string date, string location, long credential, long FobId, string value, int SourceType)
        {
            // Same steps as EDBAddEvent, except that FobId goes into the fob column and into the
            // raised event.
            int lastid = (int)getLastId() + 1;
            string base_table = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEvent);
            string base_col_id = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventId);
            string base_col_type = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventType);
            string base_col_date = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventDate);
            string base_col_value = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventValue);
            string base_col_local = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventLocalization);
            string base_col_cred = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventCred);
            string base_col_fobid = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventFobid);
            string base_col_sended = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventSended);
            string base_col_sourcetype = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventSourceType);
            string insert_query = string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9}) VALUES ('{10}', '{11}', @date, @location, '{12}', @value, '{13}', '{14}', '{15}')",
                base_table,
                base_col_id, base_col_type, base_col_date, base_col_local,
                base_col_cred, base_col_value, base_col_fobid, base_col_sended, base_col_sourcetype,
                lastid, (type + eventoffset), credential, FobId, ControllerStates.Instance.MQTTconnected_service, SourceType);
            SqliteConnection connection = GetConnection();
            ExecuteNonQuery(connection, insert_query,
                new SqliteParameter("@date", date ?? string.Empty),
                new SqliteParameter("@location", location ?? string.Empty),
                new SqliteParameter("@value", value ?? string.Empty));
            if ((mAddEvent != null) && ControllerStates.Instance.MQTTconnected_service)
            {
                // Here the event carries the real FobId instead of -1.
                mAddEvent.Invoke(this, new MQTTEvent(new RACSEvent(lastid, (type + eventoffset), Makedata(date), location, credential, FobId, value, false, SourceType, false)));
            }
        }


        /// <summary>
        /// Expects the zero-padded yyyy-MM-dd HH:mm:ss layout with the invariant culture. Any parse
        /// failure, including null or empty text, returns the fixed fallback timestamp from the
        /// catch instead of throwing, and date filters then compare against that value.
        /// </summary>
        private DateTime Makedata(string sdata)
        {
            DateTime dt;
            try
            {
                dt = DateTime.ParseExact(sdata, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            }
            catch
            {
                dt = DateTime.ParseExact("1900-01-01 00:00:00", "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            }
            return dt;
        }

        /// <summary>
        /// Прочитать таблицу, ожидается, что в запросе только одна ячека (SELECT MAX...)
        /// </summary>
        private long QueryTableLong(string query)
        {
            // Keeps column 0 of the last row read, as Int32 widened to long. Any exception, for
            // example a missing table, is swallowed and gives 0. On an early run this makes every
            // `DBversionGet() < N` check true.
            long answer = 0;
            try
            {
                using (SqliteConnection connection = GetConnection())
                {
                    connection.Open();
                    using (SqliteCommand command = connection.CreateCommand())
                    {
                        command.CommandText = query;
                        using (SqliteDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                answer = reader.GetInt32(0);
                            }
                            reader.Close();
                        }
                    }
                    if (connection.State == ConnectionState.Open)
                    { connection.Close(); }
                }
                return answer;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Прочитать таблицу и получить список событий
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        private List<keydepositor.Config.RACSEventMail> QueryEventMail(string query)
        {
            // Maps each mail row by position: 0 id, 1 date through Makedata, 2 PIN, 3 credential
            // id, 4 QR flag, 5 file name, 6 sended. The flags are true only for the exact text
            // "True". Errors are not caught here.
            List<keydepositor.Config.RACSEventMail> answer = new List<keydepositor.Config.RACSEventMail>();
            keydepositor.Config.RACSEventMail curentEvent = null;
            using (SqliteConnection connection = GetConnection())
            {
                connection.Open();
                using (SqliteCommand command = connection.CreateCommand())
                {
                    command.CommandText = query;
                    using (SqliteDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            curentEvent = new keydepositor.Config.RACSEventMail(                            reader.GetInt32(0), //id
                                Makedata(reader.GetString(1)), //date
                                reader.GetString(2), //pin
                                reader.GetInt32(3),  //credentialId
                                reader.GetString(4) == "True" ? true : false, //qr
                                reader.GetString(5), //qrfile
                                reader.GetString(6) == "True" ? true : false  /*sended*/);
                            answer.Add(curentEvent);
                        }
                        reader.Close();
                    }
                }
                if (connection.State == ConnectionState.Open)
                { connection.Close(); }
            }
            return answer;
        }
        private List<RACSEventBoxPin> QueryBoxPin(string query)
        {
            // Maps each instant row by position: 0 kind value, 1 date, 2 box parsed with
            // int.Parse, 3 PIN, 4 credential. Rows from before the version 16 step got the default
            // -1 when that column was added.
            List<RACSEventBoxPin> answer = new List<RACSEventBoxPin>();
            RACSEventBoxPin curentEvent = null;
            using (SqliteConnection connection = GetConnection())
            {
                connection.Open();
                using (SqliteCommand command = connection.CreateCommand())
                {
                    command.CommandText = query;
                    using (SqliteDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            curentEvent = new RACSEventBoxPin(
                            reader.GetInt32(0), //id
                            Makedata(reader.GetString(1)), //date
                            int.Parse(reader.GetString(2)), //box
                            reader.GetString(3),  //pin
                            reader.GetInt64(4));
                            answer.Add(curentEvent);
                        }
                        reader.Close();
                    }
                }
                if (connection.State == ConnectionState.Open)
                { connection.Close(); }
            }
            return answer;
        }

        /// <summary>
        /// Прочитать таблицу и получить список событий
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        private List<RACSEvent> QueryEvents(string query, bool VISOmode)
        {
            // Both branches read the same positions. Position 7, the confirmed flag, is not read.
            // The sended and photo flags are true only for the exact text "True", and Makedata
            // supplies the date.
            List<RACSEvent> answer = new List<RACSEvent>();
            RACSEvent curentEvent = null;
            if (VISOmode)
            {
                using (SqliteConnection connection = GetConnection())
                {
                    connection.Open();
                    using (SqliteCommand command = connection.CreateCommand())
                    {
                        command.CommandText = query;
                        using (SqliteDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // VISOmode keeps the stored, offset type. For example, 10005 stays
                                // 10005.
                                curentEvent = new RACSEvent(reader.GetInt32(0), //id
                                reader.GetInt32(1), //type
                                Makedata(reader.GetString(2)), //datetime
                                reader.GetString(3),  //localization str
                                reader.GetInt32(4), //credentialId
                                reader.GetInt32(5), //fobId
                                reader.GetString(6), //value
                                reader.GetString(8) == "True" ? true : false, //sended
                                reader.GetInt32(9), //SourceType
                                reader.GetString(10) == "True" ? true : false
                                 /*photo*/);
                                answer.Add(curentEvent);
                            }
                            reader.Close();
                        }
                    }
                    if (connection.State == ConnectionState.Open)
                    { connection.Close(); }
                }
                return answer;
            }
            // для показа в MQTT нет ограничения в 10 000 - нужно только сместить type назад
            else
            {
                using (SqliteConnection connection = GetConnection())
                {
                    connection.Open();
                    using (SqliteCommand command = connection.CreateCommand())
                    {
                        command.CommandText = query;
                        using (SqliteDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // Here the offset is removed, so a stored 10005 becomes 5. A row
                                // whose stored type is below 10000 comes out negative.
                                curentEvent = new RACSEvent(reader.GetInt32(0), //id
                                reader.GetInt32(1)-eventoffset, //type
                                Makedata(reader.GetString(2)), //datetime
                                reader.GetString(3),  //localization str
                                reader.GetInt32(4), //credentialId
                                reader.GetInt32(5), //fobId
                                reader.GetString(6), //value
                                reader.GetString(8) == "True" ? true : false, //sended
                                reader.GetInt32(9), //SourceType
                                 reader.GetString(10) == "True" ? true : false
                                 /*photo*/);
                                answer.Add(curentEvent);
                            }
                            reader.Close();
                        }
                    }
                    if (connection.State == ConnectionState.Open)
                    { connection.Close(); }
                }
                return answer;
            }
        }

        /// <summary>
        /// Получить все коробки-пины из таблицы
        /// </summary>
        /// <returns></returns>
        public List<RACSEventBoxPin> EDBGetAllBoxPin()
        {
            List<RACSEventBoxPin> events = new List<RACSEventBoxPin>();
            // Returns every instant row, additions and removals alike. Callers tell them apart by
            // the kind value in the first field.
            string query = string.Format("SELECT * FROM {0}", RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableInstant));
            events = QueryBoxPin(query);

            return events;
        }

        /// <summary>
        /// Получить все события из таблицы
        /// </summary>
        public List<RACSEvent> EDBGetAllEvents(string from, string to, bool VISOmode)
        {
            List<RACSEvent> events = new List<RACSEvent>();
            // Both bounds are parsed exactly as yyyy.MM.dd with the current culture, and malformed
            // text throws FormatException to the caller.
            DateTime fromDT = DateTime.ParseExact(from, "yyyy.MM.dd", CultureInfo.CurrentCulture);
            DateTime toDT = DateTime.ParseExact(to, "yyyy.MM.dd", CultureInfo.CurrentCulture);
            // добавление одного дня чтобы диапазон включал весь день "до..."
            toDT = toDT.AddDays(1);
            // The whole table is loaded and then filtered in memory, with both bounds inclusive.
            // With 'to' on day D the upper bound becomes midnight of day D+1, and an event stamped
            // at exactly that midnight is included as well.
            string query = string.Format("SELECT * FROM {0}", RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEvent));
            foreach (RACSEvent ev in QueryEvents(query, VISOmode))
            {
                if ((ev.Date >= fromDT) && (ev.Date <= toDT))
                {
                    events.Add(ev);
                }
            }

            return events;
        }
        public List<RACSEvent> EDBGetAllEvents(DateTime from, DateTime to, bool VISOmode)
        {
            List<RACSEvent> events = new List<RACSEvent>();
            DateTime fromDT = from;
            // The DateTime bounds are used as given, time of day included. For example, a 'to' at
            // 15:30 extends to 15:30 on the next day rather than to a midnight.
            DateTime toDT = to;
            // добавление одного дня чтобы диапазон включал весь день "до..."
            toDT = toDT.AddDays(1);
            string query = string.Format("SELECT * FROM {0}", RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEvent));
            foreach (RACSEvent ev in QueryEvents(query, VISOmode))
            {
                if ((ev.Date >= fromDT) && (ev.Date <= toDT))
                {
                    events.Add(ev);
                }
            }

            return events;
        }
        public RACSEvent EDBGetEvent(long id)
        {
            RACSEvent answer = null;
            // The id is quoted, but the column was declared int, so SQLite compares it as a
            // number. VISOmode true means the type comes back with its offset. The method returns
            // null when no row matches.
            string query = string.Format("SELECT * FROM {0} WHERE {1} = '{2}'", RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEvent),
                RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventId), id);
            List<RACSEvent> evs = QueryEvents(query, true);
            if (evs.Count > 0)
            {
                return evs[0];
            }
            return answer;
        }

        /// <summary>
        /// Получить события определенного устройства, зарегистрированного на данный момент
        /// </summary>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <param name="VISOmode"></param>
        /// <param name="localistation"></param>
        /// <returns></returns>
        public List<RACSEvent> EDBGetLocalEvents(string from, string to, bool VISOmode, string localistation)
        {
            List<RACSEvent> events = new List<RACSEvent>();
            // Bounds include hours and minutes, yet a whole day is still added to 'to'. The
            // location match uses string.Equals, which is case-sensitive and ordinal.
            DateTime fromDT = DateTime.ParseExact(from, "yyyy.MM.dd HH:mm", CultureInfo.CurrentCulture);
            DateTime toDT = DateTime.ParseExact(to, "yyyy.MM.dd HH:mm", CultureInfo.CurrentCulture);
            // добавление одного дня чтобы диапазон включал весь день "до..."
            toDT = toDT.AddDays(1);
            string query = string.Format("SELECT * FROM {0}", RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEvent));
            foreach (RACSEvent ev in QueryEvents(query, VISOmode))
            {
                if ((ev.Date >= fromDT) && (ev.Date <= toDT) && ev.Locale.Equals(localistation))
                {
                    events.Add(ev);
                }
            }

            return events;
        }
        public List<RACSEvent> EDBGetAllEvents(bool VISOmode)
        {
            List<RACSEvent> events = new List<RACSEvent>();
            // Every event row, with the type mapped by VISOmode and no date filter.
            string query = string.Format("SELECT * FROM {0}", RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEvent));
            events = QueryEvents(query, VISOmode);
            return events;
        }
        /// <summary>
        /// Получить список непогвержденных событий
        /// </summary>
        /// <param name="VISOmode"></param>
        /// <returns></returns>
        public List<RACSEvent> EDBGetAllEventsUnconfirmed(bool VISOmode)
        {
            List<RACSEvent> events = new List<RACSEvent>();
            // Selects rows whose confirmed flag is still 1, the default given by the version 11
            // step, that is, rows no confirm method has set to 0.
            string query = string.Format("SELECT * FROM {0} WHERE {1} = '1'",
                RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEvent),
                RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventConfirmed));
            events = QueryEvents(query, VISOmode);
            return events;
        }

        /// <summary>
        /// Получить список айди непогвержденных событий
        /// </summary>
        /// <returns></returns>
        public List<long> EDBGetAllEventsUnconfirmedIds()
        {
            List<RACSEvent> events = new List<RACSEvent>();
            // Returns ids only. QueryTable returns null, not an empty list, when the read fails.
            string query = string.Format("SELECT {2} FROM {0} WHERE {1} = '1'",
                RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEvent),
                RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventConfirmed),
                RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventId));
            return QueryTable(query);
        }

        /// <summary>
        /// Поместить во все события val Confirm
        /// </summary>
        public void EDBConfirmAll()
        {
            string base_table = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEvent);
            string alter_colomn = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventConfirmed);
            string modifiercolumn = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventId);
            // Sets confirmed to 0 on every row with an id above 0. Ids from getLastId start at 1,
            // so in practice this covers the whole table.
            string update_query = string.Format("UPDATE {0} SET {2} = '{4}' WHERE {1} > '{3}'", base_table, modifiercolumn, alter_colomn, 0, 0);
            SqliteConnection connection = GetConnection();
            ExecuteNonQuery(connection, update_query);
        }

        public void EDBConfirmEvents(string[] ids)
        {
            // Keeps only entries that parse as a long and joins them with commas. For example,
            // "3", "x", "7" gives the list "3, 7".
            string _ids = "";
            foreach(string s in ids)
            {
                long id = -1;
                if(long.TryParse(s, out id))
                {
                    _ids = _ids + ", " + s;
                }
            }
            if (_ids.StartsWith(", "))
                _ids = _ids.Substring(2);
            string base_table = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEvent);
            string alter_colomn = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventConfirmed);
            string modifiercolumn = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventId);
            string update_query = string.Format("UPDATE {0} SET {2} = '{4}' WHERE {1} IN ({3})", base_table, modifiercolumn, alter_colomn, _ids, 0);
            SqliteConnection connection = GetConnection();
            ExecuteNonQuery(connection, update_query);
        }

        /// <summary>
        /// Поместить во все события для диапазона val Confirm
        /// </summary>
        public void EDBConfirmEventRange(long id1, long id2)
        {
            string _ids = "";
            // Only an ascending range builds a list. For example, 3 to 6 gives "3, 4, 5, 6". Equal
            // bounds confirm one id, and a reversed range does nothing.
            if (id2 > id1)
            {
                for (long id = id1; id <= id2; id++)
                {
                    _ids = _ids + ", " + id.ToString();
                }
                if (_ids.StartsWith(", "))
                    _ids = _ids.Substring(2);
                string base_table = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEvent);
                string alter_colomn = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventConfirmed);
                string modifiercolumn = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventId);
                string update_query = string.Format("UPDATE {0} SET {2} = '{4}' WHERE {1} IN ({3})", base_table, modifiercolumn, alter_colomn, _ids, 0);
                SqliteConnection connection = GetConnection();
                ExecuteNonQuery(connection, update_query);
            }
            else
            {
                if (id2 == id1)
                {
                    EDBConfirmEvent(id1);
                }
            }           
        }

        /// <summary>
        /// Поместить во все события val Confirm для одного id события
        /// </summary>
        public void EDBConfirmEvent(long id)
        {
            string base_table = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEvent);
            string alter_colomn = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventConfirmed);
            string modifiercolumn = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventId);
            // Writes 0 to the confirmed flag of one id, so the row drops out of
            // EDBGetAllEventsUnconfirmed.
            string update_query = string.Format("UPDATE {0} SET {2} = '{4}' WHERE {1} = '{3}'",
                    base_table, modifiercolumn, alter_colomn,
                    id, 0);
            SqliteConnection connection = GetConnection();
            ExecuteNonQuery(connection, update_query);
        }

        public void EBUpdateCabinetToInt()
        {
            string base_table = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEvent);
            string alter_colomn = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventLocalization);
            // Four exact-text updates rewrite the listed location labels into the numeric codes
            // shown. Labels that differ by even one character are left as they are.
            string update_query = string.Format("UPDATE {0} SET {1} = '900' WHERE {1} = '{2}'", base_table,alter_colomn, "cabinet 1");
            SqliteConnection connection = GetConnection();
            ExecuteNonQuery(connection, update_query);
            update_query = string.Format("UPDATE {0} SET {1} = '901' WHERE {1} = '{2}'", base_table, alter_colomn, "cabinet 2");
            connection = GetConnection();
            ExecuteNonQuery(connection, update_query);
            update_query = string.Format("UPDATE {0} SET {1} = '902' WHERE {1} = '{2}'", base_table, alter_colomn, "cabinet 3");
            connection = GetConnection();
            ExecuteNonQuery(connection, update_query);
            update_query = string.Format("UPDATE {0} SET {1} = '903' WHERE {1} = '{2}'", base_table, alter_colomn, "cabinet 4");
            connection = GetConnection();
            ExecuteNonQuery(connection, update_query);
        }

        /// <summary>
        /// Метка о том что данные события были посланы в mqtt сообщении
        /// </summary>
        public void EDBSetSendedEvents(List<RACSEvent> evs)
        {
            // Joins the event IDs with commas. For example, IDs 4 and 9 give "4, 9". An empty list
            // leaves the IN list empty.
            string _ids = "";
            foreach(RACSEvent s in evs)
            {
                _ids = _ids + ", " + s.ID.ToString();
            }
            if (_ids.StartsWith(", "))
                _ids = _ids.Substring(2);

            string base_table = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEvent);
            string alter_colomn = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventSended);
            string modifiercolumn = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventId);
            // Writes the text True, which matches what QueryEvents compares the sended flag with.
            string update_query = string.Format("UPDATE {0} SET {2} = '{4}' WHERE {1} IN ({3})",
                    base_table, modifiercolumn, alter_colomn,
                    _ids, true.ToString());
            SqliteConnection connection = GetConnection();
            ExecuteNonQuery(connection, update_query);
        }

        /// <summary>
        /// Метка о том что данные события были посланы в mqtt сообщении по id
        /// </summary>
        public void EDBSetSendedEvent(long id)
        {
            string base_table = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEvent);
            string alter_colomn = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventSended);
            string modifiercolumn = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventId);
            // Marks a single row as sended, with the same True text as the list version.
            string update_query = string.Format("UPDATE {0} SET {2} = '{4}' WHERE {1} = {3}",
                    base_table, modifiercolumn, alter_colomn,
                    id, true.ToString());
            SqliteConnection connection = GetConnection();
            ExecuteNonQuery(connection, update_query);
        }

        public List<RACSEvent> EDBGetAllEvents(long KeyId, bool VISOmode)
        {
            List<RACSEvent> events = new List<RACSEvent>();
            // Filters on the fob column in SQL. Rows written by EDBAddEvent hold 0 there, so KeyId
            // 0 returns those rows.
            string query = string.Format("SELECT * FROM {0} WHERE {1} = {2}", 
                RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEvent), 
                RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventFobid), 
                KeyId);
            events = QueryEvents(query, VISOmode);
            return events;
        }
        public List<RACSEvent> EDBGetAllEventsByKeyId(string from, string to, long KeyId, bool VISOmode)
        {
            List<RACSEvent> events = new List<RACSEvent>();
            DateTime fromDT = DateTime.ParseExact(from, "yyyy.MM.dd", CultureInfo.CurrentCulture);
            DateTime toDT = DateTime.ParseExact(to, "yyyy.MM.dd", CultureInfo.CurrentCulture);
            // добавление одного дня чтобы диапазон включал весь день "до..."
            toDT = toDT.AddDays(1);
            // The fob filter runs in SQL, and the date range is then applied in memory with the
            // same one-day extension as EDBGetAllEvents.
            string query = string.Format("SELECT * FROM {0} WHERE {1} = {2}", RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEvent), RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventFobid), KeyId);
            foreach (RACSEvent ev in QueryEvents(query, VISOmode))
            {
                if ((ev.Date >= fromDT) && (ev.Date <= toDT))
                {
                    events.Add(ev);
                }
            }

            return events;
        }
        public List<RACSEvent> EDBGetAllEventsByCredentialId(long credentialId, bool VISOmode)
        {
            List<RACSEvent> events = new List<RACSEvent>();
            // Filters on the credential column in SQL, with no date range.
            string query = string.Format("SELECT * FROM {0} WHERE {1} = {2}",
                RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEvent),
                RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventCred),
                credentialId);
            events = QueryEvents(query, VISOmode);
            return events;
        }
        /// <summary>
        /// Matches location against the location column, for example against codes such as 900
        /// written by EBUpdateCabinetToInt.
        /// </summary>
        public List<RACSEvent> EDBGetAllEventsByLocal(string from, string to, long location, bool VISOmode)
        {
            List<RACSEvent> events = new List<RACSEvent>();
            DateTime fromDT = DateTime.ParseExact(from, "yyyy.MM.dd", CultureInfo.CurrentCulture);
            DateTime toDT = DateTime.ParseExact(to, "yyyy.MM.dd", CultureInfo.CurrentCulture);
            // добавление одного дня чтобы диапазон включал весь день "до..."
            toDT = toDT.AddDays(1);
            // The location is written unquoted as a number, so it matches stored codes such as
            // those written by EBUpdateCabinetToInt, and not free-text labels.
            string query = string.Format("SELECT * FROM {0} WHERE {1} = {2}", RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEvent), RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventLocalization), location);
            foreach (RACSEvent ev in QueryEvents(query, VISOmode))
            {
                if ((ev.Date >= fromDT) && (ev.Date <= toDT))
                {
                    events.Add(ev);
                }
            }

            return events;
        }

        /// <summary>
        /// Получить события для таблицы карт, пока только временной фильтр (список в диапазоне дат)
        /// </summary>
        public List<RACSEvent> EDBGetAllEventsByCredentialId(long credentialId, bool VISOmode, string from, string to)
        {
            List<RACSEvent> events = new List<RACSEvent>();
            DateTime fromDT = DateTime.ParseExact(from, "yyyy.MM.dd", CultureInfo.CurrentCulture);
            DateTime toDT = DateTime.ParseExact(to, "yyyy.MM.dd", CultureInfo.CurrentCulture);
            // добавление одного дня чтобы диапазон включал весь день "до..."
            toDT = toDT.AddDays(1);
            // The credential filter runs in SQL, and the date range is then applied in memory.
            // Both bounds are inclusive, and 'to' is extended by one day.
            string query = string.Format("SELECT * FROM {0} WHERE {1} = {2}",
                RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEvent),
                RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.TableEventCred),
                credentialId);
            foreach (RACSEvent ev in QueryEvents(query, VISOmode))
            {
                if ((ev.Date >= fromDT) && (ev.Date <= toDT))
                {
                    events.Add(ev);
                }
            }

            return events;
        }
        #endregion

        // Get database connection to events
        public SqliteConnection GetConnection()
        {
            // Each call builds a new, unopened connection to the same file. Callers open it
            // themselves, either directly or through ExecuteNonQuery.
            string filePath = System.IO.Path.Combine(_DbFilePath, _DbFileName);
            return new SqliteConnection("Data Source=" + filePath);
        }

        /// <summary>
        /// Выполнение запроса
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="sql"></param>
        protected void ExecuteNonQuery(SqliteConnection connection, string sql)
        {
                // Opens the connection passed in and closes it after the statement, so one
                // connection object can be reused across calls, as CreateEventBase does.
                // Exceptions reach the caller.
                connection.Open();
                using (SqliteCommand command = connection.CreateCommand())
                {
                    command.CommandText = sql;
                    command.ExecuteNonQuery();
                }
                if (connection.State == ConnectionState.Open)
                { connection.Close(); }
            }

        /// <summary>
        /// Выполнение запроса с параметрами
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="sql"></param>
        /// <param name="parameters"></param>
        protected void ExecuteNonQuery(SqliteConnection connection, string sql, params SqliteParameter[] parameters)
        {
            // Parameters are bound by name, for example @date or @pin. Each SqliteParameter is
            // added to this command, so the same instance should not be passed to a second call.
            connection.Open();
            using (SqliteCommand command = connection.CreateCommand())
            {
                command.CommandText = sql;
                foreach (SqliteParameter parameter in parameters)
                {
                    command.Parameters.Add(parameter);
                }
                command.ExecuteNonQuery();
            }
            if (connection.State == ConnectionState.Open)
            { connection.Close(); }
        }

        /// <summary>
        /// Прочитать таблицу и получить столбец
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        private List<long> QueryTable(string query)
        {
            // Collects column 0 of each row as Int32 widened to long. A failed read returns null,
            // while a query that matches nothing returns an empty list.
            List<long> answer = new List<long>();
            try
            {
                using (SqliteConnection connection = GetConnection())
                {
                    connection.Open();
                    using (SqliteCommand command = connection.CreateCommand())
                    {
                        command.CommandText = query;
                        using (SqliteDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                answer.Add(reader.GetInt32(0));
                            }
                            reader.Close();
                        }
                    }
                    if (connection.State == ConnectionState.Open)
                    { connection.Close(); }
                }
                return answer;
            }
            catch
            {
                return null;
            }
        }

    }
}
