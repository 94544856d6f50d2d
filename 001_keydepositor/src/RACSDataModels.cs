/*
 * Each class stores the values given to its constructor in properties and has no other behaviour.
 * Most properties are settable; RACSEventBoxPin, FobTime and MQTTEvent.Value can't change after
 * construction. RACSUserWithTutorial and BoxPin have no constructor and start from default values.
 * Lists passed to constructors are kept as the caller's own List objects, not copies.
 */
using System;
using System.Collections.Generic;

// Holders for the rows of the main and event databases and for the lists the web panel and REST API
// exchange. Those deserialised with Newtonsoft have one public constructor whose parameter names
// match the properties, so JSON binds through it.
namespace keydepositor
{
    public class RACSEvent
    {
        /// <summary>
        /// Date is kept as given, with no time-zone conversion. Type and SourceType are int codes
        /// that nothing here checks.
        /// </summary>
        public RACSEvent(long id, int type, DateTime date, string locale, long credential, long fobId, string value, bool sended, int sourceType, bool photo)
        {
            ID = id; Type = type; Date = date; Locale = locale; Credential = credential; FobId = fobId;
            Value = value; Sended = sended; SourceType = sourceType; Photo = photo;
        }
        public long ID { get; set; }
        public int Type { get; set; }
        public DateTime Date { get; set; }
        public string Locale { get; set; }
        public long Credential { get; set; }
        public long FobId { get; set; }
        public string Value { get; set; }
        public bool Sended { get; set; }
        public int SourceType { get; set; }
        public bool Photo { get; set; }
    }

    /// <summary>
    /// Derives from EventArgs so it can be passed as the argument of a standard .NET event.
    /// </summary>
    public class MQTTEvent : EventArgs
    {
        /// <summary>
        /// Value is get-only, so a handler can't swap the event, but the RACSEvent's own properties
        /// remain settable.
        /// </summary>
        public MQTTEvent(RACSEvent value) { Value = value; }
        public RACSEvent Value { get; }
    }

    /// <summary>A PIN given for a box: Kind 1 adds it, 2 removes it.</summary>
    public class RACSEventBoxPin
    {
        /// <summary>
        /// Every property is get-only. Nothing here checks that Kind is 1 or 2, or that Box names
        /// an existing box.
        /// </summary>
        public RACSEventBoxPin(int kind, DateTime date, int box, string pin, long credential)
        {
            Kind = kind; Date = date; Box = box; PIN = pin; Credential = credential;
        }
        public int Kind { get; }
        public DateTime Date { get; }
        public int Box { get; }
        public string PIN { get; }
        public long Credential { get; }
    }

    public class RACSAccessDoorKeyFob
    {
        /// <summary>
        /// Mirrors the FobColumns row except the deleted column, which has no property here;
        /// FobValues always writes false for it.
        /// </summary>
        public RACSAccessDoorKeyFob(long id, int rulesId, string name, string fobValue, int fobStatus, int valnerioId, int threadLevel, int zoneId, bool officeLock, bool accompaniment, int authMode, string comment, int group, int timeMode, string timeValue, int externalAuth)
        {
            ID = id; RulesId = rulesId; Name = name; FobValue = fobValue; FobStatus = fobStatus; ValnerioId = valnerioId;
            ThreadLevel = threadLevel; ZoneId = zoneId; OfficeLock = officeLock; Accompaniment = accompaniment; AuthMode = authMode;
            Comment = comment; Group = group; TimeMode = timeMode; TimeValue = timeValue; ExternalAuth = externalAuth;
        }
        /// <summary>
        /// ID is long, while RulesId, ValnerioId and the other ids in this class are int.
        /// </summary>
        public long ID { get; set; }
        /// <summary>
        /// RulesId is stored in TableAccessDoorKeyRulesId, the second FobColumns entry.
        /// </summary>
        public int RulesId { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// This is the tag value that DBFindKeyFob compares with ==, so case and spacing must match
        /// exactly.
        /// </summary>
        public string FobValue { get; set; }
        public int FobStatus { get; set; }
        public int ValnerioId { get; set; }
        public int ThreadLevel { get; set; }
        public int ZoneId { get; set; }
        public bool OfficeLock { get; set; }
        public bool Accompaniment { get; set; }
        public int AuthMode { get; set; }
        public string Comment { get; set; }
        public int Group { get; set; }
        public int TimeMode { get; set; }
        public string TimeValue { get; set; }
        public int ExternalAuth { get; set; }
    }

