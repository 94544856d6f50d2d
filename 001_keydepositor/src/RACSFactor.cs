namespace keydepositor
{
    /// <summary>
    /// Klasa reprezentuje czynnik silnego uwierzytelnienia
    /// </summary>
    public class RACSFactor
    {
        /// <summary>
        /// Identyfikator czynnika w bazie lokalnej
        /// </summary>
        private long _id;

        /// <summary>
        /// Identyfikator poswiadczenia do ktorego nalezy czynnik
        /// </summary>
        private long _credentialId;

        /// <summary>
        /// Nazwa czynnika
        /// </summary>
        private string _name;

        /// <summary>
        /// Wartosc czynnika odpowiedzialna za jego zidentyfikowanie
        /// </summary>
        private string _value;

        /// <summary>
        /// Typ czynnika
        /// </summary>
        private int _type;

        /// <summary>
        /// Status czynnika
        /// </summary>
        private int _status;

        /// <summary>
        /// Czynnik usuniety / nieprawidlowy
        /// </summary>
        private bool _del;

        /// <summary>
        /// These two flags have no summaries. They are set only through the constructor and the
        /// OneUse and Used properties.
        /// </summary>
        private bool _OneUse;
        private bool _Used;


        /// <summary>
        /// Argument order differs from field order: deleted comes third, before name. Name and
        /// value are both strings, so swapping them still compiles without any error.
        /// </summary>
        public RACSFactor(long id, long credentialId, bool deleted, string name, string value, int type, int status, bool OneUse, bool Used)
        {
            _id = id;
            _credentialId = credentialId;
            _del = deleted;
            _name = name;
            _value = value;
            _type = type;
            _status = status;
            _OneUse = OneUse;
            _Used = Used;
        }

        /// <summary>
        /// ID can be set only in the constructor. Every other field has a public setter.
        /// </summary>
        public long ID { get { return _id; } }

        public long CredentialID
        {
            get { return _credentialId; }
            set { _credentialId = value; }
        }
        
        public bool Deleted
        {
            get { return _del; }
            set { _del = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string Value
        {
            get { return _value; }
            set { _value = value; }
        }

        public int Type
        {
            get { return _type; }
            set { _type = value; }
        }

        public int Status
        {
            get { return _status; }
            set { _status = value; }
        }

        public bool OneUse
        {
            get { return _OneUse; }
            set { _OneUse = value; }
        }

        public bool Used
        {
            get { return _Used; }
            set { _Used = value; }
        }
    }
}
