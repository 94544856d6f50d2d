/*
 * Stores and reads credential rows in an SQLite table and links factor rows to credentials. Every
 * SQL statement is built with string.Format from table and column names that
 * RACSDataBaseModifier.GetName returns for each RACSBaseModifierCode. Text values pass through
 * EscapeSql before going into quoted literals, while numbers and booleans are formatted directly,
 * so booleans land as 'True' or 'False', the exact strings the readers compare against. Single-row
 * writes go through GetConnection and ExecuteNonQuery, and list reads go through the
 * QueryCredential and QueryTable family of helpers. MassAddCredentials opens its own connection to
 * the file at _DbFilePath/_DbFileName. Removing one credential only flags it, which is why the
 * NoDel and factor queries filter on 'False'.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.IO;

using Mono.Data.Sqlite;

namespace keydepositor
{
    public partial class RACSDataBase
    {
        /// <summary>
        /// Doubles each single quote so a text value can sit inside a '...' SQL literal: O'Neil
        /// becomes O''Neil. Null stays null, and string.Format writes a null argument as empty
        /// text, so a null name is stored as ''.
        /// </summary>
        private static string EscapeSql(string text)
        {
            return text == null ? null : text.Replace("'", "''");
        }

        /// <summary>
        /// Insert-or-update keyed on ID: existence is tested with a full row read through
        /// DBGetCredential, and the write that follows is a separate statement, not part of the
        /// same transaction as the check.
        /// </summary>
        public void DBAddEditCredential(RACSCredential cred)
        {
            if (DBGetCredential(cred.ID) != null)
            {
                DBEditCredential(cred);
            }
            else
            {
                DBAddCredential(cred);
            }
        }

        /// <summary>
        /// Inserts every credential inside one transaction, reusing a single command object by
        /// replacing its CommandText on each pass. An empty list commits an empty transaction. If
        /// any insert throws, Commit is never reached and disposing the transaction rolls back the
        /// rows already inserted in this batch.
        /// </summary>
        public void MassAddCredentials(List<RACSCredential> Credentials)
        {
            string dbPath = Path.Combine(_DbFilePath, _DbFileName);

            using (SqliteConnection conn = new SqliteConnection("Data Source=" + dbPath))
            {
                conn.Open();

                string Table = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredential);
                string ID = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredentialId);
                string UserId = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredentialUserId);
                string Deleted = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredentialDeleted);
                string Name = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredentialName);
                string Lvl = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredentialThreadLvl);
                string Master = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredentialMaster);
                string From = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredentialValidFrom);
                string To = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredentialValidTo);
                string spec = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredentialSpecificValid);
                string size = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredentialBoxSize);
                string extallow = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredentialExternalAllow);

                using (var cmd = new SqliteCommand(conn))
                {
                    using (var transaction = conn.BeginTransaction())
                    {

                        foreach (RACSCredential credential in Credentials)
                        {
                            // Placeholders are not in column order: {0}–{9} are the table and nine
                            // column names, {10}–{18} their values, then {19}/{20} pair the box
                            // size column with its value and {21}/{22} the external-allow column
                            // with its value. Adding a column means adding a name index and a
                            // value index in matching positions in both lists.
                            cmd.CommandText = string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9}, {19}, {21}) VALUES ('{10}', '{11}', '{12}', '{13}', '{14}', '{15}', '{16}', '{17}', '{18}', '{20}', '{22}')",
                                Table, ID, UserId, Deleted, Name, Lvl, Master, From, To, spec, credential.ID.ToString(), credential.UserID.ToString(), credential.Deleted, EscapeSql(credential.Name), credential.ThreadLevel.ToString(), credential.Master, EscapeSql(credential.ValidFrom), EscapeSql(credential.ValidTo), credential.SpecificValid, size, credential.BoxSize, extallow, credential.ExternalAllow);
                            cmd.ExecuteNonQuery();
                        }

                        // Committing once after the loop makes all rows visible together instead
                        // of committing per insert.
                        transaction.Commit();
                    }
                }

                conn.Close();

            }
        }

        /// <summary>
        /// Same eleven-column insert as MassAddCredentials, but for one row through the shared
        /// connection helpers. Booleans format to 'True' or 'False', matching readers that test
        /// column text against "True". From and To are stored as escaped text, not dates.
        /// </summary>
        public void DBAddCredential(int id, int userid, bool deleted, string name, int threadlevel, bool master, string From, string To, bool Spec, int Size, int ExternalAllow)
        {
            string Table = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredential);
            string ID = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredentialId);
            string UserId = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredentialUserId);
            string Deleted = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredentialDeleted);
            string Name = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredentialName);
            string Lvl = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredentialThreadLvl);
            string Master = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredentialMaster);
            string validfrom = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredentialValidFrom);
            string validto = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredentialValidTo);
            string spec = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredentialSpecificValid);
            string size = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredentialBoxSize);
            string extallow = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredentialExternalAllow);

            string command = string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9}, {19}, {21}) VALUES ('{10}', '{11}', '{12}', '{13}', '{14}', '{15}', '{16}', '{17}', '{18}', '{20}', '{22}')",
                Table, ID, UserId, Deleted, Name, Lvl, Master, validfrom, validto, spec, id, userid, deleted, EscapeSql(name), threadlevel, master, EscapeSql(From), EscapeSql(To), Spec, size, Size, extallow, ExternalAllow);
            // The debug output carries the complete SQL, including the escaped name and validity
            // strings.
            System.Diagnostics.Debug.WriteLine("Adding credential" + command);
            SqliteConnection conn = GetConnection();
            ExecuteNonQuery(conn, command);


        }

        /// <summary>
        /// Physically removes every credential row, unlike DBDelCredential, which only flags one.
        /// Factor rows keep their credential ids and are not touched here.
        /// </summary>
        public void DBDelAllCredentials()
        {
            string Table = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredential);

            string command = string.Format("DELETE FROM {0}", Table);
            SqliteConnection conn = GetConnection();
            ExecuteNonQuery(conn, command);
        }

        public List<RACSCredential> DBGetCredentials()
        {
            // Returns every row, including those flagged deleted.
            string query = string.Format("SELECT * FROM {0} ", RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredential));
            return QueryCredential(query);
        }

        public List<RACSCredential> DBGetCredentialsNoDel()
        {
            // Matches the deleted column against the literal 'False', the text a false bool is
            // written as, so any row holding other text is left out.
            string query = string.Format("SELECT * FROM {0} " +
                " WHERE {1} = '{2}'",
                RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredential),
                RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredentialDeleted), "False");
            return QueryCredential(query);
        }

        /// <summary>
        /// Reads columns by position, not by name, so the table's column order must match the
        /// RACSCredential constructor order. Boolean columns count as true only when the text is
        /// exactly "True". Column 4 holds the thread level as text, and int.Parse throws if it is
        /// not numeric. If several rows match, the last one read wins. No match returns null.
        /// </summary>
        public RACSCredential DBGetCredential(long id)
        {
            RACSCredential cred = null;
            using (var conn = GetConnection())
            {
                conn.Open();
                using (SqliteCommand cmd = conn.CreateCommand())
                {

                    // Placeholder {2} is the id column and {1} the id value. The id goes in
                    // unquoted, as a number.
                    cmd.CommandText = string.Format("SELECT * FROM {0} WHERE {2} = {1}", RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredential),
                    id, RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredentialId));

                    using (var rdr = cmd.ExecuteReader())
                    {
                        while (rdr.Read())
                        {
                            cred = new RACSCredential(rdr.GetInt32(0),
                                rdr.GetInt32(1),
                                rdr.GetString(2) == "True",
                                rdr.GetString(3),
                                int.Parse(rdr.GetString(4)),
                                rdr.GetString(5) == "True",
                                rdr.GetString(6),
                                rdr.GetString(7),
                                rdr.GetString(8) == "True",
                                (short)rdr.GetInt32(9),
                                rdr.GetInt32(10)
                            );
                        }
                        rdr.Close();
                    }
                }

                if (conn.State == System.Data.ConnectionState.Open)
                {
                    conn.Close();
                }
            }

            // The result is kept only if it carries the requested ID; any mismatch returns null.
            if (cred != null && cred.ID != id)
            {
                cred = null;
            }

            return cred;
        }

        /// <summary>
        /// Lists the names of all credentials, deleted ones included.
        /// </summary>
        public List<string> DBGetCredentialsnames()
        {
            string command = string.Format("SELECT {1} FROM {0}",
                RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredential),
                RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredentialName)
                );

            return QueryTableString(command);
        }

        /// <summary>
        /// Lists the ids of all credentials, deleted ones included. DBGetCredentialMaxId relies on
        /// this full list when the maximum is 65535.
        /// </summary>
        public List<long> DBGetCredentialsIds()
        {
            string command = string.Format("SELECT {1} FROM {0}",
                RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredential),
                RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredentialId)
                );

            return QueryTable(command);
        }

        /// <summary>
        /// Lists the rights column for all credential rows.
        /// </summary>
        public List<string> DBGetCredentialRights()
        {
            string command = string.Format("SELECT {1} FROM {0}",
                RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredential),
                RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredentialRights)
                );

            return QueryTableString(command);
        }


        public long DBGetCredentialMaxId()
        {
            string command = string.Format("SELECT MAX({1}) FROM {0}",
                RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredential),
                RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredentialId)
                );

            // When MAX returns the master key id, take the highest of the remaining ids instead.
            long temp_max = QueryTableLong(command);
            // Example: with ids {3, 7, 65535} the result is 7. With ids {65534, 65535} the
            // next-highest id collides with 65534, so 65536 is returned instead. With 65535 alone
            // the result is 0, as for an empty table.
            if (temp_max == 65535)
            {
                List<long> ids = DBGetCredentialsIds();
                ids.Remove(65535);
                // ids.Max() throws on an empty sequence, so the count check supplies 0 when 65535
                // was the only id.
                long max_id = ids.Count > 0 ? ids.Max() : 0;

                if (max_id == 65534)
                {
                    return 65536;
                }
                else
                {
                    return max_id;
                }
            }
            else
            {
                return temp_max;
            }



        }

        /// <summary>
        /// Soft delete that sets the deleted column to 'True'. DBGetCredentialsNoDel then skips the
        /// row, while DBGetCredential and DBGetCredentials still return it. An id with no row
        /// updates nothing.
        /// </summary>
        public void DBDelCredential(long id)
        {

            string Table = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredential);
            string ID = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredentialId);
            string Deleted = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredentialDeleted);
            string command = string.Format("UPDATE {0} SET {2} = 'True' WHERE {1} = {3}", Table, ID, Deleted, id);
            SqliteConnection conn = GetConnection();
            ExecuteNonQuery(conn, command);
        }

        /// <summary>
        /// A factor counts as unassigned when its credential id is below 1 and it is not flagged
        /// deleted. Example: credential id 0 or -1 is listed, 5 is not.
        /// </summary>
        public List<string> DBGetUnassignedFactorsnames()
        {
            string command = string.Format("SELECT {1} FROM {0} WHERE {2} < 1 AND {3} = 'False'",
            RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactor),
            RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactorName),
            RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactorCredentialId),
            RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactorDeleted)
            );
            return QueryTableString(command);
        }

        /// <summary>
        /// Same filter as DBGetUnassignedFactorsnames, returning factor ids instead of names.
        /// </summary>
        public List<long> DBGetUnassignedFactorsids()
        {
            string command = string.Format("SELECT {1} FROM {0} WHERE {2} < 1 AND {3} = 'False'",
            RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactor),
            RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactorId),
            RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactorCredentialId),
            RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactorDeleted)
            );
            return QueryTable(command);
        }

        /// <summary>
        /// Unlike the unassigned queries, this one does not filter on the deleted column, so
        /// flagged factors are included. The credential id is compared unquoted.
        /// </summary>
        public List<long> DBGetAssignedFactorsids(long Credentialid)
        {
            string command = string.Format("SELECT {1} FROM {0} WHERE {2} = {3}",
            RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactor),
            RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactorId),
            RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactorCredentialId),
            Credentialid
            );
            return QueryTable(command);
        }

        /// <summary>
        /// Names of the factors pointing at the credential, including factors flagged deleted.
        /// </summary>
        public List<string> DBGetAssignedFactorsnames(long Credentialid)
        {
            string command = string.Format("SELECT {1} FROM {0} WHERE {2} = {3}",
            RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactor),
            RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactorName),
            RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactorCredentialId),
            Credentialid
            );
            return QueryTableString(command);
        }

        /// <summary>
        /// Links a factor to a credential by writing the credential id into the factor row: {2} =
        /// {4} sets the credential column, and {1} = {3} selects by factor id. Writing 0 makes a
        /// non-deleted factor show up in the unassigned lists again.
        /// </summary>
        public void DBFactorAssignCredential(long FactorId, long CredentialId)
        {
            string Table = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactor);
            string Crendential = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactorCredentialId);
            string ID = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactorId);
            string command = string.Format("UPDATE {0} SET {2} = {4} WHERE {1} = {3}", Table, ID, Crendential, FactorId, CredentialId);
            SqliteConnection conn = GetConnection();
            ExecuteNonQuery(conn, command);
        }

        /// <summary>
        /// Overwrites only the value column of one factor. The new value is escaped and quoted; an
        /// unknown id changes nothing.
        /// </summary>
        public void DBFactorAssignValue(long FactorId, string Value)
        {
            string Table = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactor);
            string ID = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactorId);
            string Val = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactorValue);
            string command = string.Format("UPDATE {0} SET {2} = '{4}' WHERE {1} = {3}", Table, ID, Val, FactorId, EscapeSql(Value));
            SqliteConnection conn = GetConnection();
            ExecuteNonQuery(conn, command);
        }
    }
}
