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
        private static string N(RACSBaseModifierCode code)
        {
            return RACSDataBaseModifier.GetName(code);
        }

        private void Execute(string sql, params object[] values)
        {
            SqliteParameter[] parameters = new SqliteParameter[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                object v = values[i] is bool ? values[i].ToString() : values[i];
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
                    command.CommandText = string.Format("SELECT {1} FROM {0} WHERE {2} = @p0", N(table), N(select), N(col));
                    command.Parameters.Add(new SqliteParameter("@p0", value));
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                            ids.Add(reader.GetInt32(0));
                        reader.Close();
                    }
                }
                if (conn.State == ConnectionState.Open)
                    conn.Close();
            }
            return ids;
        }

        private long MaxId(RACSBaseModifierCode table, RACSBaseModifierCode id)
        {
            return QueryTableLong(string.Format("SELECT MAX({1}) FROM {0}", N(table), N(id)));
        }

        private void DeleteWhere(RACSBaseModifierCode table, RACSBaseModifierCode col, long value)
        {
            Execute(string.Format("DELETE FROM {0} WHERE {1} = @p0", N(table), N(col)), value);
        }

        #region Rights

        public RACSRights DBGetRight(long id)
        {
            return DBGetRights().FirstOrDefault(r => r.ID == id);
        }

        public List<RACSRights> DBGetRights()
        {
            return QueryRights("SELECT * FROM " + N(RACSBaseModifierCode.TableRight));
        }

        public List<long> DBGetRightsIds()
        {
            return QueryTable(string.Format("SELECT {1} FROM {0}", N(RACSBaseModifierCode.TableRight), N(RACSBaseModifierCode.TableRightId)));
        }

        public List<string> DBGetRightsnames()
        {
            return QueryTableString(string.Format("SELECT {1} FROM {0}", N(RACSBaseModifierCode.TableRight), N(RACSBaseModifierCode.TableRightName)));
        }

        public List<long> DBGetRightsIdsNoDel()
        {
            return QueryTable(string.Format("SELECT {1} FROM {0} WHERE {2} = 'False'", N(RACSBaseModifierCode.TableRight), N(RACSBaseModifierCode.TableRightId), N(RACSBaseModifierCode.TableRightDeleted)));
        }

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
            Execute(string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}) VALUES (@p0, @p1, 'False', @p2, @p3, @p4, @p5, @p6)",
                N(RACSBaseModifierCode.TableRight), N(RACSBaseModifierCode.TableRightId), N(RACSBaseModifierCode.TableRightName), N(RACSBaseModifierCode.TableRightDeleted),
                N(RACSBaseModifierCode.TableRightEnable), N(RACSBaseModifierCode.TableRightValidFrom), N(RACSBaseModifierCode.TableRightValidTo),
                N(RACSBaseModifierCode.TableRightSpecificValid), N(RACSBaseModifierCode.TableRightAll)), id, name, enable, From, To, Spec, All);
        }

        /// <summary>Soft delete, as for users and credentials: the row stays, marked deleted.</summary>
        public void DBDelRight(long id)
        {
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

        public void DBAddRule(RACSRules rule)
        {
            Execute(string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)",
                N(RACSBaseModifierCode.TableAccessRule), N(RACSBaseModifierCode.TableAccessRuleId), N(RACSBaseModifierCode.TableAccessRuleName), N(RACSBaseModifierCode.TableAccessRuleType),
                N(RACSBaseModifierCode.TableAccessRuleSchedule), N(RACSBaseModifierCode.TableAccessRuleLocation), N(RACSBaseModifierCode.TableAccessRuleAll)),
                rule.ID, rule.Name, rule.Positive, rule.Schedule, rule.Location, rule.All);
        }

        public void DBEditRule(RACSRules rule)
        {
            Execute(string.Format("UPDATE {0} SET {2} = @p1, {3} = @p2, {4} = @p3, {5} = @p4, {6} = @p5 WHERE {1} = @p0",
                N(RACSBaseModifierCode.TableAccessRule), N(RACSBaseModifierCode.TableAccessRuleId), N(RACSBaseModifierCode.TableAccessRuleName), N(RACSBaseModifierCode.TableAccessRuleType),
                N(RACSBaseModifierCode.TableAccessRuleSchedule), N(RACSBaseModifierCode.TableAccessRuleLocation), N(RACSBaseModifierCode.TableAccessRuleAll)),
                rule.ID, rule.Name, rule.Positive, rule.Schedule, rule.Location, rule.All);
        }

        public void DBAddEditRule(RACSRules rule)
        {
            if (DBGetRule(rule.ID) != null)
                DBEditRule(rule);
            else
                DBAddRule(rule);
        }

        public void DBAddRuleMass(List<RACSRules> rules)
        {
            foreach (RACSRules rule in rules)
                DBAddRule(rule);
        }

        public void DBDelRule(long id)
        {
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
            Execute(string.Format("INSERT INTO {0} ({1}, {2}, {3}) VALUES (@p0, @p1, @p2)", N(RACSBaseModifierCode.TableSchedule),
                N(RACSBaseModifierCode.TableScheduleId), N(RACSBaseModifierCode.TableScheduleName), N(RACSBaseModifierCode.TableScheduleType)), id, name, always);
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

        public void DBAddSchedule(RACSSchedule schedule)
        {
            Execute(string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)",
                N(RACSBaseModifierCode.TableSchedule), N(RACSBaseModifierCode.TableScheduleId), N(RACSBaseModifierCode.TableScheduleName), N(RACSBaseModifierCode.TableScheduleType),
                N(RACSBaseModifierCode.TableScheduleValidFrom), N(RACSBaseModifierCode.TableScheduleValidTo), N(RACSBaseModifierCode.TableScheduleSpecificValid)),
                schedule.ID, schedule.Name, schedule.Always, schedule.ValidFrom, schedule.ValidTo, schedule.SpecificValid);
        }

        public void DBEditSchedule(RACSSchedule schedule)
        {
            Execute(string.Format("UPDATE {0} SET {2} = @p1, {3} = @p2, {4} = @p3, {5} = @p4, {6} = @p5 WHERE {1} = @p0",
                N(RACSBaseModifierCode.TableSchedule), N(RACSBaseModifierCode.TableScheduleId), N(RACSBaseModifierCode.TableScheduleName), N(RACSBaseModifierCode.TableScheduleType),
                N(RACSBaseModifierCode.TableScheduleValidFrom), N(RACSBaseModifierCode.TableScheduleValidTo), N(RACSBaseModifierCode.TableScheduleSpecificValid)),
                schedule.ID, schedule.Name, schedule.Always, schedule.ValidFrom, schedule.ValidTo, schedule.SpecificValid);
        }

        public void DBAddEditSchedule(RACSSchedule schedule)
        {
            if (DBGetSchedule(schedule.ID) != null)
                DBEditSchedule(schedule);
            else
                DBAddSchedule(schedule);
        }

        public void DBDelSchedule(long id)
        {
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
            return DBgetScheduleRange(id) != null;
        }

        public void DBAddScheduleRange(RACSScheduleRange r)
        {
            DBAddScheduleRange(r.ID, r.ScheduleID, r.Day1, r.Day2, r.Day3, r.Day4, r.Day5, r.Day6, r.Day7, r.Time1, r.Time2);
        }

        public void DBAddScheduleRange(long id, long scheduleId, bool d1, bool d2, bool d3, bool d4, bool d5, bool d6, bool d7, string t1, string t2)
        {
            Execute(string.Format("INSERT INTO {0} VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10)", N(RACSBaseModifierCode.TableScheduleRange2)),
                id, scheduleId, d1, d2, d3, d4, d5, d6, d7, t1, t2);
        }

        public void DBEditScheduleRange(long id, long scheduleId, bool d1, bool d2, bool d3, bool d4, bool d5, bool d6, bool d7, string t1, string t2)
        {
            DBDelScheduleRange(id);
            DBAddScheduleRange(id, scheduleId, d1, d2, d3, d4, d5, d6, d7, t1, t2);
        }

        public void DBDelScheduleRange(long id)
        {
            DeleteWhere(RACSBaseModifierCode.TableScheduleRange2, RACSBaseModifierCode.TableScheduleRangeId, id);
        }

        public void DBDelScheduleRangebyScheduleID(long scheduleId)
        {
            DeleteWhere(RACSBaseModifierCode.TableScheduleRange2, RACSBaseModifierCode.TableScheduleRangeScheduleId, scheduleId);
        }

        #endregion

        #region Key fobs

        /// <summary>The fob with this id, deleted or not; null if there is none.</summary>
        public RACSAccessDoorKeyFob DBGetAccessDoorKeyFob(long id)
        {
            return QueryFob("SELECT * FROM " + N(RACSBaseModifierCode.TableAccessDoorKeyFob)).FirstOrDefault(f => f.ID == id);
        }

        public List<long> DBGetAccessDoorKeyFobIds()
        {
            return DBGetAccessDoorKeyFobs().Select(f => f.ID).ToList();
        }

        public List<string> DBGetAccessDoorKeyFobnames()
        {
            return DBGetAccessDoorKeyFobs().Select(f => f.Name).ToList();
        }

        /// <summary>The fob (not deleted) whose tag value is the one given; null if none.</summary>
        public RACSAccessDoorKeyFob DBFindKeyFob(string value)
        {
            return DBGetAccessDoorKeyFobs().FirstOrDefault(f => f.FobValue == value);
        }

        public RACSAccessDoorKeyFob DBGetAccessDoorKeyFobId(string value)
        {
            return DBFindKeyFob(value);
        }

        public long DBGetAccessDoorKeyFobMaxId()
        {
            return MaxId(RACSBaseModifierCode.TableAccessDoorKeyFob, RACSBaseModifierCode.TableAccessDoorKeyFobId);
        }

        public void DBAddAccessDoorKeyFob(RACSAccessDoorKeyFob f)
        {
            Execute(string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9}, {10}, {11}, {12}, {13}, {14}, {15}, {16}, {17}) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, 'False', @p7, @p8, @p9, @p10, @p11, @p12, @p13, @p14, @p15)",
                N(RACSBaseModifierCode.TableAccessDoorKeyFob), N(RACSBaseModifierCode.TableAccessDoorKeyFobId), N(RACSBaseModifierCode.TableAccessDoorKeyRulesId),
                N(RACSBaseModifierCode.TableAccessDoorKeyFobName), N(RACSBaseModifierCode.TableAccessDoorKeyFobValue), N(RACSBaseModifierCode.TableAccessDoorKeyFobStatus),
                N(RACSBaseModifierCode.TableAccessDoorKeyFobEspoId), N(RACSBaseModifierCode.TableAccessDoorKeyFobThreadLevel), N(RACSBaseModifierCode.TableAccessDoorKeyFobDeleted),
                N(RACSBaseModifierCode.TableAccessDoorKeyFobZoneId), N(RACSBaseModifierCode.TableAccessDoorKeyFobOfficeLock), N(RACSBaseModifierCode.TableAccessDoorKeyFobCommision),
                N(RACSBaseModifierCode.TableAccessDoorKeyFobLoginMode), N(RACSBaseModifierCode.TableAccessDoorKeyFobComment), N(RACSBaseModifierCode.TableAccessDoorKeyFobGroup),
                N(RACSBaseModifierCode.TableAccessDoorKeyFobTimeMode), N(RACSBaseModifierCode.TableAccessDoorKeyFobTimeValue), N(RACSBaseModifierCode.TableAccessDoorKeyExternalAuth)),
                f.ID, f.RulesId, f.Name, f.FobValue, f.FobStatus, f.ValnerioId, f.ThreadLevel, f.ZoneId, f.OfficeLock, f.Accompaniment, f.AuthMode,
                f.Comment, f.Group, f.TimeMode, f.TimeValue, f.ExternalAuth);
        }

        /// <summary>Rewrites the fob's row; like the other edits, this also restores a deleted fob.</summary>
        public void DBEditAccessDoorKeyFob(RACSAccessDoorKeyFob f)
        {
            DeleteWhere(RACSBaseModifierCode.TableAccessDoorKeyFob, RACSBaseModifierCode.TableAccessDoorKeyFobId, f.ID);
            DBAddAccessDoorKeyFob(f);
        }

        public void DBAddEditAccessDoorKeyFob(RACSAccessDoorKeyFob f)
        {
            DBEditAccessDoorKeyFob(f);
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
            List<long> ids = DBGetUserGroupsIds();
            List<string> names = DBGetUserGroupsNames();
            return ids.Select((id, i) => new RACSUserGroup(id, names[i])).ToList();
        }

        public RACSUserGroup DBGetUserGroup(long id)
        {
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
            Execute(string.Format("INSERT INTO {0} ({1}, {2}, {3}) VALUES (@p0, @p1, '')", N(RACSBaseModifierCode.TableUGroup),
                N(RACSBaseModifierCode.TableUGroupId), N(RACSBaseModifierCode.TableUGroupName), N(RACSBaseModifierCode.TableUGroupRights)), group.ID, group.Name);
        }

        public void DBEditUserGroups(RACSUserGroup group)
        {
            Execute(string.Format("UPDATE {0} SET {2} = @p1 WHERE {1} = @p0", N(RACSBaseModifierCode.TableUGroup),
                N(RACSBaseModifierCode.TableUGroupId), N(RACSBaseModifierCode.TableUGroupName)), group.ID, group.Name);
        }

        public void DBDelUserGroup(long id)
        {
            DeleteWhere(RACSBaseModifierCode.TableUGroup, RACSBaseModifierCode.TableUGroupId, id);
        }

        public void DBAddUser2Group(long userId, long groupId)
        {
            Execute(string.Format("INSERT INTO {0} ({1}, {2}, {3}) VALUES (@p0, @p1, 'True')", N(RACSBaseModifierCode.TableUser2Group),
                N(RACSBaseModifierCode.TableUser2GroupUserId), N(RACSBaseModifierCode.TableUser2GroupGroupId), N(RACSBaseModifierCode.TableUser2GroupEnable)), userId, groupId);
        }

        public void DBDelUser2GroupByUser(long userId)
        {
            DeleteWhere(RACSBaseModifierCode.TableUser2Group, RACSBaseModifierCode.TableUser2GroupUserId, userId);
        }

        /// <summary>The ids of the groups the user belongs to.</summary>
        public List<long> DBGetUser2GroupAssignedtoUser(long userId)
        {
            return QueryIdsWhere(RACSBaseModifierCode.TableUser2Group, RACSBaseModifierCode.TableUser2GroupGroupId, RACSBaseModifierCode.TableUser2GroupUserId, userId);
        }

        public void DBAddUserGroup2Right(long groupId, long rightId)
        {
            Execute(string.Format("INSERT INTO {0} ({1}, {2}, {3}) VALUES (@p0, @p1, 'True')", N(RACSBaseModifierCode.TableUserGroup2Right),
                N(RACSBaseModifierCode.TableUserGroup2RightGroupId), N(RACSBaseModifierCode.TableUserGroup2RightRightId), N(RACSBaseModifierCode.TableUserGroup2RightEnable)), groupId, rightId);
        }

        public void DBDeluserGroup2RightByUserGroup(long groupId)
        {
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
