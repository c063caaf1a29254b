/*
 * Bindable job-sector entry with an id, a name, a selection flag and a background colour. Each
 * setter raises PropertyChanged only when its value changes. Selection and colour are independent
 * here: nothing in this class recolours an item when it is selected.
 */
using System.ComponentModel;
using Xamarin.Forms;
using JobseekerApp.Resources;

namespace JobseekerApp.Model
{
    public class SectorItem : INotifyPropertyChanged
    {
        private int _id;
        private string _name;
        private bool _selected;
        private Color _backgroundColor;

        public SectorItem(int id, string name, bool selected = false)
        {
            Id = id;
            Name = name;
            Selected = selected;
            // Colour.White from the app resources is the starting background. It is set through
            // the property, like the other fields.
            BackgroundColor = Colour.White;
        }

        public int Id
        {
            get { return _id; }
            set
            {
                if (_id == value)
                    return;
                _id = value;
                OnPropertyChanged(nameof(Id));
            }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                if (string.Equals(_name, value))
                    return;
                _name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        public bool Selected
        {
            get { return _selected; }
            set
            {
                if (_selected == value)
                    return;
                _selected = value;
                OnPropertyChanged(nameof(Selected));
            }
        }

        public Color BackgroundColor
        {
            get { return _backgroundColor; }
            set
            {
                // Object.Equals compares the two Color structs by value, so assigning an identical
                // colour raises no event.
                if (Equals(_backgroundColor, value))
                    return;
                _backgroundColor = value;
                OnPropertyChanged(nameof(BackgroundColor));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the handler to a local avoids a null call if the last subscriber detaches
            // between the check and the invoke.
            var eventHandler = PropertyChanged;
            eventHandler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
