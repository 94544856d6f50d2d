/*
 * Holds one schedule as plain data: an id, a name, an always flag, a list of Days, validity bounds
 * kept as strings, and a flag for those bounds. The constructor stores every value as given,
 * without parsing the date strings or copying the list. Only the id cannot be changed afterwards.
 */
using System;
using System.Collections.Generic;

namespace keydepositor.Config
{
    class ScheduleWithDays
    {
        private long _id;
        private string _name;
        private bool _always;
        private List<Days> _days;
        private string _ValidFrom;
        private string _ValidTo;
        private bool _SpecificValid;

        public ScheduleWithDays(long id, string Name, bool always, List<Days> Days, string ValidFrom, string ValidTo, bool SpecificValid)
        {
            _id = id;
            _name = Name;
            _always = always;
            _days = Days;

            _ValidFrom = ValidFrom;
            _ValidTo = ValidTo;
            _SpecificValid = SpecificValid;
        }

        /// <summary>
        /// ID has no setter, so the id passed to the constructor is fixed for the object's
        /// lifetime.
        /// </summary>
        public Int64 ID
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
        public List<Days> Days
        {
            get { return _days; }
            set { _days = value; }
        }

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
