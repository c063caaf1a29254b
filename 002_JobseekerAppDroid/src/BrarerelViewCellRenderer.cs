/*
 * Replaces the Android renderer for every Xamarin.Forms ViewCell. Cells render as usual, but the
 * hosting ListView shows no selection highlight. After the base renderer builds the cell view, the
 * parent list gets a transparent selector and cache colour hint.
 */
using Xamarin.Forms.Platform.Android;
using JobseekerApp.Droid;
using Xamarin.Forms;
using Android.Views;
using Android.Widget;
using Android.Content;
using Android.Graphics;
using View = Android.Views.View;
using ListView = Android.Widget.ListView;

[assembly: ExportRenderer(typeof(ViewCell), typeof(BrarerelViewCellRenderer))]

namespace JobseekerApp.Droid
{
    public class BrarerelViewCellRenderer : ViewCellRenderer
    {
        public BrarerelViewCellRenderer()
        {

        }

        protected override View GetCellCore(Cell item, View convertView, ViewGroup parent, Context context)
        {
            var cell = base.GetCellCore(item, convertView, parent, context);

            // The parent can be another kind of ViewGroup; only an Android ListView is changed,
            // and others pass through untouched.
            var listView = parent as ListView;
            if(listView != null)
            {
                listView.SetSelector(Android.Resource.Color.Transparent);
                // A transparent cache hint stops the list from painting a solid colour behind its
                // rows while scrolling.
                listView.CacheColorHint = Android.Graphics.Color.Transparent;
            }

            return cell;
        }
    }
}
