/*
 * Pairs an SSIS data type with an XML type name and derives default code page, precision, scale
 * and length, each with a flag saying whether it applies. ControlUtils decides which attributes
 * the type ignores, and the text properties use those flags to render blanks.
 */
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Describes data type as working for destination adapters.
    /// </summary>
    internal sealed class CommonDataType
    {
        /// <summary>
        /// Zero until set; the default code page is computed from it.
        /// </summary>
        int localeID;

        public CommonDataType()
        {
        }

        public int LocaleId
        {
            get { return localeID; }
            set { localeID = value; }
        }

        public DataType DataType { get; set; }

        public string XmlDataType { get; set; }

        public bool HasCodePage => !ControlUtils.CodePageIgnored(DataType);

        public bool HasPrecision => !ControlUtils.PrecisionIgnored(DataType);

        public bool HasScale => !ControlUtils.ScaleIgnored(DataType);

        public bool HasLength => !ControlUtils.DataTypeLengthIgnored(DataType);

        public int DefCodePage => ControlUtils.GetDefaultCodePage(DataType, LocaleId);

        public int DefPrecision => ControlUtils.GetDefaultPrecision(DataType);

        public int DefScale => ControlUtils.GetDefaultScale(DataType);

        /// <summary>
        /// DT_WSTR gets a fixed default length of 250; every other type takes ControlUtils'
        /// default.
        /// </summary>
        public int DefLength
        {
            get
            {
                if (DataType == DataType.DT_WSTR)
                {
                    return 250;
                }

                return ControlUtils.GetDefaultDataTypeLength(DataType);
            }
        }

        /// <summary>
        /// Gives an empty string when the attribute doesn't apply to the type, so callers can show
        /// it as-is.
        /// </summary>
        public string DefCodePageTxt => HasCodePage ? DefCodePage.ToString() : string.Empty;

        public string DefPrecisionTxt => HasPrecision ? DefPrecision.ToString() : string.Empty;

        public string DefScaleTxt => HasScale ? DefScale.ToString() : string.Empty;

        public string DefLengthTxt => HasLength ? DefLength.ToString() : string.Empty;

        /// <summary>
        /// Only DT_STR and DT_TEXT with a nonzero locale get a new instance carrying that locale.
        /// For example, DT_STR with locale 1234 returns a copy with LocaleId 1234, while DT_WSTR
        /// with 1234 returns this same object.
        /// </summary>
        public CommonDataType ApplyLocaleIfNeeded(int localeId)
        {
            if (localeId != 0 && (DataType == DataType.DT_STR || DataType == DataType.DT_TEXT))
            {
                return new CommonDataType
                {
                    DataType = DataType,
                    XmlDataType = XmlDataType,
                    LocaleId = localeId
                };
            }

            return this;
        }
    }
}
