/*
 * Renders a DashboardView as a native bottom tab bar, with the selected child page shown above it.
 * On an element change, the old element is cleared and a BottomBar is built from the element's
 * Children, one icon-and-title tab per page, with a badge on tab index 1 that follows badgeCount.
 * Tab clicks return through IOnTabClickListener to OnTabSelected, which runs LoadPageContent(int),
 * then ShowPage, then LoadPageContent(Page); that last step hides the previous page renderer and
 * creates or re-shows the new one. OnLayout pins the bar to the bottom and lays out the current
 * page in the space left. These paths share _bottomBar, badge and _currentPage.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Views;
using Android.Widget;
using BottomNavigationBar.Listeners;
using JobseekerApp.Droid.Renderers;
using JobseekerApp.Helpers;
using JobseekerApp.Model;
using JobseekerApp.Resources;
using JobseekerApp.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using BottomNavigationBar;
using Android.Graphics;

[assembly: ExportRenderer(typeof (DashboardView), typeof (DashboardViewRenderer))]

namespace JobseekerApp.Droid.Renderers
{
    internal class DashboardViewRenderer : VisualElementRenderer<DashboardView>, IOnTabClickListener
    {
        private BottomBar _bottomBar;
        /// <summary>
        /// The badge shows when Count is above zero and hides otherwise, both here and on tab
        /// selection.
        /// </summary>
        private BottomBarBadge badge;
        /// <summary>
        /// The page whose renderer is visible; renderers of pages shown earlier stay attached but
        /// invisible.
        /// </summary>
        private Page _currentPage;

        public DashboardViewRenderer()
        {
            // With AutoPackage off, the base renderer adds no child renderers, so this class adds
            // the bar and page views itself with AddView.
            AutoPackage = false;
        }

        /// <summary>
        /// Used for tab switches requested by the element's ChangeTabHandler: moves the bar's
        /// selection, then loads the page as a click would.
        /// </summary>
        public void OnChangedTab(int position)
        {
            if(_bottomBar != null)
                _bottomBar.SelectTabAtPosition(position, true);

            OnTabSelected(position);
        }

        /// <summary>
        /// Click callback: refreshes the badge's visibility before switching the page.
        /// </summary>
        public void OnTabSelected(int position)
        {
            if(badge != null)
            {
                if(badge.Count > 0)
                    badge.Show(true);
                else
                    badge.Hide(true);
            }
            LoadPageContent(position);
        }

        public void OnTabReSelected(int position)
        {
            // NOP
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if(Element == null)
                return;

            // Only the badge count property is handled, and the native badge is updated through
            // the main thread.
            if(e.PropertyName == DashboardView._badgeCount.PropertyName)
            {
                if(badge != null)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        badge.Count = Element.badgeCount;
                        if (badge.Count > 0)
                            badge.Show(true);
                        else
                            badge.Hide(true);
                    });
                }
            }
        }

        protected override void OnElementChanged(ElementChangedEventArgs<DashboardView> e)
        {
            base.OnElementChanged(e);

            // The old element's page renderer and bar are torn down before anything is built for
            // the new one.
            if(e.OldElement != null)
                ClearElement(e.OldElement);

            if(e.NewElement != null)
            {
                InitializeElement(e.NewElement);

                if (badge != null)
                {
                    // A nonzero count shows the badge at once; zero leaves it as MakeBadgeForTabAt
                    // created it.
                    badge.Count = e.NewElement.badgeCount;

                    if (badge.Count != 0)
                    {
                        badge.Show(true);
                    }
                }

                // The lambda receives a tab index and switches to that tab; a handler is added for
                // each new element.
                e.NewElement.ChangeTabHandler += (object sender, int es) => {
                    OnChangedTab(es);
                };
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Disposal tears down the current element's page and bar before the base cleanup.
            if(disposing)
                ClearElement(Element);

            base.Dispose(disposing);
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            try
            {
                if(Element == null)
                    return;

                if(_bottomBar == null)
                    return;

                // Sizes are in pixels from the layout bounds; for example, l=0, r=1080, t=0,
                // b=1920 gives width 1080 and height 1920.
                var width = r - l;
                var height = b - t;

                // Measure with actual height to determine real height of container
                _bottomBar.Measure(MeasureSpec.MakeMeasureSpec(width, MeasureSpecMode.Exactly), MeasureSpec.MakeMeasureSpec(height, MeasureSpecMode.AtMost));

                // Measure again with new height to force correct layout calculation
                _bottomBar.Measure(MeasureSpec.MakeMeasureSpec(width, MeasureSpecMode.Exactly), MeasureSpec.MakeMeasureSpec(_bottomBar.ItemContainer.MeasuredHeight, MeasureSpecMode.Exactly));

                var bottomBarHeight = _bottomBar.ItemContainer.MeasuredHeight;
                // The bar is anchored to the bottom edge: with b=1920 and a 168 px bar, it spans
                // 1752 to 1920.
                _bottomBar.Layout(  0, b - bottomBarHeight, width, b);

                // Forms layout uses device-independent units, so pixels are divided by density: at
                // density 3, width 1080 becomes 360 and the page height (1920-168)/3 becomes 584.
                var density = Android.Content.Res.Resources.System.DisplayMetrics.Density;
                var widthDensityAdjust = width/density;
                var heightDensityAdjust = (height - bottomBarHeight)/density;

                // Handle Current Page
                if(_currentPage != null)
                {
                    var currentPageRenderer = Platform.GetRenderer(_currentPage);
                    currentPageRenderer.Element.Measure(widthDensityAdjust, heightDensityAdjust, MeasureFlags.None);
                    currentPageRenderer.Element.Layout(new Xamarin.Forms.Rectangle(0, 0, widthDensityAdjust, heightDensityAdjust));
                    currentPageRenderer.UpdateLayout();
                }
            }
            catch(Exception ex)
            {
                // Layout errors are logged instead of rethrown.
                AnalyticsHelper.LogError(new ErrorDetails() 
                                         { Exception = ex, Message = "OnLayout - "+ex.Message });
            }
        }

        private void InitializeElement(DashboardView element)
        {
            PopulateChildren(element);
        }

        private void PopulateChildren(DashboardView element)
        {
            // Any existing bar is detached first, so repeated calls do not stack bars.
            if(_bottomBar != null)
                _bottomBar.RemoveFromParent();

            _bottomBar = CreateBottomBar(element.Children);
            AddView(_bottomBar);
            // The badge sits on the tab at index 1, in accent pink, starting at
            // element.badgeCount.
            badge = _bottomBar.MakeBadgeForTabAt(1, Colour.getColourInHex(Colour.AccentPink), element.badgeCount, 100);
            badge.AnimationDuration = 200;
            badge.AutoShowAfterUnSelection = true;

            // load current page
            LoadPageContent(0);
        }

        /// <summary>
        /// When a page is loaded, removes and disposes its renderer and native view, then the
        /// bottom bar, and resets both fields to null.
        /// </summary>
        private void ClearElement(DashboardView element)
        {
            // Unload current page
            if(_currentPage != null)
            {
                var pageRenderer = Platform.GetRenderer(_currentPage);
                if(pageRenderer != null)
                {
                    pageRenderer.ViewGroup.RemoveFromParent();
                    pageRenderer.ViewGroup.Dispose();
                    pageRenderer.Dispose();
                    _currentPage = null;
                }

                // Unload bottom bar
                if(_bottomBar != null)
                {
                    _bottomBar.RemoveFromParent();
                    _bottomBar.Dispose();
                    _bottomBar = null;
                }
            }
        }

        private BottomBar CreateBottomBar(IEnumerable<Page> pageIntents)
        {
            // The bar uses fixed mode with the tablet layout off, this renderer as its click
            // listener, grey inactive icons, a blue active tab and Open Sans Semibold loaded from
            // assets.
            BottomBar bottombar = new BottomBar(Context);
            bottombar.NoTabletGoodness();
            bottombar.SetOnTabClickListener(this);
            bottombar.UseFixedMode();
            bottombar.SetGravity(GravityFlags.Fill);

            bottombar.SetFixedInactiveIconColor(Colour.PrimaryGrey.ToAndroid());
            bottombar.SetActiveTabColor(Colour.LinkBlue.ToAndroid());
            bottombar.SetTextAppearance(Resource.Style.BrarerelBottomBarTab);
            Android.Graphics.Typeface tfSemiBold = Android.Graphics.Typeface.CreateFromAsset(Context.Assets, "OpenSans-Semibold.ttf");
            bottombar.SetTypeFace(tfSemiBold);
            PopulateBottomBarItems(bottombar, pageIntents);

            // set colors
            bottombar.ItemContainer.SetBackgroundColor(Colour.White.ToAndroid());

            return bottombar;
        }

        private void PopulateBottomBarItems(BottomBar bar, IEnumerable<Page> pages)
        {
            // Each page's Icon is converted to its file name and looked up as an Android drawable;
            // tabs follow the order of Children, so a tab's index equals its child index.
            var tabs = pages.Select(x => new BottomBarTab(Xamarin.Forms.Platform.Android.ResourceManager.GetDrawable(Context.Resources, (string)x.Icon), x.Title));
            bar.SetItems(tabs.ToArray());
        }

        private void LoadPageContent(int position)
        {
            ShowPage(position);
        }

        private void ShowPage(int position)
        {
            // The page overload sets CurrentPage again, so the element always names the page that
            // is shown.
            Element.CurrentPage = Element.Children[position];
            if(Element.CurrentPage != null)
                LoadPageContent(Element.CurrentPage);
        }

        private void LoadPageContent(Page page)
        {
            // Order matters: the outgoing page must be sent Disappearing and hidden before
            // _currentPage is replaced, or it can no longer be found.
            UnloadCurrentPage();
            _currentPage = page;
            LoadCurrentPage();

            // Ensure our page changes with us
            Element.CurrentPage = _currentPage;
        }

        private void LoadCurrentPage()
        {
            // On a page's first visit, a renderer is created and attached; on later visits it is
            // reused, Appearing is raised on a BrarerelContentPage, and the view is shown again.
            var renderer = Platform.GetRenderer(_currentPage);
            if(renderer == null)
            {
                renderer = Platform.CreateRenderer(_currentPage);
                Platform.SetRenderer(_currentPage, renderer);
                AddView(renderer.ViewGroup);
            }
            else
            {
                (_currentPage as BrarerelContentPage)?.SendAppearing();
            }
            renderer.ViewGroup.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// Hiding the view instead of removing it keeps the page's native view and state for its
        /// next visit.
        /// </summary>
        private void UnloadCurrentPage()
        {
            if(_currentPage != null)
            {
                (_currentPage as BrarerelContentPage)?.SendDisappearing();
                var pageRenderer = Platform.GetRenderer(_currentPage);
                if(pageRenderer != null)
                    pageRenderer.ViewGroup.Visibility = ViewStates.Invisible;
            }
        }
    }
}
