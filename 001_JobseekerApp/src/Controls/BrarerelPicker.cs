/*
 * A Xamarin.Forms picker that copies a bound string collection into its own Items and takes its
 * text color from a TextType built from the LabelType value. Each property setter returns early
 * when the value is unchanged, stores it through SetValue and then raises OnPropertyChanged. The
 * overridden OnPropertyChanged reacts by rebuilding Items or recomputing TextColor.
 */
using System.Collections.ObjectModel;
using static JobseekerApp.Model.Enums.Utils;
using JobseekerApp.Resources;
using Xamarin.Forms;

namespace JobseekerApp.Controls
{
    public class BrarerelPicker : Picker
    {
        #region BindableProperty

        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(ObservableCollection<string>), typeof(BrarerelPicker), null, BindingMode.TwoWay);

        public static readonly BindableProperty LabelTypeProperty = BindableProperty.Create(nameof(LabelType), typeof(LabelType), typeof(BrarerelPicker), LabelType.P, BindingMode.OneWay);

        #endregion BindableProperty

        public BrarerelPicker()
        {
            // Changing the selection changes the shown text, so the control re-measures to fit its
            // new width.
            SelectedIndexChanged += (sender, e) => InvalidateMeasure();
            // The constructor applies the color for the default LabelType P, because the
            // property-changed path runs only after a later assignment.
            var textype = new JobseekerApp.Resources.TextType(LabelType);
            TextColor = textype.TextColor;
        }

        public LabelType LabelType
        {
            get { return (LabelType)GetValue(LabelTypeProperty); }
            set
            {
                if (LabelType == value) return;
                SetValue(LabelTypeProperty, value);
                OnPropertyChanged(nameof(LabelType));
            }
        }

        public ObservableCollection<string> ItemsSource
        {
            get { return (ObservableCollection<string>)GetValue(ItemsSourceProperty); }
            set
            {
                if (ReferenceEquals(ItemsSource, value)) return;
                SetValue(ItemsSourceProperty, value);
                OnPropertyChanged(nameof(ItemsSource));
            }
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == nameof(ItemsSource))
            {
                // A null source leaves the current Items as they are instead of emptying the
                // picker.
                if (ItemsSource == null) return;
                // Clearing first means that replacing the source swaps the entries rather than
                // appending them.
                this.Items.Clear();

                foreach (var item in ItemsSource)
                {
                    this.Items.Add(item);
                }
            }

            if (propertyName == nameof(LabelType))
            {
                var textype = new JobseekerApp.Resources.TextType(LabelType);
                TextColor = textype.TextColor;
            }
        }
    }
}
