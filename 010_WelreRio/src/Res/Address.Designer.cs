namespace Res
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    internal class Address
    {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Address()
        {
        }

        internal static string AddressQualityDesc
        {
            get
            {
                return ResourceManager.GetString("AddressQualityDesc", resourceCulture);
            }
        }
        internal static string CheckReferenceDatabaseDesc
        {
            get
            {
                return ResourceManager.GetString("CheckReferenceDatabaseDesc", resourceCulture);
            }
        }
        internal static string ComboNoParse1
        {
            get
            {
                return ResourceManager.GetString("ComboNoParse1", resourceCulture);
            }
        }
        internal static string ComboNoParse2
        {
            get
            {
                return ResourceManager.GetString("ComboNoParse2", resourceCulture);
            }
        }
        internal static string ComboNoParse3
        {
            get
            {
                return ResourceManager.GetString("ComboNoParse3", resourceCulture);
            }
        }
        internal static string ComboNoParse4
        {
            get
            {
                return ResourceManager.GetString("ComboNoParse4", resourceCulture);
            }
        }
        internal static string Description
        {
            get
            {
                return ResourceManager.GetString("Description", resourceCulture);
            }
        }
        internal static string DescriptionUI
        {
            get
            {
                return ResourceManager.GetString("DescriptionUI", resourceCulture);
            }
        }
        internal static string DisplayName
        {
            get
            {
                return ResourceManager.GetString("DisplayName", resourceCulture);
            }
        }
        internal static string ErrorFailure_1P
        {
            get
            {
                return ResourceManager.GetString("ErrorFailure_1P", resourceCulture);
            }
        }
        internal static string ErrorFilterLimit
        {
            get
            {
                return ResourceManager.GetString("ErrorFilterLimit", resourceCulture);
            }
        }
        internal static string ErrorInitReferenceDB
        {
            get
            {
                return ResourceManager.GetString("ErrorInitReferenceDB", resourceCulture);
            }
        }
        internal static string ErrorMapAddressColumn
        {
            get
            {
                return ResourceManager.GetString("ErrorMapAddressColumn", resourceCulture);
            }
        }
        internal static string ErrorMemoryAllocation_1P
        {
            get
            {
                return ResourceManager.GetString("ErrorMemoryAllocation_1P", resourceCulture);
            }
        }
        internal static string ErrorNoParse_1P
        {
            get
            {
                return ResourceManager.GetString("ErrorNoParse_1P", resourceCulture);
            }
        }
        internal static string ErrorOpenDataFile_1P
        {
            get
            {
                return ResourceManager.GetString("ErrorOpenDataFile_1P", resourceCulture);
            }
        }
        internal static string ErrorReadDataFile_1P
        {
            get
            {
                return ResourceManager.GetString("ErrorReadDataFile_1P", resourceCulture);
            }
        }
        internal static string ErrorReferenceDB
        {
            get
            {
                return ResourceManager.GetString("ErrorReferenceDB", resourceCulture);
            }
        }
        internal static string ErrorReferenceFileNotFound
        {
            get
            {
                return ResourceManager.GetString("ErrorReferenceFileNotFound", resourceCulture);
            }
        }
        internal static string ErrorSuffixLimit
        {
            get
            {
                return ResourceManager.GetString("ErrorSuffixLimit", resourceCulture);
            }
        }
        internal static string ErrorSuiteTypeLimit
        {
            get
            {
                return ResourceManager.GetString("ErrorSuiteTypeLimit", resourceCulture);
            }
        }
        internal static string ErrorVersionMismatchZ8
        {
            get
            {
                return ResourceManager.GetString("ErrorVersionMismatchZ8", resourceCulture);
            }
        }
        internal static string GeneralTab
        {
            get
            {
                return ResourceManager.GetString("GeneralTab", resourceCulture);
            }
        }
        internal static string MappingTab
        {
            get
            {
                return ResourceManager.GetString("MappingTab", resourceCulture);
            }
        }
        internal static string NewlineSeparateDesc
        {
            get
            {
                return ResourceManager.GetString("NewlineSeparateDesc", resourceCulture);
            }
        }
        internal static string NoParseBehaviorDesc
        {
            get
            {
                return ResourceManager.GetString("NoParseBehaviorDesc", resourceCulture);
            }
        }
        internal static string NoParseOutputDesc
        {
            get
            {
                return ResourceManager.GetString("NoParseOutputDesc", resourceCulture);
            }
        }
        internal static string Title
        {
            get
            {
                return ResourceManager.GetString("Title", resourceCulture);
            }
        }
        internal static string TypeGeneral
        {
            get
            {
                return ResourceManager.GetString("TypeGeneral", resourceCulture);
            }
        }
        internal static string TypeHighrise
        {
            get
            {
                return ResourceManager.GetString("TypeHighrise", resourceCulture);
            }
        }
        internal static string TypeHighwayContract
        {
            get
            {
                return ResourceManager.GetString("TypeHighwayContract", resourceCulture);
            }
        }
        internal static string TypeMilitary
        {
            get
            {
                return ResourceManager.GetString("TypeMilitary", resourceCulture);
            }
        }
        internal static string TypePOBOX
        {
            get
            {
                return ResourceManager.GetString("TypePOBOX", resourceCulture);
            }
        }
        internal static string TypeRuralRoute
        {
            get
            {
                return ResourceManager.GetString("TypeRuralRoute", resourceCulture);
            }
        }
        internal static string TypeStreet
        {
            get
            {
                return ResourceManager.GetString("TypeStreet", resourceCulture);
            }
        }
        internal static string TypeSuite
        {
            get
            {
                return ResourceManager.GetString("TypeSuite", resourceCulture);
            }
        }
        internal static string TypeUnknown
        {
            get
            {
                return ResourceManager.GetString("TypeUnknown", resourceCulture);
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Address.Address", typeof(Address).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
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
    }
}
