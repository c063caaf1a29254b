/*
 * Bindable search location with a name, a radius and a selection flag, plus a command that resets
 * the radius to Constants.RADIUS_LOCATION. Setters raise events only on real changes.
 */
using System.ComponentModel;
using System.Windows.Input;
using Xamarin.Forms;
using JobseekerApp.Utils;

namespace JobseekerApp.Model
{
    public class LocationItem : INotifyPropertyChanged
    {
        private string _name;
        private int _radius;
        private bool _selected;

        public LocationItem(string name, int radius, bool selected = false)
        {
            Name = name;
            Radius = radius;
            Selected = selected;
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

        public int Radius
        {
            get { return _radius; }
            set
            {
                if (_radius == value)
                    return;
                _radius = value;
                // RadiusText is derived from Radius and has no setter, so it must be announced
                // here or bound labels keep showing the old number.
                OnPropertyChanged(nameof(RadiusText));
                OnPropertyChanged(nameof(Radius));
            }
        }

        /// <summary>
        /// Example: with Radius 10 this is the within text, a space, 10, a space, then the miles
        /// text.
        /// </summary>
        public string RadiusText => $"{Localize.GetString("within")} {Radius} {Localize.GetString("miles")}";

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

        private void ResetRadius()
        {
            // This goes through the setter, so both change events fire. If the radius already
            // equals the constant, nothing is raised.
            Radius = Constants.RADIUS_LOCATION;
        }

        /// <summary>
        /// Each read of this property builds a new Command that calls ResetRadius.
        /// </summary>
        public ICommand OnClickReset => new Command(ResetRadius);

        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
            var eventHandler = PropertyChanged;
            eventHandler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
