// Apply to a job: from the feed's card through the job's details, its screening questions and the
// apply page, against the API stand-in.
using System;
using System.Collections.Generic;
using System.Linq;
using JobboardApi;
using JobseekerApp.Controls;
using JobseekerApp.ViewModels;
using JobseekerApp.Views;
using JobseekerApp.Views.Popups;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;

namespace JobseekerApp.Tests
{
    public class ApplyTests
    {
        const string Letter = "Ten years of C# and a love of tests.";

        [Fact]
        public void ApplyingWithScreeningAnswersAndACoverLetterMakesTheJobApplied()
        {
            using var session = Applicant(out var user, "Senior Software Developer");
            OpenAndApply(session, 1002);
            Answer(session, "Yes", "No");
            Submit(session);

            session.WaitForLine("alert: Application sent | Your application for Senior Software Developer at");
            lock (Session.Store)
            {
                var application = Session.Store.Applications.Single(a => a.UserId == user.UserId);
                Assert.Equal((1002, Letter, false), (application.JobId, application.CoverLetter, application.FailedScreening));
                Assert.Equal("1:True 2:False", string.Join(" ", application.ScreeningAnswers.Select(a => $"{a["Id"]}:{a["UserAnswer"]}")));
            }
            var stack = session.WaitFor<JobStackView>();
            Assert.DoesNotContain(session.Phone.Run(() => stack.Navigation.NavigationStack.ToList()), p => p is JobDetailsView);

            var dashboard = session.Phone.Run(() => (DashboardView)stack.Parent);
            var myJobs = session.Phone.Run(() => dashboard.Children.OfType<MyJobsView>().Single());
            session.Phone.Run(() => dashboard.CurrentPage = myJobs);
            session.Tap(myJobs, "AppliedButton");
            session.WaitUntil(() => ((MyJobsViewModel)myJobs.BindingContext).AppliedJobsList?.Any(j => j.JobId == 1002) == true, "1002 in My Jobs' Applied list");
        }

        [Fact]
        public void ApplicationsAreRejectedForAnIncompleteProfileAFailedScreeningAndAnEarlierApplication()
        {
            // A new user's profile lacks the details an application needs: nothing is sent.
            using (var session = Session.SignedIn(out var user, "Data Analyst"))
            {
                session.DismissTutorial();
                OpenAndApply(session, 1004);
                Submit(session);
                session.WaitForLine("alert: Profile incomplete");
                lock (Session.Store)
                    Assert.DoesNotContain(Session.Store.Applications, a => a.UserId == user.UserId);
                // Leaving mid-way asks first; "Don't apply" leaves the application.
                session.Phone.AlertAnswers.Enqueue("Don't apply");
                session.Phone.Back();
                session.WaitForLine("alert: Cancel application?");
                session.WaitFor<JobDetailsView>();
            }

            using (var session = Applicant(out var user, "Senior Software Developer", "Registered Nurse"))
            {
                // A wrong answer sends an application that failed screening.
                OpenAndApply(session, 1002);
                Answer(session, "No", "No");
                Submit(session);
                session.WaitForLine("alert: Application sent | Based on your answers, you may not be suitable for this job.");

                // A job applied for elsewhere is refused by the server.
                lock (Session.Store)
                    Session.Store.Applications.Add(new JobboardApi.Application(user.UserId, 1014, Letter, null, 0, false, DateTime.Now));
                session.WaitFor<JobStackView>();
                OpenAndApply(session, 1014);
                Submit(session);
                session.WaitForLine("alert: You have already applied for this job | You have already applied for this job.");
            }
        }

        /// <summary>
        /// Session.SignedIn for a user whose server-side profile already holds an applicant's details and cover letter,
        /// searching the job titles around Manchester.
        /// </summary>
        static Session Applicant(out User user, params string[] jobTitles)
        {
            var email = "applicant" + Guid.NewGuid().ToString("N").Substring(0, 8) + "@example.com";
            var criteria = JObject.FromObject(new { Permanent = true, Contract = true, PartTime = true, FullTime = true, Temp = true, SalaryType = 5, JobTitles = jobTitles, PreferredSectorIds = new int[0], Locations = new[] { "Manchester:30" } });
            lock (Session.Store)
            {
                user = Session.Store.AddUser(email, "secret1", "Pat", "Seeker", criteria);
                user.Profile.Merge(JObject.FromObject(new { PhoneNumber = "07700900123", Country = "United Kingdom", Postcode = "M1 1AE", Town = "Manchester", NationalityId = 1, EligibleToWorkInUk = true, CoverLetter = Letter }));
            }
            var session = Session.SignIn(user);
            session.DismissTutorial();
            return session;
        }

        /// <summary>Taps the job's card on top of the stack, then Apply on its details.</summary>
        static void OpenAndApply(Session session, int jobId)
        {
            var stack = session.WaitFor<JobStackView>();
            var feed = (JobStackViewModel)stack.BindingContext;
            session.WaitUntil(() => feed.FirstJob?.JobId == jobId, jobId + " on top of the stack");
            var card = Session.Find<PanContainer>(stack, "PanContainer");
            session.Phone.Run(() => card.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(card));
            var details = session.WaitFor<JobDetailsView>();
            var job = (JobDetailsViewModel)details.BindingContext;
            session.WaitUntil(() => job.ApplyButtonType == Model.Enums.Utils.ButtonType.Primary, "Apply enabled");
            session.Tap(details, "applyBtn");
        }

        /// <summary>Answers the job's screening questions in turn, a tap on Yes or No on each question's page.</summary>
        static void Answer(Session session, params string[] answers)
        {
            for (var i = 0; i < answers.Length; i++)
            {
                var title = $"Question {i + 1} of {answers.Length}";
                session.WaitUntil(() => session.Phone.CurrentPage is ScreeningQuestionView q && q.Title == title, title);
                TapText(session, session.Phone.CurrentPage, answers[i]);
            }
        }

        static void Submit(Session session)
        {
            // A profile without a CV is first offered the CV upload; the user goes on with the profile.
            session.Tap(session.WaitFor<BrarerelAlertPopupView>(), "CancelButton");
            var apply = session.WaitFor<ApplyPage>();
            TapText(session, apply, ((ApplyViewModel)apply.BindingContext).SubmitApplicationButtonText);
        }

        /// <summary>A tap on the page's button that shows the text.</summary>
        static void TapText(Session session, Element page, string text) => session.Phone.Run(() =>
            ((IButtonController)Buttons(page).Single(b => b.Text == text && b.IsVisible)).SendClicked());

        static IEnumerable<Button> Buttons(Element element) =>
            ((IElementController)element).LogicalChildren.SelectMany(e => e is Button b ? new[] { b } : Buttons(e));
    }
}
