// Stand-in for Android.Views and Android.Widget (Mono.Android): views keep their state and raise
// their events; LayoutInflater builds them from the app's Resources/layout/*.xml.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Runtime;
using Android.Widget;

namespace Android.Views
{
    /// <summary>
    /// Views form a tree through Parent and Children, and the root of each tree records which view
    /// has the focus. LayoutInflater builds the tree from layout XML by matching each tag to a view
    /// class by its simple name.
    /// </summary>
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

    public class View : Java.Lang.Object
    {
        public View(Context context) { Context = context; }
        public Context Context { get; }
        public int Id { get; set; } = -1;
        public ViewStates Visibility { get; set; }
        public bool Enabled { get; set; } = true;
        public ViewGroup Parent { get; internal set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public event EventHandler Click;
        public event EventHandler<LongClickEventArgs> LongClick;
        public event EventHandler<TouchEventArgs> Touch;
        public event EventHandler<FocusChangeEventArgs> FocusChange;
        internal object ContextMenuOwner;
        internal string Background;
        View _focused;

        public class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(MotionEvent e) { Event = e; }
            public MotionEvent Event { get; }
            public bool Handled { get; set; } = true;
        }

        public class FocusChangeEventArgs : EventArgs
        {
            public FocusChangeEventArgs(bool hasFocus) { HasFocus = hasFocus; }
            public bool HasFocus { get; }
        }

        public void Post(Action action) => AndroidHost.Post(action);
        public void SetBackgroundColor(Android.Graphics.Color color) => Background = color.ToString();
        public void SetBackgroundResource(int resid) => Background = resid.ToString();
        /// <summary>Takes the focus of its window; the view that had it hears that it lost it.</summary>
        public bool RequestFocus()
        {
            // No focusable check is made, so any view takes the focus, even one Android would
            // refuse.
            var root = this;
            while (root.Parent != null) root = root.Parent;
            if (root._focused == this) return true;
            var old = root._focused;
            root._focused = this;
            old?.FocusChange?.Invoke(old, new FocusChangeEventArgs(false));
            FocusChange?.Invoke(this, new FocusChangeEventArgs(true));
            return true;
        }

        internal static bool Visible(View v)
        {
            for (; v != null; v = v.Parent) if (v.Visibility != ViewStates.Visible) return false;
            return true;
        }

        /// <summary>A window comes up: its first text field takes the focus, after the current message.</summary>
        internal static void FocusFirst(View root)
        {
            var field = root?.Tree().OfType<EditText>().FirstOrDefault(v => v.Enabled && Visible(v));
            if (field != null) AndroidHost.Post(() => { if (root._focused == null) field.RequestFocus(); });
        }

        /// <summary>A finger touches the view and lifts: Touch down and up; unless the listener
        /// consumes the lift, a text field takes the focus and the click follows.</summary>
        internal void Tap()
        {
            if (!Enabled) return;
            if (Touch != null)
            {
                Touch(this, new TouchEventArgs(new MotionEvent(MotionEventActions.Down)));
                var up = new TouchEventArgs(new MotionEvent(MotionEventActions.Up));
                Touch(this, up);
                if (up.Handled) return;
            }
            if (this is EditText) RequestFocus();
            PerformClick();
        }

        public class LongClickEventArgs : EventArgs
        {
            public bool Handled { get; set; } = true;
        }

        public virtual bool PerformClick()
        {
            if (Click == null) return false;
            Click(this, EventArgs.Empty);
            return true;
        }

        public View FindViewById(int id) => Find(id);
        public T FindViewById<T>(int id) where T : View => (T)Find(id);
        internal virtual View Find(int id) => Id == id ? this : null;
        internal virtual IEnumerable<View> Tree() { yield return this; }

        /// <summary>The text a person reads on this view, for the console.</summary>
        internal virtual string Shown => null;
    }

