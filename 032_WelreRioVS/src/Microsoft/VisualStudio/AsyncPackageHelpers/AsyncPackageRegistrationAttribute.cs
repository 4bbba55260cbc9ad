using System;
using System.Globalization;
using Microsoft.VisualStudio.Shell;

namespace Microsoft.VisualStudio.AsyncPackageHelpers
{
    /// <summary>
    /// Registers the package class under Packages\{guid}, stating whether it may load on a background
    /// thread and whether it takes its resources from managed code only.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class AsyncPackageRegistrationAttribute : RegistrationAttribute
    {
        public bool AllowsBackgroundLoading { get; set; }

        public bool UseManagedResourcesOnly { get; set; }

        string KeyName(Type componentType)
        {
            return string.Format(CultureInfo.InvariantCulture, @"Packages\{0}", componentType.GUID.ToString("B"));
        }

        public override void Register(RegistrationContext context)
        {
            Type t = context.ComponentType;
            using (Key packageKey = context.CreateKey(KeyName(t)))
            {
                packageKey.SetValue(string.Empty, t.FullName);
                packageKey.SetValue("InprocServer32", context.InprocServerPath);
                packageKey.SetValue("Class", t.FullName);
                packageKey.SetValue("CodeBase", context.CodeBase);
                if (AllowsBackgroundLoading)
                    packageKey.SetValue("AllowsBackgroundLoad", 1);
                if (UseManagedResourcesOnly)
                    packageKey.SetValue("UseManagedResourcesOnly", 1);
            }
        }

        public override void Unregister(RegistrationContext context)
        {
            context.RemoveKey(KeyName(context.ComponentType));
        }
    }
}