    /// <summary>A weekly time range of a schedule: the days it applies to and "HH:mm" from/to.</summary>
    public class RACSScheduleRange
    {
        /// <summary>
        /// Day1 to Day7 are stored in TableScheduleRangeD1 to D7, and Time1 and Time2 in T1 and T2,
        /// in RangeColumns order.
        /// </summary>
        public RACSScheduleRange(long id, long scheduleID, bool day1, bool day2, bool day3, bool day4, bool day5, bool day6, bool day7, string time1, string time2)
        {
            ID = id; ScheduleID = scheduleID; Day1 = day1; Day2 = day2; Day3 = day3; Day4 = day4; Day5 = day5; Day6 = day6; Day7 = day7;
            Time1 = time1; Time2 = time2;
        }
        public long ID { get; set; }
        /// <summary>
        /// ScheduleID is the value that DBgetScheduleRangeByScheduleId matches on.
        /// </summary>
        public long ScheduleID { get; set; }
        public bool Day1 { get; set; }
        public bool Day2 { get; set; }
        public bool Day3 { get; set; }
        public bool Day4 { get; set; }
        public bool Day5 { get; set; }
        public bool Day6 { get; set; }
        public bool Day7 { get; set; }
        public string Time1 { get; set; }
        public string Time2 { get; set; }
    }

    public class Credential2Right
    {
        /// <summary>
        /// A link between two ids; nothing here checks that either id exists.
        /// </summary>
        public Credential2Right(long credentialId, long rightId) { CredentialId = credentialId; RightId = rightId; }
        public long CredentialId { get; set; }
        public long RightId { get; set; }
    }

    public class Right2Funtion
    {
        /// <summary>
        /// The same shape of link as Credential2Right, between a right and a FuntionId.
        /// </summary>
        public Right2Funtion(long rightId, long funtionId) { RightId = rightId; FuntionId = funtionId; }
        public long RightId { get; set; }
        public long FuntionId { get; set; }
    }

    public class Right2Rule
    {
        /// <summary>
        /// A link between a right and a rule; neither id is checked.
        /// </summary>
        public Right2Rule(long rightId, long ruleId) { RightId = rightId; RuleId = ruleId; }
        public long RightId { get; set; }
        public long RuleId { get; set; }
    }

    public class RightWithFunction
    {
        /// <summary>
        /// Carries the fields that DBAddRight writes, except the deleted flag, plus the list of
        /// function ids.
        /// </summary>
        public RightWithFunction(long id, string name, bool enable, List<long> functions, string validFrom, string validTo, bool specificValid, bool all)
        {
            // functions is kept as the caller's list, so a null list stays null and later changes
            // to that list show through.
            ID = id; Name = name; Enable = enable; Functions = functions; ValidFrom = validFrom; ValidTo = validTo; SpecificValid = specificValid; All = all;
        }
        public long ID { get; set; }
        public string Name { get; set; }
        public bool Enable { get; set; }
        public List<long> Functions { get; set; }
        public string ValidFrom { get; set; }
        public string ValidTo { get; set; }
        public bool SpecificValid { get; set; }
        public bool All { get; set; }
    }

    public class CredentialWithRight
    {
        public CredentialWithRight(long id, long userID, bool deleted, string name, int threadLevel, bool master, List<long> rights, string validFrom, string validTo, bool specificValid, int boxSize, int externalAllow)
        {
            // Rights is kept as passed, so a null list stays null.
            ID = id; UserID = userID; Deleted = deleted; Name = name; ThreadLevel = threadLevel; Master = master; Rights = rights;
            ValidFrom = validFrom; ValidTo = validTo; SpecificValid = specificValid; BoxSize = boxSize; ExternalAllow = externalAllow;
        }
        public long ID { get; set; }
        public long UserID { get; set; }
        public bool Deleted { get; set; }
        public string Name { get; set; }
        public int ThreadLevel { get; set; }
        public bool Master { get; set; }
        public List<long> Rights { get; set; }
        public string ValidFrom { get; set; }
        public string ValidTo { get; set; }
        public bool SpecificValid { get; set; }
        public int BoxSize { get; set; }
        public int ExternalAllow { get; set; }
    }

