/*
 * SSIS data-flow source adapter for ASN.1 files, built on DataFileSource with Asn1FileHelper as
 * its file helper. Its attributes tie it to its icon, localized texts and editor UI type.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;
using Microsoft.SqlServer.Dts.Pipeline;
using WelreRio.SqlServer.SSIS.Attributes;

namespace WelreRio.SqlServer.SSIS
{
    [DataFlowDynamic]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DtsPipelineComponent(ComponentType = ComponentType.SourceAdapter, IconResource = "ASN1.Source.Icon.ico", LocalizationType = typeof(Asn1Source), UITypeName = "WelreRio.SqlServer.SSIS.Asn1SourceUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
    [ComVisible(false)]
    public class Asn1Source : DataFileSource
    {
        /// <summary>
        /// Runs once before any other use of the class, so assembly loading from the install folder
        /// is set up before instances exist.
        /// </summary>
        static Asn1Source()
        {
            AssemblyResolver.InitLoadingFromInstallFolder();
        }

        /// <summary>
        /// Initialize the Asn1Source class.
        /// </summary>
        public Asn1Source()
        {
            DataFileHelper = new Asn1FileHelper();
        }

        [Browsable(false)]
        public static string ComponentDescription
        {
            get { return Res.Asn1Source.Description; }
        }

        [Browsable(false)]
        public static string ComponentDisplayName
        {
            get { return Res.Asn1Source.DisplayName; }
        }
    }
}
