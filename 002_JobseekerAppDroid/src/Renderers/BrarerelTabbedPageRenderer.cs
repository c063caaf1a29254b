/*
 * On construction, sets the private _useAnimations field of the base TabbedPageRenderer to false
 * through reflection, so tab switches are not animated. If the field does not exist, the
 * constructor does nothing.
 */
using System.Reflection;
using Xamarin.Forms.Platform.Android.AppCompat;

namespace JobseekerApp.Droid.Renderers
{
    internal class BrarerelTabbedPageRenderer : TabbedPageRenderer
    {
        public BrarerelTabbedPageRenderer()
        {
            FieldInfo field = typeof(TabbedPageRenderer).GetField("_useAnimations", BindingFlags.Instance|BindingFlags.NonPublic);
            if (field != null)
            {
                field.SetValue(this, false);
            }
        }
    }
}
