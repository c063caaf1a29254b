// The device's screen, showing the app's pages as Xamarin.Forms' Android platform does: the main page's renderer tree
// (Platform.CreateRenderer, which uses the renderers the app exports); Appearing and Disappearing as the main page,
// a NavigationPage's current page, a FlyoutPage's Flyout and Detail and a TabbedPage's current page change (a tabbed
// page the app renders itself keeps its tabs attached: a tab appears when first selected); popups (Rg.Plugins.Popup,
// which raises their Appearing itself) are rendered while on its stack. Each page that appears prints one line,
// "page: <type>" (NavigationPage, a plain container, prints none). DisplayAlert and DisplayActionSheet print a line and
// are answered from the answers queue (the alert's cancel button when it is empty).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace JobseekerDevice
{
    sealed class Screen
    {
        readonly SynchronizationContext _ui;
        readonly Action<string> _print;
        readonly Queue<string> _answers;
        readonly HashSet<Page> _shown = new HashSet<Page>();
        readonly Dictionary<Page, List<Page>> _children = new Dictionary<Page, List<Page>>();
        readonly List<PopupPage> _popups = new List<PopupPage>();
        Application _app;
        Page _root;

        public Screen(SynchronizationContext ui, Action<string> print, Queue<string> answers)
        {
            _ui = ui;
            _print = print;
            _answers = answers;
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, OnAlert);
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, OnActionSheet);
        }

        /// <summary>
        /// The page the user sees: the top popup, else the main page followed down through the current page of each
        /// navigation or tabbed page and the Detail (Flyout while presented) of a flyout page.
        /// </summary>
        public Page Top
        {
            get
            {
                Page page = PopupNavigation.PopupStack.LastOrDefault();
                if (page != null)
                    return page;
                page = _root;
                while (page != null)
                {
                    var next = page is FlyoutPage flyout ? (flyout.IsPresented ? flyout.Flyout : flyout.Detail) : (page as IPageContainer<Page>)?.CurrentPage;
                    if (next == null)
                        break;
                    page = next;
                }
                return page;
            }
        }

        /// <summary>
        /// Shows the application that an activity loaded, and from then on its main page.
        /// </summary>
        public void Attach(Application app)
        {
            if (app == null || app == _app)
                return;
            if (_app != null)
                _app.PropertyChanged -= OnAppPropertyChanged;
            _app = app;
            app.PropertyChanged += OnAppPropertyChanged;
            SetRoot(app.MainPage);
        }

        public void Detach()
        {
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName);
            if (_app != null)
                _app.PropertyChanged -= OnAppPropertyChanged;
            _app = null;
        }

        /// <summary>
        /// Renders the popups that came onto the stack and drops the renderers of those that left it.
        /// </summary>
        public void CheckPopups()
        {
            var stack = PopupNavigation.PopupStack.ToList();
            foreach (var popup in _popups.Except(stack).ToList())
            {
                _popups.Remove(popup);
                Platform.GetRenderer(popup)?.Dispose();
            }
            foreach (var popup in stack.Except(_popups).ToList())
            {
                _popups.Add(popup);
                Platform.SetRenderer(popup, Platform.CreateRenderer(popup));
                _print("page: " + popup.GetType().Name);
            }
        }

        void OnAppPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Application.MainPage))
                SetRoot(_app.MainPage);
        }

        void SetRoot(Page page)
        {
            if (page == _root)
                return;
            var old = _root;
            _root = page;
            if (old != null)
            {
                Hide(old, true);
                Platform.GetRenderer(old)?.Dispose();
            }
            if (page == null)
                return;
            if (Platform.GetRenderer(page) == null)
                Platform.SetRenderer(page, Platform.CreateRenderer(page));
            Show(page);
        }

        void Show(Page page)
        {
            if (!_shown.Add(page))
                return;
            page.PropertyChanged += OnPagePropertyChanged;
            page.SendAppearing();
            if (!(page is NavigationPage))
                _print("page: " + page.GetType().Name);
            var children = VisibleChildren(page);
            _children[page] = children;
            foreach (var child in children)
                Show(child);
        }

        void Hide(Page page, bool disappear)
        {
            if (!_shown.Remove(page))
                return;
            page.PropertyChanged -= OnPagePropertyChanged;
            if (_children.Remove(page, out var children))
                foreach (var child in children)
                    Hide(child, disappear);
            if (disappear)
                page.SendDisappearing();
        }

        static List<Page> VisibleChildren(Page page)
        {
            if (page is FlyoutPage flyout)
                return new[] { flyout.Flyout, flyout.Detail }.Where(child => child != null).ToList();
            var current = (page as IPageContainer<Page>)?.CurrentPage;
            return current == null ? new List<Page>() : new List<Page> { current };
        }

        void OnPagePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != "CurrentPage" && e.PropertyName != "Detail" && e.PropertyName != "Flyout")
                return;
            var page = (Page)sender;
            if (!_children.TryGetValue(page, out var old))
                return;
            var now = VisibleChildren(page);
            _children[page] = now;
            // The renderer the app exports for a tabbed page (DashboardViewRenderer) hides a tab's view instead of
            // removing it, so the tab stays attached; a newly selected one appears once the renderer has attached it.
            var rendered = page is TabbedPage && Registrar.Registered.GetHandlerType(page.GetType()) != null;
            foreach (var child in old.Except(now))
                Hide(child, !rendered);
            foreach (var child in now.Except(old))
            {
                if (!rendered)
                    Show(child);
                else
                    _ui.Post(_ =>
                    {
                        if (_children.TryGetValue(page, out var current) && current.Contains(child))
                            Show(child);
                    }, null);
            }
        }

        void OnAlert(Page sender, AlertArguments args)
        {
            var answer = NextAnswer() ?? args.Cancel;
            _print($"alert: {args.Title} | {args.Message} [{args.Accept}/{args.Cancel}] -> {answer}");
            _ui.Post(_ => args.SetResult(answer != null && answer == args.Accept), null);
        }

        void OnActionSheet(Page sender, ActionSheetArguments args)
        {
            var answer = NextAnswer() ?? args.Cancel;
            _print($"actionsheet: {args.Title} [{string.Join("/", args.Buttons)}] -> {answer}");
            _ui.Post(_ => args.SetResult(answer), null);
        }

        string NextAnswer()
        {
            lock (_answers)
                return _answers.Count > 0 ? _answers.Dequeue() : null;
        }
    }
}
