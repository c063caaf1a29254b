// Stands in for the BottomNavigationBar library (a port of BottomBar): the bar below the dashboard's pages.
// Its item container holds one TextView per tab (the tab's title); a click on one selects it and tells the
// listener, as a tap does (SelectTabAtPosition selects without telling it). The bar measures to the item
// container's height, 56dp. Colours, text appearance, typeface and modes are kept as given.
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using BottomNavigationBar.Listeners;

namespace BottomNavigationBar.Listeners
{
    public interface IOnTabClickListener
    {
        void OnTabSelected(int position);
        void OnTabReSelected(int position);
    }
}

namespace BottomNavigationBar
{
    public class BottomBarTab : Java.Lang.Object
    {
        public BottomBarTab(Drawable icon, string title)
        {
            Icon = icon;
            Title = title;
        }

        public Drawable Icon { get; }

        public string Title { get; }
    }

    public class BottomBarBadge : TextView
    {
        internal BottomBarBadge(Context context, int tabPosition, string backgroundColorHex, int initialCount) : base(context)
        {
            TabPosition = tabPosition;
            SetBackgroundColor(Color.ParseColor(backgroundColorHex));
            Count = initialCount;
        }

        public int TabPosition { get; }

        public int Count
        {
            get => int.TryParse(Text, out var count) ? count : 0;
            set => Text = value.ToString();
        }

        public long AnimationDuration { get; set; }

        public bool AutoShowAfterUnSelection { get; set; }

        public bool IsVisible { get; private set; } = true;

        /// <summary>
        /// Only IsVisible changes, and animate is ignored; the library's badge scales itself in or
        /// out, while here nothing about the view's look changes.
        /// </summary>
        public void Show(bool animate)
        {
            IsVisible = true;
        }

        public void Hide(bool animate)
        {
            IsVisible = false;
        }
    }

    public class BottomBar : FrameLayout
    {
        readonly List<BottomBarTab> _items = new List<BottomBarTab>();
        IOnTabClickListener _listener;

        public BottomBar(Context context) : base(context)
        {
            ItemContainer = new LinearLayout(context);
            AddView(ItemContainer);
        }

        public LinearLayout ItemContainer { get; }

        public IList<BottomBarTab> Items => _items;

        public IList<BottomBarBadge> Badges { get; } = new List<BottomBarBadge>();

        public int CurrentTabPosition { get; private set; }

        public bool IsTabletMode { get; private set; } = true;

        public bool IsFixedMode { get; private set; }

        public GravityFlags Gravity { get; private set; }

        public Color FixedInactiveIconColor { get; private set; }

        public Color ActiveTabColor { get; private set; }

        public int TextAppearance { get; private set; }

        public Typeface TypeFace { get; private set; }

        public void NoTabletGoodness() => IsTabletMode = false;

        public void UseFixedMode() => IsFixedMode = true;

        public void SetGravity(GravityFlags gravity) => Gravity = gravity;

        public void SetFixedInactiveIconColor(Color color) => FixedInactiveIconColor = color;

        public void SetActiveTabColor(Color color) => ActiveTabColor = color;

        public void SetTextAppearance(int resId) => TextAppearance = resId;

        public void SetTypeFace(Typeface typeface) => TypeFace = typeface;

        public void SetOnTabClickListener(IOnTabClickListener listener) => _listener = listener;

        public void SetItems(params BottomBarTab[] bottomBarTabs)
        {
            _items.Clear();
            _items.AddRange(bottomBarTabs);
            for (var i = 0; i < bottomBarTabs.Length; i++)
            {
                var position = i;
                var tabView = new TextView(Context) { Text = bottomBarTabs[i].Title };
                tabView.Click += (sender, e) =>
                {
                    if (position == CurrentTabPosition)
                    {
                        _listener?.OnTabReSelected(position);
                        return;
                    }
                    CurrentTabPosition = position;
                    _listener?.OnTabSelected(position);
                };
                ItemContainer.AddView(tabView);
            }
            CurrentTabPosition = 0;
        }

        /// <summary>
        /// Nothing is redrawn and animate is ignored, so only the position moves; a later tap on
        /// this tab then reports a reselection instead of a selection.
        /// </summary>
        public void SelectTabAtPosition(int position, bool animate)
        {
            CurrentTabPosition = position;
        }

        /// <summary>
        /// badgeSize is ignored, and the badge is not placed over the tab's view as the library
        /// places it: it is only listed in Badges, which is the one way to reach it.
        /// </summary>
        public BottomBarBadge MakeBadgeForTabAt(int tabPosition, string backgroundColorHex, int initialCount, int badgeSize)
        {
            var badge = new BottomBarBadge(Context, tabPosition, backgroundColorHex, initialCount);
            Badges.Add(badge);
            return badge;
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            var barHeight = (int)(56 * Context.Resources.DisplayMetrics.Density);
            ItemContainer.Measure(widthMeasureSpec, MeasureSpec.MakeMeasureSpec(barHeight, MeasureSpecMode.Exactly));
            SetMeasuredDimension(MeasureSpec.GetSize(widthMeasureSpec), ItemContainer.MeasuredHeight);
        }
    }
}
