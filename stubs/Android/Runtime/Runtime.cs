// Stands in for Mono.Android's Android.Runtime: JniHandleOwnership (the Application constructor takes it),
// ResourceDesignerAttribute, and ResourceIdManager, which once per process calls UpdateIdValues on the
// application's Resource class, as Xamarin.Android does to hand the app's resource ids to its libraries.
using System;
using System.Linq;
using System.Reflection;

namespace Android.Runtime
{
    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
        TransferLocalRef = 1,
        TransferGlobalRef = 2
    }

    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class ResourceDesignerAttribute : Attribute
    {
        public ResourceDesignerAttribute(string fullName)
        {
            FullName = fullName;
        }

        public string FullName { get; }

        public bool IsApplication { get; set; }
    }

    public static class ResourceIdManager
    {
        static bool _idsUpdated;

        public static void UpdateIdValues()
        {
            if (_idsUpdated)
                return;
            _idsUpdated = true;
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                var designer = assembly.GetCustomAttribute<ResourceDesignerAttribute>();
                if (designer == null || !designer.IsApplication)
                    continue;
                assembly.GetType(designer.FullName)?.GetMethod("UpdateIdValues", BindingFlags.Public | BindingFlags.Static)?.Invoke(null, null);
                return;
            }
        }
    }
}
