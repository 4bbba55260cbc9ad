namespace Res
{
    using System.Drawing;
    using System.Globalization;
    using System.Resources;

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0"), global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    internal sealed class Jabber
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal Jabber()
        {
        }

        internal static string ActionComplete
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516309262), resourceCulture);
            }
        }

        internal static string ActionDescription
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516309371), resourceCulture);
            }
        }

        internal static string ActionExecuteFailed
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516309331), resourceCulture);
            }
        }

        internal static string ActionReceiveMessage
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516352776), resourceCulture);
            }
        }

        internal static string ActionSendMessage
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516352795), resourceCulture);
            }
        }

        internal static string BodyDescription
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516352883), resourceCulture);
            }
        }

        internal static string BodyOrHtmlInvalid
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516352845), resourceCulture);
            }
        }

        internal static string BodyVarDescription
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516352677), resourceCulture);
            }
        }

        internal static string CantInitializeNonTask
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516309092), resourceCulture);
            }
        }

        internal static string ConnectionDescription
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516309064), resourceCulture);
            }
        }

        internal static string ConnectionInvalid
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516309084), resourceCulture);
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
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

        internal static string Description
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516213683), resourceCulture);
            }
        }

        internal static string ExecutingAction_1P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516313070), resourceCulture);
            }
        }

        internal static string GeneralTab
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516309709), resourceCulture);
            }
        }

        internal static string HtmlDescription
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516352702), resourceCulture);
            }
        }

        internal static string HtmlVarDescription
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516352664), resourceCulture);
            }
        }

        internal static string InvalidDataNode
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516352749), resourceCulture);
            }
        }

        internal static string IsBodyDescription
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516352711), resourceCulture);
            }
        }

        internal static string IsHtmlDescription
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516352735), resourceCulture);
            }
        }

        internal static string IsRecipientDescription
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516352567), resourceCulture);
            }
        }

        internal static string IsSenderDescription
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516352524), resourceCulture);
            }
        }

        internal static string IsSubjectDescription
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516352610), resourceCulture);
            }
        }

        internal static string LogEntryDesc
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516312621), resourceCulture);
            }
        }

        internal static string LogExecutedAction_1P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516312636), resourceCulture);
            }
        }

        internal static string MessageCategory
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516352581), resourceCulture);
            }
        }

        internal static string MTChat
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516352607), resourceCulture);
            }
        }

        internal static string MTError
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516352420), resourceCulture);
            }
        }

        internal static string MTGroupChat
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516352438), resourceCulture);
            }
        }

        internal static string MTHeadline
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516352388), resourceCulture);
            }
        }

        internal static string MTNormal
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516352401), resourceCulture);
            }
        }

        internal static string MustInitializeToTask
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516312641), resourceCulture);
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager(af.S.A.bme(-516352817), typeof(Jabber).Assembly);
                }
                return resourceMan;
            }
        }

        internal static string RecipientDescription
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516352484), resourceCulture);
            }
        }

        internal static string RecipientInvalid
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516352455), resourceCulture);
            }
        }

        internal static string RecipientVarDescription
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516352466), resourceCulture);
            }
        }

        internal static string ResultInvalid
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516312354), resourceCulture);
            }
        }

        internal static string ResultVariableDescription
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516312382), resourceCulture);
            }
        }

        internal static string SenderDescription
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516352308), resourceCulture);
            }
        }

        internal static string SenderVarDescription
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516352268), resourceCulture);
            }
        }

        internal static string SettingsCategory
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516312350), resourceCulture);
            }
        }

        internal static string SubjectDescription
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516352367), resourceCulture);
            }
        }

        internal static string SubjectVarDescription
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516352328), resourceCulture);
            }
        }

        internal static string Task
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516187244), resourceCulture);
            }
        }

        internal static string TaskDescription
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516312437), resourceCulture);
            }
        }

        internal static Icon TaskIcon
        {
            get
            {
                return (Icon)ResourceManager.GetObject(af.S.A.bme(-516312399), resourceCulture);
            }
        }

        internal static string TaskNotInitialized
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516312402), resourceCulture);
            }
        }

        internal static string ThreadDescription
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516352348), resourceCulture);
            }
        }

        internal static string TimeoutDescription
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516341501), resourceCulture);
            }
        }

        internal static string Title
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516196462), resourceCulture);
            }
        }

        internal static string TypeDescription
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516352180), resourceCulture);
            }
        }
    }
}
