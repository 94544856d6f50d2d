/*
 * Holds one schedule: a fixed ID, plus a name, an Always flag, validity strings and a
 * specific-validity flag, each of which except ID can be reassigned.
 */
namespace keydepositor
{
        public class RACSSchedule
        {
            private long _id;
            private string _name;
            private bool _always;
            private string _ValidFrom;
            private string _ValidTo;
            private bool _SpecificValid;
            /// <summary>
            /// Stores the arguments as given; the validity strings are neither parsed nor compared.
            /// </summary>
            public RACSSchedule(long id, string Name, bool always, string ValidFrom, string ValidTo, bool SpecificValid)
            {
                _id = id;
                _name = Name;
                _always = always;
                _ValidFrom = ValidFrom;
                _ValidTo = ValidTo;
                _SpecificValid = SpecificValid;
            }
            /// <summary>
            /// RacsConfigRecord.FindScheduleOnList searches for schedules by this value.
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
            public bool Always
            {
                get { return _always; }
                set { _always = value; }
            }
            /// <summary>
            /// Kept as raw text; the class does no date handling.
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

        }
}
