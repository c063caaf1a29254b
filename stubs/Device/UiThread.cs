// The device's UI thread (Android's main looper): one dedicated thread that runs what is posted to it in order, and
// is its own SynchronizationContext, so that awaits in the app's code continue on it. An exception that escapes a
// posted item is reported and the loop goes on; once stopped, posts are dropped.
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace JobseekerDevice
{
    sealed class UiThread : SynchronizationContext
    {
        readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        readonly Thread _thread;
        readonly Action<Exception> _crashed;
        readonly Action _idle;
        volatile bool _stopped;

        public UiThread(Action<Exception> crashed, Action idle)
        {
            _crashed = crashed;
            _idle = idle;
            _thread = new Thread(Loop) { IsBackground = true, Name = "UI thread" };
            _thread.Start();
        }

        public bool IsCurrent => Thread.CurrentThread == _thread;

        public override void Post(SendOrPostCallback d, object state)
        {
            try
            {
                _queue.Add(() => d(state));
            }
            catch (InvalidOperationException)
            {
            }
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsCurrent)
                d(state);
            else
                Invoke(() => { d(state); return true; }).GetAwaiter().GetResult();
        }

        public override SynchronizationContext CreateCopy() => this;

        public Task<T> Invoke<T>(Func<T> func)
        {
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Post(_ =>
            {
                try
                {
                    done.SetResult(func());
                }
                catch (Exception e)
                {
                    done.SetException(e);
                }
            }, null);
            return done.Task;
        }

        public void Stop()
        {
            _stopped = true;
            _queue.CompleteAdding();
            if (!IsCurrent)
                _thread.Join();
        }

        void Loop()
        {
            SetSynchronizationContext(this);
            foreach (var action in _queue.GetConsumingEnumerable())
            {
                if (_stopped)
                    break;
                try
                {
                    action();
                    if (_queue.Count == 0)
                        _idle();
                }
                catch (Exception e)
                {
                    _crashed(e);
                }
            }
        }
    }
}
