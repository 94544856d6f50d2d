/*
 * Builds SQL text for the reservation, fob-time, box and box-group tables of the partial
 * RACSDataBase class and runs it against SQLite through Mono.Data.Sqlite. Table and column names
 * come from RACSDataBaseModifier.GetName, and values are spliced into each statement with
 * String.Format, with caller-supplied strings first passed through SqlText. Writes hand a
 * connection from GetConnection and the finished statement to ExecuteNonQuery. Reads go through
 * private Query helpers that open a connection, walk the reader and build one object per row from
 * fixed column positions, so the column order of each table must match those helpers.
 */
using System;

using Mono.Data.Sqlite;
using System.Data;
using System.Collections.Generic;
using System.Text;

namespace keydepositor
{
    public partial class RACSDataBase
    {
        /// <summary>
        /// Turns any value into text with Convert.ToString and doubles each single quote so the
        /// text can sit inside a single-quoted SQL literal; for example it's becomes it''s, which
        /// SQLite reads back as it's. The result carries no surrounding quotes, so every call site
        /// adds the '...' itself.
        /// </summary>
        private static string SqlText(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }

        /// <summary>
        /// Removes every user-to-group link row whose group column equals groupid, whatever user
        /// the row points to.
        /// </summary>
        public void DBDelUser2GroupByGroup(long groupid)
        {
            string table = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUser2Group);
            string groupIdName = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUser2GroupGroupId);
            // The id is formatted as a bare number, so groupid 7 yields DELETE FROM <table> WHERE
            // <groupcol> = 7.
            string query = String.Format("DELETE FROM {0} WHERE {1} = {2}",
                                        table, groupIdName, groupid);
            var connection = GetConnection();
            ExecuteNonQuery(connection, query);
        }

        /// <summary>
        /// Shared reader for reservation queries: opens a connection, runs the given SELECT and
        /// maps each row to a RACSReservationKey by column position. Columns 0, 1, 4 and 5 are read
        /// as integers and columns 2 and 3 as strings, so the query must return the reservation
        /// table's columns in that order; the callers' SELECT * relies on the table's own column
        /// order. An empty result gives an empty list, not null.
        /// </summary>
        private List<RACSReservationKey> QueryRes(string query)
        {
            List<RACSReservationKey> ret = new List<RACSReservationKey> ();
            RACSReservationKey res = null;

            using (var connection = GetConnection())
            {
                // The connection is opened here because the command and reader below need an open
                // connection.
                connection.Open ();
                using (var command = connection.CreateCommand ())
                {
                    command.CommandText = query; 
                    using (var dbResponse = command.ExecuteReader ())
                    {
                        while (dbResponse.Read ())
                        {
                            // A new object is built for every row; res is only a reusable slot,
                            // and each instance is added to the list.
                            res = new RACSReservationKey (
                                dbResponse.GetInt32 (0), // ID
                                dbResponse.GetInt32(1), // CredId
                                dbResponse.GetString (2), // RangeFrom
                                dbResponse.GetString (3), // RangeTo
                                dbResponse.GetInt32(4), //fobId
                                dbResponse.GetInt32(5));

                            ret.Add (res);
                        }
                        dbResponse.Close ();
                    }
                }

                // Closes the connection while still inside the using block; if any step above
                // throws, the using still disposes it.
                if (connection.State == ConnectionState.Open)
                {
                    connection.Close ();
                }
            }
            return ret;
        }
        
        /// <summary>
        /// Returns every reservation row with no filter; no ORDER BY is given, so the order is
        /// whatever SQLite yields.
        /// </summary>
        public List<RACSReservationKey> DBGetReservations()
        {
            List<RACSReservationKey> ret = new List<RACSReservationKey> ();

            string query = String.Format ("SELECT * FROM {0}",
                               RACSDataBaseModifier.GetName (RACSBaseModifierCode.TableReservation));
            return QueryRes (query);
        }

        /// <summary>
        /// Filters reservations by the fob-id column; _id 12 gives SELECT * FROM &lt;table&gt;
        /// WHERE &lt;fobcol&gt; = 12. Several reservations can share a fob, so the result can hold
        /// any number of entries.
        /// </summary>
        public List<RACSReservationKey> DBGetReservationsByFobId(long _id)
        {
            List<RACSReservationKey> ret = new List<RACSReservationKey> ();

            string query = String.Format ("SELECT * FROM {0} WHERE {1} = {2}",
                               RACSDataBaseModifier.GetName (RACSBaseModifierCode.TableReservation),
                RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableReservationFobId),
                _id);
            return QueryRes (query);
        }

        /// <summary>
        /// Looks up one reservation by its id column. Unlike QueryRes it keeps a single object: the
        /// loop overwrites res on every row, so if several rows matched, the last one read wins.
        /// With no match the method returns null.
        /// </summary>
        public RACSReservationKey DBGetReservation(long _id)
        {
            RACSReservationKey res = null;

            using (var connection = GetConnection())
            {
                connection.Open ();
                using (var command = connection.CreateCommand ())
                {
                    // Placeholder indices do not follow argument order: {0} is the table, {2} the
                    // id column name and {1} the _id value, giving WHERE <idcol> = <_id>.
                    command.CommandText = String.Format ("SELECT * FROM {0} WHERE {2} = {1}",
                        RACSDataBaseModifier.GetName (RACSBaseModifierCode.TableReservation),
                        _id,
                        RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableReservationId));
                    using (var dbResponse = command.ExecuteReader ())
                    {
                        // Each iteration replaces res, which is why only the final row survives.
                        while (dbResponse.Read ())
                        {
                            res = new RACSReservationKey (
                                dbResponse.GetInt32 (0), // ID
                                dbResponse.GetInt32(1), // CredId
                                dbResponse.GetString (2), // RangeFrom
                                dbResponse.GetString (3), // RangeTo
                                dbResponse.GetInt32(4),
                                dbResponse.GetInt32(5));
                        }
                        dbResponse.Close ();
                    }
                }

                if (connection.State == ConnectionState.Open)
                {
                    connection.Close ();
                }
            }
            return res;
        }

        /// <summary>
        /// Deletes the reservation row with the given id; an id with no row leaves the table
        /// unchanged.
        /// </summary>
        public void DBDelReservation(long id)
        {
            string table = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableReservation);
            string idName = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableReservationId);
            string query = String.Format("DELETE FROM {0} WHERE {1} = {2}", 
                                         table, idName, id);
            var connection = GetConnection();
            ExecuteNonQuery(connection, query);
        }

        /// <summary>
        /// Overwrites every column except the id of the row whose id equals res.ID. If no row has
        /// that id, nothing changes and no row is added.
        /// </summary>
        public void DBEditReservation(RACSReservationKey res)
        {
            string table = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableReservation);
            string idName = RACSDataBaseModifier.GetName (RACSBaseModifierCode.TableReservationId);
            string userIdName = RACSDataBaseModifier.GetName (RACSBaseModifierCode.TableReservationCredId);
            string rangeFromName = RACSDataBaseModifier.GetName (RACSBaseModifierCode.TableReservationFrom);
            string rangeToName = RACSDataBaseModifier.GetName (RACSBaseModifierCode.TableReservationTo);
            string fobIdName = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableReservationFobId);
            string fobLeveleName = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableReservationLevel);
            // Index map: {1} to {6} are column names, {7} is res.ID for the WHERE clause, and {8}
            // to {12} are the new values. Numbers go in unquoted and the two range strings quoted
            // after SqlText, so with ID 3, UserId 5, FobId 9 and Level 1 the statement reads SET
            // <cred> = 5, <from> = '...', <to> = '...', <fob> = 9, <level> = 1 WHERE <id> = 3.
            string query = String.Format("UPDATE {0} SET {2} = {8}, {3} = '{9}', {4} = '{10}', {5} = {11}, {6} = {12} WHERE {1} = {7}", 
        table, idName, userIdName, rangeFromName, rangeToName, fobIdName, fobLeveleName, res.ID, res.UserId, SqlText(res.RangeFrom), SqlText(res.RangeTo), res.FobId, res.Level);
            var connection = GetConnection();
            ExecuteNonQuery(connection, query);
        }

        /// <summary>
        /// Inserts a reservation with an explicit id taken from res.ID; the database is not asked
        /// to choose one.
        /// </summary>
        public void DBAddReservation(RACSReservationKey res)
        {
            string table = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableReservation);
            string idName = RACSDataBaseModifier.GetName (RACSBaseModifierCode.TableReservationId);
            string userIdName = RACSDataBaseModifier.GetName (RACSBaseModifierCode.TableReservationCredId);
            string rangeFromName = RACSDataBaseModifier.GetName (RACSBaseModifierCode.TableReservationFrom);
            string rangeToName = RACSDataBaseModifier.GetName (RACSBaseModifierCode.TableReservationTo);
            string fobIdName = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableReservationFobId);
            string levelName = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableReservationLevel);
            // Every value, numbers included, is written as a quoted literal, so how the numeric
            // text is stored depends on the declared column types under SQLite's type affinity.
            // The two lists must stay aligned: {1} to {6} name the columns that {7} to {12} fill.
            string query = String.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES ('{7}', '{8}', '{9}', '{10}', '{11}', '{12}')", 
