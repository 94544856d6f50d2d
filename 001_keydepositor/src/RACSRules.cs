/*
 * Holds one access rule: a fixed ID, plus a name, a positive flag, location and schedule
 * identifiers, and an All flag, each of which except ID can be reassigned.
 */
namespace keydepositor
{
        public class RACSRules 
        {
            private long _id;
            private string _name;
            private long _location;
            private long _schedule;
            private bool _positive;
            private bool _all;
            /// <summary>
            /// The parameters come in the order positive, schedule, location, which differs from
            /// the field order, so callers must not swap the two long arguments.
            /// </summary>
            public RACSRules(long id, string Name, bool positive, long schedule, long location, bool All)
            {
                _id = id;
                _name = Name;
                _location = location;
                _positive = positive;
                _schedule = schedule;
                _all = All;
            }
            /// <summary>
            /// Read-only; set once by the constructor.
            /// </summary>
            public long ID
            {
                get { return _id; }
            }
            public string Name
            {
                get { return _name; }
                set { _name = value; }
            }
            public bool Positive
            {
                get { return _positive; }
                set { _positive = value; }
            }
            public long Location
            {
                get { return _location; }
                set { _location = value; }
            }
            public long Schedule
            {
                get { return _schedule; }
                set { _schedule = value; }
            }
            public bool All
            {
                get { return _all; }
                set { _all = value; }
            }

        }
}
