/*
 * Static helpers show and dismiss app popups (feedback, rating, deprecation, email, tutorials,
 * toasts, upload progress, loading spinner) through Rg.Plugins.Popup, and show Xamarin.Forms
 * alerts. Most Show methods build a view around its view model and pass it to ShowPopup. ShowPopup
 * first dismisses a loading popup if one is on top, then queues the push onto the main thread.
 * Closing goes through BeginInvokeOnMainThreadAsync and ClosePopupOfType, which scans a copy of
 * the popup stack. Most methods report exceptions to AsyncErrorHandler and then rethrow them, so
 * callers still see the failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using static JobseekerApp.Data.AlertMessages;
using JobseekerApp.Model;
using static JobseekerApp.Model.Enums.Utils;
using JobseekerApp.ViewModels.Popups;
using JobseekerApp.Views.Popups;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using JobseekerApp.Utils;
using JobseekerApp.ServiceInterfaces;

namespace JobseekerApp.Helpers
{
    public static class AlertsHelper
    {
        /// <summary>
        /// Toast duration used when ShowToast is called without one.
        /// </summary>
        public const int DefaultToastDuration = 2000;

        /// <summary>
        /// Shared flag that ShowPopup and CloseCurrent pass as the animate argument; CloseAll and
        /// ClosePopupOfType animate whatever this is set to.
        /// </summary>
        public static bool UseAnimation = true;

        public async static Task ShowFeedbackPopup(UserFeedbackType userFeedbackType)
        {
            try
            {
                // The popup is shown only when the connectivity manager permits feedback;
                // otherwise the method completes without showing anything.
                if (ConnectivityStatusManager.Instance.PermittedToFeedback())
                {
                    FeedbackPopupView feedbackPopupView = new FeedbackPopupView(new FeedbackPopupViewModel(Feedback.FeedbackMessage(userFeedbackType), userFeedbackType));
                    await ShowPopup(feedbackPopupView);
                }
            }
            catch (Exception ex)
            {
                AsyncErrorHandler.HandleException(ex);
                throw;
            }
        }

        public static async Task ShowHowWasItPopup(EventHandler UserRespondedEvent)
        {
            try
            {
                // The handler is given to the view model, and this method never raises it itself.
                HowWasItPopupView popupView = new HowWasItPopupView(
                    new HowWasItPopupViewModel(
                        UserRespondedEvent));

                await ShowPopup(popupView);

            }
            catch (Exception ex)
            {
                AsyncErrorHandler.HandleException(ex);
                throw;
            }
        }

        public async static Task ShowDeprecationPopup()
        {
            try
            {
                DeprecationPopupView deprecationPopupView = new DeprecationPopupView(new DeprecationPopupViewModel());
                await ShowPopup(deprecationPopupView);
            }
            catch (Exception ex)
            {

                AsyncErrorHandler.HandleException(ex);
                throw;
            }
        }

        public async static Task ShowEmailJobPopup(int jobId, string jobTitle,
            string emailFrom)
        {
            try
            {
                EmailJobPopupView popupView = new EmailJobPopupView(
                    new EmailJobPopupViewModel
                    {
                        JobId = jobId,
                        JobTitle = jobTitle,
                        EmailFrom = emailFrom
                    });
    
                await ShowPopup(popupView);
            }
            catch (Exception ex)
            {
                AsyncErrorHandler.HandleException(ex);
                throw;
            }
        }


        /// <summary>
        /// Shows an alert without blocking the thread.
        /// </summary>
        /// <returns>True/False if the message has Cancel</returns>
        /// <param name="message">Message.</param>
        public static Task<bool> ShowAlert(DisplayAlertMessage message)
        {
            // The completion source lets callers await the user's answer even though the alert
            // starts inside a main-thread callback; the returned task finishes only when the alert
            // is dismissed.
            var tcs = new TaskCompletionSource<bool>();

            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {

                    // A loading popup on top would cover the alert, so it is closed first, which
                    // adds CloseLoading's 200 ms delay.
                    if (IsLoadingVisible)
                        await CloseLoading();

                    // With no Cancel text the alert has a single button, so the result is always
                    // true.
                    if (string.IsNullOrEmpty(message.Cancel))
                    {
                        await Application.Current.MainPage.DisplayAlert(message.Title, message.Message, message.Accept);
                        tcs.SetResult(true);
                    }
                    else
                    {
                        var resp = await Application.Current.MainPage.DisplayAlert(message.Title, message.Message, message.Accept, message.Cancel);
                        tcs.SetResult(resp);
                    }
                }
                catch (Exception ex)
                {
                    // Failures inside the callback would otherwise be lost on the main thread;
                    // this surfaces them on the returned task.
                    tcs.TrySetException(ex);
                }
            });

            return tcs.Task;

        }

        /// <summary>
        /// Shows the brarerel alert (Site style alert).  Still displaying an Alert but it's similar to what we have on the site.
        /// </summary>
        /// <returns>The brarerel alert.</returns>
        /// <param name="message">Message.</param>
        public async static Task<bool> ShowBrarerelAlert(DisplayAlertMessage message)
        {
            try
            {
                // The same view model instance is bound to the popup, and its HasAccepted and
                // HasCanceled flags are what this method waits on.
                var viewModel = new AlertPopupViewModel(message);
                var popup = new BrarerelAlertPopupView(viewModel);

                await ShowPopup(popup);
                // Runs off the calling thread and loops until either flag is set; if both are set,
                // HasCanceled is checked last, so the result is false.
                bool accept = await Task.Run(() =>
                {
                    var isAccepted = false;
                    while (!viewModel.HasAccepted && !viewModel.HasCanceled) { }

                    if (viewModel.HasAccepted)
                        isAccepted = true;
                    if (viewModel.HasCanceled)
                        isAccepted = false;

                    return isAccepted;
                });

                // Pops whatever popup is topmost at this point, which is expected to be this
                // alert.
                await CloseCurrent();

                return accept;

            }
            catch (Exception ex)
            {
                AsyncErrorHandler.HandleException(ex);
                throw;
            }

        }

        /// <summary>
        /// The returned task completes once the push has been queued on the main thread, not when
        /// the page is on screen, because the queued lambda is not awaited here.
        /// </summary>
        public async static Task ShowPopup<T>(BasePopupPage<T> popupPage) where T : IViewModel
        {
            try
            {
                if (IsLoadingVisible)
                    await CloseLoading();

                Device.BeginInvokeOnMainThread(async () =>
                {
                    await PopupNavigation.PushAsync(popupPage, UseAnimation);
                });
            }
            catch (Exception ex)
            {
                AsyncErrorHandler.HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Closes all.
        /// </summary>
        public async static void CloseAll()
        {
            // Declared async void, so callers cannot await it and its exceptions do not reach
            // them; it always animates.
            await PopupNavigation.PopAllAsync(true);
        }

        public static Task CloseCurrent()
        { 
            // With T as Task, the outer task completes once PopAsync has been called on the main
            // thread, not when the pop animation finishes.
            return BeginInvokeOnMainThreadAsync(() => PopupNavigation.PopAsync(UseAnimation));
        }

        async static Task CloseCurrentLoadings()
        {
            try
            {

                // The async lambda makes T a Task, so awaiting here waits only until
                // ClosePopupOfType has returned its task, not until the removals are done.
                await BeginInvokeOnMainThreadAsync(async () =>
                {
                    await ClosePopupOfType<LoadingPopupView>();
                });

                
            }
            catch (Exception ex)
            {
                AsyncErrorHandler.HandleException(ex);
                throw;
            }
        }

        public async static Task CloseCurrenToasts()
        {
            try
            {

                await BeginInvokeOnMainThreadAsync(async () =>
                {
                    await ClosePopupOfType<ToastPopupView>();
                });


            }
            catch (Exception ex)
            {
                AsyncErrorHandler.HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Matching uses the exact runtime type, so subclasses of T are not removed.
        /// </summary>
        static Task ClosePopupOfType<T>()
        {
            return Task.Run(async () =>
            {
                try
                {
                    var popups = PopupNavigation.PopupStack;
                    // Iterates over a copy because removals change PopupStack while the loop is
                    // still running.
                    var items = new List<Rg.Plugins.Popup.Pages.PopupPage>(popups);
                    foreach (PopupPage popupPage in items)
                    {
                        if (popupPage.GetType() == typeof(T))
                        {
                            // Each removal is queued separately on the main thread, so the
                            // Task.Run task completes after queuing, before the pages are gone.
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                await PopupNavigation.RemovePageAsync(popupPage, true);
                            });
                        }
                    }

                }
                catch (Exception ex) { }
            });
        }

        /// <summary>
        /// True when the stack is empty or when it contains an EmailJobPopupView or
        /// FeedbackPopupView anywhere. For example, a stack of [TutorialView] gives false, while
        /// [TutorialView, FeedbackPopupView] gives true.
        /// </summary>
        public static bool CanShowLoading
        {
            get
            {
                var popups = PopupNavigation.PopupStack;

                foreach (PopupPage popup in popups)
                {
                    if (popup is EmailJobPopupView)
                        return true;

                    if(popup is FeedbackPopupView)
                        return true;
                }
                
                return popups.Count <= 0;    
            }
        }

        public static bool IsLoadingVisible
        {
            get
            {
                // An empty stack has no last element, so this check is needed before Last().
                if (!PopupNavigation.PopupStack.Any())
                    return false;

                PopupPage popup =PopupNavigation.PopupStack.Last();

                // Only the topmost popup counts; a loading popup beneath another popup is not
                // reported.
                return popup is LoadingPopupView;
            }
        }

        public async static Task ShowLoading()
        {
            try
            {
                // When CanShowLoading is false, nothing is shown and no error is raised, so
                // callers cannot tell whether a spinner appeared.
                if (CanShowLoading)
                    await ShowPopup(new LoadingPopupView());
                
            }
            catch (Exception ex)
            {
                AsyncErrorHandler.HandleException(ex);
                throw;
            }
        }

        public async static Task CloseLoading()
        {
            try
            {
                // Every close waits 200 ms first, including the closes triggered from ShowAlert
                // and ShowPopup.
                await Task.Delay(200);
                await CloseCurrentLoadings();
            }
            catch (Exception ex)
            {
                AsyncErrorHandler.HandleException(ex);
                throw;
            }
        }

        public async static Task ShowToast(ToastType toastType, int duration = DefaultToastDuration)
        {
            try
            {
                // Duration is handed to the view model; this method does not schedule the toast's
                // removal itself.
                await ShowPopup(new ToastPopupView(new ToastPopupViewModel(toastType, duration)));
                
              }
            catch (Exception ex)
            {
                AsyncErrorHandler.HandleException(ex);
                throw;
            }
        }

        public async static Task ShowUploadProgress(string fileName)
        {
            try
            {
                await ShowPopup(new CVProgressPopupView(new CVProgressPopupViewModel(fileName)));   
            }
            catch (Exception ex)
            {
                AsyncErrorHandler.HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Shows the tutorial jobstack popup.
        /// </summary>
        /// <returns>The tutorial jobstack popup.</returns>
        public async static Task ShowTutorialJobstackPopup()
        {
            try
            {
                // This and the next two methods differ only in the Tutorial value given to the
                // shared TutorialView.
                await ShowPopup(new TutorialView(new TutorialViewModel(Tutorial.JobStack)));
            }
            catch (Exception ex)
            {
                AsyncErrorHandler.HandleException(ex);
                throw;
            }
        }

        public async static Task ShowTutorialJobstackShortlistPopup()
        {
            try
            {
                await ShowPopup(new TutorialView(new TutorialViewModel(Tutorial.JobStackShortlist)));
            }
            catch (Exception ex)
            {
                AsyncErrorHandler.HandleException(ex);
                throw;
            }
        }

        public async static Task ShowUploadCVFromDeviceiOS()
        {
            try
            {
                await ShowPopup(new TutorialView(new TutorialViewModel(Tutorial.UploadCVFromDevice)));
            }
            catch (Exception ex)
            {
                AsyncErrorHandler.HandleException(ex);
                throw;
            }

        }

        /// <summary>
        /// Begins the invoke on main thread async.
        /// </summary>
        /// <returns>The invoke on main thread async.</returns>
        /// <param name="a">The function to invoke on the main thread.</param>
        /// <typeparam name="T">The result type.</typeparam>
        public static Task<T> BeginInvokeOnMainThreadAsync<T>(Func<T> a)
        {
            // Runs synchronous work on the main thread and lets callers await it; the result or
            // the exception of a is delivered through the task.
            var tcs = new TaskCompletionSource<T>();
            Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    T result = a.Invoke();
                    tcs.SetResult(result);
                }
                catch (Exception ex)
                {
                    tcs.SetException(ex);
                }
            });

            return tcs.Task;

        }

        public async static Task<bool> ConfirmCVUpload(string fileName)
        {
            try
            {
                // Shows a two-button confirmation built from the file name and returns the user's
                // choice unchanged.
                var response = await AlertsHelper.ShowAlert(Profile.CV.AskConfirmation(fileName));


                // Accepting only shows the progress popup; the upload itself is not started by
                // this method.
                if (response == true)
                    await AlertsHelper.ShowUploadProgress(fileName);

                return response;
            }
            catch (Exception ex)
            {
                AsyncErrorHandler.HandleException(ex);
                throw;
            }
        }
    }
}
