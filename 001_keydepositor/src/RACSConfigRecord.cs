/*
 * Holds one reader's configuration record: its reader id, lists of users, schedules and numbered
 * custom options, and a set of scalar terminal settings that both constructors fill with the same
 * defaults. ConfString turns the record into CRLF-terminated key=value lines, and BasicConfString
 * writes only the first three of them. Custom options are kept sorted and are upserted by their
 * Number, while find helpers look entries up by id, number or name. A single shared record is
 * created lazily through Instance under a lock, while the int constructor builds separate records
 * that are not tied to that instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace keydepositor
{
    public class RacsConfigRecord
    {
        private int _readerId;
        /// <summary>
        /// Read only through GetRegisterValue and never changed after construction, so it stays 0.
        /// </summary>
        private byte _register;
        private List<RACSUser> _userList;
        /// <summary>
        /// Searched by FindScheduleOnList; Clear leaves this list in place.
        /// </summary>
        private List<RACSSchedule> _scheduleList;
        /// <summary>
        /// Re-sorted after each insert by AddCustomOption and again by ConfString, so the option
        /// lines come out in the order RACSCustomOption defines.
        /// </summary>
        private List<RACSCustomOption> _customOptions;

        /// <summary>
        /// Each field from here down is written out by ConfString under its own key; the bool
        /// fields print as True/False, except NoEntryOnClosed, ForbidDuress and RTCSynchro, which
        /// print as 0/1.
        /// </summary>
        private int _type;
        private bool _fdTestRtc;
        private bool _winterSummerTime;
        private int _termExitType;
        private int _andNormalMode;
        private int _wiegTermType;
        private int _andModeId0;
        private bool _enbOpenTmMin;
        private int _openTime;
        private int _openDoorDelay;
        private int _timeToClose;
        private bool _fdRel1Cancel;
        private bool _lockAfterClosing;
        private bool _noEntryOnClosed;
        private bool _timeLock;
        private bool _forbidDuress;
        private bool _rtcSynchro;

        /// <summary>
        /// Created on the first read of Instance and then returned on every later read.
        /// </summary>
        private static  RacsConfigRecord _instance;

        /// <summary>
        /// Guards the null check and the creation in Instance, so concurrent first reads cannot
        /// build two shared records.
        /// </summary>
        private static readonly object Lock = new object();



        /// <summary>
        /// Neither constructor sets this, and neither ConfString nor BasicConfString outputs it.
        /// </summary>
        public RACSControllerType ReaderType { get; set; }

        /// <summary>
        /// A reader id of -1 marks a record that is not yet bound to a reader; the int constructor
        /// sets the id and the same defaults as this one.
        /// </summary>
        public RacsConfigRecord()
        {
            _register = 0;
            _readerId = -1;
            _userList = new List<RACSUser>();
            _scheduleList = new List<RACSSchedule> ();
            _customOptions = new List<RACSCustomOption>();

            _type = 32;
            TermRcpType = 32;
            _fdTestRtc = false;
            _winterSummerTime = true;
            _termExitType = 1;
            _andNormalMode = 0;
            _wiegTermType = 1;
            _andModeId0 = 0;
            _enbOpenTmMin = false;
            _openTime = 4;
            _openDoorDelay = 0;
            _timeToClose = 9;
            _fdRel1Cancel = true;
            _lockAfterClosing = false;
            _noEntryOnClosed = false;
            _timeLock = false;
            _forbidDuress = false;
            _rtcSynchro = false;
        }

        public byte GetRegisterValue()
        {
            return _register;
        }

        /// <summary>
        /// The lock covers only the creation. Returning outside it works because the field is
        /// assigned once and never reset.
        /// </summary>
        public static RacsConfigRecord Instance
        {
            get
            {
                lock (Lock)
                {
                    if (_instance == null)
                    {
                        _instance = new RacsConfigRecord();
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// The defaults match the parameterless constructor; _register is not assigned here and
        /// keeps the default 0 of a byte.
        /// </summary>
        public RacsConfigRecord(int rdrId)
        {
            _readerId = rdrId;
            _userList = new List<RACSUser>();
            _scheduleList = new List<RACSSchedule>();
            _customOptions = new List<RACSCustomOption>();

            _type = 32;
            TermRcpType = 32;
            _fdTestRtc = false;
            _winterSummerTime = true;
            _termExitType = 1;
            _andNormalMode = 0;
            _wiegTermType = 1;
            _andModeId0 = 0;
            _enbOpenTmMin = false;
            _openTime = 4;
            _openDoorDelay = 0;
            _timeToClose = 9;
            _fdRel1Cancel = true;
            _lockAfterClosing = false;
            _noEntryOnClosed = false;
            _timeLock = false;
            _forbidDuress = false;
            _rtcSynchro = false;
        }

        /// <summary>
        /// The output order is ReaderID, Type, TermRCPType, one line per custom option, then the
        /// fixed options. With the defaults and no options it begins
        /// "ReaderID=-1\r\nType=32\r\nTermRCPType=32\r\nFdTestRTC=False\r\n".
        /// </summary>
        public string ConfString()
        {
            string txt = string.Empty;

            txt = string.Format("{0}ReaderID={1}\r\n", txt, _readerId);
            // Sorts the user list in place, which also reorders Users and GetUsers for callers,
            // even though no user lines are written.
            _userList.Sort();
            txt = string.Format("{0}Type={1}\r\n", txt, _type);
            txt = string.Format("{0}TermRCPType={1}\r\n", txt, TermRcpType);

            _customOptions.Sort();
            // Appends each option's own ConfString followed by CRLF; with no options, nothing is
            // added between TermRCPType and FdTestRTC.
            txt = _customOptions.Aggregate(txt, (current, custopt) => String.Format("{0}{1}\r\n", current, custopt.ConfString()));


            txt = string.Format("{0}FdTestRTC={1}\r\n", txt, _fdTestRtc);
            txt = string.Format("{0}WinterSummerTime={1}\r\n", txt, _winterSummerTime);
            txt = string.Format("{0}TermEXITType={1}\r\n", txt, _termExitType);
            txt = string.Format("{0}ANDNormalMode={1}\r\n", txt, _andNormalMode);
            txt = string.Format("{0}WiegTermType={1}\r\n", txt, _wiegTermType);
            txt = string.Format("{0}ANDMode_ID0={1}\r\n", txt, _andModeId0);
            txt = string.Format("{0}EnbOpenTmMin={1}\r\n", txt, _enbOpenTmMin);
            txt = string.Format("{0}OpenTime={1}\r\n", txt, _openTime);
            txt = string.Format("{0}OpenDoorDelay={1}\r\n", txt, _openDoorDelay);
            txt = string.Format("{0}TimeToClose={1}\r\n", txt, _timeToClose);
            txt = string.Format("{0}FdRel1Cancel={1}\r\n", txt, _fdRel1Cancel);
            txt = string.Format("{0}LockAfterClosing={1}\r\n", txt, _lockAfterClosing);
            // Convert.ToInt16 turns the bool into 1 or 0, so the default prints as
            // "NoEntryOnClosed=0", while the neighbouring bools print as True/False.
            txt = string.Format("{0}NoEntryOnClosed={1}\r\n", txt, Convert.ToInt16(_noEntryOnClosed));
            txt = string.Format("{0}TimeLock={1}\r\n", txt, _timeLock);
            txt = string.Format("{0}ForbidDuress={1}\r\n", txt, Convert.ToInt16(_forbidDuress));
            txt = string.Format("{0}RTCSynchro={1}\r\n", txt, Convert.ToInt16(_rtcSynchro));
            return txt;
        }

        /// <summary>
        /// Writes the same first three lines as ConfString and also sorts the user list in place.
        /// </summary>
        public string BasicConfString()
        {
            string txt = string.Empty;

            txt = string.Format("{0}ReaderID={1}\r\n", txt, _readerId);
            _userList.Sort();
            txt = string.Format("{0}Type={1}\r\n", txt, _type);
            txt = string.Format("{0}TermRCPType={1}\r\n", txt, TermRcpType);
            return txt;
        }

        /// <summary>
        /// Replaces the user and custom-option lists with new empty ones. Schedules and scalar
        /// settings stay, and any list a caller got earlier through Users keeps its old contents.
        /// </summary>
        public void Clear()
        {
            _userList = new List<RACSUser>();
            _customOptions = new List<RACSCustomOption>();
        }

        /// <summary>
        /// List.Find returns the first user whose ID matches, or null when none does.
        /// </summary>
        public RACSUser FindUserOnList(int usrId)
        {
            return _userList.Find(u => u.ID == usrId);
        }

        public bool UserExists(int usrId)
        {
            return FindUserOnList(usrId) != null;
        }

        /// <summary>
        /// Returns names in the current list order, which is the sorted order after any ConfString
        /// or BasicConfString call.
        /// </summary>
        public List<string> GetUsers()
        {
            List<string> rt = new List<string>();
            foreach (var usr in _userList)
            {
                rt.Add(usr.Name);
            }
            return rt;
        }

        /// <summary>
        /// Matches the argument against each schedule's ID and returns null when no schedule
        /// matches.
        /// </summary>
        public RACSSchedule FindScheduleOnList(int usrId)
        {
            return _scheduleList.Find(u => u.ID == usrId);
        }

        public RACSCustomOption FindCustomOptionOnList(int nr)
        {
            return _customOptions.Find(co => co.Number == nr);
        }

        public RACSCustomOption FindCustomOptionOnList(string name)
        {
            return _customOptions.Find(co => co.OptionName == name);
        }

        public bool CustomOptionExists(int nr)
        {
            return FindCustomOptionOnList(nr) != null;
        }
        public bool CustomOptionExists(string name)
        {
            return FindCustomOptionOnList(name) != null;
        }

        /// <summary>
        /// When an option with the same Number exists, only its name and value are copied onto it
        /// and the passed object is not stored; otherwise co itself is added and the list is
        /// re-sorted.
        /// </summary>
        public void AddCustomOption(RACSCustomOption co)
        {
            RACSCustomOption ourCo = FindCustomOptionOnList(co.Number);
            if (ourCo == null)
            {
                _customOptions.Add(co);
                _customOptions.Sort();
            }
            else
            {
                ourCo.OptionName = co.OptionName;
                ourCo.OptionValue = co.OptionValue;
            }
        }

        /// <summary>
        /// Same upsert as the overload above, but a new RACSCustomOption is built only when the
        /// number is not found. For example, calling it twice with nr 3 leaves one option 3 holding
        /// the second name and value.
        /// </summary>
        public void AddCustomOption(int nr, string name, bool onoff)
        {
            RACSCustomOption ourCo = FindCustomOptionOnList(nr);
            if (ourCo == null)
            {
                ourCo = new RACSCustomOption(nr, name, onoff);
                _customOptions.Add(ourCo);
                _customOptions.Sort();
            }
            else
            {
                ourCo.OptionName = name;
                ourCo.OptionValue = onoff;
            }
        }
        /// <summary>
        /// Returns false both when there are no options and when no option has number k, so a
        /// missing option cannot be told apart from one set to false.
        /// </summary>
        public bool GetCustomOption(int k)
        {
            if (_customOptions.Count == 0)
            {
                return false;
            }
            RACSCustomOption co = _customOptions.FirstOrDefault(p => p.Number == k);
            if (co == null)
            {
                return false;
            }
            return co.OptionValue;
        }

        public void SetRtcSynchro(bool rtcSync)
        {
            _rtcSynchro = rtcSync;
        }

        /// <summary>
        /// The setter replaces the list reference outright; a null list would make ConfString, the
        /// find methods and GetUsers throw NullReferenceException.
        /// </summary>
        public List<RACSUser> Users
        {
            get { return _userList; }
            set { _userList = value; }
        }

        public bool ForbidDuress
        {
            get { return _forbidDuress; }
            set { _forbidDuress = value; }
        }
        public bool TimeLock
        {
            get { return _timeLock; }
            set { _timeLock = value; }
        }
        public bool NoEntryOnClosed
        {
            get { return _noEntryOnClosed; }
            set { _noEntryOnClosed = value; }
        }
        public bool LockAfterClosing
        {
            get { return _lockAfterClosing; }
            set { _lockAfterClosing = value; }
        }
        public bool FdRel1Cancel
        {
            get { return _fdRel1Cancel; }
            set { _fdRel1Cancel = value; }
        }
        public int TimeToClose
        {
            get { return _timeToClose; }
            set { _timeToClose = value; }
        }
        public int OpenDoorDelay
        {
            get { return _openDoorDelay; }
            set { _openDoorDelay = value; }
        }
        public int OpenTime
        {
            get { return _openTime; }
            set { _openTime = value; }
        }
        public bool EnbOpenTmMin
        {
            get { return _enbOpenTmMin; }
            set { _enbOpenTmMin = value; }
        }
        public int AndModeId0
        {
            get { return _andModeId0; }
            set { _andModeId0 = value; }
        }
        public int WiegTermType
        {
            get { return _wiegTermType; }
            set { _wiegTermType = value; }
        }
        public int AndNormalMode
        {
            get { return _andNormalMode; }
            set { _andNormalMode = value; }
        }
        public int TermExitType
        {
            get { return _termExitType; }
            set { _termExitType = value; }
        }
        public bool WinterSummerTime
        {
            get { return _winterSummerTime; }
            set { _winterSummerTime = value; }
        }
        public bool FdTestRtc
        {
            get { return _fdTestRtc; }
            set { _fdTestRtc = value; }
        }
        /// <summary>
        /// Both constructors set this auto-property to 32, the same as Type.
        /// </summary>
        public int TermRcpType { get; set; }
        public int Type
        {
            get { return _type; }
            set { _type = value; }
        }
        public int ReaderId
        {
            get { return _readerId; }
            set { _readerId = value; }
        }
        /// <summary>
        /// Neither constructor sets this, so it starts false, and ConfString does not write it.
        /// </summary>
        public bool IsExternal { get; set; }
    }
}