    public class RulesWithRight
    {
        /// <summary>
        /// Holds the RuleColumns fields, with Positive standing for the type column, plus a list of
        /// right ids kept as passed.
        /// </summary>
        public RulesWithRight(long id, string name, bool positive, long schedule, long location, List<long> rights, bool all)
        {
            ID = id; Name = name; Positive = positive; Schedule = schedule; Location = location; Rights = rights; All = all;
        }
        public long ID { get; set; }
        public string Name { get; set; }
        public bool Positive { get; set; }
        public long Schedule { get; set; }
        public long Location { get; set; }
        public List<long> Rights { get; set; }
        public bool All { get; set; }
    }

    public class ScheduleWithRanges
    {
        /// <summary>
        /// Holds the ScheduleColumns fields plus whole range objects, not only their ids. Nothing
        /// here ties each range's ScheduleID to this ID.
        /// </summary>
        public ScheduleWithRanges(long id, string name, bool always, List<RACSScheduleRange> ranges, string validFrom, string validTo, bool specificValid)
        {
            ID = id; Name = name; Always = always; Ranges = ranges; ValidFrom = validFrom; ValidTo = validTo; SpecificValid = specificValid;
        }
        public long ID { get; set; }
        public string Name { get; set; }
        public bool Always { get; set; }
        public List<RACSScheduleRange> Ranges { get; set; }
        public string ValidFrom { get; set; }
        public string ValidTo { get; set; }
        public bool SpecificValid { get; set; }
    }

    public class FobTime
    {
        /// <summary>
        /// FobId is int here, while RACSAccessDoorKeyFob.ID is long. Both properties are get-only.
        /// </summary>
        public FobTime(int fobId, DateTime time) { FobId = fobId; Time = time; }
        public int FobId { get; }
        public DateTime Time { get; }
    }

    /// <summary>A user row with its tutorial flags, for the mass insert.</summary>
    public class RACSUserWithTutorial
    {
        /// <summary>
        /// No constructor is declared, so the default one leaves the strings null, the numbers 0
        /// and FastGet false until they are set.
        /// </summary>
        public long ID { get; set; }
        public string Name { get; set; }
        public string Group { get; set; }
        public bool FastGet { get; set; }
        public int BoxId { get; set; }
        public int FobLimit { get; set; }
        public int Type { get; set; }
        public string Mail { get; set; }
        public string Tutorial { get; set; }
    }

    /// <summary>An object on the bus: its address, number and description.</summary>
    public class RKDobject
    {
        /// <summary>
        /// Address and ObjNr are kept as given; nothing checks their range.
        /// </summary>
        public RKDobject(int address, int objNr, string description) { Address = address; ObjNr = objNr; Description = description; }
        public int Address { get; set; }
        public int ObjNr { get; set; }
        public string Description { get; set; }
    }

    public class BoxName
    {
        /// <summary>
        /// Id is long here, unlike RACSBox.Id, which is int.
        /// </summary>
        public BoxName(long id, string name) { Id = id; Name = name; }
        public long Id { get; set; }
        public string Name { get; set; }
    }

    /// <summary>How long (seconds) a key was out, for the statistics screen.</summary>
    public class StatKey
    {
        /// <summary>
        /// Time is a long count of seconds, so durations far beyond the int range fit.
        /// </summary>
        public StatKey(long keyId, string name, long time) { KeyId = keyId; Name = name; Time = time; }
        public long KeyId { get; set; }
        public string Name { get; set; }
        public long Time { get; set; }
    }

