// Placeholder for ReservationActivity until issue 10 brings it in (MainActivity's reservation function); see keydepositor.csproj.
using Android.App;

namespace keydepositor
{
    public class ReservationActivity : Activity { }
}
