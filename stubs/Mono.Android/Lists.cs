// Stand-in for the list widgets of Android.Widget (Mono.Android): AdapterView, ListView, Spinner and
// the adapters that fill them. Rows are the views the adapter's GetView makes; a list keeps its
// checked rows, a spinner its selection, and both raise their item events.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public interface IAdapter
    {
        int Count { get; }
        long GetItemId(int position);
        View GetView(int position, View convertView, ViewGroup parent);
    }

    public interface IListAdapter : IAdapter { }
    public interface ISpinnerAdapter : IAdapter { }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        internal event Action Changed;
        public abstract int Count { get; }
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
        /// <summary>
        /// In this stub GetItem is virtual and returns null for every position. In Android's
        /// BaseAdapter it is abstract, so each adapter must supply it.
        /// </summary>
        public virtual Java.Lang.Object GetItem(int position) => null;
        public void NotifyDataSetChanged() => Changed?.Invoke();
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int position] { get; }
    }

    public class ArrayAdapter<T> : BaseAdapter<T>
    {
        readonly Context _context;
        readonly int _resource;
        readonly List<T> _objects;

        public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects)
        {
            _context = context;
            _resource = textViewResourceId;
            _objects = objects as List<T> ?? objects.ToList();
        }

        public override int Count => _objects.Count;
        public override T this[int position] => _objects[position];
        public override long GetItemId(int position) => position;

        /// <summary>
        /// The convertView argument is never reused, and a new row view is made on every call.
        /// Android's ArrayAdapter fills a given convertView instead of inflating a new one.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // Framework layouts (0x01…) are a single TextView; the app's own are inflated.
            var view = _resource >> 24 == 1 ? new TextView(_context) : LayoutInflater.From(_context).Inflate(_resource, parent, false);
            // An app layout that is not itself a TextView has its first TextView filled. Android's
            // ArrayAdapter instead throws unless that layout is a TextView or a TextView id is
            // given.
            var text = view as TextView ?? view.Tree().OfType<TextView>().First();
            text.Text = _objects[position]?.ToString();
            return view;
        }
    }

    public abstract class AdapterView : ViewGroup
    {
        protected AdapterView(Context context) : base(context) { }
        internal abstract IAdapter Rows { get; }
        public int Count => Rows?.Count ?? 0;
        public event EventHandler<ItemClickEventArgs> ItemClick;
        public event EventHandler<ItemLongClickEventArgs> ItemLongClick;
        public event EventHandler<ItemSelectedEventArgs> ItemSelected;

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }

        public class ItemLongClickEventArgs : ItemClickEventArgs
        {
            public ItemLongClickEventArgs(AdapterView parent, View view, int position, long id) : base(parent, view, position, id) { }
            public bool Handled { get; set; } = true;
        }

        public class ItemSelectedEventArgs : ItemClickEventArgs
        {
            public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id) : base(parent, view, position, id) { }
        }

        public class AdapterContextMenuInfo : Java.Lang.Object, IContextMenuContextMenuInfo
        {
            public AdapterContextMenuInfo(View targetView, int position, long id) { TargetView = targetView; Position = position; Id = id; }
            public View TargetView { get; }
            public int Position { get; }
            public long Id { get; }
        }

        /// <summary>The row views, as GetView makes them.</summary>
        internal View Row(int position) => Rows.GetView(position, null, this);

        internal void CheckRow(int position)
        {
            if (position < 0 || position >= Count) throw new ArgumentException("no row " + position);
        }

        internal virtual void ClickRow(int position)
        {
            CheckRow(position);
            ItemClick?.Invoke(this, new ItemClickEventArgs(this, Row(position), position, Rows.GetItemId(position)));
        }

        /// <summary>A long press on a row: ItemLongClick, or else the context menu registered for this view.</summary>
        internal void LongClickRow(int position)
        {
            CheckRow(position);
            var row = Row(position);
            long id = Rows.GetItemId(position);
            if (ItemLongClick != null)
            {
                var e = new ItemLongClickEventArgs(this, row, position, id);
                ItemLongClick(this, e);
                if (e.Handled) return;
            }
            if (ContextMenuOwner != null) ContextMenus.Open(this, new AdapterContextMenuInfo(row, position, id));
        }

        internal void RaiseSelected(int position)
        {
            if (position >= 0) ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, Row(position), position, Rows.GetItemId(position)));
        }
    }

    /// <summary>Opens a context menu for a view, as a long press does, and hands the chosen item back.</summary>
    internal static class ContextMenus
    {
        internal static void Open(View view, IContextMenuContextMenuInfo info)
        {
            var fragment = view.ContextMenuOwner as App.Fragment;
            var activity = fragment?.Activity ?? (App.Activity)view.ContextMenuOwner;
            var menu = new Menu { Owner = activity };
            if (fragment != null) fragment.OnCreateContextMenu(menu, view, info);
            else activity.OnCreateContextMenu(menu, view, info);
            if (menu.Items.Count == 0) return;
            foreach (var i in menu.Items) i.MenuInfo = info;
            menu.Selected = item => { if (!activity.OnContextItemSelected(item)) fragment?.OnContextItemSelected(item); };
            AndroidHost.Windows.Add(menu);
        }
    }

    public abstract class AdapterView<T> : AdapterView where T : IAdapter
    {
        T _adapter;
        protected AdapterView(Context context) : base(context) { }
        internal override IAdapter Rows => _adapter;

        public virtual T Adapter
        {
            get => _adapter;
            set
            {
                if (_adapter is BaseAdapter old) old.Changed -= Notified;
                _adapter = value;
                if (_adapter is BaseAdapter now) now.Changed += Notified;
                DataChanged(true);
            }
        }

        void Notified() => DataChanged(false);
        internal virtual void DataChanged(bool newAdapter) { }
    }

    public enum ChoiceMode { None = 0, Single = 1, Multiple = 2 }

    public class ListView : AdapterView<IListAdapter>
    {
        SparseBooleanArray _checked = new SparseBooleanArray();
        public ListView(Context context) : base(context) { }
        public ChoiceMode ChoiceMode { get; set; }
        public SparseBooleanArray CheckedItemPositions => ChoiceMode != ChoiceMode.None ? _checked : null;
        public bool IsItemChecked(int position) => _checked.Get(position);
        /// <summary>
        /// SetSelection has an empty body here, so it neither scrolls nor selects a row. On Android
        /// it moves the list to the given position.
        /// </summary>
        public void SetSelection(int position) { }

        public void SetItemChecked(int position, bool value)
        {
            if (ChoiceMode == ChoiceMode.None) return;
            if (ChoiceMode == ChoiceMode.Single && value) _checked = new SparseBooleanArray();
            _checked.Put(position, value);
        }

        public void ClearChoices() => _checked = new SparseBooleanArray();
        internal override void DataChanged(bool newAdapter) { if (newAdapter) ClearChoices(); }

        internal override void ClickRow(int position)
        {
            CheckRow(position);
            if (ChoiceMode == ChoiceMode.Multiple) SetItemChecked(position, !IsItemChecked(position));
            else if (ChoiceMode == ChoiceMode.Single) SetItemChecked(position, true);
            base.ClickRow(position);
        }

        /// <summary>
        /// GetChildAt takes an adapter position and builds a new row view each time. Android counts
        /// only the children on screen, starting from the first visible row, and returns existing
        /// views.
        /// </summary>
        public new View GetChildAt(int index) => index >= 0 && index < Count ? Row(index) : null;
    }

    public class Spinner : AdapterView<ISpinnerAdapter>
    {
        int _selected = -1, _notified = -1;
        public Spinner(Context context) : base(context) { }
        public int SelectedItemPosition => _selected;
        public long SelectedItemId => _selected < 0 ? long.MinValue : Rows.GetItemId(_selected);
        public void SetSelection(int position) => Select(position);

        /// <summary>A new adapter starts at its first item and is announced again; new data keeps the selection.</summary>
        internal override void DataChanged(bool newAdapter)
        {
            if (newAdapter) _notified = -1;
            Select(Count == 0 ? -1 : newAdapter ? 0 : Math.Min(Math.Max(_selected, 0), Count - 1));
        }

        /// <summary>Android tells the listener of a new selection after the current message, once.</summary>
        void Select(int position)
        {
            if (position >= Count) return;
            _selected = position;
            AndroidHost.Post(() =>
            {
                if (_notified == _selected) return;
                _notified = _selected;
                RaiseSelected(_selected);
            });
        }

        internal override void ClickRow(int position) { CheckRow(position); Select(position); }
    }
}

namespace Android.Util
{
    public class SparseBooleanArray : Java.Lang.Object
    {
        readonly SortedDictionary<int, bool> _values = new SortedDictionary<int, bool>();
        public bool Get(int key) => _values.TryGetValue(key, out var v) && v;
        public void Put(int key, bool value) => _values[key] = value;
    }
}
