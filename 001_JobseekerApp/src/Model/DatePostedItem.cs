/*
 * Represents one choice in a date-posted filter list: it wraps a DatePostedType value together
 * with a selected flag and a background colour. Each setter raises PropertyChanged only when the
 * value really changes, so bound views refresh. Name has no field of its own. It is derived from
 * Type through the enum friendly-string extension, so a Type change also announces Name.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using static JobseekerApp.Model.Enums.Criteria;
using JobseekerApp.Resources;
using Xamarin.Forms;

namespace JobseekerApp.Model
{
    public class DatePostedItem : INotifyPropertyChanged
    {
        DatePostedType type;

        private bool selected;

        private Color backgroundColor;

        public DatePostedItem(DatePostedType type, bool selected = false)
        {
            Type = type;
            Selected = selected;
            BackgroundColor = Colour.White;
        }

        public string Name => JobseekerApp.Extensions.EnumsExtensions.ToFriendlyString(Type);

        public DatePostedType Type
        {
            get { return type; }
            set
            {
                // Assigning the same value returns early, so no event fires and bound views do no
                // needless work.
                if (type == value) return;
                type = value;
                // Name is computed from Type and has no setter, so listeners must be told here
                // that it changed too.
                OnPropertyChanged(nameof(Name));
                OnPropertyChanged(nameof(Type));
            }
        }

        public bool Selected
        {
            get { return selected; }
            set
            {
                if (selected == value) return;
                selected = value;
                OnPropertyChanged(nameof(Selected));
            }
        }

        public Color BackgroundColor
        {
            get { return backgroundColor; }
            set
            {
                // Comparing by value means reassigning an equal colour raises nothing.
                if (Equals(backgroundColor, value)) return;
                backgroundColor = value;
                OnPropertyChanged(nameof(BackgroundColor));
            }
        }

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate to a local first keeps a handler removed between the null check
            // and the call from causing a call on null.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
