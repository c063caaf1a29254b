// Stands in for Android.App.Application: the app's process-wide object. DeviceHost.Create(app) makes it the
// static Context and calls OnCreate, as Android does before any activity starts.
using System;
using Android.Content;
using Android.Runtime;

namespace Android.App
{
    public class Application : Context
    {
        internal static Application Instance;

        public Application()
        {
        }

        protected Application(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public static Context Context => Instance;

        public virtual void OnCreate()
        {
        }
    }
}
