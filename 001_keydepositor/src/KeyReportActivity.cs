using Android.App;

namespace keydepositor
{
    // The key report screen; its screen comes with the reports. The PDF font of the reports is
    // FreeSans from the fonts-freefont-ttf package.
    [Activity(Label = "KeyReportActivity")]
    public class KeyReportActivity : Activity
    {
        public static string FONT = "/usr/share/fonts/truetype/freefont/FreeSans.ttf";
    }
}
