/*
 * Keeps alarms in a small SQLite file through one lazily created shared instance. Each call opens
 * its own connection, runs one statement and closes it, so no connection is held between calls.
 * Query reads columns 0 to 7 by position, in the order the CREATE TABLE statement defines them,
 * and AddAlarm's INSERT follows the same order, so the three must change together. Confirmation is
 * stored as the text 'True' or 'False', and time stamps as text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Mono.Data.Sqlite;

namespace keydepositor.Config
{
    /// <summary>
    /// One alarm: Time and TimeEnd are "yyyy-MM-dd HH:mm:ss" text (TimeEnd empty while it lasts),
    /// Source the slot, box or cabinet number, Code an AlarmCodeEnum, Status an AlarmStatusEnum.
    /// </summary>
    public class AlarmEvent
    {
        public long ID { get; set; }
        public string Time { get; set; }
        public string TimeEnd { get; set; }
        public string Source { get; set; }
        public int Code { get; set; }
        public int Status { get; set; }
        public bool Confirmed { get; set; }
        public long Credential { get; set; }
    }

    /// <summary>
    /// The alarm database, a file in the app's files folder beside RACS.db and RACSEvent.db.
    /// </summary>
    public class AlarmDataBase
    {
        /// <summary>
        /// Created on first access to Instance and shared after that.
        /// </summary>
        private static AlarmDataBase _instance;
        private static readonly object Lock = new object();
        private readonly string _path;

        public static AlarmDataBase Instance
        {
            get
            {
                // The check and the construction both happen under the lock, so two threads asking
                // at once still get the same instance.
                lock (Lock)
                {
                    if (_instance == null)
                        _instance = new AlarmDataBase();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Maps each code to the file, table or column name that the SQL in this class is built
        /// from.
        /// </summary>
        public static string GetName(AlarmDataBaseModifierCode r)
        {
            switch (r)
            {
                case AlarmDataBaseModifierCode.AlertDBname: return "RACSAlarm.db";
                case AlarmDataBaseModifierCode.Table: return "AlarmTable";
                case AlarmDataBaseModifierCode.TableId: return "AlarmId";
                case AlarmDataBaseModifierCode.TableDate: return "AlarmDate";
                case AlarmDataBaseModifierCode.TableSource: return "AlarmSource";
                case AlarmDataBaseModifierCode.TableCode: return "AlarmCode";
                case AlarmDataBaseModifierCode.TableStatus: return "AlarmStatus";
                case AlarmDataBaseModifierCode.TableConfirmed: return "AlarmConfirmed";
                case AlarmDataBaseModifierCode.TableDateEnd: return "AlarmDateEnd";
                case AlarmDataBaseModifierCode.TableCredential: return "AlarmCredential";
            }
            return "";
        }

        private AlarmDataBase()
        {
            // One of the two static contexts must be set before first use; LoginActivity's is used
            // when present, and its files folder holds the database.
            Android.Content.Context context = LoginActivity.apcontext ?? SplashActivity.apcontexts;
            _path = System.IO.Path.Combine(context.FilesDir.Path, GetName(AlarmDataBaseModifierCode.AlertDBname));
            // IF NOT EXISTS leaves an existing table and its rows untouched, so this runs on every
            // first access without loss; dates are nvarchar text, so date ranges compare as
            // strings.
            Execute(string.Format("CREATE TABLE IF NOT EXISTS {0} ({1} int, {2} nvarchar(32), {3} nvarchar(255), {4} int, {5} int, {6} nvarchar(10), {7} nvarchar(32), {8} int)",
                GetName(AlarmDataBaseModifierCode.Table), GetName(AlarmDataBaseModifierCode.TableId), GetName(AlarmDataBaseModifierCode.TableDate),
                GetName(AlarmDataBaseModifierCode.TableSource), GetName(AlarmDataBaseModifierCode.TableCode), GetName(AlarmDataBaseModifierCode.TableStatus),
                GetName(AlarmDataBaseModifierCode.TableConfirmed), GetName(AlarmDataBaseModifierCode.TableDateEnd), GetName(AlarmDataBaseModifierCode.TableCredential)));
        }

        /// <summary>
        /// Stores a new pending, unconfirmed alarm stamped now and returns its id (the largest id
        /// plus one).
        /// </summary>
        public long AddAlarm(AlarmCodeEnum code, string source, long credential)
        {
            // Starting at 1 gives id 1 for an empty table; with ids 4 and 9 stored, the loop ends
            // at 10.
            long id = 1;
            foreach (AlarmEvent ae in Query("SELECT * FROM " + GetName(AlarmDataBaseModifierCode.Table)))
                id = Math.Max(id, ae.ID + 1);
            // Values follow the table's column order: the literal 'False' marks the alarm
            // unconfirmed, and the empty text leaves TimeEnd open.
            Execute(string.Format("INSERT INTO {0} VALUES (@id, @date, @source, @code, @status, 'False', '', @cred)", GetName(AlarmDataBaseModifierCode.Table)),
                new SqliteParameter("@id", id), new SqliteParameter("@date", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")),
                new SqliteParameter("@source", source ?? ""), new SqliteParameter("@code", (int)code),
                new SqliteParameter("@status", (int)AlarmStatusEnum.Pending), new SqliteParameter("@cred", credential));
            return id;
        }

        /// <summary>
        /// The alarms from day `from` to day `to` ("yyyy.MM.dd" or "yyyy-MM-dd", both included; a
        /// date that does not parse sets no bound), oldest first; confirmed ones only when
        /// withConfirmed is true.
        /// </summary>
        public List<AlarmEvent> GetAllEvents(string from, string to, bool withConfirmed)
        {
            DateTime dfrom, dto;
            string[] formats = { "yyyy.MM.dd", "yyyy-MM-dd" };
            // Both accepted formats are normalized to "yyyy-MM-dd", the start of the stored
            // stamps, so the text comparison below follows date order.
            string sfrom = DateTime.TryParseExact(from, formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out dfrom) ? dfrom.ToString("yyyy-MM-dd") : "";
            // The upper bound is the day after `to` and the query uses <, so every stamp on the
            // `to` day itself is kept; an unparsable `to` uses "9999", which sorts above every
            // stamp with a four-digit year.
            string sto = DateTime.TryParseExact(to, formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out dto) ? dto.AddDays(1).ToString("yyyy-MM-dd") : "9999";
            string date = GetName(AlarmDataBaseModifierCode.TableDate);
            // The confirmed filter is appended only when withConfirmed is false; table and column
            // names are formatted into the text, while the bounds go in as parameters.
            return Query(string.Format("SELECT * FROM {0} WHERE {1} >= @from AND {1} < @to{2} ORDER BY {1}", GetName(AlarmDataBaseModifierCode.Table), date,
                withConfirmed ? "" : " AND " + GetName(AlarmDataBaseModifierCode.TableConfirmed) + " = 'False'"),
                new SqliteParameter("@from", sfrom), new SqliteParameter("@to", sto));
        }

        public void ClearAlarm(long id)
        {
            // Marks a row confirmed without deleting it; an id that is not stored updates nothing.
            Execute(string.Format("UPDATE {0} SET {1} = 'True' WHERE {2} = @id", GetName(AlarmDataBaseModifierCode.Table),
                GetName(AlarmDataBaseModifierCode.TableConfirmed), GetName(AlarmDataBaseModifierCode.TableId)), new SqliteParameter("@id", id));
        }

        public void DelAllAlarms()
        {
            Execute("DELETE FROM " + GetName(AlarmDataBaseModifierCode.Table));
        }

        private void Execute(string sql, params SqliteParameter[] parameters)
        {
            // A fresh connection for each statement; the using blocks close it even when the
            // command throws, and the exception still reaches the caller.
            using (SqliteConnection connection = new SqliteConnection("Data Source=" + _path))
            {
                connection.Open();
                using (SqliteCommand command = connection.CreateCommand())
                {
                    command.CommandText = sql;
                    foreach (SqliteParameter parameter in parameters)
                        command.Parameters.Add(parameter);
                    command.ExecuteNonQuery();
                }
            }
        }

        private List<AlarmEvent> Query(string sql, params SqliteParameter[] parameters)
        {
            List<AlarmEvent> answer = new List<AlarmEvent>();
            using (SqliteConnection connection = new SqliteConnection("Data Source=" + _path))
            {
                connection.Open();
                using (SqliteCommand command = connection.CreateCommand())
                {
                    command.CommandText = sql;
                    foreach (SqliteParameter parameter in parameters)
                        command.Parameters.Add(parameter);
                    using (SqliteDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Reads by position, so the column order in CREATE TABLE decides what
                            // lands in each property; Confirmed is true only for the exact text
                            // 'True'.
                            answer.Add(new AlarmEvent
                            {
                                ID = reader.GetInt64(0), Time = reader.GetString(1), Source = reader.GetString(2), Code = reader.GetInt32(3),
                                Status = reader.GetInt32(4), Confirmed = reader.GetString(5) == "True", TimeEnd = reader.GetString(6), Credential = reader.GetInt64(7)
                            });
                        }
                    }
                }
            }
            return answer;
        }
    }
}
