/*
 * Styles a Xamarin.Forms label from a TextType preset chosen by the LabelType bindable property,
 * and adds bindable border radius, border width and outline colour values. Initialize copies
 * fonts, colours and border values from the preset. It runs at construction with the P default and
 * again whenever LabelType changes. Each CLR setter returns early on an unchanged value before
 * calling SetValue.
 */
using static JobseekerApp.Model.Enums.Utils;
using JobseekerApp.Resources;
using Xamarin.Forms;

namespace JobseekerApp.Controls
{
    public class BrarerelLabel : Label
    {
        public static readonly BindableProperty LabelTypeProperty = BindableProperty.Create("LabelType",
            typeof(LabelType), typeof(BrarerelLabel), LabelType.P, BindingMode.TwoWay);
        public static readonly BindableProperty ConvertHtmlProperty = BindableProperty.Create("ConvertHtml", typeof(bool), typeof(BrarerelLabel), false, BindingMode.TwoWay);

        /// <summary>
        /// BorderRadius, BorderWidth and OutlineColor are overwritten by Initialize on every
        /// LabelType change, so a value set earlier is replaced by the preset's.
        /// </summary>
        public static readonly BindableProperty BorderRadiusProperty = BindableProperty.Create(nameof(BorderRadius), typeof(int), typeof(BrarerelLabel), 0, BindingMode.TwoWay);

        public static readonly BindableProperty BorderWidthProperty = BindableProperty.Create(nameof(BorderWidth), typeof(int), typeof(BrarerelLabel), 0, BindingMode.TwoWay);

        public static readonly BindableProperty OutlineColorProperty = BindableProperty.Create(nameof(OutlineColor), typeof(Color), typeof(BrarerelLabel), Colour.Transparent, BindingMode.TwoWay);

        public BrarerelLabel()
        {
            Initialize();
        }

        /// <summary>
        /// Assigning the current value does nothing, so Initialize is not rerun for a repeated
        /// assignment.
        /// </summary>
        public LabelType LabelType
        {
            get { return (LabelType)GetValue(LabelTypeProperty); }
            set
            {
                if(LabelType == value)
                    return;
                SetValue(LabelTypeProperty, value);
                OnPropertyChanged();
            }
        }

        public bool ConvertHtml
        {
            get { return (bool)GetValue(ConvertHtmlProperty); }
            set
            {
                if(ConvertHtml == value)
                    return;
                SetValue(ConvertHtmlProperty, value);
                OnPropertyChanged();
            }
        }

        public int BorderRadius
        {
            get => (int) GetValue(BorderRadiusProperty);
            set
            {
                if(BorderRadius == value)
                    return;
                SetValue(BorderRadiusProperty, value);
                OnPropertyChanged();
            }
        }

        public int BorderWidth
        {
            get => (int) GetValue(BorderWidthProperty);
            set
            {
                if(BorderWidth == value)
                    return;
                SetValue(BorderWidthProperty, value);
                OnPropertyChanged();
            }
        }

        public Color OutlineColor
        {
            get => (Color) GetValue(OutlineColorProperty);
            set
            {
                // Color is a struct, so Equals compares its colour components, not identity.
                if(OutlineColor.Equals(value))
                    return;
                SetValue(OutlineColorProperty, value);
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Only a LabelType change restyles; the property changes raised by Initialize's own
        /// assignments pass through here without calling it again.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == "LabelType")
            {
                Initialize();
            }
        }

        void Initialize()
        {
            // Built fresh from the current LabelType on each call, for example LabelType.P at
            // construction, before any binding applies.
            var labelType = new JobseekerApp.Resources.TextType(LabelType);
            FontFamily = labelType.FontFamily;
            FontAttributes = labelType.FontAttributes;
            FontSize = labelType.FontSize;
            TextColor = labelType.TextColor;
            BackgroundColor = labelType.BackgroundColor;
            BorderRadius = labelType.BorderRadius;
            BorderWidth = labelType.BorderWidth;
            OutlineColor = labelType.OutlineColor;
        }
    }
}
