/*
 * Translates each value of the RACSBaseModifierCode enumeration into a fixed string: the database
 * file name "RACS.db", or a table or column identifier. The single static method holds no state
 * and reads nothing but its argument, so it can be called from any thread, in any order, and the
 * same code always yields the same string. The cases run in blocks: a table code, then the codes
 * whose names share its prefix, with each returned string written out in full rather than built
 * from parts.
 */
namespace keydepositor
{
    /// <summary>
    /// Has no fields and no instance members; GetName is called through the type name, so an
    /// instance adds nothing.
    /// </summary>
    public class RACSDataBaseModifier
    {
        /// <summary>
        /// Finds the string with a switch in which every case returns at once, so no case falls
        /// through and the first match ends the method. Example:
        /// GetName(RACSBaseModifierCode.TableFactorValue) reaches the case that returns
        /// "FactorValue". A code with no case here, such as an integer cast to the enum outside its
        /// defined members or an enum member with no matching case, passes through the switch and
        /// gets null from the last line, so a caller joining the result into text gets an empty or
        /// null piece.
        /// </summary>
        public static string GetName(RACSBaseModifierCode code)
        {
            switch (code)
            {
                // The only case that returns a file name with an extension instead of a table or
                // column identifier.
                case RACSBaseModifierCode.databasename:
                    return "RACS.db";
                // The returned text does not always match the enum member name, so when searching
                // for where a name is used, search for the string, not the code; for example
                // TableUserIndex gives "TableUserIndex" but TableUserBoxId gives "BoxId".
                case RACSBaseModifierCode.TableUser:
                    return "UserTable";
                case RACSBaseModifierCode.TableUserId:
                    return "UserId";
                case RACSBaseModifierCode.TableUserName:
                    return "UserName";
                case RACSBaseModifierCode.TableUserCredentials:
                    return "UserCredentials";
                case RACSBaseModifierCode.TableUserDeleted:
                    return "UserDeleted";
                case RACSBaseModifierCode.TableUserFastGet:
                    return "UserFastGet";
                // Returned exactly as written, with the same prefix as the neighbouring user
                // column strings.
                case RACSBaseModifierCode.TableUserSamouczek:
                    return "UserSamouczek";
                case RACSBaseModifierCode.TableUserGroups:
                    return "UserGroups";
                case RACSBaseModifierCode.TableUserIndex:
                    return "TableUserIndex";
                case RACSBaseModifierCode.TableUserBoxId:
                    return "BoxId";
                case RACSBaseModifierCode.TableUserFobLimit:
                    return "TableUserFobLimit";
                // The string "Type" is also returned for TableDevType, so the string alone does
                // not tell the two codes apart; only the enum value does.
                case RACSBaseModifierCode.TableUserType:
                    return "Type";
                // Lowercase, unlike every other string in this block; keep the exact text when
                // editing, since the code only ever returns it in this form.
                case RACSBaseModifierCode.TableUserMail:
                    return "mail";
                // Most credential column strings keep the "Credential" prefix, but
                // TableCredentialIndex, TableCredentialMaster and TableCredentialExternalAllow
                // return their own enum names, and the validity and size codes return short forms.
                case RACSBaseModifierCode.TableCredential:
                    return "CredentialTable";
                case RACSBaseModifierCode.TableCredentialId:
                    return "CredentialId";
                case RACSBaseModifierCode.TableCredentialUserId:
                    return "CredentialUserId";
                case RACSBaseModifierCode.TableCredentialName:
                    return "CredentialName";
                case RACSBaseModifierCode.TableCredentialDeleted:
                    return "CredentialDeleted";
                case RACSBaseModifierCode.TableCredentialFactors:
                    return "CredentialFactors";
                case RACSBaseModifierCode.TableCredentialRights:
                    return "CredentialRights";
                case RACSBaseModifierCode.TableCredentialThreadLvl:
                    return "CredentialThreadLvl";
                case RACSBaseModifierCode.TableCredentialIndex:
                    return "TableCredentialIndex";
                case RACSBaseModifierCode.TableCredentialMaster:
                    return "TableCredentialMaster";
                // The same From, To and Specific triple appears for rights ("RightFrom",
                // "RightTo", "RightSpecific") and schedules ("SchFrom", "SchTo", "SchSpecific"),
                // each with its own prefix, so the three sets give distinct strings.
                case RACSBaseModifierCode.TableCredentialValidFrom:
                    return "CredFrom";
                case RACSBaseModifierCode.TableCredentialValidTo:
                    return "CredTo";
                case RACSBaseModifierCode.TableCredentialSpecificValid:
                    return "CredSpecific";
                // Carries no "Credential" prefix, unlike the other columns of this block.
                case RACSBaseModifierCode.TableCredentialBoxSize:
                    return "BoxSize";
                case RACSBaseModifierCode.TableCredentialExternalAllow:
                    return "TableCredentialExternalAllow";
                // The factor columns follow the "Factor" prefix up to FactorStatus; the last two
                // cases drop it.
                case RACSBaseModifierCode.TableFactor:
                    return "FactorTable";
                case RACSBaseModifierCode.TableFactorId:
                    return "FactorId";
                case RACSBaseModifierCode.TableFactorCredentialId:
                    return "FactorCredentialId";
                case RACSBaseModifierCode.TableFactorDeleted:
                    return "FactorDeleted";
                case RACSBaseModifierCode.TableFactorName:
                    return "FactorName";
                case RACSBaseModifierCode.TableFactorValue:
                    return "FactorValue";
                case RACSBaseModifierCode.TableFactorType:
                    return "FactorType";
                case RACSBaseModifierCode.TableFactorStatus:
                    return "FactorStatus";
                // Both strings drop the "Factor" prefix; "OuUsed" is returned exactly as written
                // here.
                case RACSBaseModifierCode.TableFactorOneUse:
                    return "OneUse";
                case RACSBaseModifierCode.TableFactorOneUseUsed:
                    return "OuUsed";
                // Each link block here, and the later Right2Function, Right2Rule, Rule2Location,
                // User2Group and UserGroup2Right blocks, has an Id, two ids named after the other
                // tables and an Enable column.
                case RACSBaseModifierCode.TableCredential2Right:
                    return "Cred2RightTable";
                case RACSBaseModifierCode.TableCredential2RightId:
                    return "Cred2RightId";
                case RACSBaseModifierCode.TableCredential2RightCredId:
                    return "Cred2RightCredId";
                case RACSBaseModifierCode.TableCredential2RightRightId:
                    return "Cred2RightRightId";
                case RACSBaseModifierCode.TableCredential2RightEnable:
                    return "Cred2RightEnable";
                // Right columns share the "Right" prefix; TableRightAll gives the short
                // "RightAll", while TableAccessRuleAll further down gives its full enum name.
                case RACSBaseModifierCode.TableRight:
                    return "RightTable";
                case RACSBaseModifierCode.TableRightId:
                    return "RightId";
                case RACSBaseModifierCode.TableRightName:
                    return "RightName";
                case RACSBaseModifierCode.TableRightAccessRules:
                    return "RightAccessRules";
                case RACSBaseModifierCode.TableRightEnable:
                    return "RightEnable";
                case RACSBaseModifierCode.TableRightDeleted:
                    return "RightDeleted";
                case RACSBaseModifierCode.TableRightFunctions:
                    return "RightFunctions";
                case RACSBaseModifierCode.TableRightValidFrom:
                    return "RightFrom";
                case RACSBaseModifierCode.TableRightValidTo:
                    return "RightTo";
                case RACSBaseModifierCode.TableRightSpecificValid:
                    return "RightSpecific";
                case RACSBaseModifierCode.TableRightAll:
                    return "RightAll";
                // A two-column block: only an id and a name code follow the table code.
                case RACSBaseModifierCode.TableFunction:
                    return "FunctionTable";
                case RACSBaseModifierCode.TableFunctionId:
                    return "FunctionId";
                case RACSBaseModifierCode.TableFunctionName:
                    return "FunctionName";
                // Same four-column pattern as the credential-to-right block, with the prefix taken
                // from the table string minus "Table".
                case RACSBaseModifierCode.TableRight2Function:
                    return "Right2FunctionTable";
                case RACSBaseModifierCode.TableRight2FunctionId:
                    return "Right2FunctionId";
                case RACSBaseModifierCode.TableRight2FunctionRightId:
                    return "Right2FunctionRightId";
                case RACSBaseModifierCode.TableRight2FunctionFunctionId:
                    return "Right2FunctionFunctionId";
                case RACSBaseModifierCode.TableRight2FunctionEnable:
                    return "Right2FunctionEnable";
                // Mirrors the Right2Function block; note that the separate index codes for this
                // table's right and rule ids appear further down, not here.
                case RACSBaseModifierCode.TableRight2Rule:
                    return "Right2RuleTable";
                case RACSBaseModifierCode.TableRight2RuleId:
                    return "Right2RuleId";
                case RACSBaseModifierCode.TableRight2RuleRightId:
                    return "Right2RuleRightId";
                case RACSBaseModifierCode.TableRight2RuleRuleId:
                    return "Right2RuleRuleId";
                case RACSBaseModifierCode.TableRight2RuleEnable:
                    return "Right2RuleEnable";
                // Access rule columns keep the "AccessRule" prefix, except TableAccessRuleAll,
                // which returns its own enum name.
                case RACSBaseModifierCode.TableAccessRule:
                    return "AccessRuleTable";
                case RACSBaseModifierCode.TableAccessRuleId:
                    return "AccessRuleId";
                case RACSBaseModifierCode.TableAccessRuleName:
                    return "AccessRuleName";
                case RACSBaseModifierCode.TableAccessRuleLocation:
                    return "AccessRuleLocation";
                case RACSBaseModifierCode.TableAccessRuleType:
                    return "AccessRuleType";
                case RACSBaseModifierCode.TableAccessRuleSchedule:
                    return "AccessRuleSchedule";
                case RACSBaseModifierCode.TableAccessRuleAll:
                    return "TableAccessRuleAll";
                // The link block between rules and locations follows the same four-column pattern.
                case RACSBaseModifierCode.TableRule2Location:
                    return "Rule2LocationTable";
                case RACSBaseModifierCode.TableRule2LocationId:
                    return "Rule2LocationId";
                case RACSBaseModifierCode.TableRule2LocationRuleId:
                    return "Rule2LocationRuleId";
                case RACSBaseModifierCode.TableRule2LocationLocationId:
                    return "Rule2LocationLocationId";
                // The enum member is spelled TableRule2LocationeEnable while the string is
                // "Rule2LocationEnable"; the two spellings differ, so a text search for one will
                // not find the other.
                case RACSBaseModifierCode.TableRule2LocationeEnable:
                    return "Rule2LocationEnable";
                // Schedule columns use the "Schedule" prefix, with the validity triple shortened
                // to "SchFrom", "SchTo" and "SchSpecific".
                case RACSBaseModifierCode.TableSchedule:
                    return "ScheduleTable";
                case RACSBaseModifierCode.TableScheduleId:
                    return "ScheduleId";
                case RACSBaseModifierCode.TableScheduleName:
                    return "ScheduleName";
                case RACSBaseModifierCode.TableScheduleType:
                    return "ScheduleType";
                case RACSBaseModifierCode.TableScheduleValue:
                    return "ScheduleValue";
                case RACSBaseModifierCode.TableScheduleValidFrom:
                    return "SchFrom";
                case RACSBaseModifierCode.TableScheduleValidTo:
                    return "SchTo";
                case RACSBaseModifierCode.TableScheduleSpecificValid:
                    return "SchSpecific";
                // Two table codes return "ScheduleRangeTable" and "ScheduleRangeTable2", but only
                // one set of column codes follows, so a caller working with either table gets the
                // same column strings.
                case RACSBaseModifierCode.TableScheduleRange:
                    return "ScheduleRangeTable";
                case RACSBaseModifierCode.TableScheduleRange2:
                    return "ScheduleRangeTable2";
                case RACSBaseModifierCode.TableScheduleRangeId:
                    return "ScheduleRangeId";
                case RACSBaseModifierCode.TableScheduleRangeScheduleId:
                    return "ScheduleRangeScheduleId";
                // The seven D codes and two T codes each return the prefix plus the same suffix as
                // the enum member, for example TableScheduleRangeD3 gives "ScheduleRangeD3".
                case RACSBaseModifierCode.TableScheduleRangeD1:
                    return "ScheduleRangeD1";
                case RACSBaseModifierCode.TableScheduleRangeD2:
                    return "ScheduleRangeD2";
                case RACSBaseModifierCode.TableScheduleRangeD3:
                    return "ScheduleRangeD3";
                case RACSBaseModifierCode.TableScheduleRangeD4:
                    return "ScheduleRangeD4";
                case RACSBaseModifierCode.TableScheduleRangeD5:
                    return "ScheduleRangeD5";
                case RACSBaseModifierCode.TableScheduleRangeD6:
                    return "ScheduleRangeD6";
                case RACSBaseModifierCode.TableScheduleRangeD7:
                    return "ScheduleRangeD7";
                case RACSBaseModifierCode.TableScheduleRangeT1:
                    return "ScheduleRangeT1";
                case RACSBaseModifierCode.TableScheduleRangeT2:
                    return "ScheduleRangeT2";
                // Early fob columns carry the "AccessDoorKeyFob" prefix; TableAccessDoorKeyRulesId
                // still returns "AccessDoorKeyFobRuleId", with "Fob" added and "Rule" singular.
                case RACSBaseModifierCode.TableAccessDoorKeyFob:
                    return "AccessDoorKeyFobTable";
                case RACSBaseModifierCode.TableAccessDoorKeyFobId:
                    return "AccessDoorKeyFobId";
                case RACSBaseModifierCode.TableAccessDoorKeyFobName:
                    return "AccessDoorKeyFobName";
                case RACSBaseModifierCode.TableAccessDoorKeyRulesId:
                    return "AccessDoorKeyFobRuleId";
                case RACSBaseModifierCode.TableAccessDoorKeyFobEspoId:
                    return "AccessDoorKeyFobEspoId";
                case RACSBaseModifierCode.TableAccessDoorKeyFobValue:
                    return "AccessDoorKeyFobValue";
                case RACSBaseModifierCode.TableAccessDoorKeyFobStatus:
                    return "AccessDoorKeyFobStatus";
                case RACSBaseModifierCode.TableAccessDoorKeyFobIsReserved:
                    return "AccessDoorKeyFobIsReserved";
                // Drops "Is" from the enum name: the string is "AccessDoorKeyFobReservationRange".
                case RACSBaseModifierCode.TableAccessDoorKeyFobIsReservationRange:
                    return "AccessDoorKeyFobReservationRange";
                case RACSBaseModifierCode.TableAccessDoorKeyFobThreadLevel:
                    return "AccessDoorKeyFobThreadLevel";
                case RACSBaseModifierCode.TableAccessDoorKeyFobDeleted:
                    return "AccessDoorKeyFobDeleted";
                // Returns the full enum name; from the next case on, the fob column strings are
                // bare words without any prefix.
                case RACSBaseModifierCode.TableAccessDoorKeyFobZoneId:
                    return "TableAccessDoorKeyFobZoneId";
                case RACSBaseModifierCode.TableAccessDoorKeyFobOfficeLock:
                    return "OfficeLock";
                // Returned with this exact spelling, matching the enum member.
                case RACSBaseModifierCode.TableAccessDoorKeyFobCommision:
                    return "Commision";
                case RACSBaseModifierCode.TableAccessDoorKeyFobLoginMode:
                    return "LoginMode";
                case RACSBaseModifierCode.TableAccessDoorKeyFobComment:
                    return "Comment";
                case RACSBaseModifierCode.TableAccessDoorKeyFobGroup:
                    return "FobGroup";
                case RACSBaseModifierCode.TableAccessDoorKeyFobTimeMode:
                    return "TimeMode";
                case RACSBaseModifierCode.TableAccessDoorKeyFobTimeValue:
                    // Shortened to "TimeVal", unlike the enum member ending in "TimeValue".
                    return "TimeVal";
                case RACSBaseModifierCode.TableAccessDoorKeyExternalAuth:
                    return "ExtAuth";
                // User group columns use the "UGroup" prefix.
                case RACSBaseModifierCode.TableUGroup:
                    return "UGroupTable";
                case RACSBaseModifierCode.TableUGroupId:
                    return "UGroupId";
                case RACSBaseModifierCode.TableUGroupName:
                    return "UGroupName";
                case RACSBaseModifierCode.TableUGroupRights:
                    return "UGroupRights";
                // The column strings of this block include "Table" in the middle, such as
                // "User2GroupTableId", unlike the other link blocks.
                case RACSBaseModifierCode.TableUser2Group:
                    return "User2GroupTable";
                case RACSBaseModifierCode.TableUser2GroupId:
                    return "User2GroupTableId";
                case RACSBaseModifierCode.TableUser2GroupUserId:
                    return "User2GroupTableUserId";
                case RACSBaseModifierCode.TableUser2GroupGroupId:
                    return "User2GroupTableGroupId";
                case RACSBaseModifierCode.TableUser2GroupEnable:
                    return "User2GroupTableEnable";
                // Follows the four-column link pattern with the "UserGroup2Right" prefix.
                case RACSBaseModifierCode.TableUserGroup2Right:
                    return "UserGroup2RightTable";
                case RACSBaseModifierCode.TableUserGroup2RightId:
                    return "UserGroup2RightId";
                case RACSBaseModifierCode.TableUserGroup2RightGroupId:
                    return "UserGroup2RightGroupId";
                case RACSBaseModifierCode.TableUserGroup2RightRightId:
                    return "UserGroup2RightRightId";
                case RACSBaseModifierCode.TableUserGroup2RightEnable:
                    return "UserGroup2RightEnable";
                // Reservation columns use the "Reservation" prefix, but the credential id gives
                // "ReservationCreId" and the level gives "TableReservationLevel".
                case RACSBaseModifierCode.TableReservation:
                    return "ReservationTable";
                case RACSBaseModifierCode.TableReservationId:
                    return "ReservationId";
                case RACSBaseModifierCode.TableReservationCredId:
                    return "ReservationCreId";
                case RACSBaseModifierCode.TableReservationFrom:
                    return "ReservationFrom";
                case RACSBaseModifierCode.TableReservationTo:
                    return "ReservationTo";
                case RACSBaseModifierCode.TableReservationFobId:
                    return "ReservationFobId";
                case RACSBaseModifierCode.TableReservationLevel:
                    return "TableReservationLevel";
                // Index codes for several tables sit here, apart from their table blocks, and each
                // returns its own enum member name.
                case RACSBaseModifierCode.TableAccessDoorKeyFobIndex:
                    return "TableAccessDoorKeyFobIndex";
                case RACSBaseModifierCode.TableAccessRuleIndex:
                    return "TableAccessRuleIndex";
                case RACSBaseModifierCode.TableCredential2RightIndex:
                    return "TableCredential2RightIndex";
                case RACSBaseModifierCode.TableRightIndex:
                    return "TableRightIndex";
                case RACSBaseModifierCode.TableRight2RuleRightIndex:
                    return "TableRight2RuleRightIndex";
                case RACSBaseModifierCode.TableRight2RuleRuleIndex:
                    return "TableRight2RuleRuleIndex";
                // From here on most strings equal the enum member name exactly, so for these the
                // code and the stored text match.
                case RACSBaseModifierCode.TableFobOfficeSched:
                    return "TableFobOfficeSched";
                case RACSBaseModifierCode.TableFobOfficeSchedFobId:
                    return "TableFobOfficeSchedFobId";
                case RACSBaseModifierCode.TableFobOfficeSchedFobOfficeSched:
                    return "TableFobOfficeSchedFobOfficeSched";
                case RACSBaseModifierCode.TableFobOfficeSchedFobOfficeMode:
                    return "TableFobOfficeSchedFobOfficeMode";
                case RACSBaseModifierCode.TableUserFobList:
                    return "TableUserFobList";
                case RACSBaseModifierCode.TableUserFobListUserId:
                    return "TableUserFobListUserId";
                case RACSBaseModifierCode.TableUserFobListFobId:
                    return "TableUserFobListFobId";
                case RACSBaseModifierCode.TableInsideZone:
                    return "TableInsideZone";
                case RACSBaseModifierCode.TableInsideZoneZoneid:
                    return "TableInsideZoneZoneid";
                case RACSBaseModifierCode.TableInsideZoneFobid:
                    return "TableInsideZoneFobid";
                case RACSBaseModifierCode.TableFobTime:
                    return "TableFobTime";
                case RACSBaseModifierCode.TableFobTimeFobId:
                    return "TableFobTimeFobId";
                case RACSBaseModifierCode.TableFobTimeTime:
                    return "TableFobTimeTime";
                case RACSBaseModifierCode.TableFobTimeDay:
                    return "TableFobTimeDay";
                // The version columns return the bare strings "Name" and "Id", which carry no
                // table prefix.
                case RACSBaseModifierCode.TableVersion:
                    return "TableVersion";
                case RACSBaseModifierCode.TableVersionName:
                    return "Name";
                case RACSBaseModifierCode.TableVersionId:
                    return "Id";
                // Both column strings extend the table string, giving "TableUBUser" and
                // "TableUBBox".
                case RACSBaseModifierCode.TableUB:
                    return "TableUB";
                case RACSBaseModifierCode.TableUBUser:
                    return "TableUBUser";
                case RACSBaseModifierCode.TableUBBox:
                    return "TableUBBox";
                case RACSBaseModifierCode.TableBoxName:
                    return "TableBoxName";
                case RACSBaseModifierCode.TableBoxNameId:
                    return "TableBoxNameId";
                case RACSBaseModifierCode.TableBoxNameName:
                    return "TableBoxNameName";
                // Size and type columns of this table return bare strings, and the type code
                // returns "State" rather than "Type".
                case RACSBaseModifierCode.TableBoxNameSize:
                    return "Size";
                case RACSBaseModifierCode.TableBoxNameType:
                    return "State";
                // The table string "BoxGroup" has no "Table" prefix, and its columns are "GroupId"
                // and "GroupName".
                case RACSBaseModifierCode.TableBoxGroup:
                    return "BoxGroup";
                case RACSBaseModifierCode.TableBoxGroupId:
                    return "GroupId";
                case RACSBaseModifierCode.TableBoxGroupName:
                    return "GroupName";
                // Device columns return bare strings; "Type" here is the same text as the user
                // type column.
                case RACSBaseModifierCode.TableDev:
                    return "TableDev";
                case RACSBaseModifierCode.TableDevType:
                    return "Type";
                case RACSBaseModifierCode.TableDevHumanId:
                    return "HumanId";
                case RACSBaseModifierCode.TableDevDesc:
                    return "Desc";
                // The object columns return "Adres", "Nr" and "De" exactly as written.
                case RACSBaseModifierCode.TableObj:
                    return "TableObj";
                case RACSBaseModifierCode.TableObjAdr:
                    return "Adres";
                case RACSBaseModifierCode.TableObjNr:
                    return "Nr";
                case RACSBaseModifierCode.TableObjDe:
                    return "De";
            }
            // Reached only when no case matched the code, as when the value lies outside the enum
            // members listed above.
            return null;
        }
    }
}
