/*
 * Holds a numbered, named on/off option that can render itself as one configuration line, plus
 * several exception types that each carry a fixed message. The option's number, name and value can
 * all be changed through properties after construction, so ConfString always reflects the latest
 * values. Options sort by number in descending order.
 */
using System;

namespace keydepositor
{
    public class RACSCustomOption : IComparable<RACSCustomOption>
    {
        private int _number;
        private string _name;
        private bool _value;

        public RACSCustomOption(int nr, string name, bool val)
        {
            _number = nr;
            _name = name;
            _value = val;
        }

        /// <summary>
        /// Builds the line from the current fields, for example number 3, name "Door" and value
        /// true give "CustOption3_Door=ON", and value false gives "OFF".
        /// </summary>
        public string ConfString()
        {
            return
            String.Format("CustOption{0}_{1}={2}", _number, _name, _value ? "ON" : "OFF");
        }

        public string OptionName
        {
            set { _name = value; }
            get { return _name; }
        }

        public int Number
        {
            set { _number = value; }
            get { return _number; }
        }

        public bool OptionValue
        {
            set { _value = value; }
            get { return _value; }
        }

        public int CompareTo(RACSCustomOption other)
        {
            // The comparison is reversed, comparing the other option's number to this one's, so a
            // sorted list puts higher numbers first, for example 5 before 2.
            return other._number.CompareTo(_number);
        }
    }

    /// <summary>
    /// Each exception below takes no arguments and holds only its fixed message.
    /// </summary>
    public class RACS4ConfigurationExcDuplicateUser : ApplicationException
    {
        public RACS4ConfigurationExcDuplicateUser() : base("Duplicate user") { }
    }

    public class RACS4ConfigurationExcDuplicateController : ApplicationException
    {
        public RACS4ConfigurationExcDuplicateController() : base("Duplicate controller") { }
    }

    public class RACS4NoSuchController : ApplicationException
    {
        public RACS4NoSuchController() : base("There is no such controller") { }
    }

    public class RACS4WrongCommunicationChannelType : ApplicationException
    {
        public RACS4WrongCommunicationChannelType() : base("Wrong communication channel type") { }
    }

    public class RACS4CommunicationChannelCreationError : ApplicationException
    {
        public RACS4CommunicationChannelCreationError() : base("Communication channel creation error") { }
    }

    public class RACS4ConfigurationExcDuplicateTAType : ApplicationException
    {
        public RACS4ConfigurationExcDuplicateTAType() : base("Duplicate T&A Type") { }
    }

    public class RACS4ConfigurationExcDuplicateLCDString : ApplicationException
    {
        public RACS4ConfigurationExcDuplicateLCDString() : base("Duplicate LCD string") { }
    }
}
