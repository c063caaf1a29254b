// The feed: the stack and the list, shortlist and discard, My Jobs, job details and e-mailing a job, each
// from the app's start against the API stand-in, checked on the screen and on the stand-in's state.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using JobseekerApp.Controls;
using JobseekerApp.Data;
using JobseekerApp.Dtos;
using JobseekerApp.Utils;
using JobseekerApp.ViewModels;
using JobseekerApp.Views;
using JobseekerApp.Views.Popups;
using JobseekerApp.Views.ViewCells;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using static JobseekerApp.Model.Enums.Jobs;

namespace JobseekerApp.Tests
{
    /// <summary>
    /// Each test signs in a new user on a fresh install through the Session harness and disposes it
    /// with using. Its feed therefore starts from the three London jobs, untouched by any other
    /// test's shortlists or discards.
    /// </summary>
    public class FeedTests
    {
        // The saved search of each user here: an empty title matches every job near London, newest first Data
        // Analyst (1004), Solicitor (1030) and HR Advisor (1020) ("Developer" matches none there).
        const string AnyTitle = "";
        const int DataAnalyst = 1004, Solicitor = 1030, HrAdvisor = 1020;

        /// <summary>
        /// Passes the empty title as the saved search, so the stack's top card is Data Analyst,
        /// followed by the other two jobs in the order the constants' comment gives.
        /// </summary>
        static Session SignedIn(out JobboardApi.User user) => Session.SignedIn(out user, AnyTitle);

        // A tap on a view that a TapGestureRecognizer of its own handles.
        static void TapView(Session session, Element page, string name) => session.Phone.Run(() =>
        {
            // Session.Find first looks for a field of that name on the element's type or its base
            // types, then for an x:Name. It throws ArgumentException when neither exists.
            var view = Session.Find<View>(page, name);
            // Only the first tap recognizer is fired, and First throws if the view has none.
            view.GestureRecognizers.OfType<TapGestureRecognizer>().First().SendTapped(view);
        });

        // A tap on the popup's background, which closes the popup where it allows that.
        static void TapBackground(Session session, PopupPage popup) => session.Phone.Run(() =>
        {
            // A popup that does not close on background taps stays on screen, as on a device.
            // RemovePageAsync is not awaited, so the caller must wait for whatever comes next.
            if (popup.CloseWhenBackgroundIsClicked)
                PopupNavigation.RemovePageAsync(popup);
        });

        // The list's cell for the job, as the list's renderer makes it when the row scrolls into view.
        static T CellOf<T>(Session session, ListView list, int jobId) where T : Cell => session.Phone.Run(() =>
        {
            // The row's index is taken from the list's ItemsSource as it stands at the moment of
            // the call, so the job must already be listed.
            var jobs = list.ItemsSource.Cast<Job>().ToList();
            var cell = (T)((ITemplatedItemsView<Cell>)list).TemplatedItems[jobs.FindIndex(j => j.JobId == jobId)];
            // Raises the cell's Appearing event, as the renderer does when the row scrolls in,
            // before the cell is handed back for a tap.
            list.SendCellAppearing(cell);
            return cell;
        });

        /// <summary>
        /// Checks the app's own job cache rather than the screen. Single throws inside the wait if
        /// the cache holds the job twice or not at all.
        /// </summary>
        static void WaitForCachedSource(Session session, int jobId, JobSource source) =>
            session.WaitUntil(() => App.Client.ApiJobs.Jobs.Single(j => j.JobId == jobId).JobSource == source, "job " + jobId + " cached as " + source);

        static void WaitForFeedback(Session session, JobboardApi.User user, int jobId, bool response) =>
            session.WaitUntil(() =>
            {
                lock (Session.Store)
                    return user.Feedback.TryGetValue(jobId, out var feedback) && feedback.Response == response;
            }, "feedback " + response + " on job " + jobId);

        [Fact]
        public void StackShortlistByTheCardButton()
        {
            using var session = SignedIn(out var user);
            // DismissTutorial returns the stack only after every tutorial over the first feed is
            // closed.
            var stack = session.DismissTutorial();
            var model = (JobStackViewModel)stack.BindingContext;
            Assert.Equal(DataAnalyst, session.Phone.Run(() => model.FirstJob.JobId));

            TapView(session, stack, "ShortlistImage");

            // Shortlisting is checked in four places: the next card on top, the cached source, the
            // server's feedback and the My Jobs badge.
            session.WaitUntil(() => model.FirstJob?.JobId == Solicitor, "the next card on top");
            WaitForCachedSource(session, DataAnalyst, JobSource.Shortlist);
            WaitForFeedback(session, user, DataAnalyst, true);
            // The badge reads 1 because this new user has shortlisted nothing before.
            session.WaitUntil(() => App.MainView.DetailView.badgeCount == 1, "the My Jobs badge");
            var tutorial = session.WaitFor<TutorialView>();
            // The tutorial that follows the first shortlist is matched by its localized title, so
            // the test holds in any language the app ships.
            Assert.Equal(Localize.GetString("jobStackShortlistTutorialTitle"), ((ViewModels.Popups.TutorialViewModel)tutorial.BindingContext).MessageTitle);
        }

