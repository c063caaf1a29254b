/*
 * Configures a tutorial popup from a Tutorial value: localized title and description, optional
 * image, vertical placement, padding, corner radius, a dismiss button and whether a background tap
 * closes it. The constructor sets every property once; each setter raises change notification only
 * when the value actually changes, comparing strings ordinally and struct values with Equals.
 * ShowImage is derived from ImageSource and is notified whenever the image changes.
 */
using System;
using static JobseekerApp.Model.Enums.Utils;
using JobseekerApp.Utils;
using Xamarin.Forms;

namespace JobseekerApp.ViewModels.Popups
{
    public class TutorialViewModel : BaseViewModel
    {
        public TutorialViewModel(Tutorial tutorial)
        {
            // Any Tutorial value not handled here leaves every property at its default: null texts
            // and image, default LayoutOptions and Thickness, radius 0 and both flags false, so
            // ShowImage is false.
            switch (tutorial)
            {
                // Bottom-aligned with 70 units of bottom padding and no image; ShowDismissButton
                // stays false, so a background tap is the only way to close it.
                case Tutorial.JobStackShortlist:
                    MessageTitle = Localize.GetString("jobStackShortlistTutorialTitle");
                    MessageDescription = Localize.GetString("jobStackShortlistTutorialDescription");
                    VerticalOptions = LayoutOptions.End;
                    Padding = new Thickness(15, 0, 15, 70);
                    BorderRadius = 15;
                    CloseOnBackgroundClick = true;
                    break;
                // Centred with an image; background taps are disabled, so the dismiss button is
                // the only way out.
                case Tutorial.JobStack:
                    MessageTitle = Localize.GetString("jobStackTutorialTitle");
                    MessageDescription = Localize.GetString("jobStackTutorialDescription");
                    ImageSource = "swipe_tut";
                    VerticalOptions = LayoutOptions.Center;
                    Padding = new Thickness(30);
                    BorderRadius = 40;
                    ShowDismissButton = true;
                    CloseOnBackgroundClick = false;
                    break;
                case Tutorial.UploadCVFromDevice:
                    // Title is an empty string rather than null, so it differs from the
                    // unhandled-case default.
                    MessageTitle = string.Empty;
                    MessageDescription = Localize.GetString("UploadCVFromDeviceDescription");
                    ImageSource = "import_tutorial";
                    VerticalOptions = LayoutOptions.Center;
                    Padding = new Thickness(30);
                    BorderRadius = 40;
                    ShowDismissButton = true;
                    CloseOnBackgroundClick = false;
                    break;
            }
        }

        #region Properties

        private string _messageTitle;
        public string MessageTitle
        {
            get => _messageTitle;
            set
            {
                // Ordinal comparison means any case difference counts as a change and raises
                // PropertyChanged.
                if (string.Equals(_messageTitle, value, StringComparison.Ordinal))
                {
                    return;
                }

                _messageTitle = value;
                OnPropertyChanged();
            }
        }

        private string _messageDescription;
        public string MessageDescription
        {
            get => _messageDescription;
            set
            {
                if (string.Equals(_messageDescription, value, StringComparison.Ordinal))
                {
                    return;
                }

                _messageDescription = value;
                OnPropertyChanged();
            }
        }

        private LayoutOptions _verticalOptions;
        public LayoutOptions VerticalOptions
        {
            get => _verticalOptions;
            set
            {
                // LayoutOptions is a struct, so Equals compares alignment and expansion values
                // rather than references.
                if (Equals(_verticalOptions, value))
                {
                    return;
                }

                _verticalOptions = value;
                OnPropertyChanged();
            }
        }

        private Thickness _padding;
        public Thickness Padding
        {
            get => _padding;
            set
            {
                // Thickness compares all four sides; e.g. Thickness(30) equals Thickness(30, 30,
                // 30, 30), so that assignment raises no notification.
                if (Equals(_padding, value))
                {
                    return;
                }

                _padding = value;
                OnPropertyChanged();
            }
        }

        private int _borderRadius;
        public int BorderRadius
        {
            get => _borderRadius;
            set
            {
                if (_borderRadius == value) return;

                _borderRadius = value;
                OnPropertyChanged();
            }
        }

        private bool _showDismissButton;
        public bool ShowDismissButton
        {
            get => _showDismissButton;
            set
            {
                if (_showDismissButton == value)
                {
                    return;
                }

                _showDismissButton = value;
                OnPropertyChanged();
            }
        }

        private bool _closeOnBackgroundClick;
        public bool CloseOnBackgroundClick
        {
            get => _closeOnBackgroundClick;
            set
            {
                if (_closeOnBackgroundClick == value)
                {
                    return;
                }

                _closeOnBackgroundClick = value;
                OnPropertyChanged();
            }
        }

        private string _imageSource;
        public string ImageSource
        {
            get => _imageSource;
            set
            {
                if (string.Equals(_imageSource, value, StringComparison.Ordinal))
                {
                    return;
                }

                _imageSource = value;
                // ShowImage is announced alongside ImageSource because it has no setter of its own
                // and bindings would otherwise keep a stale value.
                OnPropertyChanged(nameof(ShowImage));
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Tests only for null, so an empty string still counts as having an image and yields true.
        /// </summary>
        public bool ShowImage => ImageSource != null;

        #endregion 
    }
}
