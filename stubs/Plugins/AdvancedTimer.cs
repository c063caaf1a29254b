// Stands in for the AdvancedTimer plugin: IAdvancedTimer and its platform implementation on a
// System.Threading.Timer, registered for DependencyService.Get<IAdvancedTimer>().
using System;
using System.Threading;
using AdvancedTimer.Forms.Plugin.Abstractions;

[assembly: Xamarin.Forms.Dependency(typeof(AdvancedTimer.Forms.Plugin.Droid.AdvancedTimerImplementation))]

namespace AdvancedTimer.Forms.Plugin.Abstractions
{
    public interface IAdvancedTimer
    {
        void initTimer(int interval, EventHandler e, bool autoReset);
        void startTimer();
        void stopTimer();
    }
}

namespace AdvancedTimer.Forms.Plugin.Droid
{
    /// <summary>
    /// The handler runs on a thread-pool thread each interval (once, without autoReset) after startTimer.
    /// </summary>
    public class AdvancedTimerImplementation : IAdvancedTimer
    {
        Timer _timer;
        int _interval;
        bool _autoReset;

        public void initTimer(int interval, EventHandler e, bool autoReset)
        {
            _interval = interval;
            _autoReset = autoReset;
            _timer = new Timer(state => e(this, EventArgs.Empty));
        }

        public void startTimer() => _timer.Change(_interval, _autoReset ? _interval : Timeout.Infinite);

        public void stopTimer() => _timer.Change(Timeout.Infinite, Timeout.Infinite);
    }
}