        [Fact]
        public void StackDiscardBySwipingLeft()
        {
            using var session = SignedIn(out var user);
            var stack = session.DismissTutorial();
            var model = (JobStackViewModel)stack.BindingContext;
            var card = Session.Find<PanContainer>(stack, "PanContainer");

            session.Phone.Run(() =>
            {
                IPanGestureController pan = card.PanGesture;
                // A pan of -300 on x and 20 on y, started and completed under gesture id 1, is the
                // left swipe that discards the top card.
                pan.SendPanStarted(card, 1);
                pan.SendPan(card, -300, 20, 1);
                pan.SendPanCompleted(card, 1);
            });

            session.WaitUntil(() => model.FirstJob?.JobId == Solicitor, "the next card on top");
            WaitForCachedSource(session, DataAnalyst, JobSource.Discardlist);
            WaitForFeedback(session, user, DataAnalyst, false);
        }

        [Fact]
        public void ListShortlistsAndDiscardsFromItsCells()
        {
            using var session = SignedIn(out var user);
            var stack = session.DismissTutorial();

            // ListViewButton belongs to the stack's nav bar, not the page, so the bar is searched
            // for it.
            TapView(session, Session.Find<DashboardNavBar>(stack, "dashboardNavBar"), "ListViewButton");

            var page = session.WaitFor<JobListView>();
            var model = (JobListViewModel)page.BindingContext;
            session.WaitUntil(() => model.JobList.Count == 3, "the three jobs listed");
            // Choosing the list view is stored in the app's settings.
            Assert.True(session.Phone.Run(() => App.Client.NewSettings.ListViewSelected));
            var list = Session.Find<ListView>(page, "JobList");

            TapView(session, CellOf<PhoneJobListViewCell>(session, list, DataAnalyst).View, "ShortlistArea");
            // The wait also requires App.IsSwipping to be false before the second cell is tapped.
            session.WaitUntil(() => !App.IsSwipping && model.JobList.All(j => j.JobId != DataAnalyst), "the shortlisted job leaving the list");
            // The cell is fetched again after the first removal, because the rows' indexes have
            // shifted.
            TapView(session, CellOf<PhoneJobListViewCell>(session, list, HrAdvisor).View, "DiscardArea");

            // Of the three jobs, only Solicitor should be left once one is shortlisted and one
            // discarded.
            session.WaitUntil(() => model.JobList.Select(j => j.JobId).SequenceEqual(new[] { Solicitor }), "one job left in the list");
            WaitForFeedback(session, user, DataAnalyst, true);
            WaitForFeedback(session, user, HrAdvisor, false);
        }

        [Fact]
        public void MyJobsDiscardsAShortlistedJobAndShortlistsADiscardedOne()
        {
            using var session = SignedIn(out var user);
            var stack = session.DismissTutorial();
            TapView(session, stack, "ShortlistImage");
            WaitForCachedSource(session, DataAnalyst, JobSource.Shortlist);
            // After the shortlist, Solicitor is on top, so this discards Solicitor.
            TapView(session, stack, "DiscardImage");
            WaitForCachedSource(session, Solicitor, JobSource.Discardlist);
            TapBackground(session, session.WaitFor<TutorialView>());

            // Tab position 1 on the dashboard's bottom bar opens My Jobs.
            session.TapTab(1);
            var page = session.WaitFor<MyJobsView>();
            var model = (MyJobsViewModel)page.BindingContext;
            session.WaitUntil(() => model.ShortJobsList.Select(j => j.JobId).SequenceEqual(new[] { DataAnalyst }), "the shortlist");
            // On a shortlisted row, the action area moves the job to the discarded list.
            TapView(session, CellOf<MyJobCell>(session, Session.Find<ListView>(page, "ShortJobsListView"), DataAnalyst), "ActionJobTapArea");
            session.WaitUntil(() => model.ShortJobsList.Count == 0, "the shortlist emptied");
            WaitForCachedSource(session, DataAnalyst, JobSource.Discardlist);

            session.Tap(page, "DiscardedButton");
            // The two discarded jobs are compared after sorting by id, so their order in the list
            // does not matter.
            session.WaitUntil(() => !App.IsSwipping && model.DiscardedJobsList.Select(j => j.JobId).OrderBy(id => id).SequenceEqual(new[] { DataAnalyst, Solicitor }), "both jobs discarded");
            TapView(session, CellOf<MyJobCell>(session, Session.Find<ListView>(page, "DiscardedListView"), Solicitor), "ActionJobTapArea");

            session.WaitUntil(() => model.DiscardedJobsList.Select(j => j.JobId).SequenceEqual(new[] { DataAnalyst }), "the shortlisted job gone from the discarded");
            WaitForCachedSource(session, Solicitor, JobSource.Shortlist);
            // The later response replaces the earlier one: Data Analyst's feedback goes from true
            // to false, and Solicitor's from false to true.
            WaitForFeedback(session, user, DataAnalyst, false);
            WaitForFeedback(session, user, Solicitor, true);
        }

