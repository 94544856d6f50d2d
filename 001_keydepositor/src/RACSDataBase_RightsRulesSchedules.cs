/*
 * Reads and writes the rights, access rules, schedules, schedule ranges, key fobs and user groups
 * of the main SQLite database. Table and column names are looked up through N and formatted into
 * the SQL text; values are bound by Execute as @p0, @p1 and so on. InsertRow and UpdateRow build
 * their statements from column arrays, so each array and the values passed with it must agree in
 * count and order. The add-or-edit methods first look the id up and then pick INSERT or UPDATE, so
 * the caller always supplies the id.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Mono.Data.Sqlite;

namespace keydepositor
{
    /// <summary>
    /// Rights, rules, schedules, schedule ranges, key fobs and user groups. Values go in as
    /// parameters; a lookup by value reads the table and picks the row. Booleans are stored as the
    /// text 'True'/'False', as the readers expect.
    /// </summary>
    public partial class RACSDataBase
    {
        /// <summary>
        /// Only names pass through here into the SQL text. Values never do; they go in as
        /// parameters.
        /// </summary>
        private static string N(RACSBaseModifierCode code)
        {
            return RACSDataBaseModifier.GetName(code);
        }

        private void Execute(string sql, params object[] values)
        {
            // Parameter i is named @p{i}, so a statement must use @p0, @p1 and so on in the same
            // order as the values.
            SqliteParameter[] parameters = new SqliteParameter[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                // For example, true is stored as 'True', the text that the 'True' and 'False'
                // tests in this class compare with. Values of other types pass unchanged.
                object v = values[i] is bool ? values[i].ToString() : values[i];
                // A null value is stored as an empty string, never as SQL NULL.
                parameters[i] = new SqliteParameter("@p" + i, v ?? "");
            }
            ExecuteNonQuery(GetConnection(), sql, parameters);
        }

        /// <summary>The first column of the rows whose column `col` equals the value.</summary>
        private List<long> QueryIdsWhere(RACSBaseModifierCode table, RACSBaseModifierCode select, RACSBaseModifierCode col, long value)
        {
            List<long> ids = new List<long>();
            using (var conn = GetConnection())
            {
                conn.Open();
                using (var command = conn.CreateCommand())
                {
                    // For example, table TableScheduleRange2, select TableScheduleRangeId, col
                    // TableScheduleRangeScheduleId and value 5 give the ids of the ranges whose
                    // schedule id is 5.
                    command.CommandText = string.Format("SELECT {1} FROM {0} WHERE {2} = @p0", N(table), N(select), N(col));
                    command.Parameters.Add(new SqliteParameter("@p0", value));
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                            ids.Add(reader.GetInt32(0));
                        reader.Close();
                    }
                }
                // This closes the connection explicitly before the using block disposes it.
                if (conn.State == ConnectionState.Open)
                    conn.Close();
            }
            return ids;
        }

        private void InsertRow(RACSBaseModifierCode table, RACSBaseModifierCode[] columns, params object[] values)
        {
            // For example, columns named A, B, C with values 1, "x", true give INSERT INTO T (A,
            // B, C) VALUES (@p0, @p1, @p2), with @p2 bound to 'True'.
            Execute(string.Format("INSERT INTO {0} ({1}) VALUES ({2})", N(table), string.Join(", ", columns.Select(N)),
                string.Join(", ", columns.Select((c, i) => "@p" + i))), values);
        }

        /// <summary>Sets every column but the first on the row whose first column holds the first value.</summary>
        private void UpdateRow(RACSBaseModifierCode table, RACSBaseModifierCode[] columns, params object[] values)
        {
            // For example, columns Id, Name, Type with values 7, "x", false give UPDATE T SET Name
            // = @p1, Type = @p2 WHERE Id = @p0; the i + 1 keeps @p0 for the key. If no row has
            // that id, nothing changes and no error is raised.
            Execute(string.Format("UPDATE {0} SET {2} WHERE {1} = @p0", N(table), N(columns[0]),
                string.Join(", ", columns.Skip(1).Select((c, i) => N(c) + " = @p" + (i + 1)))), values);
        }

        private long MaxId(RACSBaseModifierCode table, RACSBaseModifierCode id)
        {
            // MAX over an empty table is SQL NULL, so what an empty table yields depends on
            // QueryTableLong.
            return QueryTableLong(string.Format("SELECT MAX({1}) FROM {0}", N(table), N(id)));
        }

        private void DeleteWhere(RACSBaseModifierCode table, RACSBaseModifierCode col, long value)
        {
            // This is a hard delete of every row whose column holds the value, which can be many
            // rows, such as all ranges of one schedule.
            Execute(string.Format("DELETE FROM {0} WHERE {1} = @p0", N(table), N(col)), value);
        }

        #region Rights

        public RACSRights DBGetRight(long id)
        {
            // The query has no deleted filter, so a soft-deleted right is still found. The result
            // is null when no right has the id.
            return DBGetRights().FirstOrDefault(r => r.ID == id);
        }

        public List<RACSRights> DBGetRights()
        {
            return QueryRights("SELECT * FROM " + N(RACSBaseModifierCode.TableRight));
        }

        public List<long> DBGetRightsIds()
        {
            // Lists every right id, deleted or not.
            return QueryTable(string.Format("SELECT {1} FROM {0}", N(RACSBaseModifierCode.TableRight), N(RACSBaseModifierCode.TableRightId)));
        }

        public List<string> DBGetRightsnames()
        {
            return QueryTableString(string.Format("SELECT {1} FROM {0}", N(RACSBaseModifierCode.TableRight), N(RACSBaseModifierCode.TableRightName)));
        }

        public List<long> DBGetRightsIdsNoDel()
        {
            // Only rows whose deleted column holds the text 'False' pass. This works because
            // Execute stores bools as that text.
            return QueryTable(string.Format("SELECT {1} FROM {0} WHERE {2} = 'False'", N(RACSBaseModifierCode.TableRight), N(RACSBaseModifierCode.TableRightId), N(RACSBaseModifierCode.TableRightDeleted)));
        }

        /// <summary>
        /// Uses the same filter as DBGetRightsIdsNoDel, so the two lists match by position when
        /// both read the same table state.
        /// </summary>
        public List<string> DBGetRightsnamesNoDel()
        {
            return QueryTableString(string.Format("SELECT {1} FROM {0} WHERE {2} = 'False'", N(RACSBaseModifierCode.TableRight), N(RACSBaseModifierCode.TableRightName), N(RACSBaseModifierCode.TableRightDeleted)));
        }

        public long DBGetRightMaxId()
        {
            return MaxId(RACSBaseModifierCode.TableRight, RACSBaseModifierCode.TableRightId);
        }

        public void DBAddRight(long id, string name, bool enable, string From, string To, bool Spec, bool All)
        {
            // A new right always starts not deleted, because the third value is a fixed false.
            InsertRow(RACSBaseModifierCode.TableRight, new[] { RACSBaseModifierCode.TableRightId, RACSBaseModifierCode.TableRightName, RACSBaseModifierCode.TableRightDeleted,
                RACSBaseModifierCode.TableRightEnable, RACSBaseModifierCode.TableRightValidFrom, RACSBaseModifierCode.TableRightValidTo,
                RACSBaseModifierCode.TableRightSpecificValid, RACSBaseModifierCode.TableRightAll }, id, name, false, enable, From, To, Spec, All);
        }

        /// <summary>Soft delete, as for users and credentials: the row stays, marked deleted.</summary>
        public void DBDelRight(long id)
        {
            // After this, the NoDel lists skip the right, while DBGetRights and DBGetRight still
            // return it.
            Execute(string.Format("UPDATE {0} SET {2} = 'True' WHERE {1} = @p0", N(RACSBaseModifierCode.TableRight), N(RACSBaseModifierCode.TableRightId), N(RACSBaseModifierCode.TableRightDeleted)), id);
        }

        #endregion

        #region Rules

        public RACSRules DBGetRule(long id)
        {
            return DBGetRules().FirstOrDefault(r => r.ID == id);
        }

        public List<RACSRules> DBGetRules()
        {
            return QueryRule("SELECT * FROM " + N(RACSBaseModifierCode.TableAccessRule));
        }

        public List<long> DBGetRulesIds()
        {
            return QueryTable(string.Format("SELECT {1} FROM {0}", N(RACSBaseModifierCode.TableAccessRule), N(RACSBaseModifierCode.TableAccessRuleId)));
        }

        public List<string> DBGetRulesnames()
        {
            return QueryTableString(string.Format("SELECT {1} FROM {0}", N(RACSBaseModifierCode.TableAccessRule), N(RACSBaseModifierCode.TableAccessRuleName)));
        }

        public long DBGetRuleMaxId()
        {
            return MaxId(RACSBaseModifierCode.TableAccessRule, RACSBaseModifierCode.TableAccessRuleId);
        }

        /// <summary>
        /// One array serves both add and edit. Its first entry is the key that UpdateRow matches
        /// on, and its order is the order of the values in DBAddRule and DBEditRule.
        /// </summary>
        private static readonly RACSBaseModifierCode[] RuleColumns = { RACSBaseModifierCode.TableAccessRuleId, RACSBaseModifierCode.TableAccessRuleName,
            RACSBaseModifierCode.TableAccessRuleType, RACSBaseModifierCode.TableAccessRuleSchedule, RACSBaseModifierCode.TableAccessRuleLocation, RACSBaseModifierCode.TableAccessRuleAll };

        public void DBAddRule(RACSRules rule)
        {
            // rule.Positive is stored in the TableAccessRuleType column.
            InsertRow(RACSBaseModifierCode.TableAccessRule, RuleColumns, rule.ID, rule.Name, rule.Positive, rule.Schedule, rule.Location, rule.All);
        }

        public void DBEditRule(RACSRules rule)
        {
            UpdateRow(RACSBaseModifierCode.TableAccessRule, RuleColumns, rule.ID, rule.Name, rule.Positive, rule.Schedule, rule.Location, rule.All);
        }

        public void DBAddEditRule(RACSRules rule)
        {
            // The check reads the whole rule table. When no rule has the id, the rule is inserted
            // under its own ID.
            if (DBGetRule(rule.ID) != null)
                DBEditRule(rule);
            else
                DBAddRule(rule);
        }

        public void DBAddRuleMass(List<RACSRules> rules)
        {
            // Each rule is inserted as it stands, without the existence check that DBAddEditRule
            // makes.
            foreach (RACSRules rule in rules)
                DBAddRule(rule);
        }

        public void DBDelRule(long id)
        {
            // Rules are removed outright, unlike rights and fobs, which are only marked deleted.
            DeleteWhere(RACSBaseModifierCode.TableAccessRule, RACSBaseModifierCode.TableAccessRuleId, id);
        }

        #endregion

        #region Schedules

        /// <summary>
        /// The first-run insert of the two fixed schedules, made before the schedule table has its
        /// validity columns.
        /// </summary>
        public void DBAddScheduleOld(int id, string name, bool always)
        {
            // Take(3) keeps the id, name and type columns. So always is stored in the type column,
            // and the validity columns are left out of the INSERT.
            InsertRow(RACSBaseModifierCode.TableSchedule, ScheduleColumns.Take(3).ToArray(), id, name, always);
        }

        public RACSSchedule DBGetSchedule(long id)
        {
            return DBGetSchedules().FirstOrDefault(s => s.ID == id);
        }

        public List<RACSSchedule> DBGetSchedules()
        {
            return QuerySchedule("SELECT * FROM " + N(RACSBaseModifierCode.TableSchedule));
        }

        public List<long> DBGetSchedulesIds()
        {
            return QueryTable(string.Format("SELECT {1} FROM {0}", N(RACSBaseModifierCode.TableSchedule), N(RACSBaseModifierCode.TableScheduleId)));
        }

        public List<string> DBGetSchedulesnames()
        {
            return QueryTableString(string.Format("SELECT {1} FROM {0}", N(RACSBaseModifierCode.TableSchedule), N(RACSBaseModifierCode.TableScheduleName)));
        }

        public long DBGetScheduleMaxId()
        {
            return MaxId(RACSBaseModifierCode.TableSchedule, RACSBaseModifierCode.TableScheduleId);
        }

        /// <summary>
        /// DBAddScheduleOld uses the first three entries, so they must stay id, name and type, in
        /// that order.
        /// </summary>
        private static readonly RACSBaseModifierCode[] ScheduleColumns = { RACSBaseModifierCode.TableScheduleId, RACSBaseModifierCode.TableScheduleName,
            RACSBaseModifierCode.TableScheduleType, RACSBaseModifierCode.TableScheduleValidFrom, RACSBaseModifierCode.TableScheduleValidTo, RACSBaseModifierCode.TableScheduleSpecificValid };

        public void DBAddSchedule(RACSSchedule schedule)
        {
            // schedule.Always is stored in the TableScheduleType column.
            InsertRow(RACSBaseModifierCode.TableSchedule, ScheduleColumns, schedule.ID, schedule.Name, schedule.Always, schedule.ValidFrom, schedule.ValidTo, schedule.SpecificValid);
        }

        public void DBEditSchedule(RACSSchedule schedule)
        {
            UpdateRow(RACSBaseModifierCode.TableSchedule, ScheduleColumns, schedule.ID, schedule.Name, schedule.Always, schedule.ValidFrom, schedule.ValidTo, schedule.SpecificValid);
        }

        public void DBAddEditSchedule(RACSSchedule schedule)
        {
            // Makes the same add-or-edit choice as for rules, reading the whole schedule table.
            if (DBGetSchedule(schedule.ID) != null)
                DBEditSchedule(schedule);
            else
                DBAddSchedule(schedule);
        }

        public void DBDelSchedule(long id)
        {
            // Only the schedule row is deleted. Its ranges stay until
            // DBDelScheduleRangebyScheduleID removes them.
            DeleteWhere(RACSBaseModifierCode.TableSchedule, RACSBaseModifierCode.TableScheduleId, id);
        }

        #endregion

        #region Schedule ranges

        public RACSScheduleRange DBgetScheduleRange(long id)
        {
            return DBgetScheduleRanges().FirstOrDefault(r => r.ID == id);
        }

        public List<RACSScheduleRange> DBgetScheduleRanges()
        {
            return QueryScheduleRange("SELECT * FROM " + N(RACSBaseModifierCode.TableScheduleRange2));
        }

        /// <summary>The ids of the ranges that make up the schedule.</summary>
        public List<long> DBgetScheduleRangeByScheduleId(long scheduleId)
        {
            return QueryIdsWhere(RACSBaseModifierCode.TableScheduleRange2, RACSBaseModifierCode.TableScheduleRangeId, RACSBaseModifierCode.TableScheduleRangeScheduleId, scheduleId);
        }

        public long DBgetScheduleRangeMaxId()
        {
            return MaxId(RACSBaseModifierCode.TableScheduleRange2, RACSBaseModifierCode.TableScheduleRangeId);
        }

        public bool rangeExists(long id)
        {
            // Loads every range to test a single id.
            return DBgetScheduleRange(id) != null;
        }

        public void DBAddScheduleRange(RACSScheduleRange r)
        {
            // Spreads the range's fields into the positional overload, in RangeColumns order.
            DBAddScheduleRange(r.ID, r.ScheduleID, r.Day1, r.Day2, r.Day3, r.Day4, r.Day5, r.Day6, r.Day7, r.Time1, r.Time2);
        }

        /// <summary>
        /// The id and schedule id come first, then the day flags D1 to D7, then the times T1 and
        /// T2. Both positional overloads pass their values in this order.
        /// </summary>
        private static readonly RACSBaseModifierCode[] RangeColumns = { RACSBaseModifierCode.TableScheduleRangeId, RACSBaseModifierCode.TableScheduleRangeScheduleId,
            RACSBaseModifierCode.TableScheduleRangeD1, RACSBaseModifierCode.TableScheduleRangeD2, RACSBaseModifierCode.TableScheduleRangeD3, RACSBaseModifierCode.TableScheduleRangeD4,
            RACSBaseModifierCode.TableScheduleRangeD5, RACSBaseModifierCode.TableScheduleRangeD6, RACSBaseModifierCode.TableScheduleRangeD7,
            RACSBaseModifierCode.TableScheduleRangeT1, RACSBaseModifierCode.TableScheduleRangeT2 };

        public void DBAddScheduleRange(long id, long scheduleId, bool d1, bool d2, bool d3, bool d4, bool d5, bool d6, bool d7, string t1, string t2)
        {
            // Each day flag is stored as 'True' or 'False', and each time as given, for example
            // "08:00". A null time is stored as an empty string.
            InsertRow(RACSBaseModifierCode.TableScheduleRange2, RangeColumns, id, scheduleId, d1, d2, d3, d4, d5, d6, d7, t1, t2);
        }

        public void DBEditScheduleRange(long id, long scheduleId, bool d1, bool d2, bool d3, bool d4, bool d5, bool d6, bool d7, string t1, string t2)
        {
            // The schedule id is among the updated columns, so an edit can move a range to another
            // schedule.
            UpdateRow(RACSBaseModifierCode.TableScheduleRange2, RangeColumns, id, scheduleId, d1, d2, d3, d4, d5, d6, d7, t1, t2);
        }

        public void DBDelScheduleRange(long id)
        {
            DeleteWhere(RACSBaseModifierCode.TableScheduleRange2, RACSBaseModifierCode.TableScheduleRangeId, id);
        }

        public void DBDelScheduleRangebyScheduleID(long scheduleId)
        {
            // Removes every range of the schedule in one statement.
            DeleteWhere(RACSBaseModifierCode.TableScheduleRange2, RACSBaseModifierCode.TableScheduleRangeScheduleId, scheduleId);
        }

        #endregion

        #region Key fobs

        /// <summary>The fob with this id, deleted or not; null if there is none.</summary>
        public RACSAccessDoorKeyFob DBGetAccessDoorKeyFob(long id)
        {
            // Goes through QueryFob on the whole table. This lets DBAddEditAccessDoorKeyFob find a
            // deleted fob and update it, instead of inserting a second row with the same id.
            return QueryFob("SELECT * FROM " + N(RACSBaseModifierCode.TableAccessDoorKeyFob)).FirstOrDefault(f => f.ID == id);
        }

        public List<long> DBGetAccessDoorKeyFobIds()
        {
            // Ids and names come from two separate reads of DBGetAccessDoorKeyFobs. They line up
            // by position only while the table doesn't change between the two calls.
            return DBGetAccessDoorKeyFobs().Select(f => f.ID).ToList();
        }

        public List<string> DBGetAccessDoorKeyFobnames()
        {
            return DBGetAccessDoorKeyFobs().Select(f => f.Name).ToList();
        }

        /// <summary>The fob (not deleted) whose tag value is the one given; null if none.</summary>
        public RACSAccessDoorKeyFob DBFindKeyFob(string value)
        {
            // The compare is ordinal and case-sensitive. If two fobs share a value, the first in
            // list order is returned.
            return DBGetAccessDoorKeyFobs().FirstOrDefault(f => f.FobValue == value);
        }

        public RACSAccessDoorKeyFob DBGetAccessDoorKeyFobId(string value)
        {
            // Returns the whole fob, not an id, exactly as DBFindKeyFob does.
            return DBFindKeyFob(value);
        }

        public long DBGetAccessDoorKeyFobMaxId()
        {
            return MaxId(RACSBaseModifierCode.TableAccessDoorKeyFob, RACSBaseModifierCode.TableAccessDoorKeyFobId);
        }

        /// <summary>
        /// Must match FobValues entry by entry: 17 columns for 17 values. ValnerioId goes into
        /// TableAccessDoorKeyFobEspoId, Accompaniment into TableAccessDoorKeyFobCommision, and
        /// AuthMode into TableAccessDoorKeyFobLoginMode.
        /// </summary>
        private static readonly RACSBaseModifierCode[] FobColumns = { RACSBaseModifierCode.TableAccessDoorKeyFobId, RACSBaseModifierCode.TableAccessDoorKeyRulesId,
            RACSBaseModifierCode.TableAccessDoorKeyFobName, RACSBaseModifierCode.TableAccessDoorKeyFobValue, RACSBaseModifierCode.TableAccessDoorKeyFobStatus,
            RACSBaseModifierCode.TableAccessDoorKeyFobEspoId, RACSBaseModifierCode.TableAccessDoorKeyFobThreadLevel, RACSBaseModifierCode.TableAccessDoorKeyFobDeleted,
            RACSBaseModifierCode.TableAccessDoorKeyFobZoneId, RACSBaseModifierCode.TableAccessDoorKeyFobOfficeLock, RACSBaseModifierCode.TableAccessDoorKeyFobCommision,
            RACSBaseModifierCode.TableAccessDoorKeyFobLoginMode, RACSBaseModifierCode.TableAccessDoorKeyFobComment, RACSBaseModifierCode.TableAccessDoorKeyFobGroup,
            RACSBaseModifierCode.TableAccessDoorKeyFobTimeMode, RACSBaseModifierCode.TableAccessDoorKeyFobTimeValue, RACSBaseModifierCode.TableAccessDoorKeyExternalAuth };

        private static object[] FobValues(RACSAccessDoorKeyFob f)
        {
            // The eighth value is a fixed false for the deleted column, so both add and edit leave
            // the fob not deleted.
            return new object[] { f.ID, f.RulesId, f.Name, f.FobValue, f.FobStatus, f.ValnerioId, f.ThreadLevel, false, f.ZoneId, f.OfficeLock,
                f.Accompaniment, f.AuthMode, f.Comment, f.Group, f.TimeMode, f.TimeValue, f.ExternalAuth };
        }

        public void DBAddAccessDoorKeyFob(RACSAccessDoorKeyFob f)
        {
            InsertRow(RACSBaseModifierCode.TableAccessDoorKeyFob, FobColumns, FobValues(f));
        }

        /// <summary>Like the other edits, this also restores a deleted fob.</summary>
        public void DBEditAccessDoorKeyFob(RACSAccessDoorKeyFob f)
        {
            UpdateRow(RACSBaseModifierCode.TableAccessDoorKeyFob, FobColumns, FobValues(f));
        }

        public void DBAddEditAccessDoorKeyFob(RACSAccessDoorKeyFob f)
        {
            if (DBGetAccessDoorKeyFob(f.ID) != null)
                DBEditAccessDoorKeyFob(f);
            else
                DBAddAccessDoorKeyFob(f);
        }

        /// <summary>Soft delete: the fob stays, marked deleted, and drops out of the fob lists.</summary>
        public void DBDelAccessDoorKeyFob(long id)
        {
            Execute(string.Format("UPDATE {0} SET {2} = 'True' WHERE {1} = @p0", N(RACSBaseModifierCode.TableAccessDoorKeyFob),
                N(RACSBaseModifierCode.TableAccessDoorKeyFobId), N(RACSBaseModifierCode.TableAccessDoorKeyFobDeleted)), id);
        }

        #endregion

        #region User groups

        private List<RACSUserGroup> QueryUserGroups()
        {
            // Ids and names are paired by position from two separate queries. Both must return the
            // same groups in the same order for each id to get its own name.
            List<long> ids = DBGetUserGroupsIds();
            List<string> names = DBGetUserGroupsNames();
            return ids.Select((id, i) => new RACSUserGroup(id, names[i])).ToList();
        }

        public RACSUserGroup DBGetUserGroup(long id)
        {
            // Returns null when no group has the id.
            return QueryUserGroups().FirstOrDefault(g => g.ID == id);
        }

        public List<long> DBGetUserGroupsIds()
        {
            return QueryTable(string.Format("SELECT {1} FROM {0}", N(RACSBaseModifierCode.TableUGroup), N(RACSBaseModifierCode.TableUGroupId)));
        }

        public List<string> DBGetUserGroupsNames()
        {
            return QueryTableString(string.Format("SELECT {1} FROM {0}", N(RACSBaseModifierCode.TableUGroup), N(RACSBaseModifierCode.TableUGroupName)));
        }

        public long DBGetUserGroupMaxId()
        {
            return MaxId(RACSBaseModifierCode.TableUGroup, RACSBaseModifierCode.TableUGroupId);
        }

        public void DBAddUserGroups(RACSUserGroup group)
        {
            // The rights column starts as an empty string. Rights are linked to a group through
            // DBAddUserGroup2Right.
            InsertRow(RACSBaseModifierCode.TableUGroup, new[] { RACSBaseModifierCode.TableUGroupId, RACSBaseModifierCode.TableUGroupName, RACSBaseModifierCode.TableUGroupRights }, group.ID, group.Name, "");
        }

        public void DBEditUserGroups(RACSUserGroup group)
        {
            // Only the name changes; the rights column written at insert stays as it was.
            UpdateRow(RACSBaseModifierCode.TableUGroup, new[] { RACSBaseModifierCode.TableUGroupId, RACSBaseModifierCode.TableUGroupName }, group.ID, group.Name);
        }

        public void DBDelUserGroup(long id)
        {
            DeleteWhere(RACSBaseModifierCode.TableUGroup, RACSBaseModifierCode.TableUGroupId, id);
            DBDelUser2GroupByGroup(id);
        }

        public void DBAddUser2Group(long userId, long groupId)
        {
            // A new link is always stored enabled. No check is made for a pair that is already
            // stored.
            InsertRow(RACSBaseModifierCode.TableUser2Group, new[] { RACSBaseModifierCode.TableUser2GroupUserId, RACSBaseModifierCode.TableUser2GroupGroupId,
                RACSBaseModifierCode.TableUser2GroupEnable }, userId, groupId, true);
        }

        public void DBDelUser2GroupByUser(long userId)
        {
            // Removes every group membership of the user in one statement.
            DeleteWhere(RACSBaseModifierCode.TableUser2Group, RACSBaseModifierCode.TableUser2GroupUserId, userId);
        }

        /// <summary>The ids of the groups the user belongs to.</summary>
        public List<long> DBGetUser2GroupAssignedtoUser(long userId)
        {
            return QueryIdsWhere(RACSBaseModifierCode.TableUser2Group, RACSBaseModifierCode.TableUser2GroupGroupId, RACSBaseModifierCode.TableUser2GroupUserId, userId);
        }

        public void DBAddUserGroup2Right(long groupId, long rightId)
        {
            // The link is stored enabled, with no check for an existing pair.
            InsertRow(RACSBaseModifierCode.TableUserGroup2Right, new[] { RACSBaseModifierCode.TableUserGroup2RightGroupId, RACSBaseModifierCode.TableUserGroup2RightRightId,
                RACSBaseModifierCode.TableUserGroup2RightEnable }, groupId, rightId, true);
        }

        public void DBDeluserGroup2RightByUserGroup(long groupId)
        {
            // Removes every right link of the group in one statement.
            DeleteWhere(RACSBaseModifierCode.TableUserGroup2Right, RACSBaseModifierCode.TableUserGroup2RightGroupId, groupId);
        }

        /// <summary>The ids of the rights the group gives.</summary>
        public List<long> DBGetRightFromUserGroup2Right(long groupId)
        {
            return QueryIdsWhere(RACSBaseModifierCode.TableUserGroup2Right, RACSBaseModifierCode.TableUserGroup2RightRightId, RACSBaseModifierCode.TableUserGroup2RightGroupId, groupId);
        }

        #endregion
    }
}
