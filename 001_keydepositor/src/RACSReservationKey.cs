/*
 * Holds one reservation's id, user id, from/to range strings, fob id and level; only ID and Level
 * cannot be changed after construction.
 */
namespace keydepositor
{
    public class RACSReservationKey
    {
        long _id;
        long _credid;
        long _fobId;
        string _from;
        string _to;
        int _level;

        /// <summary>
        /// UserId is kept in _credid, which the UserId property reads and writes; the range strings
        /// are stored as given, with no parsing or checks.
        /// </summary>
        public RACSReservationKey(long id, long UserId, string RangeFrom, string RangeTo, long FobId, int Level)
        {
            _id = id;
            _credid = UserId;
            _from = RangeFrom;
            _to = RangeTo;
            _fobId = FobId;
            _level = Level;
        }

        public long ID
        {
            get { return _id; }
        }

        public long FobId
        {
            get { return _fobId; }
            set { _fobId = value; }
        }

        public long UserId
        {
            get { return _credid; }
            set { _credid = value; }
        }

        public string RangeFrom
        {
            get { return _from; }
            set { _from = value; }
        }

        public string RangeTo
        {
            get { return _to; }
            set { _to = value; }
        }
        /// <summary>
        /// The int level from the constructor widens to long here without loss.
        /// </summary>
        public long Level
        {
            get { return _level; }
        }
    }
}
