/*
 * Listens for Android's broadcast that the screensaver has stopped and raises TickEvent so
 * subscribed code can react.
 */
using System;
using Android.App;
using Android.Content;

namespace keydepositor
{
    [BroadcastReceiver]
    [IntentFilter(new[] { "android.intent.action.DREAMING_STOPPED" })]
    public class BroadcastMessageCatcher : BroadcastReceiver
    {
        public delegate void TickEventHandler();
        public event TickEventHandler TickEvent;
        public override void OnReceive(Context context, Intent intent)
        {
             if (intent.Action == "android.intent.action.DREAMING_STOPPED")
            {
                // With no subscribers, the null-conditional call does nothing, so the broadcast is
                // dropped.
                this.TickEvent?.Invoke();
            }
        }
    }
}
