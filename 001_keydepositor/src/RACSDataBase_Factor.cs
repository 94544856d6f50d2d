/*
 * Writes and reads factor rows in the SQLite factor table and finds credentials by factor. It
 * follows the same pattern as the credential code: names from RACSDataBaseModifier.GetName,
 * statements built with string.Format, and text escaped through EscapeSql. DBGetFactor,
 * DBGetFactorByVal and FindFactor each open a connection, read every matching row, keep the last
 * one, then discard it unless its id or value equals the request. Rows are read by column
 * position, and boolean columns are true only when they hold the text "True". MassAddFactors
 * batches inserts in one transaction on its own connection; the other writers use GetConnection
 * and ExecuteNonQuery.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using System.IO;

using Mono.Data.Sqlite;

namespace keydepositor
{
    public partial class RACSDataBase
    {
        /// <summary>
        /// Forwards the seven stored fields. Neither one-use column is part of this update, so
        /// their current values stay as they are.
        /// </summary>
        public void DBEditFactor(RACSFactor factor)
        {
            DBEditFactor(factor.ID, factor.CredentialID, factor.Deleted, factor.Name, factor.Value, factor.Type, factor.Status);
        }

        /// <summary>
        /// The SET clause rewrites the id with its own value ({1} = {8}) and the WHERE matches that
        /// same id, so the row keeps its key. Every other value, including the numeric type and
        /// status, is written quoted. Deleted becomes 'True' or 'False'. An id with no row updates
        /// nothing.
        /// </summary>
        public void DBEditFactor(long id, long credentialId, bool deleted, string name, string value, int type, int status)
        {
            string Table = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactor);
            string ID = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactorId);
            string CredentialId = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactorCredentialId);
            string Deleted = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactorDeleted);
            string Name = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactorName);
            string Value = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactorValue);
            string Type = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactorType);
            string Status = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactorStatus);
            string command = string.Format("UPDATE {0} SET {1} = {8}, {2} = '{9}', {3} = '{10}', {4} = '{11}', {5} = '{12}', {6} = '{13}', {7} = '{14}' WHERE {1} = {8}",
                Table, ID, CredentialId, Deleted, Name, Value, Type, Status, id.ToString(), credentialId.ToString(), deleted, EscapeSql(name), EscapeSql(value), type, status);

            SqliteConnection conn = GetConnection();
            ExecuteNonQuery(conn, command);
        }

        /// <summary>
        /// Insert-or-update keyed on ID, with the existence check done by a full read through
        /// DBGetFactor. The check and the write run as separate statements.
        /// </summary>
        public void DBAddEditFactor(RACSFactor factor)
        {
            if (DBGetFactor(factor.ID) != null)
            {
                DBEditFactor(factor);
            }
            else
            {
                DBAddFactor(factor);
            }
        }

        /// <summary>
        /// Routes to the seven-argument insert, so this path gives the one-use column no value.
        /// </summary>
        public void DBAddFactor(RACSFactor factor)
        {
            DBAddFactor(factor.ID, factor.CredentialID, factor.Deleted, factor.Name, factor.Value, factor.Type, factor.Status);
        }

        /// <summary>
        /// Inserts every factor in one transaction and then prints the elapsed seconds to the
        /// console. The stopwatch starts after conn.Open, so connection opening is not counted,
        /// while name lookups, inserts and the commit are. If an insert throws, Commit is skipped
        /// and the batch rolls back when the transaction is disposed.
        /// </summary>
        public void MassAddFactors(List<RACSFactor> Factors)
        {
            string dbPath = Path.Combine(_DbFilePath, _DbFileName);

            using (SqliteConnection conn = new SqliteConnection("Data Source=" + dbPath))
            {
                conn.Open();
                Stopwatch sw = new System.Diagnostics.Stopwatch();
                sw.Start();

                string Table = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactor);
                string ID = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactorId);
                string CredentialId = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactorCredentialId);
                string Deleted = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactorDeleted);
                string Name = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactorName);
                string Value = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactorValue);
                string Type = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactorType);
                string Status = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactorStatus);

                using (var cmd = new SqliteCommand(conn))
                {
                    using (var transaction = conn.BeginTransaction())
                    {

                        foreach (RACSFactor factor in Factors)
                        {
                            // Column names {1}–{7} pair in order with values {8}–{14}; every
                            // value, numbers included, is quoted. Name and value are escaped, and
                            // the deleted flag becomes 'True' or 'False'.
                            cmd.CommandText = string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}, {7}) VALUES ('{8}', '{9}', '{10}', '{11}', '{12}', '{13}', '{14}')",
                            Table, ID, CredentialId, Deleted, Name, Value, Type, Status, factor.ID, factor.CredentialID, factor.Deleted, EscapeSql(factor.Name), EscapeSql(factor.Value), factor.Type, factor.Status);
                            cmd.ExecuteNonQuery();
                        }

                        transaction.Commit();
                    }
                }
                Console.WriteLine("{0} seconds with one transaction.", sw.Elapsed.TotalSeconds);
                conn.Close();
            }
        }

        /// <summary>
        /// Single-row insert of the seven shared columns; the one-use column is left out of the
        /// statement.
        /// </summary>
        public void DBAddFactor(
                      long id, long credentialId, bool deleted, string name, string value, int type,
                   int status)
        {
            string Table = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactor);
            string ID = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactorId);
            string CredentialId = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactorCredentialId);
            string Deleted = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactorDeleted);
            string Name = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactorName);
            string Value = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactorValue);
            string Type = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactorType);
            string Status = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactorStatus);
            string command = string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}, {7}) VALUES ('{8}', '{9}', '{10}', '{11}', '{12}', '{13}', '{14}')",
                Table, ID, CredentialId, Deleted, Name, Value, Type, Status, id, credentialId, deleted, EscapeSql(name), EscapeSql(value), type, status);
            SqliteConnection conn = GetConnection();
            ExecuteNonQuery(conn, command);
        }

        /// <summary>
        /// Extends the seven-column insert with the one-use column as {15} and its value as {16}.
        /// OneUse is written as 'True' or 'False'.
        /// </summary>
        public void DBAddFactor(
              long id, long credentialId, bool deleted, string name, string value, int type,
           int status, bool OneUse)
        {
            string Table = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactor);
            string ID = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactorId);
            string CredentialId = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactorCredentialId);
            string Deleted = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactorDeleted);
            string Name = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactorName);
            string Value = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactorValue);
            string Type = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactorType);
            string Status = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactorStatus);
            string OneUseFactor = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactorOneUse);

            string command = string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}, {7}, {15}) VALUES ('{8}', '{9}', '{10}', '{11}', '{12}', '{13}', '{14}', '{16}')",
                Table, ID, CredentialId, Deleted, Name, Value, Type, Status, id, credentialId, deleted, EscapeSql(name), EscapeSql(value), type, status, OneUseFactor, OneUse);
            SqliteConnection conn = GetConnection();
            ExecuteNonQuery(conn, command);
        }

        /// <summary>
        /// Physically removes every factor row. Credential rows are not changed.
        /// </summary>
        public void DBDelAllFactors()
        {
            string Table = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactor);

            string command = string.Format("DELETE FROM {0}", Table);
            SqliteConnection conn = GetConnection();
            ExecuteNonQuery(conn, command);
        }

        /// <summary>
        /// Empties the key fob table, which is a different table from the factor table.
        /// </summary>
        public void DBDelAllFobs()
        {
            string Table = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableAccessDoorKeyFob);

            string command = string.Format("DELETE FROM {0}", Table);
            SqliteConnection conn = GetConnection();
            ExecuteNonQuery(conn, command);
        }

        /// <summary>
        /// Finds a credential whose factors column equals the id as text, so it matches only when
        /// that column holds exactly this value. Column 9 is not read; -1 is passed in its place.
        /// Any exception while reading ends the lookup and returns the credential built before it,
        /// or null. Unlike DBGetCredential, no id check follows, and the last matching row wins.
        /// </summary>
        public RACSCredential FindCredentialWithFactorId(long id)
        {
            RACSCredential cred = null;

            using (var conn = GetConnection())
            {
                conn.Open();
                using (SqliteCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = string.Format("SELECT * FROM {0} WHERE {1} = '{2}'",
                        RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredential),
                        RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredentialFactors), id);

                    try
                    {
                        using (var rdr = cmd.ExecuteReader())
                        {
                            while (rdr.Read())
                            {
                                cred = new RACSCredential(rdr.GetInt32(0), rdr.GetInt32(1),
                                    rdr.GetString(2) == "True", rdr.GetString(3), int.Parse(rdr.GetString(4)),
                                    rdr.GetString(5) == "True", rdr.GetString(6), rdr.GetString(7),
                                    rdr.GetString(8) == "True", -1, rdr.GetInt32(10)

                                    );
                            }
                            rdr.Close();
                        }
                    }
                    catch
                    {
                    }
                }

                if (conn.State == System.Data.ConnectionState.Open)
                {
                    conn.Close();
                }
            }

            return cred;
        }

        /// <summary>
        /// Looks up a factor that is not flagged deleted by its value. On a read exception it
        /// writes a debug line and returns whatever row was built before the failure, or null. The
        /// final check then drops a result whose Value differs from fact by ordinal comparison.
        /// </summary>
        public RACSFactor FindFactor(string fact)
        {
            RACSFactor factor = null;
            using (var conn = GetConnection())
            {
                conn.Open();
                using (SqliteCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = string.Format(" SELECT * FROM {0} WHERE {1} = '{2}' AND {3} = 'False'", RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactor),
                        RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactorValue),
                    EscapeSql(fact), RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactorDeleted));

                    try
                    {
                        using (var rdr = cmd.ExecuteReader())
                        {
                            while (rdr.Read())
                            {
                                // Nine columns are read: id, credential id, deleted flag, name,
                                // value, type and status, then two more text columns at 7 and 8
                                // that are turned into booleans by comparing with "True".
                                factor = new RACSFactor(rdr.GetInt32(0), rdr.GetInt32(1),
                                    rdr.GetString(2) == "True", rdr.GetString(3), rdr.GetString(4),
                                    rdr.GetInt32(5), rdr.GetInt32(6), rdr.GetString(7) == "True",
                                    rdr.GetString(8) == "True");
                            }
                            rdr.Close();
                        }
                    }
                    catch
                    {
                        System.Diagnostics.Debug.WriteLine("Couln't Find factor with id: " + fact);
                    }
                }
                if (conn.State == System.Data.ConnectionState.Open)
                {
                    conn.Close();
                }
            }


            if (factor != null && factor.Value != fact)
            {
                factor = null;
            }

            return factor;
        }

        /// <summary>
        /// Every factor row, deleted ones included.
        /// </summary>
        public List<RACSFactor> DBGetFactors()
        {
            string query = string.Format("SELECT * FROM {0} ", RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactor));
            return QueryFactor(query);
        }

        /// <summary>
        /// Placeholder {1} is the table, {2} the used column and {0} the text 'True', which is what
        /// DBSetFactorUsed writes for true. Deleted rows are not excluded.
        /// </summary>
        public List<RACSFactor> DBGetUsedFactors()
        {
            string query = string.Format("SELECT * FROM {1} WHERE {2} = '{0}'", "True",
                RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactor),
                 RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactorOneUseUsed));
            return QueryFactor(query);
        }

        /// <summary>
        /// Only factors whose deleted column holds exactly 'False'.
        /// </summary>
        public List<RACSFactor> DBGetFactorsNoDel()
        {
            string query = string.Format("SELECT * FROM {0} " +
                " WHERE {1} = '{2}'",
                RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactor),
                RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactorDeleted), "False");
            return QueryFactor(query);
        }

        /// <summary>
        /// Writes 'True' or 'False' to the used column; 'True' is the value that DBGetUsedFactors
        /// filters on. An id with no row changes nothing.
        /// </summary>
        public void DBSetFactorUsed(long id, bool used)
        {
            string Table = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactor);
            string UsedC = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactorOneUseUsed);
            string ID = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactorId);
            string command = string.Format("UPDATE {0} SET {2} = '{4}' WHERE {1} = {3}", Table, ID, UsedC, id, used);
            SqliteConnection conn = GetConnection();
            ExecuteNonQuery(conn, command);
        }

        /// <summary>
        /// Looks up a factor by value like FindFactor, but without the deleted filter and without a
        /// try/catch, so reader errors reach the caller. The last matching row wins, and Equals
        /// then confirms its value matches val exactly.
        /// </summary>
        public RACSFactor DBGetFactorByVal(string val)
        {
            RACSFactor fac = null;
            using (var conn = GetConnection())
            {
                conn.Open();
                using (SqliteCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = string.Format("SELECT * FROM {0} WHERE {2} = '{1}'", RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactor),
                    EscapeSql(val), RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactorValue));
                    using (var rdr = cmd.ExecuteReader())
                    {
                        while (rdr.Read())
                        {
                            fac = new RACSFactor(rdr.GetInt32(0), rdr.GetInt32(1),
                                rdr.GetString(2) == "True", rdr.GetString(3), rdr.GetString(4),
                                rdr.GetInt32(5), rdr.GetInt32(6), rdr.GetString(7) == "True",
                                rdr.GetString(8) == "True");
                        }
                        rdr.Close();
                    }
                }

                if (conn.State == System.Data.ConnectionState.Open)
                {
                    conn.Close();
                }
            }

            if (fac != null && !fac.Value.Equals(val))
            {
                fac = null;
            }

            return fac;
        }

        /// <summary>
        /// Looks up by id with the id unquoted. Reader errors propagate, and a row whose ID differs
        /// from the request is discarded, leaving null.
        /// </summary>
        public RACSFactor DBGetFactor(long id)
        {
            RACSFactor fac = null;
            using (var conn = GetConnection())
            {
                conn.Open();
                using (SqliteCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = string.Format("SELECT * FROM {0} WHERE {2} = {1}", RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactor),
                    id, RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactorId));
                    using (var rdr = cmd.ExecuteReader())
                    {
                        while (rdr.Read())
                        {
                            fac = new RACSFactor(rdr.GetInt32(0), rdr.GetInt32(1),
                                rdr.GetString(2) == "True", rdr.GetString(3), rdr.GetString(4),
                                rdr.GetInt32(5), rdr.GetInt32(6), rdr.GetString(7) == "True",
                                rdr.GetString(8) == "True");
                        }
                        rdr.Close();
                    }
                }

                if (conn.State == System.Data.ConnectionState.Open)
                {
                    conn.Close();
                }
            }

            if (fac != null && fac.ID != id)
            {
                fac = null;
            }

            return fac;
        }

        /// <summary>
        /// Names of all factors, deleted ones included.
        /// </summary>
        public List<string> DBGetFactorsnames()
        {
            string command = string.Format("SELECT {1} FROM {0}",
                RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactor),
                RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactorName)
                );

            return QueryTableString(command);
        }

        /// <summary>
        /// Ids of all factors, deleted ones included.
        /// </summary>
        public List<long> DBGetFactorsIds()
        {
            string command = string.Format("SELECT {1} FROM {0}",
                RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactor),
                RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactorId)
                );

            return QueryTable(command);
        }
    }

}
