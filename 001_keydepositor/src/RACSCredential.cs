/*
 * Holds one credential record: an immutable ID plus its user, name, level, deleted and master
 * flags, validity strings, box size and external setting. Apart from the ID, every value can be
 * reassigned through a property.
 */
using System;

namespace keydepositor
{
    public class RACSCredential
    {
        private long _id;
        private long _userid;
        private string _name;
        private int _threadlevel;
        private bool _del;
        private bool _master;
        private string _ValidFrom;
        private string _ValidTo;
        private bool _SpecificValid;
        private short _boxsize;
        private int _ExternalAllow;
        /// <summary>
        /// The parameter order differs from the field order: Deleted comes before Name, and
        /// threadlevel comes before Master. Callers must pass arguments in this parameter order.
        /// </summary>
        public RACSCredential(long id, long userid, bool Deleted, string Name, int threadlevel, bool Master, string ValidFrom, string ValidTo, bool SpecificValid, short BoxSize, int ExternalAllow)
        {
            _id = id;
            _userid = userid;
            _del = Deleted;
            _name = Name;
            _master = Master;
            _threadlevel = threadlevel;
            _ValidFrom = ValidFrom;
            _ValidTo = ValidTo;
            _SpecificValid = SpecificValid;
            _boxsize = BoxSize;
            _ExternalAllow = ExternalAllow;
        }
        /// <summary>
        /// Read-only, so a credential's ID is fixed at construction.
        /// </summary>
        public long ID
        {
            get { return _id; }
        }
        public long UserID
        {
            get { return _userid; }
            set { _userid = value; }
        }
        public Boolean Deleted
        {
            get { return _del; }
            set { _del = value; }
        }
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        public int ThreadLevel
        {
            get { return _threadlevel; }
            set { _threadlevel = value; }
        }
        public bool Master
        {
            get { return _master; }
            set { _master = value; }
        }
        /// <summary>
        /// Stored as the string given, with no parsing or format check.
        /// </summary>
        public string ValidFrom
        {
            get { return _ValidFrom; }
            set { _ValidFrom = value; }
        }
        public string ValidTo
        {
            get { return _ValidTo; }
            set { _ValidTo = value; }
        }
        public bool SpecificValid
        {
            get { return _SpecificValid; }
            set { _SpecificValid = value; }
        }
        /// <summary>
        /// Kept as a short, so values outside -32768 to 32767 cannot be held.
        /// </summary>
        public short BoxSize
        {
            get { return _boxsize; }
            set { _boxsize = value; }
        }
        public int ExternalAllow
        {
            get { return _ExternalAllow; }
            set { _ExternalAllow = value; }
        }

    }
}