table, idName, userIdName, rangeFromName, rangeToName, fobIdName, levelName, res.ID, res.UserId, SqlText(res.RangeFrom), SqlText(res.RangeTo), res.FobId, res.Level);
            var connection = GetConnection();
            ExecuteNonQuery(connection, query);
        }

        /// <summary>
        /// Returns reservations whose cred-id column equals userId, the same column that
        /// DBEditReservation and DBAddReservation fill from res.UserId.
        /// </summary>
        public List<RACSReservationKey> DBGetReservationsByUser(long userId)
        {
            List<RACSReservationKey> ret = new List<RACSReservationKey> ();

            string query = String.Format ("SELECT * FROM {0} WHERE {1} = {2}",
                               RACSDataBaseModifier.GetName (RACSBaseModifierCode.TableReservation),
                RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableReservationCredId),
                userId);
            return QueryRes (query);
        }
        
        /// <summary>
        /// Returns users whose deleted column holds the text False, so the flag is compared as the
        /// string True or False rather than as a number. A row whose flag has any other spelling is
        /// left out.
        /// </summary>
        public List<RACSUser> DBGetUsers()
        {
            List<RACSUser> ret = new List<RACSUser> ();

            // The constant "False" is put inside the quotes of the format string, so it becomes a
            // string literal in the SQL.
            string query = String.Format ("SELECT * FROM {0} WHERE {1} = '{2}'",
                               RACSDataBaseModifier.GetName (RACSBaseModifierCode.TableUser),
                                RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUserDeleted),
                                "False");
            return QueryUser (query);
        }

        /// <summary>
        /// Applies the same text-flag soft-delete filter as DBGetUsers to the access-door key fob
        /// table, and maps the rows with QueryFob.
        /// </summary>
        public List<RACSAccessDoorKeyFob> DBGetAccessDoorKeyFobs()
        {
            List<RACSAccessDoorKeyFob> ret = new List<RACSAccessDoorKeyFob> ();

            string query = String.Format ("SELECT * FROM {0} WHERE {1} = '{2}'",
                                          RACSDataBaseModifier.GetName (RACSBaseModifierCode.TableAccessDoorKeyFob),
                RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableAccessDoorKeyFobDeleted),
                "False");
            return QueryFob (query);
        }


        /// <summary>
        /// Removes every time row tied to the given fob id; rows for other fobs stay.
        /// </summary>
        public void DBDelFobTimeByFobId(long id)
        {
            string table = RACSDataBaseModifier.GetName (RACSBaseModifierCode.TableFobTime);
            string idName = RACSDataBaseModifier.GetName (RACSBaseModifierCode.TableFobTimeFobId);
            string query = String.Format ("DELETE FROM {0} WHERE {1} = {2}", 
                                         table, idName, id);
            var connection = GetConnection ();
            ExecuteNonQuery (connection, query);	
        }

        /// <summary>
        /// Adds one time row for fob ID. The method takes no day argument: the day column receives
        /// the constant 8. Time goes through SqlText and, like the id, is written quoted.
        /// </summary>
        public void DBAddFobTime(long ID, string Time)
        {
            string table = RACSDataBaseModifier.GetName (RACSBaseModifierCode.TableFobTime);
            string idName = RACSDataBaseModifier.GetName (RACSBaseModifierCode.TableFobTimeFobId);
            string userName = RACSDataBaseModifier.GetName (RACSBaseModifierCode.TableFobTimeTime);
            string dayName = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFobTimeDay);
            string query = String.Format ("INSERT INTO {0} ({1}, {2}, {3}) VALUES ('{4}', '{5}', '{6}')", 
                table, idName, userName, dayName, ID, SqlText(Time), "8");
            var connection = GetConnection ();
            ExecuteNonQuery (connection, query);
        }

        /// <summary>
        /// Returns only the time column for one fob, as strings via QueryTableString, with one
        /// entry per stored row.
        /// </summary>
        public List<string> DBGetFobTimeByFobId(long Fobid)
        {           
            string table = RACSDataBaseModifier.GetName (RACSBaseModifierCode.TableFobTime);
            string idName = RACSDataBaseModifier.GetName (RACSBaseModifierCode.TableFobTimeFobId);
            string tName = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFobTimeTime);
            // {3} selects the time column and {2} is the bare fob id in the WHERE clause.
            string query = String.Format ("SELECT {3} FROM {0} WHERE {1} = {2}",
                                          table, idName, Fobid, tName);
            return QueryTableString(query);
        }

        /// <summary>
        /// Reads the whole fob-time table through QueryFobTime with no filter.
        /// </summary>
        public List<FobTime> DBGetAllFobTime()
        {
            string table = RACSDataBaseModifier.GetName (RACSBaseModifierCode.TableFobTime);

            string query = String.Format ("SELECT * FROM {0}", table);
            return QueryFobTime(query);
        }

        public void DBAddUserFob(long UserId, long fobId)
        {

        }

        public void DBDelUserFob(long UserId, long fobId)
        {

        }

        public void DBDelUserFobByFobId(long fobId)
        {

        }
        //==================RACS
        public List<keydepositor.Config.RACSBox> DBGetBoxes()
        {
            // Every box row is mapped by QueryBox, including rows whose type column DeleteBox has
            // set to 1, because the query has no WHERE clause.
            string box = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableBoxName);
            List<keydepositor.Config.RACSBox> ret = new List<keydepositor.Config.RACSBox>();
            string query = String.Format("SELECT * FROM {0} ", box);
            return QueryBox(query);
        }

        /// <summary>
        /// Does not remove the row. It sets the box's type column to 1 for that id and leaves name
        /// and size intact, so DBGetBoxes, DBGetBoxIds and DBGetBoxNames still return that box.
        /// </summary>
        public void DeleteBox(int id)
        {
            string box = RACSDataBaseModifier.GetName (RACSBaseModifierCode.TableBoxName);
            string boxid = RACSDataBaseModifier.GetName (RACSBaseModifierCode.TableBoxNameId);
            string type = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableBoxNameType);
            string query = String.Format("UPDATE {0} SET {1} = {2} WHERE {3} = {4}", box, type, 1, boxid, id);
            var connection = GetConnection ();
            ExecuteNonQuery (connection, query);
        }

        /// <summary>
        /// Insert-or-update by id: reads all box ids with DBGetBoxIds and scans them. Each matching
        /// id triggers DBEditBoxName, and DBAddBoxName is called only when none matches. With ids
        /// {1, 2}, Id 2 renames box 2, while Id 5 inserts a new row 5.
        /// </summary>
        public void DBAddEditBoxName(long Id, string Name)
        {
            List<long> boxes = DBGetBoxIds ();
            bool boxExists = false;

            // The scan does not stop at the first match, so an id stored twice would run the same
            // edit twice.
            foreach (long num in boxes) {
                if (num == Id) {
                    boxExists = true;
                    DBEditBoxName (Id, Name);
                }
            }
            // Reached with boxExists still false only when no stored id equals Id, including when
            // the table is empty.
            if (!boxExists) {
                DBAddBoxName (Id, Name);
            }
        }

        /// <summary>
        /// Uses the same check-then-write flow as the two-argument overload, but the edit or insert
        /// it chooses also writes Size.
        /// </summary>
        public void DBAddEditBoxName(long Id, string Name, int Size)
        {
            List<long> boxes = DBGetBoxIds ();
            bool boxExists = false;

            foreach (long num in boxes) {
                if (num == Id) {
                    boxExists = true;
                    DBEditBoxName (Id, Name, Size);
                }
            }
            if (!boxExists) {
                DBAddBoxName (Id, Name, Size);
            }
        }

        /// <summary>
        /// Returns the name column for one box id as a list. The list is empty when no row has that
        /// id and has more than one entry only if the id repeats.
        /// </summary>
        public List<string> DBGetBoxName(long id)
        {
            string box = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableBoxName);
            string boxid = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableBoxNameId);
            string boxname = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableBoxNameName);
            string query = String.Format("SELECT {3} FROM {0} WHERE {1} = {2}", box, boxid, id, boxname);
            return QueryTableString(query);
        }

        /// <summary>
        /// Reads the size column for one box through QueryTableLong and narrows the long result to
        /// int with an explicit cast.
        /// </summary>
        public int DBGetBoxSize(long id)
        {
            string box = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableBoxName);
            string boxid = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableBoxNameId);
            string boxSize = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableBoxNameSize);
            string query = String.Format("SELECT {3} FROM {0} WHERE {1} = {2}", box, boxid, id, boxSize);
            return (int)QueryTableLong(query);
        }

        /// <summary>
        /// Updates only the size column of the box whose id equals boxid, writing size as a bare
        /// number. An unknown id creates no row.
        /// </summary>
        public void DBSetBoxSize(long boxid, int size)
        {
            string box = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableBoxName);
            string boxId = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableBoxNameId);
            string boxSize = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableBoxNameSize);

            string query = String.Format("UPDATE {0} SET {1} = {2} WHERE {3} = {4}", box, boxSize, size, boxId, boxid);
            var connection = GetConnection();
            ExecuteNonQuery(connection, query);
        }

        /// <summary>
        /// Lists the id column of every box row, including boxes marked by DeleteBox.
        /// DBAddEditBoxName uses this list to choose between insert and update.
        /// </summary>
        public List<long> DBGetBoxIds()
        {
            string query = String.Format("SELECT {1} FROM {0}",
                                     RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableBoxName),
                                     RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableBoxNameId));
            return QueryTable(query);
        }

        /// <summary>
        /// Lists every box name. There is no ORDER BY, so pairing this list index by index with
        /// DBGetBoxIds relies on SQLite returning both scans in the same order.
        /// </summary>
        public List<string> DBGetBoxNames()
        {
            string query = String.Format("SELECT {1} FROM {0}",
                                     RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableBoxName),
                                     RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableBoxNameName));
            return QueryTableString(query);
        }

        /// <summary>
        /// Inserts a box with only id and name, so its other columns get the table's defaults or
        /// NULL. Both values are quoted, and the name passes through SqlText.
        /// </summary>
        public void DBAddBoxName(long id, string name)
        {
            string box = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableBoxName);
            string boxid = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableBoxNameId);
            string boxname = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableBoxNameName);
            string query = String.Format("INSERT INTO {0} ({1}, {2}) VALUES ('{3}', '{4}')", box, boxid, boxname, id.ToString(), SqlText(name));

            var connection = GetConnection();
            ExecuteNonQuery(connection, query);
        }

        /// <summary>
        /// Inserts id, name and size in one row. Size is formatted into a quoted literal, like the
        /// id.
        /// </summary>
        public void DBAddBoxName(long id, string name, int size)
        {
            string box = RACSDataBaseModifier.GetName (RACSBaseModifierCode.TableBoxName);
            string boxid = RACSDataBaseModifier.GetName (RACSBaseModifierCode.TableBoxNameId);
            string boxname = RACSDataBaseModifier.GetName (RACSBaseModifierCode.TableBoxNameName);
            string boxsize = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableBoxNameSize);
            string query = String.Format ("INSERT INTO {0} ({1}, {2}, {3}) VALUES ('{4}', '{5}', '{6}')", 
                box, boxid, boxname, boxsize, id.ToString (), SqlText(name), size);

            var connection = GetConnection ();
            ExecuteNonQuery (connection, query);
        }

        /// <summary>
        /// Renames the box whose id matches. The SET clause assigns the id column its own value, so
        /// only the name changes for the matching row.
        /// </summary>
        public void DBEditBoxName(long id, string name)
        {
            string box = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableBoxName);
            string boxid = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableBoxNameId);
            string boxname = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableBoxNameName);
            string query = String.Format("UPDATE {0} SET {1} = {3}, {2} = '{4}' WHERE {1} = {3}", box, boxid, boxname, id.ToString(), SqlText(name));

            var connection = GetConnection();
            ExecuteNonQuery(connection, query);
        }

        /// <summary>
        /// Works like the two-argument edit and also writes size as a quoted literal.
        /// </summary>
        public void DBEditBoxName(long id, string name, int size)
        {
            string box = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableBoxName);
            string boxid = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableBoxNameId);
            string boxname = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableBoxNameName);
            string boxsize = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableBoxNameSize);
            // With id 4, name A and size 6 the statement is UPDATE <box> SET <id> = 4, <name> =
            // 'A', <size> = '6' WHERE <id> = 4; {4} is used in both the SET and the WHERE clauses.
            string query = String.Format("UPDATE {0} SET {1} = {4}, {2} = '{5}', {3} = '{6}' WHERE {1} = {4}", box, boxid, boxname, boxsize, id.ToString(), SqlText(name), size);

            var connection = GetConnection();
            ExecuteNonQuery(connection, query);
        }

        /// <summary>
        /// Inserts a box group with bg.Id written exactly as given; this method does not pick an id
        /// itself.
        /// </summary>
        public void DBAddBoxGroup(Config.RACSBoxGroup bg)
        {
            string boxGrp = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableBoxGroup);
            string boxGrpId = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableBoxGroupId);
            string boxGrpName = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableBoxGroupName);
            string query = String.Format("INSERT INTO {0} ({1}, {2}) VALUES ('{3}', '{4}')", boxGrp, boxGrpId, boxGrpName, 
                bg.Id, SqlText(bg.Name));

            var connection = GetConnection();
            ExecuteNonQuery(connection, query);
        }

        /// <summary>
        /// Renames the group whose id is bg.Id. The id is never changed, and an unknown id updates
        /// nothing.
        /// </summary>
        public void DBEditBoxGroup(Config.RACSBoxGroup bg)
        {
            string boxGrp = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableBoxGroup);
            string boxGrpId = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableBoxGroupId);
            string boxGrpName = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableBoxGroupName);
            string query = String.Format("UPDATE {0} SET {2} = '{4}' WHERE {1} = {3}", boxGrp, boxGrpId, boxGrpName, 
                                         bg.Id, SqlText(bg.Name));

            var connection = GetConnection();
            ExecuteNonQuery(connection, query);
        }

        /// <summary>
        /// Deletes one box-group row. The parameter is named boxid but is matched against the
        /// group-id column, and box rows are not touched here.
        /// </summary>
        public void DBDelBoxGroup(int boxid)
        {
            string boxGrp = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableBoxGroup);
            string boxGrpId = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableBoxGroupId);
            string query = String.Format("DELETE FROM {0} WHERE {1} = {2}", boxGrp, boxGrpId, boxid);

            var connection = GetConnection();
            ExecuteNonQuery(connection, query);
        }

        /// <summary>
        /// Loads one box group by id and returns null when no row matches. As in DBGetReservation,
        /// the loop keeps the last row read.
        /// </summary>
        public Config.RACSBoxGroup DBGetBoxGroup(int id)
        {
            Config.RACSBoxGroup bg = null;
            using(var connection = GetConnection())
            {
                connection.Open ();
                using (var command = connection.CreateCommand ())
                {
                    // As in DBGetReservation, {2} is the id column and {1} the bare id value.
                    command.CommandText = String.Format("SELECT * FROM {0} WHERE {2} = {1}", 
                                           RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableBoxGroup),
                                           id, RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableBoxGroupId));
                    using(var dbResponse = command.ExecuteReader())
                    {
                        while (dbResponse.Read ())
                        {
                            bg = new Config.RACSBoxGroup (dbResponse.GetInt32(0),
                                                          dbResponse.GetString(1));
                        }
                        dbResponse.Close ();
                    }
                }

                if (connection.State == ConnectionState.Open)
                {
                    connection.Close();
                }
            }
            // After reading, any group whose stored id differs from the requested one is
            // discarded, so a non-null result always has Id equal to id.
            if (bg != null && bg.Id != id)
            {
                bg = null;
            }

            return bg;
        }

        /// <summary>
        /// Returns every box-group row, mapped by QueryBoxGroup, in no declared order.
        /// </summary>
        public List<keydepositor.Config.RACSBoxGroup> DBGetBoxGroups()
        {
            string boxGrp = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableBoxGroup);
            List<keydepositor.Config.RACSBoxGroup> ret = new List<keydepositor.Config.RACSBoxGroup>();
            string query = String.Format("SELECT * FROM {0} ", boxGrp);
            return QueryBoxGroup(query);
        }

        /// <summary>
        /// Returns the highest group id using SQL MAX. On an empty table MAX yields NULL instead of
        /// a number.
        /// </summary>
        public long DBGetBoxGroupMaxId()
        {
            string query = String.Format("SELECT MAX({1}) FROM {0}",
                RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableBoxGroup),
                RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableBoxGroupId));
            return QueryTableLong (query);
        }

        /// <summary>
        /// Maps each row to a RACSBox from columns 0 to 3, read as integer, string, integer and
        /// integer. Because DBGetBoxes uses SELECT *, the box table's column order must match that
        /// layout.
        /// </summary>
        private List<keydepositor.Config.RACSBox> QueryBox(string query)
        {
            List<keydepositor.Config.RACSBox> ret = new List<keydepositor.Config.RACSBox>();
            keydepositor.Config.RACSBox tmp = null;

            using (var connection = GetConnection())
            {
                connection.Open ();
                using (var command = connection.CreateCommand ())
                {
                    command.CommandText = query;
                    using (var dbResponse = command.ExecuteReader ())
                    {
                        while (dbResponse.Read ())
                        {
                            tmp = new keydepositor.Config.RACSBox(dbResponse.GetInt32(0), dbResponse.GetString(1), dbResponse.GetInt32(2),
                                                             dbResponse.GetInt32(3));
                            ret.Add(tmp);
                        }
                        dbResponse.Close ();
                    }
                }

                if (connection.State == ConnectionState.Open)
                {
                    connection.Close();
                }
            }
            return ret;
        }

        /// <summary>
        /// Maps group rows from column 0, an integer id, and column 1, a string name. Any further
        /// columns are ignored.
        /// </summary>
        private List<keydepositor.Config.RACSBoxGroup> QueryBoxGroup(string query)
        {
            List<keydepositor.Config.RACSBoxGroup> ret = new List<keydepositor.Config.RACSBoxGroup>();
            keydepositor.Config.RACSBoxGroup tmp = null;

            using (var connection = GetConnection())
            {
                connection.Open ();
                using (var command = connection.CreateCommand ())
                {
                    command.CommandText = query;
                    using (var dbResponse = command.ExecuteReader ())
                    {
                        while (dbResponse.Read ())
                        {
                            tmp = new keydepositor.Config.RACSBoxGroup(dbResponse.GetInt32(0), dbResponse.GetString(1)
                            );
                            ret.Add(tmp);
                        }
                        dbResponse.Close ();
                    }
                }

                if (connection.State == ConnectionState.Open)
                {
                    connection.Close();
                }
            }
            return ret;
        }

        /// <summary>
        /// Builds each RACSAccessDoorKeyFob from fifteen columns read by position. Columns 7 and 9
        /// are not read, and the ninth constructor argument is always false.
        /// </summary>
        private List<RACSAccessDoorKeyFob> QueryFob(string query)
        {
            List<RACSAccessDoorKeyFob> ret = new List<RACSAccessDoorKeyFob> ();
            RACSAccessDoorKeyFob tmp = null;

            using (var connection = GetConnection())
            {
                connection.Open ();
                using (var command = connection.CreateCommand ())
                {
                    command.CommandText = query;
                    using (var dbResponse = command.ExecuteReader ())
                    {
                        while (dbResponse.Read ())
                        {
                            // Column 10 becomes true only when its text is exactly True; every
                            // other value, including a lowercase true, gives false. Any change to
                            // the fob table's column order shifts every index here.
                            tmp = new RACSAccessDoorKeyFob(dbResponse.GetInt32(0), dbResponse.GetInt32(1), dbResponse.GetString(2), 
                                dbResponse.GetString(3), dbResponse.GetInt32(4), dbResponse.GetInt32(5), dbResponse.GetInt32(6), 
                                                           dbResponse.GetInt32(8), false, 
                                                           dbResponse.GetString(10) == "True" ? true : false, dbResponse.GetInt32(11),
                                                           dbResponse.GetString(12), dbResponse.GetInt32(13), dbResponse.GetInt32(14),
                                dbResponse.GetString(15), dbResponse.GetInt32(16));
                            ret.Add(tmp);
                        }
                        dbResponse.Close ();
                    }
                }

                if (connection.State == ConnectionState.Open)
                {
                    connection.Close();
                }
            }
            return ret;
        }

        /// <summary>
        /// Maps factor rows by position. Columns 0, 1, 5 and 6 are integers, columns 3 and 4 are
        /// strings, and columns 2, 7 and 8 are flags stored as text.
        /// </summary>
        private List<RACSFactor> QueryFactor(string query)
        {
            List<RACSFactor> ret = new List<RACSFactor>();
            RACSFactor tmp = null;

            using (var connection = GetConnection())
            {
                connection.Open();
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = query;
                    using (var dbResponse = command.ExecuteReader())
                    {
                        while (dbResponse.Read())
                        {
                            // Each flag becomes true only for the exact string True, matching the
                            // text form used by the soft-delete filters above.
                            tmp = new RACSFactor(dbResponse.GetInt32(0), dbResponse.GetInt32(1), dbResponse.GetString(2) == "True" ? true : false, dbResponse.GetString(3),
                                           dbResponse.GetString(4), dbResponse.GetInt32(5), dbResponse.GetInt32(6), dbResponse.GetString(7) == "True" ? true : false, dbResponse.GetString(8) == "True" ? true : false);

						    ret.Add(tmp);
                        }
                        dbResponse.Close();
                    }
                }

				if (connection.State == ConnectionState.Open)
                {
                    connection.Close();
                }
            }
            return ret;
        }

        /// <summary>
        /// Builds an RKDdevice from three columns. Column 1 is passed before column 0, so the
        /// constructor's first parameter receives the table's second column; column 2 is read as a
        /// string.
        /// </summary>
        private List<keydepositor.Controller.RKDdevice> QueryDevice(string query)
        {
            List<keydepositor.Controller.RKDdevice> ret = new List<keydepositor.Controller.RKDdevice>();
            keydepositor.Controller.RKDdevice tmp = null;

            using (var connection = GetConnection())
            {
                connection.Open();
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = query;
                    using (var dbResponse = command.ExecuteReader())
                    {
                        while (dbResponse.Read())
                        {
                            tmp = new keydepositor.Controller.RKDdevice(
                                dbResponse.GetInt32(1),
                                dbResponse.GetInt32(0),
                                dbResponse.GetString(2)
                                );
                            ret.Add(tmp);
                        }
                        dbResponse.Close();
                    }
                }

                if (connection.State == ConnectionState.Open)
                {
                    connection.Close();
                }
            }
            return ret;
        }

        /// <summary>
        /// Uses the same read loop as the other helpers. Columns 0 and 1 go to RKDobject as
        /// integers in table order, and column 2 as a string; an empty result gives an empty list.
        /// </summary>
        private List<RKDobject> QueryObject(string query)
        {
            List<RKDobject> ret = new List<RKDobject>();
            RKDobject tmp = null;

            using (var connection = GetConnection())
            {
                connection.Open();
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = query;
                    using (var dbResponse = command.ExecuteReader())
                    {
                        while (dbResponse.Read())
                        {
                            tmp = new RKDobject(
                                dbResponse.GetInt32(0),
                                dbResponse.GetInt32(1),
                                dbResponse.GetString(2));
                            ret.Add(tmp);
                        }
                        dbResponse.Close();
                    }
                }

                if (connection.State == ConnectionState.Open)
                {
                    connection.Close();
                }
            }
            return ret;
        }

    }
}
