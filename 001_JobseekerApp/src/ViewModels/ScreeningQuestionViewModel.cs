/*
 * Steps the user through a job's screening questions, one page and one view model per question,
 * all over the same job. A Yes or No command disables both answer buttons, writes the answer into
 * the current question and calls GoNext. GoNext either pushes a page for the next index or, after
 * the last question, replaces the whole run of question pages with an apply page. The buttons are
 * enabled again once GoNext returns, whether it navigated or hit an error.
 */
using JobseekerApp.Dtos;
using JobseekerApp.Helpers;
using static JobseekerApp.Model.Enums.GA;
using JobseekerApp.Utils;
using JobseekerApp.Views;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace JobseekerApp.ViewModels
{
    public class ScreeningQuestionViewModel : BaseViewModel
    {
        private Job _job;
        private ScreeningQuestion[] _questions;
        private string _activeQuestion;
        private int _activeQuestionIndex;
        private bool _yesButtonEnabled = true, _noButtonEnabled = true;

        /// <summary>
        /// index is the zero-based question to show. The job must have a question at that index, or
        /// LoadActiveQuestion throws on the array access.
        /// </summary>
        public ScreeningQuestionViewModel(Job job, int index = 0)
        {
            Title = "Question";
            _job = job;
            _questions = job.ScreeningQuestions;
            CustomNavRightButtonVisible = false;
            CustomNavBrarerelLogoIsVisible = false;
            CustomNavBackButtonCommand = GoBack;
            LoadActiveQuestion(index);
        }

        public string ActiveQuestion
        {
            get { return _activeQuestion; }
            set
            {
                if (string.Equals(_activeQuestion, value))
                    return;

                _activeQuestion = value;
                OnPropertyChanged("ActiveQuestion");
            }
        }

        public int ActiveQuestionIndex
        {
            get { return _activeQuestionIndex; }
            set
            {
                if (_activeQuestionIndex == value)
                    return;

                _activeQuestionIndex = value;
                OnPropertyChanged("ActiveQuestionIndex");
            }
        }

        public bool YesButtonEnabled
        {
            get { return _yesButtonEnabled; }
            set
            {
                if (_yesButtonEnabled == value)
                    return;

                _yesButtonEnabled = value;
                OnPropertyChanged("YesButtonEnabled");
            }
        }

        public bool NoButtonEnabled
        {
            get { return _noButtonEnabled; }
            set
            {
                if (_noButtonEnabled == value)
                    return;

                _noButtonEnabled = value;
                OnPropertyChanged("NoButtonEnabled");
            }
        }

        /// <summary>
        /// Shows the question at index and titles the page with its one-based position. For index 1
        /// of five questions, the title is "Question 2 of 5".
        /// </summary>
        private void LoadActiveQuestion(int index = 0)
        {
            ActiveQuestionIndex = index;
            ActiveQuestion = _questions[index].Question;
            Title = string.Format("Question {0} of {1}", index + 1, _questions.Length);
        }

        private async Task GoNext()
        {
            try
            {
                // The last question is reached when the next index would equal the count, for
                // example index 2 of three questions.
                if (ActiveQuestionIndex + 1 == _questions.Length)
                {
                    await AlertsHelper.ShowLoading();

                    Page applyPage = null;
                    // The apply page is built inside Task.Run, so its constructor runs on a
                    // thread-pool thread while the loading alert is shown.
                    await Task.Run(() => applyPage = new ApplyPage(new ApplyViewModel(_job)));

                    // The answers were written into the entries of _questions, and the array is
                    // set back on the job once every question is answered.
                    _job.ScreeningQuestions = _questions;

                    // The earlier question pages sit just under the top one, so the loop collects
                    // N-1 pages before removing any, because removing inside the loop would shift
                    // Count. With three questions and a stack of [job, Q1, Q2, Q3], i=0 picks
                    // index 2 (Q2) and i=1 picks index 1 (Q1), which leaves [job, Q3].
                    var pagesToRemove = new System.Collections.Generic.List<Page>();
                    for (int i = 0; i < _questions.Length - 1; i++)
                    {
                        pagesToRemove.Add(Navigation.NavigationStack[Navigation.NavigationStack.Count - i - 2]);
                    }

                    foreach (var page in pagesToRemove)
                    {
                        Navigation.RemovePage(page);
                    }
                    
                    // The apply page goes under the current question page and the pop reveals it,
                    // giving [job, apply] in the example above.
                    Navigation.InsertPageBefore(applyPage, Navigation.NavigationStack[Navigation.NavigationStack.Count - 1]);
                    await Navigation.PopAsync();
                }
                else
                    await Navigation.PushAsync(new ScreeningQuestionView(new ScreeningQuestionViewModel(_job, ActiveQuestionIndex + 1)));
            }
            catch (Exception exc)
            {
                AsyncErrorHandler.HandleException(exc);
                // Not rethrown: both answer commands run as async void, and they re-enable the
                // buttons once this returns.
                await AlertsHelper.CloseLoading();
            }
        }

        public ICommand AnsweredYes
        {
            get
            {
                return new Command(async () =>
                {
                    // Both enabled flags stay false until GoNext returns, so buttons bound to them
                    // can't start a second answer or navigation.
                    ToggleButtons(false);
                    _questions[ActiveQuestionIndex].Answer = true;
                    await GoNext();
                    ToggleButtons(true);
                });
            }
        }

        public ICommand AnsweredNo
        {
            get
            {
                return new Command(async () =>
                {
                    ToggleButtons(false);
                    _questions[ActiveQuestionIndex].Answer = false;
                    await GoNext();
                    ToggleButtons(true);
                });
            }
        }

        /// <summary>
        /// Sets both flags together. Each setter raises PropertyChanged only when its value
        /// changes.
        /// </summary>
        public void ToggleButtons(bool toggleTo)
        {
            YesButtonEnabled = toggleTo;
            NoButtonEnabled = toggleTo;
        }
    }
}
