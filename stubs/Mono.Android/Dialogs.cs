// Stand-in for the dialogs of Android.App and Android.Content (Mono.Android): Dialog, AlertDialog and
// its Builder, ProgressDialog, date and time pickers, fragments and DialogFragment. A shown dialog is
// a window over the activity that owns it and closes with it.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.Content
{
    public interface IDialogInterface
    {
        void Dismiss();
        void Cancel();
    }

    public interface IDialogInterfaceOnClickListener
    {
        void OnClick(IDialogInterface dialog, int which);
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }

    public enum DialogButtonType { Positive = -1, Negative = -2, Neutral = -3 }
}

namespace Android.App
{
    public class Dialog : Java.Lang.Object, IDialogInterface, IOwnedWindow
    {
        bool _cancelable = true;
        internal DialogFragment Fragment;
        internal View ContentView;
        internal string TitleText;

        public Dialog(Context context)
        {
            Context = context;
            for (var c = context; c != null && Owner == null; c = (c as ContextWrapper)?.BaseContextOrNull) Owner = c as Activity;
            Owner ??= AndroidHost.TopActivity;
        }

        public Activity Owner { get; }
        public Context Context { get; }
        public Window Window { get; } = new Window();
        public bool IsShowing => AndroidHost.Windows.Contains(this);

        public void SetTitle(string title) => TitleText = title;
        public void SetTitle(int resId) => TitleText = Context.GetString(resId);
        public void SetCancelable(bool flag) => _cancelable = flag;
        /// <summary>
        /// This stub ignores the flag, so a dialog is never cancelled by a touch outside it. On
        /// Android this setting decides whether such a touch cancels the dialog.
        /// </summary>
        public void SetCanceledOnTouchOutside(bool cancel) { }
        public void SetContentView(View view) => ContentView = view;
        public void SetContentView(int layoutResID) => ContentView = LayoutInflater.From(Context).Inflate(layoutResID, null);
        public View FindViewById(int id) => ContentView?.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

        public virtual void Show()
        {
            // The refusal to show a dialog over a finished activity is an
            // InvalidOperationException here. Android throws WindowManager.BadTokenException with
            // this message instead.
            if (Owner == null || Owner.Finished) throw new InvalidOperationException("Unable to add window -- token is not valid; is your activity running?");
            if (IsShowing) return;
            AndroidHost.Windows.Add(this);
            View.FocusFirst(ContentView);
        }

        public void Hide() => AndroidHost.Windows.Remove(this);

        /// <summary>Closes the dialog; as on Android, its fragment hears of it after the current message.</summary>
        public virtual void Dismiss()
        {
            if (AndroidHost.Windows.Remove(this) && Fragment != null) AndroidHost.Post(() => { Fragment.OnDismiss(this); Fragment.OnDestroyView(); });
        }

        /// <summary>Closes the dialog as cancelled: its fragment hears of the cancel before the dismiss.</summary>
        public void Cancel()
        {
            if (IsShowing && Fragment != null) AndroidHost.Post(() => Fragment.OnCancel(this));
            Dismiss();
        }

        /// <summary>The back key: closes the dialog when it is cancelable.</summary>
        internal void Back() { if (_cancelable) Cancel(); }
    }

    public class AlertDialog : Dialog
    {
        internal string Message;
        internal readonly Dictionary<DialogButtonType, (string Text, EventHandler<DialogClickEventArgs> Handler)> Buttons =
            new Dictionary<DialogButtonType, (string, EventHandler<DialogClickEventArgs>)>();
        internal string[] Items;
        internal Action<int> ItemClick;

        protected AlertDialog(Context context) : base(context) { }

        public void SetMessage(string message) => Message = message;

