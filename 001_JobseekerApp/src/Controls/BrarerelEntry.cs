/*
 * Styles a text entry from a LabelType and passes its return-key completion on through a public
 * event. The constructor applies the default type's font and color and wires the base Completed
 * event to InvokeCompleted. Later changes to LabelType restyle the entry in OnPropertyChanged.
 * Setting LimitCharacters to a non-null value attaches OnTextChanged, which cuts the text back to
 * the limit as it changes.
 */
using System;
using static JobseekerApp.Model.Enums.Utils;
using JobseekerApp.Resources;
using Xamarin.Forms;

namespace JobseekerApp.Controls
{
    public class BrarerelEntry : Entry
    {
        public BrarerelEntry()
        {
            // Applies the style of the default LabelType, P, because no binding has set a type
            // yet; OnPropertyChanged repeats these four assignments whenever the type changes
            // later.
            JobseekerApp.Resources.TextType bodyText = new JobseekerApp.Resources.TextType(LabelType);
            FontFamily = bodyText.FontFamily;
            FontAttributes = bodyText.FontAttributes;
            FontSize = bodyText.FontSize;
            TextColor = bodyText.TextColor;
            // The platform's return key raises Entry's own Completed; it reaches this control's
            // Completed through InvokeCompleted.
            base.Completed += (sender, e) => InvokeCompleted();
        }

        /// <summary>
        /// Declared on this class, so handlers subscribed through a BrarerelEntry reference only
        /// receive what InvokeCompleted raises, and that call always passes null event args.
        /// </summary>
        public event EventHandler Completed;

        /// <summary>
        /// Null means no limit, and OnTextChanged returns at once while it stays null.
        /// </summary>
        public static readonly BindableProperty LimitCharactersProperty = BindableProperty.Create(
             propertyName:nameof(LimitCharacters),
             returnType: typeof(int?),
             declaringType: typeof(BrarerelEntry),
             defaultValue: null,
            defaultBindingMode: BindingMode.TwoWay
            );

        public int? LimitCharacters
        {
            get { return (int?)GetValue(LimitCharactersProperty); }
            set
            {
                // An equal value returns early, so no property change is raised and nothing is
                // restyled or attached.
                if (LimitCharacters == value)
                {
                    return;
                }
                SetValue(LimitCharactersProperty, value);
                OnPropertyChanged(nameof(LimitCharacters));
            }
        }

        /// <summary>
        /// Defaults to P, which is the type the constructor styles from.
        /// </summary>
        public static readonly BindableProperty LabelTypeProperty = BindableProperty.Create(
            propertyName: nameof(LabelType),
            returnType: typeof(LabelType),
            declaringType: typeof(BrarerelEntry),
            defaultValue: LabelType.P,
            defaultBindingMode: BindingMode.TwoWay
            );

        public LabelType LabelType
        {
            get { return (LabelType)GetValue(LabelTypeProperty); }
            set
            {
                if (LabelType == value)
                {
                    return;
                }
                SetValue(LabelTypeProperty, value);
                OnPropertyChanged(nameof(LabelType));
            }
        }

        public static readonly BindableProperty ReturnKeyTypeProperty = BindableProperty.Create(
            propertyName: nameof(ReturnKeyType),
            returnType: typeof(ReturnKeyType),
            declaringType: typeof(BrarerelEntry),
            defaultValue: ReturnKeyType.Default,
            defaultBindingMode: BindingMode.TwoWay
            );

        public ReturnKeyType ReturnKeyType
        {
            get { return (ReturnKeyType)GetValue(ReturnKeyTypeProperty); }
            set
            {
                if (ReturnKeyType == value)
                {
                    return;
                }
                SetValue(ReturnKeyTypeProperty, value);
                OnPropertyChanged(nameof(ReturnKeyType));
            }
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            // The handler is attached when the limit becomes non-null and is never detached here.
            // Setting the limit back to null leaves it attached but doing nothing.
            if (propertyName == nameof(LimitCharacters))
            {
                if (LimitCharacters != null)
                {
                    TextChanged += OnTextChanged;
                }
            }

            if (propertyName == nameof(LabelType))
            {
                JobseekerApp.Resources.TextType bodyText = new JobseekerApp.Resources.TextType(LabelType);
                FontFamily = bodyText.FontFamily;
                FontAttributes = bodyText.FontAttributes;
                FontSize = bodyText.FontSize;
                TextColor = bodyText.TextColor;
            }
        }
        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // A null old value skips the first text ever assigned, so initial text longer than the
            // limit stays until the next edit.
            if (LimitCharacters == null || Text == null || e.OldTextValue == null)
                return;

            string text = Text;

            // Only one character comes off the end per pass. Assigning Text raises TextChanged
            // again and re-enters this handler, so with a limit of 3 a paste turning "ab" into
            // "abcde" trims to "abcd", then to "abc".
            if (LimitCharacters != null && text.Length > LimitCharacters)
            {
                text = text.Remove(text.Length - 1);
                Text = text;
            }
        }
        public void InvokeCompleted()
        {
            // With no subscribers the call does nothing.
            if (Completed == null)
            {
            }
            else Completed(this, null);
        }

    }
}