    /// <summary>A key fob as the key-status screens list it, with the slot it sits in (Id, HumanId).</summary>
    public class Fobs
    {
        /// <summary>
        /// Id and HumanId give the slot and FobId gives the fob; FobId is long, like
        /// RACSAccessDoorKeyFob.ID.
        /// </summary>
        public Fobs(long id, int humanId, string name, long fobId, int zoneId, int fobStatus, bool accompaniment, int authMode, string comment, int group, int externalAuth)
        {
            Id = id; HumanId = humanId; Name = name; FobId = fobId; ZoneId = zoneId; FobStatus = fobStatus; Accompaniment = accompaniment;
            AuthMode = authMode; Comment = comment; Group = group; ExternalAuth = externalAuth;
        }
        public long Id { get; set; }
        public int HumanId { get; set; }
        public string Name { get; set; }
        public long FobId { get; set; }
        public int ZoneId { get; set; }
        public int FobStatus { get; set; }
        public bool Accompaniment { get; set; }
        public int AuthMode { get; set; }
        public string Comment { get; set; }
        public int Group { get; set; }
        public int ExternalAuth { get; set; }
    }

    /// <summary>A row of the key-status screen: Status 1 in a slot, 2 out; Owner and ReservationList are display text.</summary>
    public class KeyStatus
    {
        /// <summary>
        /// KeyStatusAdapter uses Id as the row id and shows Name, Owner and ReservationList. Status
        /// and Reserved aren't shown there.
        /// </summary>
        public KeyStatus(long id, string name, int status, bool reserved, string owner, string reservationList)
        {
            Id = id; Name = name; Status = status; Reserved = reserved; Owner = owner; ReservationList = reservationList;
        }
        public long Id { get; set; }
        public string Name { get; set; }
        public int Status { get; set; }
        public bool Reserved { get; set; }
        public string Owner { get; set; }
        public string ReservationList { get; set; }
    }

    /// <summary>The settings part of an RCC512 configuration export.</summary>
    public class ConfigData
    {
    }
}

namespace keydepositor.Config
{
    /// <summary>A day of a ScheduleWithDays.</summary>
    public class Days
    {
    }
}

namespace keydepositor.Config
{
    /// <summary>A deposit box: Group is its box group, Type its kind.</summary>
    public class RACSBox
    {
        /// <summary>
        /// All four values are ints kept as given. Nothing here checks Group against any
        /// RACSBoxGroup.
        /// </summary>
        public RACSBox(int id, string name, int group, int type) { Id = id; Name = name; Group = group; Type = type; }
        public int Id { get; set; }
        public string Name { get; set; }
        public int Group { get; set; }
        public int Type { get; set; }
    }

    public class RACSBoxGroup
    {
        /// <summary>
        /// Holds only an id and a name; boxes point to a group through RACSBox.Group.
        /// </summary>
        public RACSBoxGroup(int id, string name) { Id = id; Name = name; }
        public int Id { get; set; }
        public string Name { get; set; }
    }

    public class RACSEventMail
    {
        /// <summary>
        /// Nothing here requires QrFileName to be set when Qr is true, or to be empty when Qr is
        /// false.
        /// </summary>
        public RACSEventMail(int id, DateTime date, string pin, int credId, bool qr, string qrFileName, bool sended)
        {
            Id = id; Date = date; PIN = pin; CredId = credId; Qr = qr; QrFileName = qrFileName; Sended = sended;
        }
        /// <summary>
        /// Id and CredId are int here, while credential ids elsewhere in these models are long.
        /// </summary>
        public int Id { get; set; }
        public DateTime Date { get; set; }
        public string PIN { get; set; }
        public int CredId { get; set; }
        public bool Qr { get; set; }
        public string QrFileName { get; set; }
        public bool Sended { get; set; }
    }

    /// <summary>A PIN that opens a box for a credential until it expires.</summary>
    public class BoxPin
    {
        /// <summary>
        /// With no constructor, BoxId and Credential start at 0 and Expire at DateTime.MinValue
        /// until they are set.
        /// </summary>
        public int BoxId { get; set; }
        public long Credential { get; set; }
        public DateTime Expire { get; set; }
    }
}

namespace keydepositor.Controller
{
    /// <summary>A device found on the bus: its human id, type and description.</summary>
    public class RKDdevice
    {
        /// <summary>
        /// ValnerioHumanId and DeviceType are int codes stored as given, with no range check.
        /// </summary>
        public RKDdevice(int valnerioHumanId, int deviceType, string description) { ValnerioHumanId = valnerioHumanId; DeviceType = deviceType; Description = description; }
        public int ValnerioHumanId { get; set; }
        public int DeviceType { get; set; }
        public string Description { get; set; }
    }
}
