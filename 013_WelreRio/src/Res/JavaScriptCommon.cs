namespace Res
{
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Globalization;
    using System.Reflection;
    using System.Resources;

    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0"), DebuggerNonUserCode]
    internal sealed class JavaScriptCommon
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal JavaScriptCommon()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager(af.S.A.bme(-516357084), typeof(JavaScriptCommon).Assembly);
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string AccessingOutputBuffersByNameOnly
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516356911), resourceCulture);
            }
        }

        internal static string DisconnectLinkedTask
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516356874), resourceCulture);
            }
        }

        internal static string EmptyParametersMessage
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516356973), resourceCulture);
            }
        }

        internal static string Error
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516189814), resourceCulture);
            }
        }

        internal static string ExceptionColumnSet_1P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516356930), resourceCulture);
            }
        }

        internal static string ExceptionMissingCustomProperty_1P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516356774), resourceCulture);
            }
        }

        internal static string ExceptionMissingDtsProperty_1P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516356750), resourceCulture);
            }
        }

        internal static string ExceptionMissingExternalMetadataColumn_1P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516356855), resourceCulture);
            }
        }

        internal static string ExceptionMissingInput_1P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516356647), resourceCulture);
            }
        }

        internal static string ExceptionMissingInputColumn_1P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516356666), resourceCulture);
            }
        }

        internal static string ExceptionMissingOutput_1P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516356707), resourceCulture);
            }
        }

        internal static string ExceptionMissingOutputColumn_1P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516356675), resourceCulture);
            }
        }

        internal static string ExceptionMissingTypeWithProgID_1P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516356525), resourceCulture);
            }
        }

        internal static string ExceptionTypeNotAnInterface_1P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516356501), resourceCulture);
            }
        }

        internal static Icon ExportIcon
        {
            get
            {
                return (Icon) ResourceManager.GetObject(af.S.A.bme(-516356594), resourceCulture);
            }
        }

        internal static Bitmap ExportPic
        {
            get
            {
                return (Bitmap) ResourceManager.GetObject(af.S.A.bme(-516326056), resourceCulture);
            }
        }

        internal static string ExportScript
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516356559), resourceCulture);
            }
        }

        internal static string ExpressionShouldReturnFunction_1P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516356574), resourceCulture);
            }
        }

        internal static string FailedRetrieveLatestScripts
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516356358), resourceCulture);
            }
        }

        internal static string FileType
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516356452), resourceCulture);
            }
        }

        internal static Icon ImportIcon
        {
            get
            {
                return (Icon) ResourceManager.GetObject(af.S.A.bme(-516356467), resourceCulture);
            }
        }

        internal static Bitmap ImportPic
        {
            get
            {
                return (Bitmap) ResourceManager.GetObject(af.S.A.bme(-516356420), resourceCulture);
            }
        }

        internal static string ImportScript
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516356436), resourceCulture);
            }
        }

        internal static string Information
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516290980), resourceCulture);
            }
        }

        internal static Bitmap LinkPic
        {
            get
            {
                return (Bitmap) ResourceManager.GetObject(af.S.A.bme(-516329348), resourceCulture);
            }
        }

        internal static string MissingOutputBuffer_1P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516356271), resourceCulture);
            }
        }

        internal static string PercentComplete
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516356228), resourceCulture);
            }
        }

        internal static string PInvokeCallingConventionsWrongType
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516356254), resourceCulture);
            }
        }

        internal static string PInvokeCallingConventionWrongType
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516356291), resourceCulture);
            }
        }

        internal static string PInvokeCharSetWrongType
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516356139), resourceCulture);
            }
        }

        internal static string PInvokeDllNameShouldBeString
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516356109), resourceCulture);
            }
        }

        internal static string PInvokeMethodAttributesWrongType
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516356204), resourceCulture);
            }
        }

        internal static string PInvokeNameShouldBeString
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516356179), resourceCulture);
            }
        }

        internal static string PInvokeParameterTypesWrongType
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516343731), resourceCulture);
            }
        }

        internal static string PInvokeParameterTypesWrongTypePosition_1P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516343712), resourceCulture);
            }
        }

        internal static string PInvokeReturnTypeWrongType
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516343760), resourceCulture);
            }
        }

        internal static string Progress
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516343597), resourceCulture);
            }
        }

        internal static string ScriptImportQuestion
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516343616), resourceCulture);
            }
        }

        internal static string ScriptLinkedDisconnectQuestion
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516343571), resourceCulture);
            }
        }

        internal static string ScriptLinkedImportQuestion
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516343680), resourceCulture);
            }
        }

        internal static string ScriptsCacheUpdateSuccess_1P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516343645), resourceCulture);
            }
        }

        internal static string TotalScriptsAvailableInCache_1P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516343484), resourceCulture);
            }
        }

        internal static Bitmap UnlinkBWPic
        {
            get
            {
                return (Bitmap) ResourceManager.GetObject(af.S.A.bme(-516343526), resourceCulture);
            }
        }

        internal static Icon UnlinkIcon
        {
            get
            {
                return (Icon) ResourceManager.GetObject(af.S.A.bme(-516343540), resourceCulture);
            }
        }

        internal static Bitmap UnlinkPic
        {
            get
            {
                return (Bitmap) ResourceManager.GetObject(af.S.A.bme(-516327665), resourceCulture);
            }
        }

        internal static string Warning
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516290700), resourceCulture);
            }
        }
    }
}
