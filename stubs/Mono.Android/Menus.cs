// Stand-in for the menus and windows of Android.Views (Mono.Android): options and context menus,
// MenuInflater reading the app's Resources/menu/*.xml, popup menus, Window, ContextThemeWrapper, and
// the framework's own resource numbers (Android.Resource).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Runtime;

namespace Android
{
    /// <summary>
    /// Menus keep their items in a list, and MenuInflater fills one from the app's menu XML. A
    /// popup menu joins the host's window list when shown and leaves it when an item is chosen; the
    /// choice then reaches the MenuItemClick handlers.
    /// </summary>
    public static class Resource
    {
        public static class Id { public const int Home = 16908332; }
        public static class Layout { public const int SimpleListItem1 = 17367043; public const int SimpleSpinnerDropDownItem = 17367049; }
        public static class Style { public const int ThemeHoloNoActionBarFullscreen = 16973933; }
    }
}

namespace Android.Views
{
    public interface IMenuItem
    {
        int ItemId { get; }
        string TitleFormatted { get; }
        IContextMenuContextMenuInfo MenuInfo { get; }
        bool IsVisible { get; }
        IMenuItem SetVisible(bool visible);
    }

    public interface IMenu
    {
        IMenuItem Add(int groupId, int itemId, int order, string title);
        IMenuItem FindItem(int id);
    }

    public interface IContextMenu : IMenu { }

    public interface IContextMenuContextMenuInfo { }

    /// <summary>An options, context or popup menu: its items in order.</summary>
    internal class Menu : Java.Lang.Object, IContextMenu, IOwnedWindow
    {
        internal class Item : Java.Lang.Object, IMenuItem
        {
            public int ItemId { get; internal set; }
            public string TitleFormatted { get; internal set; }
            public IContextMenuContextMenuInfo MenuInfo { get; internal set; }
            public bool IsVisible { get; private set; } = true;
            public IMenuItem SetVisible(bool visible) { IsVisible = visible; return this; }
        }

        internal readonly List<Item> Items = new List<Item>();
        internal Action<IMenuItem> Selected;
        public Activity Owner { get; internal set; }

        /// <summary>
        /// Unlike Android, groupId and order are ignored here, so items stay in the order they were
        /// added.
        /// </summary>
        public IMenuItem Add(int groupId, int itemId, int order, string title)
        {
            var item = new Item { ItemId = itemId, TitleFormatted = title };
            Items.Add(item);
            return item;
        }

        public IMenuItem FindItem(int id) => Items.FirstOrDefault(i => i.ItemId == id);
        internal List<Item> Visible => Items.Where(i => i.IsVisible).ToList();

        /// <summary>Item N of the shown menu is touched: the menu closes and its owner hears of the choice.</summary>
        internal void Choose(int n)
        {
            var items = Visible;
            if (n < 0 || n >= items.Count) throw new ArgumentException("no menu item " + n);
            AndroidHost.Windows.Remove(this);
            Selected(items[n]);
        }
    }

    public class MenuInflater : Java.Lang.Object
    {
        static readonly XNamespace A = "http://schemas.android.com/apk/res/android";
        readonly Context _context;
        internal MenuInflater(Context context) { _context = context; }

        public void Inflate(int menuRes, IMenu menu)
        {
            var doc = XDocument.Load(AndroidHost.ResourceFile("menu", AndroidHost.ResourceName("Menu", menuRes)));
            // Only item elements and their id, title and visible attributes are read. Items of a
            // submenu land in this same menu, where Android would build a separate submenu.
            foreach (var e in doc.Descendants("item"))
            {
                var id = (string)e.Attribute(A + "id");
                var item = menu.Add(0, id == null ? 0 : AndroidHost.ResourceId("Id", id.Substring(id.IndexOf('/') + 1)), 0,
                    Content.Res.Resources.Resolve((string)e.Attribute(A + "title")));
                if ((string)e.Attribute(A + "visible") == "false") item.SetVisible(false);
            }
        }
    }

    public enum WindowFeatures { NoTitle = 1 }

    [Flags]
    public enum WindowManagerFlags { KeepScreenOn = 128, Fullscreen = 1024 }

    public class Window : Java.Lang.Object
    {
        internal WindowManagerFlags Flags;
        public bool RequestFeature(WindowFeatures featureId) => true;
        public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask) => Flags = (Flags & ~mask) | (flags & mask);
    }

    public class ContextThemeWrapper : ContextWrapper
    {
        public ContextThemeWrapper(Context context, int themeResId) : base(context) { }
    }
}

namespace Android.Widget
{
    using Android.Views;

    public class PopupMenu : Java.Lang.Object
    {
        readonly Menu _menu = new Menu();
        readonly Context _context;

        public PopupMenu(Context context, View anchor)
        {
            _context = context;
            _menu.Owner = context as Activity ?? AndroidHost.TopActivity;
            _menu.Selected = item => MenuItemClick?.Invoke(this, new MenuItemClickEventArgs(item));
        }

        public IMenu Menu => _menu;
        public event EventHandler<MenuItemClickEventArgs> MenuItemClick;
        public void Inflate(int menuRes) => new MenuInflater(_context).Inflate(menuRes, _menu);
        public void Show() { if (!AndroidHost.Windows.Contains(_menu)) AndroidHost.Windows.Add(_menu); }

        public class MenuItemClickEventArgs : EventArgs
        {
            public MenuItemClickEventArgs(IMenuItem item) { Item = item; }
            public IMenuItem Item { get; }
            public bool Handled { get; set; } = true;
        }
    }
}
