/*
 * Bindable job-title entry holding a name and a selection flag. Each setter raises PropertyChanged
 * only when the value actually changes, so bound views refresh per item.
 */
using System.ComponentModel;

namespace JobseekerApp.Model
{
    public class JobTitleItem : INotifyPropertyChanged
    {
        private string _name;
        private bool _selected;

        public JobTitleItem(string name, bool selected = false)
        {
            Name = name;
            Selected = selected;
        }

        public string Name
        {
            get { return _name; }
            set
            {
                // Static string.Equals compares ordinally and accepts null on either side, so
                // repeating the same value, null included, raises no event.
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

        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the handler first means a subscriber detaching between the null check and
            // the call can't cause a NullReferenceException.
            var eventHandler = PropertyChanged;
            eventHandler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
