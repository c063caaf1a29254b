// Stands in for Android.Content.Intent and ComponentName. An intent made for an activity type names it in
// Component.ClassName (the type's full .NET name) and carries it in Component.Class.
using System;
using System.Collections.Generic;

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags
    {
        ReorderToFront = 0x20000,
        NewTask = 0x10000000
    }

    public class ComponentName : Java.Lang.Object
    {
        /// <summary>
        /// A null context gives a null PackageName in this stub, whereas Android's constructor
        /// reads the context's package name and throws.
        /// </summary>
        public ComponentName(Context context, Java.Lang.Class cls)
        {
            PackageName = context?.PackageName;
            Class = cls;
        }

        public string PackageName { get; }

        public Java.Lang.Class Class { get; }

        public string ClassName => Class.Name;
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string CategoryOpenable = "android.intent.category.OPENABLE";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";
        public const string ExtraMimeTypes = "android.intent.extra.MIME_TYPES";

        readonly Dictionary<string, object> _extras = new Dictionary<string, object>();

        public Intent()
        {
        }

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public Intent(Context packageContext, Type type)
        {
            Component = new ComponentName(packageContext, Java.Lang.Class.FromType(type));
        }

        public string Action { get; set; }

        public Android.Net.Uri Data { get; set; }

        public ComponentName Component { get; set; }

        public ActivityFlags Flags { get; set; }

        public string Package { get; private set; }

        public string Type { get; private set; }

        public IList<string> Categories { get; } = new List<string>();

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent AddCategory(string category)
        {
            if (!Categories.Contains(category))
                Categories.Add(category);
            return this;
        }

        /// <summary>
        /// Android's setType also clears any data URI set before it; this stub sets only Type and
        /// leaves Data as it was.
        /// </summary>
        public Intent SetType(string type)
        {
            Type = type;
            return this;
        }

        public Intent SetPackage(string packageName)
        {
            Package = packageName;
            return this;
        }

        public Intent PutExtra(string name, string[] value)
        {
            _extras[name] = value;
            return this;
        }

        public string[] GetStringArrayExtra(string name) => _extras.TryGetValue(name, out var value) ? value as string[] : null;
    }
}
