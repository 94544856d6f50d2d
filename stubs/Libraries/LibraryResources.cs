// Stand-ins for the generated resource classes of the Android libraries the app was built with
// (iTextSharp and M2Mqtt for Android); the app's Resource.UpdateIdValues sets their ids.
namespace iTextSharpLGPLMonoForAndroid
{
    public class Resource { public class String { public static int library_name; } }
}

namespace XamiTextSharpLGPL.Droid
{
    public class Resource { public class String { public static int library_name; } }
}

namespace M2Mqtt.Droid
{
    public class Resource { public class String { public static int ApplicationName; public static int Hello; } }
}