        /// <summary>A button or list item is touched: its handler runs and the dialog closes.</summary>
        internal void Press(int which)
        {
            if (which >= 0)
            {
                if (Items == null || which >= Items.Length) throw new ArgumentException("no item " + which);
                ItemClick?.Invoke(which);
            }
            else
            {
                if (!Buttons.TryGetValue((DialogButtonType)which, out var b)) throw new ArgumentException("no such button");
                b.Handler?.Invoke(this, new DialogClickEventArgs(which));
            }
            Dismiss();
        }

        public class Builder : Java.Lang.Object
        {
            readonly AlertDialog _dialog;
            /// <summary>
            /// Create and Show always return the single dialog made here. Setter calls made after
            /// Create still change that same dialog. Android's Builder makes a new AlertDialog on
            /// each call.
            /// </summary>
            public Builder(Context context) { _dialog = new AlertDialog(context); }
            public Builder SetTitle(string title) { _dialog.SetTitle(title); return this; }
            public Builder SetTitle(int resId) { _dialog.SetTitle(resId); return this; }
            public Builder SetMessage(string message) { _dialog.Message = message; return this; }
            public Builder SetMessage(int resId) { _dialog.Message = _dialog.Context.GetString(resId); return this; }
            public Builder SetCancelable(bool cancelable) { _dialog.SetCancelable(cancelable); return this; }
            public Builder SetView(View view) { _dialog.ContentView = view; return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(DialogButtonType.Positive, text, handler);
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(DialogButtonType.Negative, text, handler);
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(DialogButtonType.Neutral, text, handler);

            Builder Button(DialogButtonType type, string text, EventHandler<DialogClickEventArgs> handler)
            {
                _dialog.Buttons[type] = (text, handler);
                return this;
            }

            public Builder SetItems(string[] items, IDialogInterfaceOnClickListener listener)
            {
                _dialog.Items = items;
                _dialog.ItemClick = which => listener?.OnClick(_dialog, which);
                return this;
            }

            public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler)
            {
                _dialog.Items = items;
                _dialog.ItemClick = which => handler?.Invoke(_dialog, new DialogClickEventArgs(which));
                return this;
            }

