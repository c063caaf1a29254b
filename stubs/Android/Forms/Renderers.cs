// Stands in for Xamarin.Forms.Platform.Android's renderers: IVisualElementRenderer; VisualElementRenderer<T>, a
// ViewGroup that follows its element and, unless AutoPackage is off, renders the element's children into itself as
// they come and go (disposing a renderer disposes those); ViewRenderer with its native Control; the Page, Label,
// DatePicker, Picker, Slider and ViewCell renderers that the app's renderers derive from; AppCompat.TabbedPageRenderer.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Android.Content;
using Android.Widget;
using AView = Android.Views.View;
using AViewGroup = Android.Views.ViewGroup;

namespace Xamarin.Forms.Platform.Android
{
    public interface IVisualElementRenderer : IRegisterable, IDisposable
    {
        VisualElement Element { get; }

        AView View { get; }

        AViewGroup ViewGroup { get; }

        void SetElement(VisualElement element);

        void UpdateLayout();
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement NewElement { get; }

        public TElement OldElement { get; }
    }

    public abstract class VisualElementRenderer<TElement> : AViewGroup, IVisualElementRenderer where TElement : VisualElement
    {
        readonly List<IVisualElementRenderer> _children = new List<IVisualElementRenderer>();
        bool _disposed;

        protected VisualElementRenderer() : base(Forms.Context)
        {
        }

        public TElement Element { get; private set; }

        protected bool AutoPackage { get; set; } = true;

        VisualElement IVisualElementRenderer.Element => Element;

        AView IVisualElementRenderer.View => this;

        AViewGroup IVisualElementRenderer.ViewGroup => this;

        void IVisualElementRenderer.SetElement(VisualElement element) => SetElement((TElement)element);

        public void SetElement(TElement element)
        {
            var oldElement = Element;
            if (oldElement != null)
                Unhook(oldElement);
            Element = element;
            if (element != null)
            {
                element.PropertyChanged += OnElementPropertyChanged;
                if (AutoPackage)
                {
                    element.ChildAdded += OnChildAdded;
                    element.ChildRemoved += OnChildRemoved;
                    foreach (var child in ((IElementController)element).LogicalChildren)
                        AddChild(child);
                }
            }
            OnElementChanged(new ElementChangedEventArgs<TElement>(oldElement, element));
        }

        /// <summary>
        /// Places this view where the element's bounds (in Forms units) fall on the display.
        /// </summary>
        public void UpdateLayout()
        {
            var density = Context.Resources.DisplayMetrics.Density;
            var bounds = Element.Bounds;
            Layout((int)(bounds.X * density), (int)(bounds.Y * density), (int)(bounds.Right * density), (int)(bounds.Bottom * density));
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e)
        {
        }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            foreach (var child in _children)
                child.UpdateLayout();
        }

        protected override void Dispose(bool disposing)
        {
            if (_disposed)
                return;
            _disposed = true;
            if (disposing)
            {
                foreach (var child in _children.ToArray())
                    child.Dispose();
                _children.Clear();
                if (Element != null)
                {
                    Unhook(Element);
                    if (Platform.GetRenderer(Element) == this)
                        Platform.SetRenderer(Element, null);
                }
            }
            base.Dispose(disposing);
        }

        void Unhook(TElement element)
        {
            element.PropertyChanged -= OnElementPropertyChanged;
            element.ChildAdded -= OnChildAdded;
            element.ChildRemoved -= OnChildRemoved;
        }

        void OnChildAdded(object sender, ElementEventArgs e) => AddChild(e.Element);

        void OnChildRemoved(object sender, ElementEventArgs e)
        {
            var renderer = e.Element is VisualElement view ? Platform.GetRenderer(view) : null;
            if (renderer == null || !_children.Remove(renderer))
                return;
            renderer.View.RemoveFromParent();
            renderer.Dispose();
        }

        void AddChild(Element child)
        {
            if (!(child is VisualElement view) || Platform.GetRenderer(view) != null)
                return;
            var renderer = Platform.CreateRenderer(view);
            Platform.SetRenderer(view, renderer);
            _children.Add(renderer);
            AddView(renderer.View);
        }
    }

    public class PageRenderer : VisualElementRenderer<Page>
    {
    }

    /// <summary>
    /// The renderer of an element no renderer is exported for: it only hosts the renderers of its children.
    /// </summary>
    class DefaultRenderer : VisualElementRenderer<VisualElement>
    {
    }

    public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : AView
    {
        public TNativeView Control { get; private set; }

        protected void SetNativeControl(TNativeView control)
        {
            Control = control;
            AddView(control);
        }
    }

    public abstract class ViewRenderer : ViewRenderer<View, AView>
    {
    }

    public class LabelRenderer : ViewRenderer<Label, TextView>
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);
            // The TextView stays empty in this stub: Xamarin.Forms' LabelRenderer copies the
            // label's text, colour and font to it, and nothing here does.
            if (Control == null && e.NewElement != null)
                SetNativeControl(new TextView(Context));
        }
    }

    public class DatePickerRenderer : ViewRenderer<DatePicker, EditText>
    {
        protected override void OnElementChanged(ElementChangedEventArgs<DatePicker> e)
        {
            base.OnElementChanged(e);
            // The EditText shows no date and opens no dialog in this stub, unlike Xamarin.Forms'
            // DatePickerRenderer.
            if (Control == null && e.NewElement != null)
                SetNativeControl(new EditText(Context));
        }
    }

    public class PickerRenderer : ViewRenderer<Picker, EditText>
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Picker> e)
        {
            base.OnElementChanged(e);
            // No selected item is shown and no dialog opens in this stub, unlike Xamarin.Forms'
            // PickerRenderer.
            if (Control == null && e.NewElement != null)
                SetNativeControl(new EditText(Context));
        }
    }

    public class SliderRenderer : ViewRenderer<Slider, SeekBar>
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Slider> e)
        {
            base.OnElementChanged(e);
            // The SeekBar's range and progress are never set from the slider's values in this
            // stub, unlike Xamarin.Forms' SliderRenderer.
            if (Control == null && e.NewElement != null)
                SetNativeControl(new SeekBar(Context));
        }
    }

    /// <summary>
    /// Makes the native view of a ViewCell: the renderer of the cell's View.
    /// </summary>
    public class ViewCellRenderer : IRegisterable
    {
        /// <summary>
        /// convertView, parent and context are ignored here: the cell's View keeps one renderer,
        /// and that renderer's view comes back on every call. Xamarin.Forms instead reuses a
        /// recycled convertView when it is given one.
        /// </summary>
        protected virtual AView GetCellCore(Cell item, AView convertView, AViewGroup parent, Context context)
        {
            var view = ((ViewCell)item).View;
            var renderer = Platform.GetRenderer(view);
            if (renderer == null)
            {
                renderer = Platform.CreateRenderer(view);
                Platform.SetRenderer(view, renderer);
            }
            return renderer.View;
        }
    }
}

namespace Xamarin.Forms.Platform.Android.AppCompat
{
    public class TabbedPageRenderer : VisualElementRenderer<TabbedPage>
    {
        bool _useAnimations = true;
    }
}
