/*
 * Turns SQL query strings into lists of model objects. Each Query method opens its own connection
 * from GetConnection, runs the given text as a command and reads rows until none are left. Every
 * row is mapped by column position into a constructor, and the reader and connection are closed
 * before the list is returned; a query with no rows returns an empty list. Text columns count as
 * true only when they hold exactly "True", and time text goes through Makehour, which falls back
 * to midnight. DBGetReservationKeyMaxId builds a MAX query from names supplied by
 * RACSDataBaseModifier and passes it to QueryTableLong.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.Text;
using Mono.Data.Sqlite;
using System.Data;
using System.Globalization;
using System.Xml.Serialization;

namespace keydepositor
{
    /// <summary>
    /// DataBase Controller
    /// </summary>
    public partial class RACSDataBase
    {
        #region Querys

        /// <summary>
        /// Reads columns 0 to 8 and 10 of each row. Column 9 is not read, and -1 is passed in its
        /// place, so the SELECT must still put the later column at index 10.
        /// </summary>
        private List<RACSCredential> QueryCredential(string query)
        {
            List<RACSCredential> lCredential = new List<RACSCredential>();
            // A new object is created for each row, so every list entry is distinct even though
            // this one variable is reused.
            RACSCredential Credential = null;
            using (var conn = GetConnection())
            {
                // The connection must be open before a command can be created on it and executed.
                conn.Open();
                using (var command = conn.CreateCommand())
                {
                    // The string runs exactly as given and no parameters are bound, so the caller
                    // supplies complete SQL.
                    command.CommandText = query;
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Column 4 is read as text and parsed, so "12" becomes 12 and
                            // non-numeric text throws FormatException. The flag comparisons are
                            // case-sensitive, so "True" gives true while "true" or "1" gives
                            // false.
                            Credential = new RACSCredential(reader.GetInt32(0), reader.GetInt32(1), reader.GetString(2) == "True", reader.GetString(3), int.Parse(reader.GetString(4)), reader.GetString(5) == "True", reader.GetString(6), reader.GetString(7), reader.GetString(8) == "True", -1, reader.GetInt32(10));
                            lCredential.Add(Credential);
                        }
                        // The reader is closed explicitly before the using block disposes it.
                        reader.Close();
                    }
                }
                // The connection is closed only if it is still open; the using block then disposes
                // it.
                if (conn.State == ConnectionState.Open)
                {
                    conn.Close();
                }
            }
            return lCredential;
        }

        /// <summary>
        /// Reads columns 0–2 and 6–9 and skips 3–5. The result set therefore needs at least ten
        /// columns in this order, even though only seven are used.
        /// </summary>
        private List<RACSUser> QueryUser(string query)
        {
            List<RACSUser> lUser = new List<RACSUser>();
            RACSUser User = null;
            using (var conn = GetConnection())
            {
                conn.Open();
                using (var command = conn.CreateCommand())
                {
                    command.CommandText = query;
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Columns 6 to 8 are read with GetInt32, so they must hold integer
                            // values, not text.
                            User = new RACSUser(reader.GetInt32(0), reader.GetString(1), reader.GetString(2) == "True", reader.GetInt32(6), reader.GetInt32(7), reader.GetInt32(8), reader.GetString(9));
                            lUser.Add(User);
                        }
                        reader.Close();
                    }
                }
                if (conn.State == ConnectionState.Open)
                {
                    conn.Close();
                }
            }
            return lUser;
        }
        /// <summary>
        /// Each row gives an integer from column 0 and a time of day built by Makehour from the
        /// text in column 1.
        /// </summary>
        private List<FobTime> QueryFobTime(string query)
        {
            List<FobTime> lFobTime = new List<FobTime>();
            FobTime oFobTime = null;
            using (var conn = GetConnection())
            {
                conn.Open();
                using (var command = conn.CreateCommand())
                {
                    command.CommandText = query;
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            oFobTime = new FobTime(reader.GetInt32(0), Makehour(reader.GetString(1)));
                            lFobTime.Add(oFobTime);
                        }
                        reader.Close();
                    }
                }
                if (conn.State == ConnectionState.Open)
                {
                    conn.Close();
                }
            }
            return lFobTime;
        }
        /// <summary>
        /// Parses 24-hour "HH:mm" text with the invariant culture. Because the format holds only a
        /// time, the date part of the result is the current date. "07:30" gives 07:30 today.
        /// </summary>
        private DateTime Makehour(string sdata)
        {
            // This starting value is always replaced by one of the two branches below.
            DateTime hour = new DateTime();

            try
            {
                hour = DateTime.ParseExact(sdata, "HH:mm", CultureInfo.InvariantCulture);
            }
            catch
            {
                // The catch has no filter, so any parse failure (null, "25:00", "abc") yields
                // 00:00 on the current date instead of an exception.
                hour = DateTime.ParseExact("00:00", "HH:mm", CultureInfo.InvariantCulture);
            }

            return hour;
        }
        /// <summary>
        /// All six columns are mapped: an integer id, a string, a flag, two integers and a second
        /// flag.
        /// </summary>
        private List<RACSRules> QueryRule(string query)
        {
            List<RACSRules> lRule = new List<RACSRules>();
            RACSRules oRule = null;
            using (var conn = GetConnection())
            {
                conn.Open();
                using (var command = conn.CreateCommand())
                {
                    command.CommandText = query;
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            oRule = new RACSRules(reader.GetInt32(0), reader.GetString(1), reader.GetString(2) == "True", reader.GetInt32(3), reader.GetInt32(4), reader.GetString(5) == "True");
                            lRule.Add(oRule);
                        }
                        reader.Close();
                    }
                }
                if (conn.State == ConnectionState.Open)
                {
                    conn.Close();
                }
            }
            return lRule;
        }


       
        /// <summary>
        /// Only columns 1 and 2 are read. Column 0 is left unread, so the query must still place
        /// the two linked integers at indexes 1 and 2.
        /// </summary>
        private List<Credential2Right> QueryC2R(string query)
        {
            List<Credential2Right> lC2R = new List<Credential2Right>();
            Credential2Right oC2R = null;
            using (var conn = GetConnection())
            {
                conn.Open();
                using (var command = conn.CreateCommand())
                {
                    command.CommandText = query;
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // The two integers are taken in column order, so swapping them in the
                            // SELECT would swap the constructor arguments.
                            oC2R = new Credential2Right(reader.GetInt32(1), reader.GetInt32(2));
                            lC2R.Add(oC2R);
                        }
                        reader.Close();
                    }
                }
                if (conn.State == ConnectionState.Open)
                {
                    conn.Close();
                }
            }
            return lC2R;
        }

        /// <summary>
        /// Follows the same link-row pattern as QueryC2R: column 0 is skipped and columns 1 and 2
        /// fill the pair.
        /// </summary>
        private List<Right2Funtion> QueryR2F(string query)
        {
            List<Right2Funtion> lR2F = new List<Right2Funtion>();
            Right2Funtion oR2F = null;
            using (var conn = GetConnection())
            {
                conn.Open();
                using (var command = conn.CreateCommand())
                {
                    command.CommandText = query;
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            oR2F = new Right2Funtion(reader.GetInt32(1), reader.GetInt32(2));
                            lR2F.Add(oR2F);
                        }
                        reader.Close();
                    }
                }
                if (conn.State == ConnectionState.Open)
                {
                    conn.Close();
                }
            }
            return lR2F;
        }

        /// <summary>
        /// Another two-integer link mapper that reads columns 1 and 2 and ignores column 0.
        /// </summary>
        private List<Right2Rule> QueryR2R(string query)
        {
            List<Right2Rule> lR2R = new List<Right2Rule>();
            Right2Rule oR2R = null;
            using (var conn = GetConnection())
            {
                conn.Open();
                using (var command = conn.CreateCommand())
                {
                    command.CommandText = query;
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            oR2R = new Right2Rule(reader.GetInt32(1), reader.GetInt32(2));
                            lR2R.Add(oR2R);
                        }
                        reader.Close();
                    }
                }
                if (conn.State == ConnectionState.Open)
                {
                    conn.Close();
                }
            }
            return lR2R;
        }




        /// <summary>
        /// Column 2 is skipped. Columns 3, 6 and 7 are compared with "True", and columns 4 and 5
        /// are passed through as raw strings.
        /// </summary>
        private List<RACSRights> QueryRights(string query)
        {
            List<RACSRights> lRights = new List<RACSRights>();
            RACSRights Rights = null;
            using (var conn = GetConnection())
            {
                conn.Open();
                using (var command = conn.CreateCommand())
                {
                    command.CommandText = query;
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Seven values come from eight columns, so a SELECT that drops column
                            // 2 would shift every later index and misassign the fields.
                            Rights = new RACSRights(reader.GetInt32(0), reader.GetString(1), reader.GetString(3) == "True", reader.GetString(4), reader.GetString(5), reader.GetString(6) == "True", reader.GetString(7) == "True");
                            lRights.Add(Rights);
                        }
                        reader.Close();
                    }
                }
                if (conn.State == ConnectionState.Open)
                {
                    conn.Close();
                }
            }
            return lRights;
        }

        #endregion

        /// <summary>
        /// Maps columns 0–5 in order. Columns 2 and 5 are flags, and columns 3 and 4 are kept as
        /// unparsed strings.
        /// </summary>
        private List<RACSSchedule> QuerySchedule(string query)
        {
            List<RACSSchedule> lSchedule = new List<RACSSchedule>();
            RACSSchedule Schedule = null;
            using (var conn = GetConnection())
            {
                conn.Open();
                using (var command = conn.CreateCommand())
                {
                    command.CommandText = query;
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            Schedule = new RACSSchedule(reader.GetInt32(0), reader.GetString(1), reader.GetString(2) == "True", reader.GetString(3), reader.GetString(4), reader.GetString(5) == "True");
                            lSchedule.Add(Schedule);
                        }
                        reader.Close();
                    }
                }
                if (conn.State == ConnectionState.Open)
                {
                    conn.Close();
                }
            }
            return lSchedule;
        }
        /// <summary>
        /// Reads two integers, then seven consecutive text flags in columns 2–8, then two strings
        /// in columns 9 and 10.
        /// </summary>
        private List<RACSScheduleRange> QueryScheduleRange(string query)
        {
            List<RACSScheduleRange> lScheduleRange = new List<RACSScheduleRange>();
            RACSScheduleRange ScheduleRange = null;
            using (var conn = GetConnection())
            {
                conn.Open();
                using (var command = conn.CreateCommand())
                {
                    command.CommandText = query;
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Each flag is true only for exact "True" text. For example, a row
                            // holding "True","False" in columns 2 and 3 gives true for the first
                            // flag and false for the second.
                            ScheduleRange = new RACSScheduleRange(reader.GetInt32(0), reader.GetInt32(1), reader.GetString(2) == "True", reader.GetString(3) == "True", reader.GetString(4) == "True", reader.GetString(5) == "True", reader.GetString(6) == "True", reader.GetString(7) == "True", reader.GetString(8) == "True", reader.GetString(9), reader.GetString(10));
                            lScheduleRange.Add(ScheduleRange);
                        }
                        reader.Close();
                    }
                }
                if (conn.State == ConnectionState.Open)
                {
                    conn.Close();
                }
            }
            return lScheduleRange;
        }

        #region Specific Querys

        /// <summary>
        /// Returns the largest key in the reservation table by building a MAX query and passing it
        /// to QueryTableLong.
        /// </summary>
        public long DBGetReservationKeyMaxId()
        {
            // Placeholder {0} takes the table name and {1} the column name, so names T and C give
            // "SELECT MAX(C) FROM T". The argument order must match these placeholders.
            string query = string.Format("SELECT MAX({1}) FROM {0}", RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableReservation),
          RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableReservationId));

            return QueryTableLong(query);
        }


        #endregion
    }
}
