using System;

namespace JobseekerApp.Controls
{
    /// <summary>
    /// Raised with SwipeCompleted; IsShortlisted is true for a swipe to the shortlist side and
    /// false for a discard.
    /// </summary>
    public class SwipeEventArgs : EventArgs
    {
        public SwipeEventArgs(bool isShortlisted)
        {
            IsShortlisted = isShortlisted;
        }

        public bool IsShortlisted { get; }
    }
}
