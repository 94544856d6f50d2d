namespace keydepositor
{
    /// <summary>
    /// Replies of the web panel's routes, serialised as JSON objects with the property names as
    /// written here.
    /// </summary>
    public class FinalText<T>
    {
        public FinalText(T text)
        {
            Text = text;
        }

        public T Text { get; }
    }

    /// <summary>An export's reply: its state, the file's name and the file as base64.</summary>
    public class FinalText<T1, T2, T3>
    {
        public FinalText(T1 text, T2 name, T3 data)
        {
            Text = text;
            Name = name;
            Data = data;
        }

        public T1 Text { get; }
        public T2 Name { get; }
        public T3 Data { get; }
    }

    public class MessageText<T>
    {
        public MessageText(T message)
        {
            Message = message;
        }

        public T Message { get; }
    }

    public class DataResponse<T>
    {
        public DataResponse(T data)
        {
            Data = data;
        }

        public T Data { get; }
    }

    public class APIResponse<T>
    {
        public APIResponse(T content)
        {
            Content = content;
        }

        public T Content { get; }
    }

    public class Response<T>
    {
        public Response(T result)
        {
            Result = result;
        }

        public T Result { get; }
    }

    /// <summary>A result with the name it concerns, e.g. EXISTS and the factor that has the value.</summary>
    public class Response<T1, T2>
    {
        public Response(T1 result, T2 name)
        {
            Result = result;
            Name = name;
        }

        public T1 Result { get; }
        public T2 Name { get; }
    }

    /// <summary>
    /// The factors page's data: the factors and their credentials' names as JSON strings, and the
    /// state the page draws its controls from.
    /// </summary>
    public class FactorsToken
    {
        public FactorsToken(string factors, string credentialNames, bool serviceMode, bool loginState,
            bool officeMode, bool personalDeposit, int rcc512mode)
        {
            Factors = factors;
            CredentialNames = credentialNames;
            ServiceMode = serviceMode;
            LoginState = loginState;
            OfficeMode = officeMode;
            PersonalDeposit = personalDeposit;
            RCC512mode = rcc512mode;
        }

        public string Factors { get; }
        public string CredentialNames { get; }
        public bool ServiceMode { get; }
        public bool LoginState { get; }
        public bool OfficeMode { get; }
        public bool PersonalDeposit { get; }
        public int RCC512mode { get; }
    }

    /// <summary>One command of the REST API's /api/command/{type}: what (Argument1) and which id (Argument2).</summary>
    public class JsonCommand
    {
        public string Argument1 { get; set; }
        public string Argument2 { get; set; }
    }

    /// <summary>The key fob's internal/external field; the web form sends "2" for a temporary fob.</summary>
    enum FobIntExt
    {
        Temporary = 2,
    }

    /// <summary>The personal deposit's box mode (PrefRCC512mode); 4 is the instant box.</summary>
    enum RCC512modes
    {
        INSTANT = 4,
    }
}
