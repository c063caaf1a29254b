// Stands in for Xamarin.Forms.Platform.Android.FormsAppCompatActivity: the activity that hosts a Forms Application
// (LoadApplication makes it the current one); the activity's lifecycle becomes the Application's Start (first
// resume), Sleep (the first pause; MoveTaskToBack pauses too) and Resume (resume after a pause), and the back button
// goes to the main page first.
using System;
using Android.App;
using Android.OS;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : Activity
    {
        Application _application;
        bool _started;
        bool _paused;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Xamarin.Forms.Application.ClearCurrent();
        }

        protected void LoadApplication(Application application)
        {
            _application = application ?? throw new ArgumentNullException(nameof(application));
            Xamarin.Forms.Application.SetCurrentApplication(application);
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (_application == null)
                return;
            if (!_started)
                _application.SendStart();
            else if (_paused)
                _application.SendResume();
            _started = true;
            _paused = false;
        }

        protected override void OnPause()
        {
            base.OnPause();
            if (_paused)
                return;
            _paused = true;
            _application?.SendSleep();
        }

        public override void OnBackPressed()
        {
            if (_application?.MainPage?.SendBackButtonPressed() == true)
                return;
            base.OnBackPressed();
        }
    }
}
