using System;
using Xamarin.Forms;
using static JobseekerApp.Model.Enums.Utils;
using JobseekerApp.Resources;

namespace JobseekerApp.Controls
{

    public class BrarerelDatePicker : DatePicker
    {
        #region BrarerelDatePicker
        public static readonly BindableProperty NullableDateProperty =
            BindableProperty.Create("NullableDate", typeof(DateTime?), typeof(BrarerelDatePicker),
            default(DateTime?), BindingMode.TwoWay);

        public static readonly BindableProperty LabelTypeProperty =
            BindableProperty.Create("LabelType", typeof(LabelType), typeof(BrarerelDatePicker), LabelType.P, BindingMode.OneWay);

        private string _format;


        #endregion

        #region Constructor

        public BrarerelDatePicker() : base()
        {

            Unfocused += (sender, e) =>
            {
                if (!NullableDate.HasValue)
                {
                    // Leaving the picker while it is still empty commits the shown date.
                    NullableDate = Date;
                }
            };

            // set the minimum date to something very early
            MinimumDate = new DateTime(1950, 1, 1);

            // set the maximum date to something very far in the future
            MaximumDate = new DateTime(DateTime.Now.Year + 10, 12, 31);

            // At construction this reads the default LabelType P. Later changes recolour the text
            // in OnPropertyChanged.
            JobseekerApp.Resources.TextType textType = new JobseekerApp.Resources.TextType(LabelType);

            this.TextColor = textType.TextColor;
        }
        #endregion

        #region Properties

        public DateTime? NullableDate
        {
            get
            {
                return (DateTime?)GetValue(NullableDateProperty);
            }
            set
            {
                // Returning early on an equal value stops a loop between this setter, UpdateDate
                // and OnPropertyChanged.
                if (DateTime.Equals(NullableDate, value))
                    return;

                SetValue(NullableDateProperty, value);
                UpdateDate();

                OnPropertyChanged("NullableDate");
            }
        }

        public LabelType LabelType
        {
            get
            {
                return (LabelType)GetValue(LabelTypeProperty);
            }
            set
            {
                if (LabelType == value)
                    return;

                SetValue(LabelTypeProperty, value);


                OnPropertyChanged("LabelType");
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// check if the nullable date has been set
        /// </summary>
        private void UpdateDate()
        {
            if (NullableDate.HasValue)
            {
                if (_format != null)
                    Format = _format;
                Date = NullableDate.Value;
            }
            else
            {
                // A blank format hides the text while NullableDate is null. The real format is
                // saved first, unless the blank one is already shown, so that the branch above can
                // restore it once a date is set.
                if (Format != "   ")
                    _format = Format;
                Format = "   ";
            }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // Applies the empty or filled display once the bound values arrive.
            UpdateDate();
        }


        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // A date the user picks flows into NullableDate. The equality check in the setter ends
            // the round trip when UpdateDate writes the same Date back.
            if (propertyName == "Date")
                NullableDate = Date;
            if (propertyName == "NullableDate")
                UpdateDate();

            if (propertyName == "LabelType")
            {
                JobseekerApp.Resources.TextType textType = new JobseekerApp.Resources.TextType(LabelType);

                this.TextColor = textType.TextColor;
            }
        }
        #endregion

    }
}
