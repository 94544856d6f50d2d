/*
 * Reads and writes the factor table, the right table and three link tables in a SQLite database:
 * credential-to-right, right-to-function and right-to-rule. Each statement is built by formatting
 * in table and column names that RACSDataBaseModifier.GetName supplies. Single-row writes go
 * through GetConnection and ExecuteNonQuery. Reads go through QueryTable, QueryTableString,
 * QueryTableLong and the QueryC2R, QueryR2F and QueryR2R mappers. The MassAdd methods open their
 * own connection to the file at _DbFilePath and _DbFileName and insert every item inside one
 * transaction, while add-or-edit link methods delete a pair and then reinsert it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using Mono.Data.Sqlite;

namespace keydepositor
{
    public partial class RACSDataBase
    {
        /// <summary>
        /// Returns the names of factors whose deleted column holds the text 'False'. Rows marked
        /// 'True' by DBDelFactor are left out, and so is a row holding any other text in that
        /// column.
        /// </summary>
        public List<string> DBGetFactorsnamesNoDel()
        {

            string query = String.Format("SELECT {1} FROM {0} WHERE {2} = '{3}'", RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactor), RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactorName), RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactorDeleted), "False");
            return QueryTableString(query);
        }

        /// <summary>
        /// Uses the same filter as DBGetFactorsnamesNoDel but returns ids. The two lists come from
        /// separate queries and neither query orders its rows, so matching names to ids by position
        /// depends on both reads returning rows in the same order.
        /// </summary>
        public List<long> DBGetFactorsIdsNoDel()
        {
  
            string query = String.Format("SELECT {1} FROM {0} WHERE {2} = '{3}'", RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactor), RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactorId), RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactorDeleted), "False");
            return QueryTable(query);
        }

        /// <summary>
        /// Returns the highest factor id over all rows, soft-deleted ones included, with 65535
        /// handled specially. If 65535 is the maximum it is skipped and the next highest id is
        /// used, and if that next id is 65534 the result becomes 65536. Example: ids 1, 2, 65535
        /// give 2; ids 1, 65534, 65535 give 65536; ids 1, 70000 give 70000 because MAX is not
        /// 65535.
        /// </summary>
        public long DBGetFactorMaxId()
        {
            string query = String.Format("SELECT MAX({1}) FROM {0}", RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactor), RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactorId));
            long a = QueryTableLong(query);
            if (a == 65535)
            {
                // The special case needs the full id list from DBGetFactorsIds, because SQL MAX
                // alone cannot exclude one value.
                var tmp = DBGetFactorsIds();
                // Remove drops only the first 65535, so a second row with that id would survive
                // and be returned. If 65535 is the only id, the emptied list gives 0.
                tmp.Remove(65535);
                // DefaultIfEmpty(0L) keeps Max from throwing when nothing remains after the
                // removal.
                var tm = tmp.DefaultIfEmpty(0L).Max();
                if (tm == 65534)
                {
                    return 65536;
                }
                else
                    return tm;
            }
            else
                return a;
        }

        /// <summary>
        /// Soft delete: the row stays and only its deleted flag is set to 'True'. The factor then
        /// drops out of the NoDel readers but still counts for DBGetFactorMaxId. An id that matches
        /// no row changes nothing.
        /// </summary>
        public void DBDelFactor(long id)
        {
            string table = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactor);
            string col2 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactorDeleted);
            string col1 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFactorId);

            string query = String.Format("UPDATE {0} SET {2} = 'True' WHERE {1} = {3}", table, col1, col2, id);
            SqliteConnection myConnection = GetConnection();
            ExecuteNonQuery(myConnection, query);
        }

        /// <summary>
        /// Returns every credential-to-right row, each mapped to a Credential2Right object by
        /// QueryC2R.
        /// </summary>
        public List<Credential2Right> DBGetCredential2Rights()
        {
            List<Credential2Right> list = new List<Credential2Right>();

            string query = String.Format("SELECT * FROM {0} ", RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredential2Right));
            return QueryC2R(query);
        }

        public void DBAddEditCredential2Right(long credential, long right)
        {
            // Deleting first removes every row for this pair, duplicates included, so after the
            // insert the pair exists exactly once with enable set to 'True'. The two statements
            // run as separate calls with no shared transaction, so if the insert fails the pair
            // stays removed.
            DBDelCredential2Right(credential, right);
            DBAddCredential2Right(credential, right);
        }

        /// <summary>
        /// Removes every credential-to-right link, whatever the credential or right, in one
        /// statement.
        /// </summary>
        public void DBDelAllCredential2Right()
        {
            string table = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredential2Right);
            string query = String.Format("DELETE FROM {0}", table);
            SqliteConnection myConnection = GetConnection();
            ExecuteNonQuery(myConnection, query);
        }

        /// <summary>
        /// Inserts one row per list item, each with enable 'True', reusing one command inside one
        /// transaction on a connection of its own instead of GetConnection. If any insert throws,
        /// the transaction is disposed without Commit and none of the batch is kept. Existing rows
        /// are not checked, so a pair already present gets a duplicate, and an empty list commits
        /// an empty transaction.
        /// </summary>
        public void MassAddCredential2Right(List<Credential2Right> Credential2Right)
        {
            string path = Path.Combine(_DbFilePath, _DbFileName);
            using (SqliteConnection conn = new SqliteConnection(@"Data Source=" + path))
            {
                conn.Open();

                string table = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredential2Right);
                string f1 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredential2RightCredId);
                string f2 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredential2RightRightId);
                string f3 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredential2RightEnable);

                using (SqliteCommand cmd = new SqliteCommand(conn))
                {
                    using (var transaction = conn.BeginTransaction())
                    {
                        foreach (var item in Credential2Right)
                        {
                            // Ids are written as quoted text, as the single-row
                            // DBAddCredential2Right writes them, so bulk and single inserts store
                            // values the same way.
                            cmd.CommandText = String.Format("INSERT INTO {0} ({1}, {2}, {3}) VALUES ('{4}', '{5}', 'True')", table, f1, f2, f3, item.CredentialId, item.RightId);
                            cmd.ExecuteNonQuery();
                        }
                        transaction.Commit();
                    }
                }
                conn.Close();
            }

        }

        /// <summary>
        /// Appends one link with enable 'True' without checking for an existing row.
        /// DBAddEditCredential2Right is the variant that removes the pair first.
        /// </summary>
        public void DBAddCredential2Right(long credential, long right)
        {
            string table = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredential2Right);
            string f1 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredential2RightCredId);
            string f2 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredential2RightRightId);
            string f3 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredential2RightEnable);
            string query = String.Format("INSERT INTO {0} ({1}, {2}, {3}) VALUES ('{4}', '{5}', 'True')", table, f1, f2, f3, credential, right);
            SqliteConnection myConnection = GetConnection();
            ExecuteNonQuery(myConnection, query);
        }

        /// <summary>
        /// Removes every row that links this credential to this right, so duplicate rows are all
        /// deleted together.
        /// </summary>
        public void DBDelCredential2Right(long credential, long right)
        {
            string table = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredential2Right);
            string f1 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredential2RightCredId);
            string f2 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredential2RightRightId);

            string query = String.Format("DELETE FROM {0} WHERE {1} = {2} AND {3} = {4}", table, f1, credential, f2, right);
            SqliteConnection myConnection = GetConnection();
            ExecuteNonQuery(myConnection, query);
        }

        /// <summary>
        /// Removes all links of one credential, whichever right they point at.
        /// </summary>
        public void DBDelCredential2RightByCredential(long credential)
        {
            string table = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredential2Right);
            string f1 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredential2RightCredId);

            string query = String.Format("DELETE FROM {0} WHERE {1} = {2}", table, f1, credential);
            SqliteConnection myConnection = GetConnection();
            ExecuteNonQuery(myConnection, query);
        }

        /// <summary>
        /// Removes the links to one right from every credential.
        /// </summary>
        public void DBDelCredential2RightByRight(long right)
        {
            string table = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredential2Right);
            string f2 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredential2RightRightId);

            string query = String.Format("DELETE FROM {0} WHERE {1} = {2}", table, f2, right);
            SqliteConnection myConnection = GetConnection();
            ExecuteNonQuery(myConnection, query);
        }

        /// <summary>
        /// This overload deletes by the link row's own id column rather than by the credential and
        /// right pair. One long argument resolves here and two resolve to the pair version. The
        /// format puts the id at {1} and the column at {2}, so the statement reads column = id.
        /// </summary>
        public void DBDelCredential2Right(long id)
        {
            string table = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredential2Right);
            string col1 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredential2RightId);

            string query = String.Format("DELETE FROM {0} WHERE {2} = {1}", table, id, col1);
            SqliteConnection myConnection = GetConnection();
            ExecuteNonQuery(myConnection, query);
        }

        public List<long> DBGetCredential2RightCredIds()
        {
            // Returns the credential id of every link row, so a credential with several rights
            // appears once per right.
            string query2 = String.Format("SELECT {1} FROM {0}", RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredential2Right), RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredential2RightCredId));
            return QueryTable(query2);
        }

        /// <summary>
        /// Returns only the right ids linked directly to the credential, without the group rights
        /// that DBGetRightsIdsByCredentialwithGroup adds.
        /// </summary>
        public List<long> DBGetRightsIdsByCredential(long credential)
        {
            string query = String.Format("SELECT {1} FROM {0} WHERE {2} = {3}", RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredential2Right), RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredential2RightRightId), RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredential2RightCredId), credential);
            return QueryTable(query);
        }

        /// <summary>
        /// The result starts with the credential's direct rights. The method then reads the groups
        /// of userid from the user-to-group table and appends each right that
        /// DBGetRightFromUserGroup2Right returns for each group. The Contains check guards only the
        /// appended rights, so duplicates already in the direct list remain. Example: direct rights
        /// 1, 1, 4 plus a group giving 4 and 7 produce 1, 1, 4, 7.
        /// </summary>
        public List<long> DBGetRightsIdsByCredentialwithGroup(long credential, long userid)
        {
            string query = String.Format("SELECT {1} FROM {0} WHERE {2} = {3}", RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredential2Right), RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredential2RightRightId), RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredential2RightCredId), credential);
            List<long> rights = QueryTable(query);
            string query2 = String.Format("SELECT {1} FROM {0} WHERE {2} = {3}", RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUser2Group), RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUser2GroupGroupId), RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUser2GroupUserId), userid);
            List<long> groups = QueryTable(query2);

            // A null group list, or a null right list for one group, is skipped. In either case
            // the direct rights found so far are still returned.
            if (groups != null)
            {
                foreach (var rs in groups)
                {
                    var tmp = DBGetRightFromUserGroup2Right(rs);
                    if (tmp != null)
                    {
                        foreach (var ds in tmp)
                        {
                            // Contains scans the list linearly, so merging costs grow with the
                            // number of direct rights times the number of group rights.
                            if (!rights.Contains(ds))
                            {
                                rights.Add(ds);
                            }
                        }
                    }
                }
            }
            return rights;
            
        }

        /// <summary>
        /// Returns link row ids, from the table's own id column, for links that point at this
        /// right; these are not credential ids. This lookup takes an int, while the other right
        /// lookups take a long.
        /// </summary>
        public List<long> DBGetRightsIdsByRight(int right)
        {
            string query = String.Format("SELECT {1} FROM {0} WHERE {2} = {3}", RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredential2Right), RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredential2RightId), RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredential2RightRightId), right);
            return QueryTable(query);
        }

        /// <summary>
        /// Returns every right-to-function row as Right2Funtion objects mapped by QueryR2F.
        /// </summary>
        public List<Right2Funtion> DBGetRight2Functions()
        {
            List<Right2Funtion> list = new List<Right2Funtion>();

            string query = String.Format("SELECT * FROM {0} ", RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRight2Function));
            return QueryR2F(query);
        }

        // Method to either edit relation Right2Function or add new 
        public void DBAddEditRight2Function(long right, long function)
        {
            // Follows the same delete-then-insert pattern as DBAddEditCredential2Right: afterwards
            // the pair exists once with enable 'True', and the two statements are not wrapped in a
            // transaction.
            DBDelRight2Function(right, function);
            DBAddRight2Function(right, function);
        }

        /// <summary>
        /// Bulk-inserts right-to-function links with the same behaviour as MassAddCredential2Right:
        /// one connection and one transaction, so either all rows are kept or none, and duplicates
        /// are not checked.
        /// </summary>
        public void MassAddFunctions(List<Right2Funtion> r2f)
        {

            string path = Path.Combine(_DbFilePath, _DbFileName);
            using (SqliteConnection conn = new SqliteConnection(@"Data Source=" + path))
            {
                conn.Open();

                string table = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRight2Function);
                string f1 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRight2FunctionRightId);
                string f2 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRight2FunctionFunctionId);
                string f3 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRight2FunctionEnable);

                using (SqliteCommand cmd = new SqliteCommand(conn))
                {
                    using (var transaction = conn.BeginTransaction())
                    {
                        foreach (var item in r2f)
                        {
                            cmd.CommandText = String.Format("INSERT INTO {0} ({1}, {2}, {3}) VALUES ('{4}', '{5}', 'True')", table, f1, f2, f3, item.RightId, item.FuntionId);
                            cmd.ExecuteNonQuery();
                        }
                        transaction.Commit();
                    }
                }
                conn.Close();
            }
        }

        // Method to add Right2Function relation
        public void DBAddRight2Function(long right, long function)       
        {
            // Inserts without checking for an existing pair, so two calls leave two identical
            // rows.
            string table = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRight2Function);
            string f1 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRight2FunctionRightId);
            string f2 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRight2FunctionFunctionId);
            string f3 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRight2FunctionEnable);
            string query = String.Format("INSERT INTO {0} ({1}, {2}, {3}) VALUES ('{4}', '{5}', 'True')", table, f1, f2, f3, right, function);
            SqliteConnection myConnection = GetConnection();
            ExecuteNonQuery(myConnection, query);
        }

        /// <summary>
        /// Returns the function ids linked to the right, the same result as
        /// DBGetFunctionsIdsByRights with one argument.
        /// </summary>
        public List<long> DBGetFunctionbyRight(long rightId)
        {
            string table = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRight2Function);
            string col1 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRight2FunctionRightId);
            string col2 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRight2FunctionFunctionId);

            string query = String.Format("SELECT {1} FROM {0} WHERE {2} = {3}", table, col2, col1, rightId);
            return QueryTable(query);
        }

        // Method to delete Right2Function relation
        public void DBDelRight2Function(long right, long function)
        {
            // The WHERE clause lists the function column before the right column. Under AND the
            // order does not matter, and every row with this pair is removed.
            string table = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRight2Function);
            string col1 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRight2FunctionRightId);
            string col2 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRight2FunctionFunctionId);
            string query = String.Format("DELETE FROM {0} WHERE {1} = {2} AND {3} = {4}", table, col2, function, col1, right);
            SqliteConnection myConnection = GetConnection();
            ExecuteNonQuery(myConnection, query);
        }

        /// <summary>
        /// Removes every function link of one right.
        /// </summary>
        public void DBDelRight2FunctionByRight(long right)
        {
            string table = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRight2Function);
            string col1 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRight2FunctionRightId);

            string query = String.Format("DELETE FROM {0} WHERE {1} = {2}", table, col1, right);
            SqliteConnection myConnection = GetConnection();
            ExecuteNonQuery(myConnection, query);
        }

        /// <summary>
        /// Removes one function's links from every right. The id is taken as an int.
        /// </summary>
        public void DBDelRight2FunctionByFunction(int function)
        {
            string table = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRight2Function);
            string col1 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRight2FunctionFunctionId);

            string query = String.Format("DELETE FROM {0} WHERE {1} = {2}", table, col1, function);
            SqliteConnection myConnection = GetConnection();
            ExecuteNonQuery(myConnection, query);
        }

        /// <summary>
        /// Plain function-id lookup for a right. The two-argument overload delegates here when VISO
        /// is false.
        /// </summary>
        public List<long> DBGetFunctionsIdsByRights(long right)
        {
            string table = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRight2Function);
            string col1 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRight2FunctionFunctionId);
            string col2 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRight2FunctionRightId);

            string query = String.Format("SELECT {1} FROM {0} WHERE {2} = {3}", table, col1, col2, right);
            return QueryTable(query);
        }

        /// <summary>
        /// When VISO is true, the same ids are read and each is raised by 10000 in place before the
        /// list is returned. For example, function ids 3 and 12 come back as 10003 and 10012. When
        /// VISO is false, the ids come back unchanged.
        /// </summary>
        public List<long> DBGetFunctionsIdsByRights(long right, bool VISO)
        {
            if (VISO == false)
            {
                return DBGetFunctionsIdsByRights(right);
            }
            else
            {
                string table = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRight2Function);
                string col1 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRight2FunctionFunctionId);
                string col2 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRight2FunctionRightId);

                string query = String.Format("SELECT {1} FROM {0} WHERE {2} = {3}", table, col1, col2, right);
                List<long> temps = QueryTable(query);
                for (int i = 0; i < temps.Count; i++)
                {
                    temps[i] = temps[i] + 10000;
                }
                return temps;
            }
        }

        /// <summary>
        /// Returns every right-to-rule row as Right2Rule objects mapped by QueryR2R.
        /// </summary>
        public List<Right2Rule> DBGetRight2Rules()
        {
            List<Right2Rule> list = new List<Right2Rule>();

            string query = String.Format("SELECT * FROM {0} ", RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRight2Rule));
            return QueryR2R(query);
        }

        // Method to delete all Right2Rule relations
        public void DBDelAllRight2Rule()
        {
            string table = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRight2Rule);
            string query = String.Format("DELETE FROM {0}", table);
            SqliteConnection myConnection = GetConnection();
            ExecuteNonQuery(myConnection, query);
        }

        // Method to either edit relation Right2Rule either add new
        public void DBAddEditRight2Rule(long right, long rule)
        {
                // Delete-then-insert leaves the pair as a single row with enable 'True'. The two
                // statements run separately through GetConnection.
                DBDelRight2Rule(right, rule);
                DBAddRight2Rule(right, rule);
        }

        // Method to add Right2Rule relation
        public void DBAddRight2RuleMass(List<Right2Rule> r2r)
        {
            // Database file and path
            string table = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRight2Rule);
            // Unlike MassAddRight2Rule, this builds one multi-row INSERT and sends it as a single
            // statement through GetConnection. For items (1, 5) and (2, 7) the text becomes INSERT
            // INTO table (right, rule, enable) VALUES ('1', '5', 'True'), ('2', '7', 'True'); with
            // the final comma and space replaced by the semicolon.
            string col1 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRight2RuleRightId);
            string col2 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRight2RuleRuleId);
            string col3 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRight2RuleEnable);
            string path = Path.Combine(_DbFilePath, _DbFileName);
            StringBuilder builder = new StringBuilder();

            builder.Append(String.Format("INSERT INTO {0} ({1}, {2}, {3}) VALUES ", table, col1, col2, col3));
            foreach (var r2rs in r2r)
            {
                builder.AppendFormat("('{0}', '{1}', 'True'), ", r2rs.RightId, r2rs.RuleId);
            }
            var lastresult = builder.ToString();
            // For an empty list nothing follows VALUES, so the text does not end with a comma and
            // space and is passed to ExecuteNonQuery unchanged.
            if (lastresult.EndsWith(", "))
            {
                // Then trim it before adding
                lastresult = lastresult.Substring(0, lastresult.Length - 2);
                lastresult = lastresult + ";";
            }

            SqliteConnection myConnection = GetConnection();
            ExecuteNonQuery(myConnection, lastresult);
        }

        /// <summary>
        /// Bulk-inserts right-to-rule links through one connection opened on the database file,
        /// reusing one command for each item and committing once at the end. A throwing insert
        /// therefore leaves none of the batch in place.
        /// </summary>
        public void MassAddRight2Rule(List<Right2Rule> r2r)
        {
            string path = Path.Combine(_DbFilePath, _DbFileName);
            using (SqliteConnection conn = new SqliteConnection(@"Data Source=" + path))
            {
                conn.Open();

                string table = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRight2Rule);
                string f1 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRight2RuleRightId);
                string f2 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRight2RuleRuleId);
                string f3 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRight2RuleEnable);

                using (SqliteCommand cmd = new SqliteCommand(conn))
                {
                    using (var transaction = conn.BeginTransaction())
                    {
                        foreach (var item in r2r)
                        {
                            cmd.CommandText = String.Format("INSERT INTO {0} ({1}, {2}, {3}) VALUES ('{4}', '{5}', 'True')", table, f1, f2, f3, item.RightId, item.RuleId);
                            cmd.ExecuteNonQuery();
                        }
                        transaction.Commit();
                    }
                }
                conn.Close();
            }
        }

        /// <summary>
        /// Appends one right-to-rule link with enable 'True'. The ids are stored as quoted text, as
        /// in the bulk inserters.
        /// </summary>
        public void DBAddRight2Rule(long right, long rule)
        {
            string table = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRight2Rule);
            string col1 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRight2RuleRightId);
            string col2 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRight2RuleRuleId);
            string col3 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRight2RuleEnable);

            string query = String.Format("INSERT INTO {0} ({1}, {2}, {3}) VALUES ('{4}', '{5}', 'True')", table, col1, col2, col3, right, rule);
            SqliteConnection myConnection = GetConnection();
            ExecuteNonQuery(myConnection, query);
        }

        // Method to delete Right2Rule relation
        public void DBDelRight2Rule(long right, long rule)
        {
            // Every matching row goes, so duplicates left by repeated DBAddRight2Rule calls are
            // cleared together.
            string table = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRight2Rule);
            string col1 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRight2RuleRightId);
            string col2 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRight2RuleRuleId);

            string query = String.Format("DELETE FROM {0} WHERE {1} = {2} AND {3} = {4}", table, col1, right, col2, rule);
            SqliteConnection myConnection = GetConnection();
            ExecuteNonQuery(myConnection, query);
        }

        // Method to delete Right2Rule relation
        public void DBDelRight2RulebyRule(long rule) 
        {
            // Removes this rule from every right it is linked to.
            string table = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRight2Rule);
            string col2 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRight2RuleRuleId);

            string query = String.Format("DELETE FROM {0} WHERE {1} = {2}", table, col2, rule);
            SqliteConnection myConnection = GetConnection();
            ExecuteNonQuery(myConnection, query);
        }

        /// <summary>
        /// Returns the ids of credentials linked to one right, the inverse of
        /// DBGetRightsIdsByCredential.
        /// </summary>
        public List<long> DBGetCredentialByRightId(long id)
        {
            string table = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredential2Right);
            string col1 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredential2RightCredId);
            string col2 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredential2RightRightId);
            string query = String.Format("SELECT {1} FROM {0} WHERE {2} = '{3}'", table, col1, col2, id);
            return QueryTable(query);
        }

        // Получение Credential по id человека
        public List<long> DBGetCredentialByuserId(long id)
        {
            // Reads the credential table rather than a link table, returning the ids of
            // credentials whose user column matches id.
            string table = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredential);
            string col1 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredentialId);
            string col2 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredentialUserId);
            string query = String.Format("SELECT {1} FROM {0} WHERE {2} = '{3}'", table, col1, col2, id);
            return QueryTable(query);
        }

        /// <summary>
        /// Removes every rule link of one right.
        /// </summary>
        public void DBDelRight2RulebyRight(long right)
        {
            string table = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRight2Rule);
            string col1 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRight2RuleRightId);

            string query = String.Format("DELETE FROM {0} WHERE {1} = {2}", table, col1, right);
            SqliteConnection myConnection = GetConnection();
            ExecuteNonQuery(myConnection, query);
        }

        /// <summary>
        /// Returns the rule ids linked to a right.
        /// </summary>
        public List<long> DBGetRulesIdsByRight(long rightId)
        {
            string table = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRight2Rule);
            string col1 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRight2RuleRightId);
            string col2 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRight2RuleRuleId);
            string query = String.Format("SELECT {1} FROM {0} WHERE {2} = {3}", table, col2, col1, rightId);
            return QueryTable(query);
        }

        /// <summary>
        /// Queries the access rule table, not a link table, returning the ids of rules whose
        /// schedule column equals the argument. The parameter is named rightId but is compared to
        /// the schedule column.
        /// </summary>
        public List<long> DBGetRuleBySch(long rightId)
        {
            string table = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableAccessRule);
            string col1 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableAccessRuleId);
            string col2 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableAccessRuleSchedule);

            string query = String.Format("SELECT {1} FROM {0} WHERE {2} = {3}", table, col1, col2, rightId);
            return QueryTable(query);
        }

        /// <summary>
        /// Returns the right ids linked to a rule, the inverse of DBGetRulesIdsByRight.
        /// </summary>
        public List<long> DBGetRightsIdsByRules(long rule)
        {
            string table = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRight2Rule);
            string col1 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRight2RuleRightId);
            string col2 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRight2RuleRuleId);

            string query = String.Format("SELECT {1} FROM {0} WHERE {2} = {3}", table, col1, col2, rule);
            return QueryTable(query);
        }

        // Method to edit Right
        public void DBEditRight(RACSRights right)
        {
                // Unpacks the RACSRights fields into the field-wise overload. The deleted flag is
                // not taken from the object; that overload writes it as 'False'.
                DBEditRight(right.ID, right.Name, right.Enable, right.ValidFrom, right.ValidTo, right.SpecificValid, right.All);
        }

        // Method to edit Right
        public void DBEditRight(long id, string name, bool enable, string From, string To, bool Spec, bool All)
        {
            // Rewrites every column of the right with this id, including setting the deleted flag
            // to 'False', so editing a soft-deleted right also restores it. An id with no row
            // updates nothing.
            string table = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRight);

            string col1 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRightId);
            string col2 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRightName);
            string col3 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRightDeleted);
            string col4 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRightEnable);
            string col5 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRightValidFrom);
            string col6 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRightValidTo);
            string col7 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRightSpecificValid);
            string col8 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRightAll);
            
            // Name, valid-from and valid-to are bound as @name, @from and @to, with null turned
            // into an empty string. Id, enable, Spec and All are formatted into the text, the
            // booleans as 'True' or 'False'. The template never references slots {10}, {13} and
            // {14}, so name and dates reach the row only through the parameters.
            string query = String.Format("UPDATE {0} SET {1} = '{9}', {2} = @name, {3} = '{11}', {4} = '{12}', {5} = @from, {6} = @to, {7} = '{15}', {8} = '{16}' WHERE {1} = {9}", table, col1, col2, col3, col4, col5, col6, col7, col8, id.ToString(), name, "False", enable.ToString(), From, To, Spec, All);

            string path = Path.Combine(_DbFilePath, _DbFileName);
            // A command is built here so the three parameters can be bound. The ExecuteNonQuery
            // helper used elsewhere in this file is called only with query text.
            using (SqliteConnection conn = new SqliteConnection(@"Data Source=" + path))
            {
                conn.Open();
                using (SqliteCommand cmd = new SqliteCommand(conn))
                {
                    cmd.CommandText = query;
                    cmd.Parameters.AddWithValue("@name", name ?? "");
                    cmd.Parameters.AddWithValue("@from", From ?? "");
                    cmd.Parameters.AddWithValue("@to", To ?? "");
                    cmd.ExecuteNonQuery();
                }
                conn.Close();
            }
        }

        public void DBAddRightMulti(List<RACSRights> rights)
        {
        }

        // Method to edit or add Right
        public void DBAddEditRight(RACSRights right)
        {
            // Edits when DBGetRight finds a right with this ID. Otherwise it inserts the right as
            // a new row under the same ID.
            if (DBGetRight(right.ID) != null)
            {
                DBEditRight(right);
                return;
            }
            DBAddRight(right);
        }

        // Method to add Right
        public void DBAddRight(RACSRights right)
        {
            // Passes the object's fields to the field-wise DBAddRight overload.
            DBAddRight(right.ID, right.Name, right.Enable, right.ValidFrom, right.ValidTo, right.SpecificValid, right.All);
        }

        

        /// <summary>
        /// Inserts each right inside one transaction on its own connection, with deleted set to
        /// 'False' and name and dates bound as parameters, as DBEditRight does. If any insert
        /// throws, the transaction is not committed and none of the rights are kept.
        /// </summary>
        public void MassAddRights(List<RACSRights> Rights)
        {
            // Database file and path
            
            string path = Path.Combine(_DbFilePath, _DbFileName);
            using (SqliteConnection conn = new SqliteConnection(@"Data Source=" + path))
            {
                conn.Open();

                string table = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRight);
                string f1 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRightId);
                string f2 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRightName);
                string f3 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRightDeleted);
                string f4 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRightEnable);
                string f5 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRightValidFrom);
                string f6 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRightValidTo);
                string f7 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRightSpecificValid);
                string f8 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRightAll);

                using (SqliteCommand cmd = new SqliteCommand(conn))
                {
                    using (var transaction = conn.BeginTransaction())
                    {
                        foreach (var item in Rights)
                        {
                            cmd.CommandText = String.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}) VALUES ('{9}', @name, '{11}', '{12}', @from, @to, '{15}', '{16}')", table, f1, f2, f3, f4, f5, f6, f7, f8, item.ID.ToString(), item.Name, "False", item.Enable.ToString(), item.ValidFrom, item.ValidTo, item.SpecificValid, item.All);
                            // The command is reused across items, so its parameters are cleared
                            // before this item's name and dates are bound. Without the clear, the
                            // previous item's parameters would still be attached.
                            cmd.Parameters.Clear();
                            cmd.Parameters.AddWithValue("@name", item.Name ?? "");
                            cmd.Parameters.AddWithValue("@from", item.ValidFrom ?? "");
                            cmd.Parameters.AddWithValue("@to", item.ValidTo ?? "");
                            cmd.ExecuteNonQuery();
                        }
                        transaction.Commit();
                    }
                }
                conn.Close();
            }
        }
    }
}
