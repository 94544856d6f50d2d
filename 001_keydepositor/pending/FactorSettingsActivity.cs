// Placeholder for FactorSettingsActivity until issue 9 brings it in (SettingsActivity's card and PIN row); see keydepositor.csproj.
using Android.App;

namespace keydepositor
{
    public class FactorSettingsActivity : Activity { }
}