        [Fact]
        public void DetailsFromTheCardShowTheJobAndDiscardIt()
        {
            using var session = SignedIn(out var user);
            var stack = session.DismissTutorial();

            // Tapping the card itself, rather than one of its images, opens the job's details.
            TapView(session, stack, "PanContainer");

            var details = session.WaitFor<JobDetailsView>();
            // Texts holds whole label texts, so each Contains below needs a label with exactly
            // that text, not just a substring.
            var texts = session.Phone.Run(() => Texts(details));
            Assert.Contains("Data Analyst", texts);
            Assert.Contains("Ledgerline Analytics", texts);
            Assert.Contains("London", texts);
            Assert.Contains("£40,000 - £48,000 per annum", texts);
            Assert.Contains("Turn sales and stock data into weekly reports for the leadership team.", texts);
            Assert.Contains("Power BI", texts);

            session.Tap(details, "DiscardlistJobDetailsBtn");

            session.WaitFor<JobStackView>();
            // The stack page built before the details opened is the one checked here.
            var model = (JobStackViewModel)stack.BindingContext;
            session.WaitUntil(() => model.FirstJob?.JobId == Solicitor, "the discarded job off the stack");
            WaitForCachedSource(session, DataAnalyst, JobSource.Discardlist);
            WaitForFeedback(session, user, DataAnalyst, false);
        }

        /// <summary>
        /// Opens the top card's details, then Share, and returns the e-mail popup once it is shown.
        /// </summary>
        internal static EmailJobPopupView OpenEmailPopup(Session session)
        {
            TapView(session, session.DismissTutorial(), "PanContainer");
            session.Tap(session.WaitFor<JobDetailsView>(), "ShareJobDetailsBtn");
            return session.WaitFor<EmailJobPopupView>();
        }

        // A tap on Send, once the button takes taps again (it ignores a second tap within half a second).
        static void Send(Session session, EmailJobPopupView popup)
        {
            // Send is found by its localized text among the visible buttons anywhere under the
            // popup.
            var send = session.Phone.Run(() => Descendants(popup).OfType<Button>().Single(b => b.IsVisible && b.Text == Localize.GetString("send")));
            session.WaitUntil(() => send.IsEnabled, "Send enabled");
            session.Phone.Run(() => ((IButtonController)send).SendClicked());
        }

        [Fact]
        public void EmailAJobFromItsDetails()
        {
            using var session = SignedIn(out var user);
            var popup = OpenEmailPopup(session);
            // The From field starts filled with the signed-in user's address.
            Assert.Equal(user.Email, session.Phone.Run(() => Session.Find<Entry>(popup, "EmailFromEntry").Text));

            session.Type(popup, "EmailToEntry", "friend@example.com");
            Send(session, popup);

            // The toast confirms the send; only after it appears is the store checked for the
            // mail.
            session.WaitFor<ToastPopupView>();
            lock (Session.Store)
                Assert.Contains(Session.Store.Mails, m => m.UserId == user.UserId && m.EmailFrom == user.Email && m.EmailTo == "friend@example.com" && m.JobId == DataAnalyst && m.Subject == "Data Analyst");
        }

        [Fact]
        public void EmailAJobRejectsMissingAndInvalidAddresses()
        {
            using var session = SignedIn(out var user);
            var popup = OpenEmailPopup(session);
            var noEmail = AlertMessages.Auth.NoEmail.Title;
            var invalid = AlertMessages.Auth.InvalidEmail.Title;

            // Four cases: an empty From or an empty To both give NoEmail, while a malformed From
            // or a malformed To both give InvalidEmail. Both fields are set each time, so no value
            // carries over from the case before.
            foreach (var (from, to, alert) in new[] { ("", "friend@example.com", noEmail), (user.Email, "", noEmail), ("pat@", "friend@example.com", invalid), (user.Email, "friend.example.com", invalid) })
            {
                // Counting the lines already printed makes WaitForLine match only the alert this
                // case raises, not one from an earlier case.
                var printed = session.Phone.Shown.Count;
                session.Type(popup, "EmailFromEntry", from);
                session.Type(popup, "EmailToEntry", to);
                Send(session, popup);
                // Alert lines read as "alert: title | message", so the prefix checks only the
                // title.
                Assert.StartsWith("alert: " + alert + " |", session.WaitForLine("alert:", printed));
            }

            // After four rejected sends the popup is still the current page, and the store holds
            // no mail from this user.
            Assert.Same(popup, session.Phone.CurrentPage);
            lock (Session.Store)
                Assert.DoesNotContain(Session.Store.Mails, m => m.UserId == user.UserId);
        }

        /// <summary>
        /// Labels with no text are dropped, so the list holds only texts that are shown.
        /// </summary>
        static List<string> Texts(Element element) => Descendants(element).OfType<Label>().Select(l => l.Text).Where(t => t != null).ToList();

        /// <summary>
        /// Walks the logical children depth-first, yielding each child before its own descendants.
        /// </summary>
        static IEnumerable<Element> Descendants(Element element) =>
            ((IElementController)element).LogicalChildren.SelectMany(child => new[] { child }.Concat(Descendants(child)));
    }
}