    public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3 }

    public class MotionEvent : Java.Lang.Object
    {
        internal MotionEvent(MotionEventActions action) { Action = action; }
        public MotionEventActions Action { get; }
    }

    public class ViewGroup : View
    {
        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;
            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public int Width { get; set; }
            public int Height { get; set; }
        }

        internal readonly List<View> Children = new List<View>();
        public ViewGroup(Context context) : base(context) { }
        public View GetChildAt(int index) => Children[index];
        /// <summary>
        /// Android throws when the child already has a parent; here the child is moved without
        /// being removed from the old parent's children.
        /// </summary>
        public virtual void AddView(View child) { child.Parent = this; Children.Add(child); }
        internal override View Find(int id) => Id == id ? this : Children.Select(c => c.Find(id)).FirstOrDefault(v => v != null);
        internal override IEnumerable<View> Tree() => new[] { (View)this }.Concat(Children.SelectMany(c => c.Tree()));
    }

    public class LayoutInflater : Java.Lang.Object
    {
        /// <summary>A view class of a library the app uses, named in full in the layout (com.x.y.Name).</summary>
        static Type LibraryView(string name) => AndroidHost.App.GetReferencedAssemblies().Select(System.Reflection.Assembly.Load)
            .SelectMany(a => a.GetTypes()).FirstOrDefault(t => typeof(View).IsAssignableFrom(t) && string.Equals(t.FullName, name, StringComparison.OrdinalIgnoreCase));

        static readonly XNamespace A = "http://schemas.android.com/apk/res/android";
        readonly Context _context;
        internal LayoutInflater(Context context) { _context = context; }
        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var file = AndroidHost.ResourceFile("layout", AndroidHost.ResourceName("Layout", resource));
            var view = Build(XDocument.Load(file).Root);
            // When a root is given but not attached to, its layout parameters are not applied to
            // the view, unlike Android.
            if (root != null && attachToRoot) { root.AddView(view); return root; }
            return view;
        }

        View Build(XElement e)
        {
            var name = e.Name.LocalName;
            // An unknown tag becomes a LinearLayout or a plain View instead of the
            // InflateException Android throws.
            var type = typeof(View).Assembly.GetTypes().FirstOrDefault(t => typeof(View).IsAssignableFrom(t) && t.Name == name.Split('.').Last())
                ?? (name.Contains('.') ? LibraryView(name) : null)
                ?? (e.HasElements ? typeof(LinearLayout) : typeof(View));
            var view = (View)Activator.CreateInstance(type, _context);
            var id = (string)e.Attribute(A + "id");
            if (id != null) view.Id = AndroidHost.ResourceId("Id", id.Substring(id.IndexOf('/') + 1));
            var visibility = (string)e.Attribute(A + "visibility");
            if (visibility != null) view.Visibility = Enum.Parse<ViewStates>(visibility, true);
            if (view is TextView tv)
            {
                tv.Text = Content.Res.Resources.Resolve((string)e.Attribute(A + "text")) ?? "";
                tv.Hint = Content.Res.Resources.Resolve((string)e.Attribute(A + "hint"));
            }
            if (view is CompoundButton cb) cb.Checked = (string)e.Attribute(A + "checked") == "true";
            if (view is ViewGroup g) foreach (var c in e.Elements()) g.AddView(Build(c));
            return view;
        }
    }
}

namespace Android.Widget
{
    using Android.Views;

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
        public new class LayoutParams : ViewGroup.LayoutParams { public LayoutParams(int width, int height) : base(width, height) { } }
    }

    public class RadioGroup : LinearLayout { public RadioGroup(Context context) : base(context) { } }
    public class RelativeLayout : ViewGroup { public RelativeLayout(Context context) : base(context) { } }
    public class FrameLayout : ViewGroup { public FrameLayout(Context context) : base(context) { } }
    public class ScrollView : FrameLayout { public ScrollView(Context context) : base(context) { } }

    public class TextView : View
    {
        string _text = "";
        public TextView(Context context) : base(context) { }
        public virtual string Text
        {
            get => _text;
            set
            {
                var old = _text;
                _text = value ?? "";
                TextChanged?.Invoke(this, new Android.Text.TextChangedEventArgs(_text, 0, old.Length, _text.Length));
            }
        }
        public event EventHandler<Android.Text.TextChangedEventArgs> TextChanged;
        public string Hint { get; set; }
        /// <summary>
        /// The colour is ignored and not kept.
        /// </summary>
        public void SetTextColor(Android.Graphics.Color color) { }
        internal override string Shown => Text;
    }


    public class EditText : TextView { public EditText(Context context) : base(context) { } }
    public class Button : TextView { public Button(Context context) : base(context) { } }

    public class CompoundButton : Button
    {
        bool _checked;
        public CompoundButton(Context context) : base(context) { }
        public event EventHandler<CheckedChangeEventArgs> CheckedChange;
        public bool Checked
        {
            get => _checked;
            set { if (_checked == value) return; _checked = value; CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value)); }
        }
        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; }
            public bool IsChecked { get; }
        }
        public override bool PerformClick() { Checked = !Checked; base.PerformClick(); return true; }
        internal override string Shown => (Checked ? "[x] " : "[ ] ") + Text;
    }

    public class CheckBox : CompoundButton { public CheckBox(Context context) : base(context) { } }
    public class Switch : CompoundButton { public Switch(Context context) : base(context) { } }

    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context) { CheckedChange += (s, e) =>
        {
            if (e.IsChecked && Parent is RadioGroup g)
                foreach (var r in g.Children.OfType<RadioButton>().Where(r => r != this)) r.Checked = false;
        }; }
        /// <summary>
        /// Android's RadioButton also calls its click listeners; here Click is never raised.
        /// </summary>
        public override bool PerformClick() { if (!Checked) Checked = true; return true; }
    }

    public class SeekBar : View
    {
        public SeekBar(Context context) : base(context) { }
        /// <summary>
        /// Android clamps progress to the bar's range and reports the change; here any value is
        /// stored without notice.
        /// </summary>
        public int Progress { get; set; }
        internal override string Shown => Progress.ToString();
    }

    public class ImageView : View
    {
        string _image;
        public ImageView(Context context) : base(context) { }
        public void SetImageResource(int resId) => _image = AndroidHost.ResourceName("Drawable", resId);
        internal override string Shown => _image;
    }

    public enum ToastLength { Short = 0, Long = 1 }

    public class Toast : Java.Lang.Object
    {
        readonly string _text;
        Toast(string text) { _text = text; View = new View(Android.App.Application.Context); }
        public View View { get; set; }
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);
        public static Toast MakeText(Context context, int resId, ToastLength duration) => new Toast(context.GetString(resId));
        /// <summary>
        /// The duration is ignored; the text is only added to the host's toast list.
        /// </summary>
        public void Show() { lock (AndroidHost.Toasts) AndroidHost.Toasts.Add("toast: " + _text); }
    }
}