            public AlertDialog Create() => _dialog;
            public AlertDialog Show() { _dialog.Show(); return _dialog; }
        }
    }

    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context) { }

        /// <summary>
        /// The indeterminate argument is ignored, and no progress bar is shown. Android uses this
        /// argument to decide whether the progress bar is indeterminate.
        /// </summary>
        public static ProgressDialog Show(Context context, string title, string message, bool indeterminate)
        {
            var dialog = new ProgressDialog(context);
            dialog.SetTitle(title);
            dialog.SetMessage(message);
            dialog.Show();
            return dialog;
        }
    }

    public class DatePickerDialog : AlertDialog
    {
        public interface IOnDateSetListener
        {
            void OnDateSet(DatePicker view, int year, int month, int dayOfMonth);
        }

        public DatePickerDialog(Context context, IOnDateSetListener listener, int year, int month, int dayOfMonth) : base(context)
        {
            var picker = new DatePicker(context) { Id = DatePicker.PickerId };
            picker.Text = $"{year:D4}-{month + 1:D2}-{dayOfMonth:D2}";
            ContentView = picker;
            Buttons[DialogButtonType.Positive] = ("OK", (s, e) =>
            {
                var d = DateTime.Parse(picker.Text, System.Globalization.CultureInfo.InvariantCulture);
                listener.OnDateSet(picker, d.Year, d.Month - 1, d.Day);
            });
            Buttons[DialogButtonType.Negative] = ("Cancel", null);
        }
    }

    public class TimePickerDialog : AlertDialog
    {
        public interface IOnTimeSetListener
        {
            void OnTimeSet(TimePicker view, int hourOfDay, int minute);
        }

        /// <summary>
        /// The is24HourView argument is ignored, and the picker text is always in HH:mm form.
        /// Android uses this argument to choose between 12-hour and 24-hour display.
        /// </summary>
        public TimePickerDialog(Context context, IOnTimeSetListener listener, int hourOfDay, int minute, bool is24HourView) : base(context)
        {
            var picker = new TimePicker(context) { Id = DatePicker.PickerId };
            picker.Text = $"{hourOfDay:D2}:{minute:D2}";
            ContentView = picker;
            Buttons[DialogButtonType.Positive] = ("OK", (s, e) =>
            {
                var t = TimeSpan.Parse(picker.Text, System.Globalization.CultureInfo.InvariantCulture);
                listener.OnTimeSet(picker, t.Hours, t.Minutes);
            });
            Buttons[DialogButtonType.Negative] = ("Cancel", null);
        }
    }

    public class Fragment : Java.Lang.Object
    {
        public Activity Activity { get; internal set; }
        public Context Context => Activity;
        public FragmentManager FragmentManager => Activity?.FragmentManager;
        public Content.Res.Resources Resources => Activity.Resources;
        public View View { get; internal set; }
        public Bundle Arguments { get; set; }
        public string GetString(int resId) => Resources.GetString(resId);
        public string GetString(int resId, params object[] args) => Resources.GetString(resId, args);
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo) { }
        public virtual bool OnContextItemSelected(IMenuItem item) => false;
        public virtual void OnDestroyView() { }
        public void RegisterForContextMenu(View view) => view.ContextMenuOwner = this;
    }

    public class DialogFragment : Fragment
    {
        public Dialog Dialog { get; private set; }
        public bool Cancelable { get; set; } = true;

        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new Dialog(Activity);
        public virtual void OnCancel(IDialogInterface dialog) { }
        public virtual void OnDismiss(IDialogInterface dialog) => Activity = null;

        /// <summary>
        /// The tag is dropped in both Show overloads. Android registers the fragment under the tag
        /// in its FragmentManager.
        /// </summary>
        public void Show(FragmentManager manager, string tag) => Show(manager.BeginTransaction(), tag);

        public int Show(FragmentTransaction transaction, string tag)
        {
            transaction.Add(this);
            return transaction.Commit();
        }

        public virtual void Dismiss() => Dialog?.Dismiss();

        /// <summary>Attaches the fragment to its activity and shows it, as a committed transaction does.</summary>
        internal void Attach(Activity activity)
        {
            if (activity.Finished) return;
            Activity = activity;
            Dialog = OnCreateDialog(null);
            Dialog.Fragment = this;
            Dialog.SetCancelable(Cancelable);
            View = OnCreateView(LayoutInflater.From(activity), null, null);
            if (View != null) Dialog.SetContentView(View);
            Dialog.Show();
        }
    }

    public class FragmentManager : Java.Lang.Object
    {
        internal readonly Activity Activity;
        internal FragmentManager(Activity activity) { Activity = activity; }
        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        readonly FragmentManager _manager;
        readonly List<Action> _ops = new List<Action>();
        internal FragmentTransaction(FragmentManager manager) { _manager = manager; }

        internal void Add(DialogFragment fragment) => _ops.Add(() => fragment.Attach(_manager.Activity));

        /// <summary>Runs the transaction on the UI thread after the current message, as Android does.</summary>
        public int Commit()
        {
            var ops = _ops.ToList();
            AndroidHost.Post(() => { foreach (var op in ops) op(); });
            // Commit always returns 0 here. Android returns the back-stack entry's identifier, or
            // a negative number when the transaction was not added to the back stack.
            return 0;
        }
    }
}

namespace Android.Widget
{
    /// <summary>The picker of a DatePickerDialog: its text is the date, yyyy-MM-dd.</summary>
    public class DatePicker : EditText
    {
        internal const int PickerId = 16908000;
        public DatePicker(Context context) : base(context) { }
    }

    /// <summary>The picker of a TimePickerDialog: its text is the time, HH:mm.</summary>
    public class TimePicker : EditText
    {
        public TimePicker(Context context) : base(context) { }
    }
}
