using Android.Content;
using Android.Views;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using Mono.Data.Sqlite;
using keydepositor.Config;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Android.Provider;
using Android.Content.PM;
using Dratara.Ma.Core.Preferences;

namespace keydepositor
{
    /// <summary>
    /// Has no members, so an instance carries no state at all.
    /// </summary>
    public class ACState
    {

    }

}
