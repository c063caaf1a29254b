using System.Collections.Generic;
using Xamarin.Forms;

namespace JobseekerApp.Extensions
{
    public static class ElementExtensions
    {
        /// <summary>
        /// Every element of type T below this one in the logical tree, depth first.
        /// </summary>
        public static IEnumerable<T> FindChildren<T>(this Element element) where T : Element
        {
            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                if (child is T match)
                    yield return match;

                foreach (var descendant in child.FindChildren<T>())
                    yield return descendant;
            }
        }
    }
}
