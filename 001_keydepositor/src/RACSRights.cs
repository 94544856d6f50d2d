/*
 * Holds one right: a fixed ID, plus a name, an enable flag, validity strings, a specific-validity
 * flag and an All flag, each of which can be reassigned.
 */
namespace keydepositor
{
        public class RACSRights 
        {
            private long _id;
            private string _name;
            private bool _enable;
            private string _ValidFrom;
            private string _ValidTo;
            private bool _SpecificValid;
            private bool _all;
            /// <summary>
            /// Copies each argument into its matching field without checking it; the validity
            /// strings are kept exactly as passed.
            /// </summary>
            public RACSRights(long id, string Name, bool enable, string ValidFrom, string ValidTo, bool SpecificValid, bool All)
            {
                _id = id;
                _name = Name;
                _enable = enable;
                _ValidFrom = ValidFrom;
                _ValidTo = ValidTo;
                _SpecificValid = SpecificValid;
                _all = All;
            }
            /// <summary>
            /// Only a getter, so the ID cannot change after construction.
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

            public bool Enable
            {
                get { return _enable; }
                set { _enable = value; }
            }
            /// <summary>
            /// The value is not parsed, and nothing in the class relates it to ValidTo.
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
            public bool All
            {
                get { return _all; }
                set { _all = value; }
            }

        }
}
