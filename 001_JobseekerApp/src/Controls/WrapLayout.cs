using System;
using Xamarin.Forms;

namespace JobseekerApp.Controls
{
    /// <summary>
    /// Lays its children out left to right and starts a new row when the next child would pass
    /// the layout's width; Spacing separates the children and the rows.
    /// </summary>
    public class WrapLayout : Layout<View>
    {
        public static readonly BindableProperty SpacingProperty = BindableProperty.Create("Spacing",
            typeof(double), typeof(WrapLayout), 0d,
            propertyChanged: (bindable, oldValue, newValue) => ((WrapLayout)bindable).InvalidateLayout());

        public double Spacing
        {
            get { return (double)GetValue(SpacingProperty); }
            set { SetValue(SpacingProperty, value); }
        }

        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            return new SizeRequest(ArrangeChildren(widthConstraint, null));
        }

        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            ArrangeChildren(width, new Point(x, y));
        }

        /// <summary>
        /// Measures the visible children into rows of the given width and, given an origin, lays
        /// them out there. Returns the size the rows take.
        /// </summary>
        Size ArrangeChildren(double width, Point? origin)
        {
            double rowX = 0, rowY = 0, rowHeight = 0, usedWidth = 0;

            foreach (var child in Children)
            {
                if (!child.IsVisible)
                    continue;

                var request = child.Measure(width, double.PositiveInfinity, MeasureFlags.IncludeMargins).Request;
                var childWidth = Math.Min(request.Width, width);

                if (rowX > 0 && rowX + childWidth > width)
                {
                    rowY += rowHeight + Spacing;
                    rowX = 0;
                    rowHeight = 0;
                }

                if (origin.HasValue)
                    LayoutChildIntoBoundingRegion(child, new Rectangle(origin.Value.X + rowX, origin.Value.Y + rowY, childWidth, request.Height));

                usedWidth = Math.Max(usedWidth, rowX + childWidth);
                rowX += childWidth + Spacing;
                rowHeight = Math.Max(rowHeight, request.Height);
            }

            return new Size(usedWidth, rowY + rowHeight);
        }
    }
}
