// Stands in for Xamarin.Forms.Platform.Android's Platform (each element's renderer, made from what
// [assembly: ExportRenderer] registers for the element's type or its nearest base, else the default page or view
// renderer), ResourceManager (the app's drawables by name, from its Resource class) and the ToAndroid and
// RemoveFromParent extensions.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Xamarin.Forms.Internals;
using AColor = Android.Graphics.Color;
using AView = Android.Views.View;
using AViewGroup = Android.Views.ViewGroup;
using Drawable = Android.Graphics.Drawables.Drawable;
using Resources = Android.Content.Res.Resources;

namespace Xamarin.Forms.Platform.Android
{
    public static class Platform
    {
        static readonly BindableProperty RendererProperty = BindableProperty.CreateAttached("Renderer", typeof(IVisualElementRenderer), typeof(Platform), null);

        public static IVisualElementRenderer CreateRenderer(VisualElement element)
        {
            var renderer = Registrar.Registered.GetHandlerForObject<IVisualElementRenderer>(element)
                ?? (element is Page ? new PageRenderer() : (IVisualElementRenderer)new DefaultRenderer());
            renderer.SetElement(element);
            return renderer;
        }

        public static IVisualElementRenderer GetRenderer(VisualElement bindable) => (IVisualElementRenderer)bindable.GetValue(RendererProperty);

        /// <summary>
        /// An element with a renderer is on the platform: its pending alerts and layout can go ahead.
        /// </summary>
        public static void SetRenderer(VisualElement bindable, IVisualElementRenderer value)
        {
            bindable.SetValue(RendererProperty, value);
            bindable.IsPlatformEnabled = value != null;
        }
    }

    public static class ResourceManager
    {
        public static Type ResourceClass { get; set; }

        public static Type DrawableClass { get; set; }

        public static void Init(Assembly mainAssembly)
        {
            ResourceClass = mainAssembly.GetTypes().FirstOrDefault(type => type.Name == "Resource" && !type.IsNested);
            DrawableClass = ResourceClass?.GetNestedType("Drawable");
        }

        /// <summary>
        /// The drawable resource the name (with or without its file extension) stands for; null when the app has none.
        /// </summary>
        public static Drawable GetDrawable(Resources resource, string name)
        {
            var id = GetDrawableByName(name);
            return id == 0 ? null : resource.GetDrawable(id);
        }

        public static int GetDrawableByName(string name)
        {
            var field = DrawableClass?.GetField(Path.GetFileNameWithoutExtension(name), BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
            return field == null ? 0 : (int)field.GetValue(null);
        }
    }

    public static class ColorExtensions
    {
        public static AColor ToAndroid(this Color self) => new AColor((int)(255 * self.R), (int)(255 * self.G), (int)(255 * self.B), (int)(255 * self.A));
    }

    public static class ViewExtensions
    {
        public static void RemoveFromParent(this AView view) => (view.Parent as AViewGroup)?.RemoveView(view);
    }
}
