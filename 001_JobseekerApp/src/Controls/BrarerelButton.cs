/*
 * Styles a Xamarin.Forms button from a ButtonType preset and swaps text and border colours between
 * released and pressed states when TouchUpAction or TouchDownAction is invoked. The preset is
 * rebuilt whenever the ButtonType bindable property changes. Each click briefly disables the
 * button unless DisableDoubleClick is false. The constructor runs before any binding can assign a
 * value, so the first styling comes from the NoStyle default.
 */
using System;
using static JobseekerApp.Model.Enums.Utils;
using Xamarin.Forms;

namespace JobseekerApp.Controls
{
    public class BrarerelButton : Button
    {
        /// <summary>
        /// Defaults to NoStyle; a change reaches OnPropertyChanged under the name ButtonType, which
        /// rebuilds the preset and reapplies fonts and colours.
        /// </summary>
        public static readonly BindableProperty ButtonTypeProperty = BindableProperty.Create("ButtonType",
            typeof(ButtonType), typeof(BrarerelButton), ButtonType.NoStyle, BindingMode.TwoWay);

        public static readonly BindableProperty DisableDoubleClickProperty = BindableProperty.Create("DisableDoubleClick", typeof(bool), typeof(BrarerelButton), true, BindingMode.TwoWay);

        /// <summary>
        /// Current preset; TouchUpState and TouchDownState read their colours from it, so it must
        /// be replaced before they run after a type change.
        /// </summary>
        JobseekerApp.Resources.ButtonType _buttonType;
        public Action TouchDownAction;
        public Action TouchUpAction;

        public Color PressedBackgroundColour;
        public Color PressedBorderColour;

        /// <summary>
        /// Copy of DisableDoubleClick that the click handler reads; OnPropertyChanged keeps it in
        /// step with the bindable value.
        /// </summary>
        private bool _disableDoubleClick;

        public BrarerelButton()
        {
            _buttonType = new JobseekerApp.Resources.ButtonType(ButtonType);
            FontFamily = _buttonType.FontFamily;
            FontAttributes = _buttonType.FontAttributes;
            FontSize = _buttonType.FontSize;
            BackgroundColor = _buttonType.BackgroundColour;
            PressedBackgroundColour = _buttonType.PressedBackgroundColour;
            PressedBorderColour = _buttonType.PressedBorderColour;
            TouchUpState();
            BorderRadius = 4;
            BorderWidth = 1;
            HeightRequest = 44;

            TouchDownAction += OnTouchDownAction;
            TouchUpAction += OnTouchUpAction;

            _disableDoubleClick = DisableDoubleClick;

            // With the guard on, each click sets IsEnabled to false and a 500 ms timer sets it
            // back, so further taps within half a second are ignored.
            Clicked += (sender, args) =>
            {
                if (!_disableDoubleClick)
                    return;

                IsEnabled = false;

                Device.StartTimer(new TimeSpan(0, 0, 0, 0, 500), () =>
                {
                    IsEnabled = true;
                    // Returning false makes Device.StartTimer run the callback only once.
                    return false;
                });

            };
        }

        public ButtonType ButtonType
        {
            get { return (ButtonType)GetValue(ButtonTypeProperty); }
            set
            {
                SetValue(ButtonTypeProperty, value);
                OnPropertyChanged();
            }
        }

        public bool DisableDoubleClick
        {
            get { return (bool)GetValue(DisableDoubleClickProperty); }
            set
            {
                // The early return compares against the cached field, so it relies on
                // OnPropertyChanged having already copied the last value into _disableDoubleClick.
                if (_disableDoubleClick == value) return;
                SetValue(DisableDoubleClickProperty, value);
                OnPropertyChanged();
            }
        }

        void OnTouchUpAction()
        {
            TouchUpState();
        }

        void OnTouchDownAction()
        {
            TouchDownState();
        }

        void TouchUpState()
        {
            TextColor = _buttonType.TextColor;
            BorderColor = _buttonType.BorderColor;
        }

        void TouchDownState()
        {
            TextColor = _buttonType.PressedTextColor;
            BorderColor = _buttonType.PressedBorderColour;
        }

        /// <summary>
        /// Runs for CLR setter calls and for changes that bindings make through SetValue, so a
        /// bound ButtonType also restyles the button.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == "ButtonType")
            {
                // Same steps as the constructor; TouchUpState runs last so the released colours
                // come from the new preset.
                _buttonType = new JobseekerApp.Resources.ButtonType(this.ButtonType);
                FontFamily = _buttonType.FontFamily;
                FontAttributes = _buttonType.FontAttributes;
                FontSize = _buttonType.FontSize;
                BackgroundColor = _buttonType.BackgroundColour;
                PressedBackgroundColour = _buttonType.PressedBackgroundColour;
                PressedBorderColour = _buttonType.PressedBorderColour;
                TouchUpState();
            }

            if (propertyName == "DisableDoubleClick")
            {
                _disableDoubleClick = DisableDoubleClick;
            }
        }
    }
}
