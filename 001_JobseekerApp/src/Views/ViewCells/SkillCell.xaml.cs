/*
 * Forwards a tap on this view, through OnSkillTapped, to the ICommand held in Command, which it
 * runs with a null parameter.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JobseekerApp.Views.ViewCells
{
    public partial class SkillCell : ContentView
    {
        ICommand _command;

        public SkillCell()
        {
            InitializeComponent();
        }

        public void OnSkillTapped(object sender, EventArgs e)
        {
            // If no command has been set, the tap does nothing.
            Command?.Execute(null);
        }

        public ICommand Command
        {
            get { return _command; }
            set {
                // Setting the same command again returns early, so no change notification is
                // raised.
                if (Equals(_command, value))
                    return;
                _command = value;
                OnPropertyChanged ("Command");
            }
        }
    }
}
