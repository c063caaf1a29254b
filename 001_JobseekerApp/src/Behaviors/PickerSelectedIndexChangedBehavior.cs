/*
 * A Picker behavior that turns selection changes into calls on a bindable ICommand. OnAttachedTo
 * stores the picker and subscribes to its BindingContextChanged and SelectedIndexChanged events,
 * and OnDetachingFrom removes both handlers and clears the stored picker. When the picker's
 * binding context changes, the behavior copies it onto itself, so a Command binding on the
 * behavior resolves against the same view model as the picker.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace JobseekerApp.Behaviors
{
    public class PickerSelectedIndexChangedBehavior : Behavior<Picker>
    {
        Picker _associatedObject;

        public static readonly BindableProperty CommandProperty = BindableProperty.Create(
            propertyName: "Command",
            returnType: typeof(ICommand),
            declaringType: typeof(PickerSelectedIndexChangedBehavior),
            defaultValue: default(ICommand));

        public PickerSelectedIndexChangedBehavior()
        {
        }

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set
            {
                // Skipping an equal value means PropertyChanged is not raised when a binding
                // assigns the same command again.
                if (Equals(Command, value))
                    return;
                SetValue(CommandProperty, value);
                OnPropertyChanged("Command");
            }
        }

        public Picker AssociatedObject
        {
            get
            {
                return _associatedObject;
            }
            private set
            {
                if (Equals(_associatedObject, value))
                    return;
                _associatedObject = value;
                OnPropertyChanged("AssociatedObject");
            }
        }

        protected override void OnAttachedTo(Picker bindable)
        {
            base.OnAttachedTo(bindable);
            AssociatedObject = bindable;
            bindable.BindingContextChanged += OnBindingContextChanged;
            bindable.SelectedIndexChanged += OnSelectedIndexChanged;
        }

        protected override void OnDetachingFrom(Picker bindable)
        {
            base.OnDetachingFrom(bindable);
            bindable.BindingContextChanged -= OnBindingContextChanged;
            bindable.SelectedIndexChanged -= OnSelectedIndexChanged;
            // The picker is cleared only after both handlers are removed.
            AssociatedObject = null;
        }

        void OnBindingContextChanged(object sender, EventArgs e)
        {
            OnBindingContextChanged();
        }

        void OnSelectedIndexChanged(object sender, EventArgs e)
        {
            if (Command == null)
                return;
            // The command receives the event's EventArgs as its parameter, not the selected index
            // or item. Execute runs only when CanExecute returns true for that same argument.
            if (Command.CanExecute(e))
                Command.Execute(e);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Behaviors do not inherit the picker's binding context, so without this copy a
            // Command binding on the behavior would have no source.
            BindingContext = AssociatedObject.BindingContext;
        }
    }
}
