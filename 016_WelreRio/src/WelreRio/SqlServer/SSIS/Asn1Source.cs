/*
 * Declares the SSIS data-flow source adapter for ASN.1 files. It reuses DataFileSource, supplies
 * an ASN.1 file helper, and names its designer UI type, icon and localized display name and
 * description through its attributes and static properties.
 */
using System.ComponentModel;

using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
namespace WelreRio.SqlServer.SSIS
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DtsPipelineComponent(ComponentType = ComponentType.SourceAdapter, IconResource = "ASN1.Source.Icon.ico", LocalizationType = typeof(Asn1Source), UITypeName = "WelreRio.SqlServer.SSIS.Asn1SourceUI, WelreRio.SSISPlus.UI.2016, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
    [System.Runtime.InteropServices.ComVisible(false)]
    [Attributes.DataFlowDynamic]
    public class Asn1Source : DataFileSource
    {
        #region Ctors & looks

        /// <summary>
        /// Runs once before the type is first used, so dependent assemblies resolve from the
        /// install folder before any instance exists.
        /// </summary>
        static Asn1Source()
        {
            AssemblyResolver.InitLoadingFromInstallFolder();
        }

        /// <summary>
        /// Asn1 source component.
        /// </summary>

        public Asn1Source()
        {
            // Plugs the ASN.1 file helper into the base class's file handling.
            this.DataFileHelper = new Asn1FileHelper();
        }

        [System.ComponentModel.Browsable(false)]
        public static string ComponentDescription
        {
            get { return Res.Asn1Source.Description; }
        }

        [System.ComponentModel.Browsable(false)]
        public static string ComponentDisplayName
        {
            get { return Res.Asn1Source.DisplayName; }
        }

        #endregion Ctors & looks
    }
}
