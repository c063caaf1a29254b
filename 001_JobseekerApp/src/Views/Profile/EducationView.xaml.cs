/*
 * Lets the user edit one education entry: the constructor sets up the platform toolbar, seeds the
 * qualification-type picker from the view model and builds the subject rows in code. The picker's
 * index is cached in a field as it changes and is pushed to the view model only when focus leaves.
 * After that push, the subject rows are rebuilt. Each row's controls write edits straight back
 * into their Subject object through event handlers rather than bindings, and deleting a subject
 * runs the view model's command and then rebuilds the rows.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using JobseekerApp.Controls;
using static JobseekerApp.Model.Enums.Test;
using JobseekerApp.ServiceInterfaces;
using JobseekerApp.Utils;
using JobseekerApp.ViewModels.Profile;
using Xamarin.Forms;

namespace JobseekerApp.Views.Profile
{
    public partial class EducationView : BaseContentPage<EducationViewModel>
    {
        /// <summary>
        /// Holds the picker's latest index between a change and the next unfocus, so the view model
        /// is not updated on every intermediate change.
        /// </summary>
        int SelectedQualificationType;

        public EducationView(IViewModel vm) : base(vm)
        {
            // The XAML-named controls used below, such as QualificationTypePkr and SubjectsView,
            // are assigned by InitializeComponent, which is handed to the base helper here before
            // any of them is touched.
            OnInitializeComponent(InitializeComponent);

            if (Device.OS == TargetPlatform.iOS)
            {
                // Toolbar buttons are named by command string and added only on iOS; on Android
                // the navigation bar is hidden instead.
                AddLeftButtonToolbar("back", "OnCancelCommand");
                AddRightButtonToolbar("save", "OnSaveCommand");
            }
            else if (Device.OS == TargetPlatform.Android)
            {
                NavigationPage.SetHasNavigationBar(this, false);
            }

            // The chained assignment gives the picker and the cached field the same starting
            // value, so an unfocus with no change writes the original value back.
            QualificationTypePkr.SelectedIndex = SelectedQualificationType = ViewModel.SelectedQualificationType;

            BuildSubjectsLayout();
        }

        void Handle_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The cast throws if the sender is not a Picker. The handler re-reads SelectedIndex on
            // any property change, not only on index changes.
            var pkr = (Picker)sender;
            SelectedQualificationType = pkr.SelectedIndex;
        }

        void Handle_Unfocused(object sender, FocusEventArgs e)
        {
            // The view model learns of the new type only here, and the rows are rebuilt so they
            // match what SubjectsToShow returns afterwards.
            ViewModel.SelectedQualificationType = SelectedQualificationType;

            BuildSubjectsLayout();
        }

        void BuildSubjectsLayout()
        {
            // Read once per build, and its Count later decides whether remove buttons appear.
            var subjects = ViewModel.SubjectsToShow;

            // Clearing first makes each call replace the rows instead of appending a second copy.
            SubjectsView.Children.Clear();

            foreach (var subject in subjects)
            {
                var SubjectLayout = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };

                // Seperating layout
                var line = new StackLayout
                {
                    HeightRequest = 1,
                    BackgroundColor = JobseekerApp.Resources.Colour.ShadowGrey,
                    Padding = 0,
                    Spacing = 0
                };

                SubjectLayout.Children.Add(line);

                // Seperating
                var gap = new StackLayout
                {
                    HeightRequest = 5,
                    Padding = 0,
                    Spacing = 0
                };

                SubjectLayout.Children.Add(gap);

                // The two layouts are exclusive. Non-other qualifications get a name entry and a
                // grade picker side by side. Other qualifications get a stacked name entry and a
                // free-text grade, each limited to 150 characters.
                if (!ViewModel.IsOtherQualification)
                {
                    //
                    // Qualification Name
                    //
                    var subjectNameLayout = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.FillAndExpand
                    };

                    SubjectLayout.Children.Add(subjectNameLayout);

                    var subjectNameContent = new StackLayout
                    {
                        Orientation = StackOrientation.Vertical,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        HorizontalOptions = LayoutOptions.FillAndExpand
                    };

                    subjectNameLayout.Children.Add(subjectNameContent);

                    var subjectNameLabel = new BrarerelLabel
                    {
                        Text = subject.SubjectNameLabel,
                        LabelType = Model.Enums.Utils.LabelType.Label,
                        HorizontalOptions = LayoutOptions.FillAndExpand
                    };

                    subjectNameContent.Children.Add(subjectNameLabel);

                    var subjectNameEntry = new BrarerelEntry
                    {
                        Text = subject.SubjectName,
                        LabelType = Model.Enums.Utils.LabelType.Input,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        BindingContext = subject,
                        AutomationId = "QualificationNameTxt"
                    };

                    // No two-way binding is used, so this handler is the only path from typed text
                    // back into the Subject, reached through the entry's BindingContext.
                    subjectNameEntry.TextChanged += (sender, e) =>
                    {
                        ((sender as BrarerelEntry).BindingContext as JobseekerApp.Dtos.Subject).SubjectName = (sender as BrarerelEntry).Text;
                    };

                    subjectNameContent.Children.Add(subjectNameEntry);

                    //
                    // Grade
                    //
                    var gradeLayout = new StackLayout
                    {
                        Orientation = StackOrientation.Vertical,
                        VerticalOptions = LayoutOptions.FillAndExpand
                    };

                    subjectNameLayout.Children.Add(gradeLayout);

                    var gradeLabel = new BrarerelLabel
                    {
                        Text = Localize.GetString("grade"),
                        LabelType = Model.Enums.Utils.LabelType.Label,
                        HorizontalOptions = LayoutOptions.FillAndExpand
                    };

                    gradeLayout.Children.Add(gradeLabel);

					// The grade picker starts at the subject's stored grade index and shows the
					// subject's own list of grade names.
					var gradePicker = new BrarerelPicker
                    {
                        ItemsSource = subject.GradeTypeItemsName,
                        SelectedIndex = subject.SelectedGradeType,
                        LabelType = Model.Enums.Utils.LabelType.TappableInput,
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        BindingContext = subject,
                        AutomationId = "GradePkr"
                    };


                    // This handler uses the captured gradePicker rather than the sender, so each
                    // closure stays tied to the picker built for this row.
                    gradePicker.SelectedIndexChanged += (sender, e) =>
                    {
						((gradePicker.BindingContext as JobseekerApp.Dtos.Subject).SelectedGradeType) =  gradePicker.SelectedIndex ;
                    };

                    gradeLayout.Children.Add(gradePicker);

                }

                // Remove this
                if (subjects.Count > 1)
                {
                    // The remove button exists only when there are at least two subjects, so the
                    // last one cannot be removed. For example, with a Count of 1 no button is
                    // built. In the "other" layout the button comes before the name fields,
                    // because it is added before that block.
                    var removeThis = new BrarerelImageButton
                    {
                        Text = Localize.GetString("removeThisSubject"),
                        Source = "delete_x",
                        ImageButtonType = Model.Enums.Utils.ImageButtonType.RemoveThis,
                        Command = OnDeleteSubjectCommand,
                        CommandParameter = subject
                    };

                    SubjectLayout.Children.Add(removeThis);
                }

                if (ViewModel.IsOtherQualification)
                {
                    //
                    // Qualification Name
                    //
                    var qualificationNameLabel = new BrarerelLabel
                    {
                        Text = subject.SubjectNameLabel,
                        LabelType = Model.Enums.Utils.LabelType.Label,
                        HorizontalOptions = LayoutOptions.FillAndExpand
                    };

                    SubjectLayout.Children.Add(qualificationNameLabel);

                    var subjectNameEntry = new BrarerelEntry
                    {
                        Text = subject.SubjectName,
                        LimitCharacters = 150,
                        LabelType = Model.Enums.Utils.LabelType.Input,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        BindingContext = subject
                    };

                    // This handler mirrors the non-other entry handler: it copies the text into
                    // SubjectName on every keystroke.
                    subjectNameEntry.TextChanged += (sender, e) =>
                    {
                        ((sender as BrarerelEntry).BindingContext as JobseekerApp.Dtos.Subject).SubjectName = (sender as BrarerelEntry).Text;
                    };

                    SubjectLayout.Children.Add(subjectNameEntry);

                    //
                    // Optional Grade 
                    //

                    var optionalLabel = new BrarerelLabel
                    {
                        Text = Localize.GetString("gradeOptional"),
                        LabelType = Model.Enums.Utils.LabelType.Label,
                        HorizontalOptions = LayoutOptions.FillAndExpand
                    };

                    SubjectLayout.Children.Add(optionalLabel);



                    var gradeDescriptionEntry = new BrarerelEntry
                    {
                        Text = subject.GradeDescription,
                        LimitCharacters = 150,
                        LabelType = Model.Enums.Utils.LabelType.Input,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        BindingContext = subject
                    };

                    // Edits are stored in GradeDescription, which is separate from the grade index
                    // used by the picker layout.
                    gradeDescriptionEntry.TextChanged += (sender, e) =>
					{
						((sender as BrarerelEntry).BindingContext as JobseekerApp.Dtos.Subject).GradeDescription = (sender as BrarerelEntry).Text;
					};

                    SubjectLayout.Children.Add(gradeDescriptionEntry);
                }

                // The row is attached only after all its children are added, one row per subject
                // in list order.
                SubjectsView.Children.Add(SubjectLayout);
            }
        }

        /// <summary>
        /// Each read of this property creates a new Command, so each remove button built in a pass
        /// holds its own instance. It deletes through the view model and then rebuilds, because the
        /// rows are not bound to the collection.
        /// </summary>
        public ICommand OnDeleteSubjectCommand => new Command<JobseekerApp.Dtos.Subject>((subject) =>
        {
            ViewModel.OnDeleteSubjectCommand.Execute(subject);

            BuildSubjectsLayout();
        });

        /// <summary>
        /// Uses the standard event-handler signature so it can be hooked to an event that should
        /// trigger a rebuild.
        /// </summary>
        public void ReLayout(object sender, EventArgs eventArgs)
        {
            BuildSubjectsLayout();
        }

        protected override bool OnBackButtonPressed()
        {
            ViewModel.OnBackButtonPressed();
            // Returning true stops the default back navigation and leaves leaving the page to the
            // view model.
            return true;
        }

        public override void InitAutomationID()
        {
            // Automation IDs are taken from the names of QualificationsView members via ToString.
            QualificationTypePkr.AutomationId = QualificationsView.QualificationsTypePkr.ToString();
            InstitutionNameTxt.AutomationId = QualificationsView.InstitutionNameTxt.ToString();
            StartDateQualificationsPkr.AutomationId = QualificationsView.StartDateQualificationsPkr.ToString();
            EndDateQualificationsPkr.AutomationId = QualificationsView.EndDateQualificationsPkr.ToString();
        }
    }
}
