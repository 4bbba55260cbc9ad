/*
 * Reads one address string per row, splits it into parts with the NetAddress parser, and can
 * confirm it against the AddressDB reference data before writing fourteen fixed text columns.
 * ProvideComponentProperties builds one input and three outputs in a fixed order: parse, no-parse,
 * then error. ProcessInput, Validate and PreExecute reach those outputs by index. PreExecute
 * creates the parser, copies the custom properties into fields and caches buffer column indices;
 * ProcessInput then routes each row by its quality, and PostExecute clears that per-run state.
 * Reference checks share a static cache among every instance of the class, guarded by one static
 * lock.
 */
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Address Parse
	/// </summary>
	[DtsPipelineComponent(
		ComponentType = ComponentType.Transform,
		IconResource = "Address.Icon.ico",
		LocalizationType = typeof(AddressParse),
		UITypeName = "WelreRio.SqlServer.SSIS.AddressParseUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea"
		)]
	[System.Runtime.InteropServices.ComVisible(false)]
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class AddressParse : PipelineComponentEx
	{
		#region Constructor

		/// <summary>
		/// Creates the helper here so that every property getter, Initialize and Validate can use
		/// it before the host calls any other override.
		/// </summary>
		public AddressParse()
		{
			Helper = new ComponentHelper(this);
		}

		#endregion Constructor

		#region Variables

		ComponentHelper Helper = null;
        /// <summary>
        /// Parser for one execution. PreExecute creates and configures it, ParseAddress and
        /// ProcessInput read it, and PostExecute sets it back to null.
        /// </summary>
        NetAddress.NetAddress NetAddress = null;
        /// <summary>
        /// Copy of the CheckReferenceDatabase property taken in PreExecute. PreExecute switches it
        /// off again when the reference database fails to initialize, so rows then go through the
        /// parser alone.
        /// </summary>
        bool isCheckReference = false;
        /// <summary>
        /// Copy of the NoParseBehavior property, set in PreExecute and read once for each rejected
        /// row.
        /// </summary>
        NoParseBehavior noParseBehavior;
        /// <summary>
        /// Copy of the AddressQuality property. It holds HighQuality only until PreExecute
        /// overwrites it.
        /// </summary>
        AddressQuality addressQuality = AddressQuality.HighQuality;

        // Options caching
        int[] Info_Columns = null;
        /// <summary>
        /// Buffer index of the AddressIn column. Info_Columns holds one buffer index per entry of
        /// Consts.OutputColumns, in the same order. PreExecute resolves both, and PostExecute
        /// resets them to -1 and null.
        /// </summary>
        int Info_Address_BufferIndex = -1;

        /// <summary>
        /// One row's result, built by either ParseAddress or CheckAddress. A CheckAddress result is
        /// stored in the shared cache and handed back for later rows with the same key, so it must
        /// not be changed after it is cached.
        /// </summary>
        private sealed class AddressData
        {
            /// <summary>
            /// Compared in ProcessInput against QualityLow and QualityMedium; CheckAddress sets
            /// only QualityHigh or QualityLow.
            /// </summary>
            public string Quality = string.Empty;
            /// <summary>
            /// Only CheckAddress changes this. Rows built by ParseAddress keep NoInformation, whose
            /// value 100 becomes the error code if such a row is redirected.
            /// </summary>
            public ReferenceParseError ParseError = ReferenceParseError.NoInformation;
            public string Leading = string.Empty;
            public string AddressStreet = string.Empty;
            /// <summary>
            /// The underscored fields hold raw values and are read through GetAddressType, GetZip
            /// and GetBarcode rather than written to the output directly.
            /// </summary>
            public string _AddressType = string.Empty;
            public string Number = string.Empty;
            public string Predir = string.Empty;
            public string Street = string.Empty;
            public string Suffix = string.Empty;
            public string Postdir = string.Empty;
            public string Suite = string.Empty;
            public string City = string.Empty;
            public string State = string.Empty;
            public string _Zip = string.Empty;
            public string _Zip4 = string.Empty;
            public string _DPBC = string.Empty;

            /// <summary>
            /// Builds a one-line address. For example, AddressStreet "123 MAIN ST", Suite "APT 4",
            /// no Leading, City "Springfield", State "IL", Zip "62701" and Zip4 "1234" give "123
            /// MAIN ST APT 4, Springfield IL 62701-1234". Any Leading text goes in front, followed
            /// by a space.
            /// </summary>
            public string GetStandardized()
            {
                string r = AddressStreet;
                if (!string.IsNullOrEmpty(Suite)) r += " " + Suite;
                if (!string.IsNullOrEmpty(Leading)) r = Leading + " " + r;
                r += ", " + City + " " + State;
                string zip = GetZip();
                if (!string.IsNullOrEmpty(zip)) r += " " + zip;
                return r;
            }

            /// <summary>
            /// Maps the raw type code to a localized label. Any code not listed here, including an
            /// empty one, gives an empty string.
            /// </summary>
            public string GetAddressType()
            {
                switch (_AddressType)
                {
                    case "HC":
                        return Res.Address.TypeHighwayContract;
                    case "Suite":
                        return Res.Address.TypeSuite;
                    case "Unknown":
                        return Res.Address.TypeUnknown;
                    case "General Delivery":
                        return Res.Address.TypeGeneral;
                    case "Military":
                        return Res.Address.TypeMilitary;
                    case "Hi-Rise":
                        return Res.Address.TypeHighrise;
                    case "RR":
                        return Res.Address.TypeRuralRoute;
                    case "POBOX":
                        return Res.Address.TypePOBOX;
                    case "Street":
                        return Res.Address.TypeStreet;
                }
                return string.Empty;
            }

            public string GetZip()
            {
                // "62701" with Zip4 "1234" gives "62701-1234". An empty Zip4 returns Zip alone,
                // and an empty Zip and Zip4 return an empty string.
                if (!string.IsNullOrEmpty(_Zip4)) return string.Format("{0}-{1}", _Zip, _Zip4);
                return _Zip;
            }

            public string GetBarcode()
            {
                string r = string.Empty;
                // The barcode digits exist only when CheckAddress found a delivery point code. For
                // example, "62701", "1234" and "01" give "62701123401"; rows built by ParseAddress
                // always get an empty barcode.
                if (!string.IsNullOrEmpty(_DPBC))
                {
                    r = _Zip + _Zip4 + _DPBC;
                }
                return r;
            }
        }

        /// <summary>
        /// Created once in PreExecute and shared by every instance. It maps the street text plus
        /// the city/state/zip text to a CheckAddress result. Every access happens under
        /// syncCacheData, which also keeps the calls into AddressDB from interleaving.
        /// </summary>
        static Microsoft.Practices.EnterpriseLibrary.Caching.CacheManager cacheData = null;
        static object syncCacheData = new object();

        internal static class Consts {
            /// <summary>
            /// The order here is the contract for the Info_Columns indices used in ProcessInput.
            /// ProcessInput writes the last three only when they are present, so a new name belongs
            /// at the end.
            /// </summary>
            public static string[] OutputColumns = new string[] {
                    "StandardizedAddress",
		            "AddressStreet",
		            "AddressType",
		            "Leading",
		            "Street",
		            "Number",
		            "Suite",
		            "City",
		            "State",
		            "Zip",
		            "Barcode",
		            "Predir",
		            "Suffix",
		            "Postdir"
	            };
            /// <summary>
            /// Length in characters of every output column; CreateOutputs creates each one as
            /// DT_WSTR.
            /// </summary>
            public const int ColumnLen = 250;
            public const string CheckReferenceDatabase = "CheckReferenceDatabase";
            public const string AddressQuality = "AddressQuality";
            public const string NoParseBehavior = "NoParseBehavior";
            public const string NewlineSeparate = "NewlineSeparate";
            public const string AddressInput = "Address Input";
            public const string ParseOutput = "Address Parse Output";
            public const string NoParseOutput = "Address No Parse Output";
            public const string ErrorOutput = "Address Error Output";
            public const string AddressInColumn = "AddressIn";
            public const string QualityLow = "Low";
            public const string QualityMedium = "Medium";
            public const string QualityHigh = "High";
            public const string OutputCase = "Mixed";
            public const string RegistryKey = "AddressFolder";
            public const string ReferencePathName = "NetAddress.ref";
            /// <summary>
            /// Set as the parser's city/state/zip delimiter only when NewlineSeparate is on. That
            /// in turn stops ProcessInput from splitting on ", ".
            /// </summary>
            public const string AddressCSZDelimiter = "\r\n";
        }

        /// <summary>
        /// Low quality rows are always rejected. HighQuality also rejects Medium rows, while
        /// IncludeLowQuality lets Medium rows through to the parse output.
        /// </summary>
        public enum AddressQuality
        {
            IncludeLowQuality = 0,
            HighQuality = 1
        }

        /// <summary>
        /// Chooses where rejected rows go: the no-parse output, or handling by the parse output's
        /// error row disposition.
        /// </summary>
        public enum NoParseBehavior
        {
            DirectToErrorOutput = 0,
            DirectToNoParseOutput = 1
        }

        /// <summary>
        /// Used as the error code on redirected rows. GetParseError maps AddressDB results 50 to 55
        /// onto 101 to 106, and every other result onto 100.
        /// </summary>
        public enum ReferenceParseError
        {
            NoInformation = 100,
            InvalidAddress = 101,
            InsufficientAddress = 102,
            StreetNotFound = 103,
            InvalidNumber = 104,
            NoStreets = 105,
            MultipleMatch = 106
        }

        #endregion Variables

        #region Checks

        public static bool IsReferenceDatabaseInstalled()
        {
            bool InstalledOK = false;
            try
            {
                // Any exception from AddressDB.Initialize counts as not installed. PreExecute then
                // asks AddressDB.Error for the reason.
                InstalledOK = AddressDB.Initialize();
            }
            catch { }
            return InstalledOK;
        }

        #endregion Checks

        #region Component methods

        public override void Initialize()
        {
            base.Initialize();
            // A new component has no custom properties until ProvideComponentProperties runs, so
            // there is nothing to fix up yet.
            if (ComponentMetaData.CustomPropertyCollection.Count == 0) return;

            try
            {
                // Sets the enum type name as the converter again on each load, matching what
                // ProvideComponentProperties sets. An ApplicationException is reported and fails
                // the component; any other exception is ignored.
                Helper.GetProperty(Consts.AddressQuality).TypeConverter = typeof(AddressQuality).AssemblyQualifiedName;
                Helper.GetProperty(Consts.NoParseBehavior).TypeConverter = typeof(NoParseBehavior).AssemblyQualifiedName;
            }
            catch (System.ApplicationException Ex)
            {
                bool bCancel = false;
                ErrorSupport.FireErrorWithArgs(-1073548540, out bCancel, new object[] { Ex.Message });
                throw new PipelineComponentHResultException(-1073741774);
            }
            catch (System.Exception) { }
        }

        public override void ProcessInput(int inputID, PipelineBuffer buffer)
        {
            base.ProcessInput(inputID, buffer);

            try
            {
                var InputMetaData = ComponentMetaData.InputCollection[0];
                var OutputMetaData = ComponentMetaData.OutputCollection[0];
                var OutputNoParseMetaData = ComponentMetaData.OutputCollection[1];
                var OutputErrorMetaData = ComponentMetaData.OutputCollection[2];
                while (buffer.NextRow())
                {
                    // Null input rows are skipped: nothing is written to them and they are not
                    // directed here.
                    if (ExtensionMethods.IsDbNull(buffer, Info_Address_BufferIndex)) continue;
                    string s = buffer.GetString(Info_Address_BufferIndex);
                    AddressData d = null;
                    bool CheckCSZ = false;
                    int csz = s.IndexOf(", ");
                    // Direct reference check: checking is on, the parser has no delimiter set, and
                    // the text contains ", ". The text before the first ", " becomes the street,
                    // and everything after the comma becomes the city/state/zip. For example, "1
                    // Main St, Springfield IL 62701" gives "1 Main St" and " Springfield IL
                    // 62701".
                    if (isCheckReference && string.IsNullOrEmpty(NetAddress.Address_CSZ_Delimiter) && csz != -1)
                    {
                        // Serializes the cache and the AddressDB state across rows and across
                        // instances.
                        lock (syncCacheData) {
                            d = CheckAddress(s.Substring(0, csz), s.Substring(csz + 1));
                        }
                    }
                    else
                    {
                        d = ParseAddress(s);
                        // Parser path. If reference checking is on and the parsed quality is not
                        // Low, the parsed parts are checked again below, and the reference result
                        // replaces the parsed one entirely.
                        if (isCheckReference && d.Quality != Consts.QualityLow)
                        {
                            CheckCSZ = true;
                        }
                    }

                    if (CheckCSZ)
                    {
                        lock (syncCacheData) {
                            // Rebuilds the two strings from the parsed parts, so the cache key
                            // depends on the parser's output, not the raw input.
                            d = CheckAddress(d.AddressStreet + " " + d.Suite, d.City + " " + d.State + " " + d.GetZip());
                        }
                    }

                    // Low quality is always a rejection; Medium quality is a rejection only when
                    // HighQuality is in force.
                    if (d.Quality == Consts.QualityLow || (addressQuality == AddressQuality.HighQuality && d.Quality == Consts.QualityMedium))
                    {
                        // The no-parse output takes precedence: the parse output's disposition is
                        // not consulted at all.
                        if (noParseBehavior == NoParseBehavior.DirectToNoParseOutput)
                        {
                            buffer.DirectRow(OutputNoParseMetaData.ID);
                            continue;
                        }
                        // RedirectRow sends the row to the error output, with ParseError as the
                        // code and the AddressIn column as the failing column. IgnoreFailure drops
                        // the row. A disposition not listed here falls through, so the row is
                        // written and sent to the parse output like an accepted one.
                        switch (OutputMetaData.ErrorRowDisposition)
                        {
                            case DTSRowDisposition.RD_IgnoreFailure:
                            continue;

                            case DTSRowDisposition.RD_RedirectRow:
                            buffer.DirectErrorRow(OutputErrorMetaData.ID, (int)d.ParseError, Info_Address_BufferIndex);
                            continue;

                            case DTSRowDisposition.RD_FailComponent:
                            // Thrown so that the catch below reports the message and fails the
                            // component.
                            throw new System.Exception(string.Format(Res.Address.ErrorNoParse_1P, s));
                        }
                    }

                    // Output Columns
                    buffer[Info_Columns[0]] = d.GetStandardized();
                    buffer[Info_Columns[1]] = d.AddressStreet;
                    buffer[Info_Columns[2]] = d.GetAddressType();
                    buffer[Info_Columns[3]] = d.Leading;
                    buffer[Info_Columns[4]] = d.Street;
                    buffer[Info_Columns[5]] = d.Number;
                    buffer[Info_Columns[6]] = d.Suite;
                    buffer[Info_Columns[7]] = d.City;
                    buffer[Info_Columns[8]] = d.State;
                    buffer[Info_Columns[9]] = d.GetZip();
                    buffer[Info_Columns[10]] = d.GetBarcode();

                    // Info_Columns is clamped in PreExecute to the real column count, so Predir,
                    // Suffix and Postdir are written only when the output has more than eleven
                    // columns.
                    if (Info_Columns.Length > 11)
                    {
                        buffer[Info_Columns[11]] = d.Predir;
                        buffer[Info_Columns[12]] = d.Suffix;
                        buffer[Info_Columns[13]] = d.Postdir;
                    }

                    // Accepted rows go only to the parse output. All three outputs share exclusion
                    // group 1, so each row goes only to the one output it is directed to.
                    buffer.DirectRow(OutputMetaData.ID);
                }
            }
            catch (System.Exception Ex)
            {
                // Any failure, including an exception thrown by ParseAddress for a parser return
                // code, is reported and then rethrown as an HResult exception.
                bool bCancel = false;
                ErrorSupport.FireErrorWithArgs(-1073548540, out bCancel, new object[] { Ex.Message });
                throw new PipelineComponentHResultException(Ex.Message, -1073548540);
            }
        }

        private void CreateOutputs()
        {
            // Appends one DT_WSTR column of ColumnLen characters per name in Consts.OutputColumns
            // to output 0. It does not clear existing columns first; ReinitializeMetaData does
            // that before calling it.
            var OutputMetaData = ComponentMetaData.OutputCollection[0];
            int clen = Consts.OutputColumns.Length;
            for (int i = 0; i < clen; i++)
            {
                var ouputCol = OutputMetaData.OutputColumnCollection.New();
                ouputCol.Name = Consts.OutputColumns[i];
                ouputCol.SetDataTypeProperties(DataType.DT_WSTR, Consts.ColumnLen, 0, 0, 0);
            }
        }

        public override void PreExecute()
        {
            base.PreExecute();

            // Init Component
            NetAddress = new NetAddress.NetAddress();
            NetAddress.Static_Key_Name = "YOUR_STATIC_KEY_NAME";
            NetAddress.Static_Key = "YOUR_STATIC_KEY";
            NetAddress.Address_CSZ_Combined = true;
            NetAddress.Output_Case = Consts.OutputCase;
            // The reference file is NetAddress.ref, located in the folder stored under the
            // AddressFolder registry value.
            NetAddress.Reference_File_Path = System.IO.Path.Combine((string)Utils.GetRegistryValue(Consts.RegistryKey, null), Consts.ReferencePathName);
            // With the delimiter set, the city/state/zip is expected after "\r\n". ProcessInput
            // then skips its own ", " split and always parses first.
            if (NewlineSeparate)
            {
                NetAddress.Address_CSZ_Delimiter = Consts.AddressCSZDelimiter;
            }

            // The first instance to reach this point creates the shared cache. The lock stops two
            // instances starting together from creating two caches.
            lock (syncCacheData) {
                if (cacheData == null)
                    cacheData = Utils.GetCacheManager(Res.Address.DisplayName, 10, 10000, 3000);
            }

            // Reads the properties once per run so that ProcessInput does not query the metadata
            // for each row.
            addressQuality = AddressQualityP;
            isCheckReference = CheckReferenceDatabase;
            noParseBehavior = NoParseBehaviorP;

            // Check Reference DB
            if (isCheckReference && !IsReferenceDatabaseInstalled())
            {
                // Checking is switched off before the errors are reported. No exception is thrown
                // here, so execution continues with the parser alone.
                isCheckReference = false;
                bool bCancel = false;
                ErrorSupport.FireErrorWithArgs(-1073548540, out bCancel, new object[] { Res.Address.ErrorReferenceDB });
                // GetErrorMessage returns an empty string for codes it does not know; in that case
                // only the general message is fired.
                string m = GetErrorMessage(AddressDB.Error());
                if (!string.IsNullOrEmpty(m))
                {
                    ErrorSupport.FireErrorWithArgs(-1073548540, out bCancel, new object[] { m });
                }
            }

            // Cache Looksup
            var InputMetaData = ComponentMetaData.InputCollection[0];
            // The input column must be named AddressIn; the indexer looks it up by that name.
            var InputColumn = InputMetaData.InputColumnCollection[Consts.AddressInColumn];
            Info_Address_BufferIndex = BufferManager.FindColumnByLineageID(InputMetaData.Buffer, InputColumn.LineageID);

            var OutputMetaData = ComponentMetaData.OutputCollection[0];
            int clen = Consts.OutputColumns.Length;
            // Caps the cache at the real column count. For example, an output holding only the
            // first eleven columns gives an eleven-entry array, and ProcessInput then skips the
            // last three.
            if (OutputMetaData.OutputColumnCollection.Count < clen) {
                clen = OutputMetaData.OutputColumnCollection.Count;
            }
            Info_Columns = new int[clen];
            for (int i = 0; i < clen; i++)
            {
                var outputCol = OutputMetaData.OutputColumnCollection[Consts.OutputColumns[i]];
                // Synchronous outputs write into the input's buffer, so the output columns'
                // lineage IDs are resolved against InputMetaData.Buffer.
                Info_Columns[i] = BufferManager.FindColumnByLineageID(InputMetaData.Buffer, outputCol.LineageID);
            }
        }

        public override void PostExecute()
        {
            // Drops the per-run state. The static cache is kept for later executions and other
            // instances.
            base.PostExecute();
            NetAddress = null;
            Info_Address_BufferIndex = -1;
            Info_Columns = null;
        }

        public override DTSValidationStatus Validate()
        {
            // The licence check runs outside the try block below, so its outcome is not turned
            // into VS_ISCORRUPT.
            Helper.VerifyLicensed();

            try
            {
                var baseResult = base.Validate();
                if (baseResult == DTSValidationStatus.VS_ISBROKEN)
                    return baseResult;

                if (ComponentMetaData.InputCollection.Count != 1)
                {
                    // The component has exactly one input.
                    bool bCancel; ErrorSupport.FireErrorWithArgs(-1071636454, out bCancel, new object[] { 1 });
                    return DTSValidationStatus.VS_ISBROKEN;
                }

                if (ComponentMetaData.OutputCollection.Count != 3)
                {
                    // The component has two regular outputs and one error output.
                    bool bCancel; ErrorSupport.FireErrorWithArgs(-1071636456, out bCancel, new object[] { 3 });
                    return DTSValidationStatus.VS_ISBROKEN;
                }

                int errorOutputIndex = -1;
                int synchronousInputIndex = -1;
                // Fails unless the base class finds the error output and the input it is
                // synchronous with.
                if (!base.GetErrorOutputInfo(ref errorOutputIndex, ref synchronousInputIndex))
                {
                    bool bCancel; ErrorSupport.FireErrorWithArgs(-939524088, out bCancel, new object[] { ComponentMetaData.InputCollection[0].ID });
                    return DTSValidationStatus.VS_ISBROKEN;
                }

                var OutputMetaData = ComponentMetaData.OutputCollection[0];
                int clen = Consts.OutputColumns.Length;
                // Only the first clen names are checked, so an output with fewer columns still
                // passes. A missing name makes the indexer throw, and VS_NEEDSNEWMETADATA then
                // asks for ReinitializeMetaData, which rebuilds the full set.
                if (OutputMetaData.OutputColumnCollection.Count < clen) {
                    clen = OutputMetaData.OutputColumnCollection.Count;
                }
                for (int listColumn = 0; listColumn < clen; listColumn++)
                {
                    try
                    {
                        string h = Consts.OutputColumns[listColumn];
                        var Col = OutputMetaData.OutputColumnCollection[h];
                    }
                    catch (System.Exception)
                    {
                        return DTSValidationStatus.VS_NEEDSNEWMETADATA;
                    }
                }

                return baseResult;
            }
            catch (System.Exception)
            {
                // Any other unexpected exception marks the component as corrupt.
                return DTSValidationStatus.VS_ISCORRUPT;
            }
        }

        public override void ProvideComponentProperties()
        {
            base.ProvideComponentProperties();
            // Starts from an empty component, so the outputs get indices 0, 1 and 2 in the order
            // they are created below.
            base.RemoveAllInputsOutputsAndCustomProperties();
            Helper.SetDescriptionAndContactInfo(Res.Address.Description);

            // Defaults: HighQuality, no reference check, DirectToErrorOutput and NewlineSeparate
            // off. Each enum property gets its type name as the converter, as Initialize also
            // sets.
            ExtensionMethods.New(ComponentMetaData.CustomPropertyCollection, Consts.AddressQuality, Res.Address.AddressQualityDesc, AddressQuality.HighQuality, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT).TypeConverter = typeof(AddressQuality).AssemblyQualifiedName;
            ExtensionMethods.New(ComponentMetaData.CustomPropertyCollection, Consts.CheckReferenceDatabase, Res.Address.CheckReferenceDatabaseDesc, false, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT);
            ExtensionMethods.New(ComponentMetaData.CustomPropertyCollection, Consts.NoParseBehavior, Res.Address.NoParseBehaviorDesc, NoParseBehavior.DirectToErrorOutput, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT).TypeConverter = typeof(NoParseBehavior).AssemblyQualifiedName;

            ExtensionMethods.New(ComponentMetaData.CustomPropertyCollection, Consts.NewlineSeparate, Res.Address.NewlineSeparateDesc, false, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT);

            var Input = ComponentMetaData.InputCollection.New();
            Input.Name = Consts.AddressInput;

            var OutputParse = ComponentMetaData.OutputCollection.New();
            OutputParse.Name = Consts.ParseOutput;
            OutputParse.SynchronousInputID = Input.ID;
            // Both regular outputs are synchronous with the one input and share exclusion group 1,
            // so ProcessInput must direct each row it keeps.
            OutputParse.ExclusionGroup = 1;
            // Rejected rows fail the component until the user picks another disposition. The
            // AddressIn column is named as the one the error or truncation applies to.
            OutputParse.ErrorRowDisposition = DTSRowDisposition.RD_FailComponent;
            OutputParse.ErrorOrTruncationOperation = Consts.AddressInColumn;

            var OutputNoParse = ComponentMetaData.OutputCollection.New();
            OutputNoParse.Name = Consts.NoParseOutput;
            OutputNoParse.SynchronousInputID = Input.ID;
            OutputNoParse.ExclusionGroup = 1;
            OutputNoParse.Description = Res.Address.NoParseOutputDesc;

            ComponentMetaData.UsesDispositions = true;
            // Dispositions must be enabled for the error output to be used. The error output is
            // created last, so it sits at index 2, in the same input and exclusion group.
            base.AddErrorOutput(Consts.ErrorOutput, Input.ID, 1);

            CreateOutputs();
        }

        public override void ReinitializeMetaData()
        {
            base.ReinitializeMetaData();
            var OutputMetaData = ComponentMetaData.OutputCollection[0];
            // Clearing first means the output ends up with exactly the fourteen fixed columns in
            // their defined order.
            OutputMetaData.OutputColumnCollection.RemoveAll();
            CreateOutputs();
        }

        public override IDTSCustomProperty100 SetComponentProperty(string propertyName, object propertyValue)
        {
            var prop = base.SetComponentProperty(propertyName, propertyValue);
            // Rejected rows never reach the disposition switch in this mode, so the parse output's
            // disposition is marked unused. Switching back to the error output does not restore it
            // here.
            if (propertyName == Consts.NoParseBehavior && (NoParseBehavior)propertyValue == NoParseBehavior.DirectToNoParseOutput)
            {
                ComponentMetaData.OutputCollection[0].ErrorRowDisposition = DTSRowDisposition.RD_NotUsed;
            }
            return prop;
        }

        public override IDTSInput100 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
        {
            // The input and output structure is fixed. Each structural edit fires an error and
            // throws, and the column set can only be rebuilt through ReinitializeMetaData.
            bool cancel;
            ErrorSupport.FireError(-1071611890, out cancel);
            throw new PipelineComponentHResultException(-1071611890);
        }

        public override void DeleteInput(int inputID)
        {
            bool cancel;
            ErrorSupport.FireError(-1071611888, out cancel);
            throw new PipelineComponentHResultException(-1071611888);
        }

        public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
        {
            bool cancel;
            ErrorSupport.FireError(-1071611889, out cancel);
            throw new PipelineComponentHResultException(-1071611889);
        }

        public override void DeleteOutput(int outputID)
        {
            bool cancel;
            ErrorSupport.FireError(-1071611887, out cancel);
            throw new PipelineComponentHResultException(-1071611887);
        }

        public override IDTSOutputColumn100 InsertOutputColumnAt(int outputID, int outputColumnIndex, string name, string description)
        {
            bool cancel;
            ErrorSupport.FireError(-1071611879, out cancel);
            throw new PipelineComponentHResultException(-1071611879);
        }

        public override void DeleteOutputColumn(int outputID, int outputColumnID)
        {
            bool cancel;
            ErrorSupport.FireError(-1071611880, out cancel);
            throw new PipelineComponentHResultException(-1071611880);
        }

        public override void SetOutputColumnDataTypeProperties(int iOutputID, int iOutputColumnID, DataType eDataType, int iLength, int iPrecision, int iScale, int iCodePage)
        {
            // All output columns are fixed as DT_WSTR of ColumnLen characters, so type changes are
            // refused.
            bool cancel;
            ErrorSupport.FireErrorWithArgs(-1071611011, out cancel, new object[] { ComponentMetaData.IdentificationString });
            throw new System.Runtime.InteropServices.COMException(string.Empty, -1071611011);
        }

        #endregion Component methods

        #region Properties

        [System.ComponentModel.Browsable(false)]
        public static string ComponentDescription { get { return Res.Address.Description; } }

        [System.ComponentModel.Browsable(false)]
        public static string ComponentDisplayName { get { return Res.Address.DisplayName; } }

        internal AddressQuality AddressQualityP
        {
            get
            {
                // Reads the metadata on every call. The cast throws if the property is missing or
                // holds another type, so PreExecute reads it just once per run.
                return (AddressQuality)Helper.GetProperty(Consts.AddressQuality).Value;
            }
        }

        internal bool CheckReferenceDatabase
        {
            get
            {
                return (bool)Helper.GetProperty(Consts.CheckReferenceDatabase).Value;
            }
        }

        internal NoParseBehavior NoParseBehaviorP {
            get {
                return (NoParseBehavior)Helper.GetProperty(Consts.NoParseBehavior).Value;
            }
        }

        internal bool NewlineSeparate
        {
            get
            {
                // Any exception while reading or converting the property gives false, so metadata
                // without this property behaves as if it were off.
                bool b = false;
                try {
                    b = System.Convert.ToBoolean(Helper.GetProperty(Consts.NewlineSeparate).Value);
                } catch (System.Exception) { }
                return b;
            }
        }

        #endregion Properties

        #region Internals

        private AddressData ParseAddress(string addr)
        {
            AddressData r = new AddressData();
            // The parser works on its own fields: the input is set, Parse is called, and the
            // results are read back from the same instance.
            NetAddress.Address_In = addr;
            NetAddress.Parse();

            // A non-empty return code is treated as fatal. Codes 51, 54, 56 and 58 get their own
            // messages and any other gets a generic one; the exception reaches ProcessInput's
            // catch and fails the component.
            if (!string.IsNullOrEmpty(NetAddress.Return_Code))
            {
                string m = string.Empty;
                switch (NetAddress.Return_Code) {
                    case "51": {
                            m = Res.Address.ErrorReferenceFileNotFound;
                            break;
                        }
                    case "54": {
                            m = Res.Address.ErrorSuffixLimit;
                            break;
                        }
                    case "56": {
                            m = Res.Address.ErrorSuiteTypeLimit;
                            break;
                        }
                    case "58": {
                            m = Res.Address.ErrorFilterLimit;
                            break;
                        }
                    default: {
                            m = string.Format(Res.Address.ErrorFailure_1P, NetAddress.Return_Code);
                            break;
                        }
                }
                throw new System.Exception(m);
            }

            r.Quality = NetAddress.Address_Quality;
            // For a rural route whose leading data is the word "ADDRESS" in any case, that word is
            // dropped. Any other leading data is kept as it is.
            r.Leading = NetAddress.Address_Type == "RR"
                && NetAddress.Address_Leading_Data.Equals("ADDRESS", System.StringComparison.OrdinalIgnoreCase) ? string.Empty : NetAddress.Address_Leading_Data;
            r.AddressStreet = NetAddress.Address_Out_Street;
            r._AddressType = NetAddress.Address_Type;
            // PO boxes take their number from the box number; every other type takes the street
            // number.
            r.Number = NetAddress.Address_Type == "POBOX" ? NetAddress.Box_Type_Number : NetAddress.Street_Number;
            r.Predir = NetAddress.Street_Pre_Dir;
            r.Street = NetAddress.Street_Name;
            r.Suffix = NetAddress.Street_Suffix;
            r.Postdir = NetAddress.Street_Post_Dir;
            r.Suite = NetAddress.Address_Out_Suite;
            r.City = NetAddress.City;
            r.State = NetAddress.State;
            r._Zip = NetAddress.Zip;
            r._Zip4 = NetAddress.Zip4;
            return r;
        }

        /// <summary>
        /// Checks an address for accuracy compared to United States Postal Service (USPS) data.
        /// </summary>
        /// <param name="addr">Address Standardized Street Address including Urbanization (where applicable).</param>
        /// <param name="csz">City State Zip of Address</param>
        /// <returns>The checked address data, taken from the cache when available.</returns>
        private AddressData CheckAddress(string addr, string csz)
        {
            // The cache key joins both parts with a space, so "1 Main St" and "Springfield IL"
            // give "1 Main St Springfield IL".
            string key = addr + " " + csz;
            AddressData DS = cacheData.GetData(key) as AddressData;
            if (DS == null) {
                DS = new AddressData();
                // The AddressDB getters below read the state left by this call. The caller's lock
                // keeps the call and the reads together.
                int result = AddressDB.CheckAddress(string.Empty, string.Empty, addr, csz);
                if (result != 0)
                {
                    // Non-zero results outside 50 to 57 are treated as success. For example, 60
                    // becomes 0 and gives High quality, while 52 stays 52 and gives Low quality
                    // and StreetNotFound.
                    if (result < 50 || result > 57) result = 0;
                }

                DS.Quality = result == 0 ? Consts.QualityHigh : Consts.QualityLow;
                DS.ParseError = GetParseError(result);

                // Address parts are filled only on success. A failed result keeps empty parts and
                // is still cached, so the same address is not looked up again.
                if (result == 0)
                {
                    DS._DPBC = AddressDB.GetDPBC();
                    DS._AddressType = AddressDB.GetAddressType();
                    string suiteType = string.Empty;
                    string suiteNumber = string.Empty;
                    string boxNumber = string.Empty;
                    string rrNumber = string.Empty;
                    string hcrNumber = string.Empty;
                    AddressDB.GetAddrComp(
                        ref DS.Number,
                        ref DS.Predir,
                        ref DS.Street,
                        ref DS.Suffix,
                        ref DS.Postdir,
                        ref suiteType,
                        ref suiteNumber,
                        ref boxNumber,
                        ref rrNumber,
                        ref hcrNumber,
                        ref DS.City,
                        ref DS.State,
                        ref DS._Zip,
                        ref DS._Zip4);

                    // Box, rural route and highway contract addresses start the street line with
                    // the type label and a space, and take their number from that component,
                    // checked in that order.
                    if (!string.IsNullOrEmpty(boxNumber))
                    {
                        DS.Number = boxNumber;
                        DS.AddressStreet = DS.GetAddressType() + " ";
                    }
                    else if (!string.IsNullOrEmpty(rrNumber))
                    {
                        DS.Number = rrNumber;
                        DS.AddressStreet = DS.GetAddressType() + " ";
                    }
                    else if (!string.IsNullOrEmpty(hcrNumber))
                    {
                        // The type is forced to "HC" before the label is read, so the highway
                        // contract label is used whatever AddressDB reported.
                        DS._AddressType = "HC";
                        DS.Number = hcrNumber;
                        DS.AddressStreet = DS.GetAddressType() + " ";
                    }
                    else
                    {
                        DS.AddressStreet = string.Empty;
                    }

                    // Joins the non-empty parts with single spaces. For example, number "100",
                    // predir "N", street "MAIN" and suffix "ST" give "100 N MAIN ST".
                    DS.AddressStreet += DS.Number;
                    if (!string.IsNullOrEmpty(DS.Predir))
                    {
                        DS.AddressStreet += " " + DS.Predir;
                    }

                    if (!string.IsNullOrEmpty(DS.Street))
                    {
                        DS.AddressStreet += " " + DS.Street;
                    }

                    if (!string.IsNullOrEmpty(DS.Suffix))
                    {
                        DS.AddressStreet += " " + DS.Suffix;
                    }

                    if (!string.IsNullOrEmpty(DS.Postdir))
                    {
                        DS.AddressStreet += " " + DS.Postdir;
                    }

                    // The suite line is filled only when a suite type exists, as the type, a
                    // space, then the number.
                    if (!string.IsNullOrEmpty(suiteType))
                    {
                        DS.Suite = suiteType + " " + suiteNumber;
                    }
                }

                // Caches both successful and failed results under the key built above.
                cacheData.Add(key, DS);
            }

            return DS;
        }

        private static string GetErrorMessage(int adError)
        {
            string r = string.Empty;
            // Maps AddressDB.Error codes to messages. From 102 to 116 the codes alternate between
            // open and read errors, naming data files 1 to 8: 108, for example, reports opening
            // file 4. Codes 101 and 119 report memory allocation, and any other code gives an
            // empty string.
            switch (adError)
            {
                case 101: {
                        r = string.Format(Res.Address.ErrorMemoryAllocation_1P, adError);
                        break;
                    }
                case 102: {
                        r = string.Format(Res.Address.ErrorOpenDataFile_1P, 1);
                        break;
                    }
                case 103: {
                        r = string.Format(Res.Address.ErrorReadDataFile_1P, 1);
                        break;
                    }
                case 104: {
                        r = string.Format(Res.Address.ErrorOpenDataFile_1P, 2);
                        break;
                    }
                case 105: {
                        r = string.Format(Res.Address.ErrorReadDataFile_1P, 2);
                        break;
                    }
                case 106: {
                        r = string.Format(Res.Address.ErrorOpenDataFile_1P, 3);
                        break;
                    }
                case 107: {
                        r = string.Format(Res.Address.ErrorReadDataFile_1P, 3);
                        break;
                    }
                case 108: {
                        r = string.Format(Res.Address.ErrorOpenDataFile_1P, 4);
                        break;
                    }
                case 109: {
                        r = string.Format(Res.Address.ErrorReadDataFile_1P, 4);
                        break;
                    }
                case 110: {
                        r = string.Format(Res.Address.ErrorOpenDataFile_1P, 5);
                        break;
                    }
                case 111: {
                        r = string.Format(Res.Address.ErrorReadDataFile_1P, 5);
                        break;
                    }
                case 112: {
                        r = string.Format(Res.Address.ErrorOpenDataFile_1P, 6);
                        break;
                    }
                case 113: {
                        r = string.Format(Res.Address.ErrorReadDataFile_1P, 6);
                        break;
                    }
                case 114: {
                        r = string.Format(Res.Address.ErrorOpenDataFile_1P, 7);
                        break;
                    }
                case 115: {
                        r = string.Format(Res.Address.ErrorReadDataFile_1P, 7);
                        break;
                    }
                case 116: {
                        r = string.Format(Res.Address.ErrorOpenDataFile_1P, 8);
                        break;
                    }
                case 117: {
                        r = Res.Address.ErrorVersionMismatchZ8;
                        break;
                    }
                case 118: {
                        r = Res.Address.ErrorInitReferenceDB;
                        break;
                    }
                case 119: {
                        r = string.Format(Res.Address.ErrorMemoryAllocation_1P, adError);
                        break;
                    }
                default: {
                        break;
                    }
            }
            return r;
        }

        private ReferenceParseError GetParseError(int result)
        {
            var r = ReferenceParseError.NoInformation;
            // Maps AddressDB check results to ReferenceParseError values. Results 56 and 57 stay
            // failures in CheckAddress but fall to NoInformation here, as does 0.
            switch (result)
            {
                case 50: {
                        r = ReferenceParseError.InvalidAddress;
                        break;
                    }
                case 51: {
                        r = ReferenceParseError.InsufficientAddress;
                        break;
                    }
                case 52: {
                        r = ReferenceParseError.StreetNotFound;
                        break;
                    }
                case 53: {
                        r = ReferenceParseError.InvalidNumber;
                        break;
                    }
                case 54: {
                        r = ReferenceParseError.NoStreets;
                        break;
                    }
                case 55: {
                        r = ReferenceParseError.MultipleMatch;
                        break;
                    }
            }
            return r;
        }

        #endregion Internals
    }
}
