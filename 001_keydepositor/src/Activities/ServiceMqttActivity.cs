/*
 * Declares an activity whose creation only runs the base handler and sets no layout.
 */
using Android.App;

namespace keydepositor.Activities
{
    [Activity(Label = "ServiceMqttActivity")]
    public class ServiceMqttActivity : Activity
    {
        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }
    }
}
