/*
 * Implements an SSIS synchronous transform that splits a string column of postal addresses into
 * standardized parts, and can optionally verify them against a reference database. PreExecute
 * builds a NetAddress parser, copies the custom properties into fields, creates a process-wide
 * cache and resolves buffer indexes for the address column and the output columns. ProcessInput
 * then parses each row, may replace the result with a cached reference lookup, writes the parts
 * and sends the row to the parse, no-parse or error output. PostExecute drops the per-run state.
 * Reference checks and the static cache both go through one static lock.
 * ProvideComponentProperties and ReinitializeMetaData build a fixed layout of one input, three
 * outputs and fourteen string columns, Validate checks that layout, and the insert and delete
 * overrides refuse to change it.
 */
namespace WelreRio.SqlServer.SSIS
{
   using System;
   using System.IO;
   using System.ComponentModel;
   using System.Data;
   using System.Windows.Forms;
   using System.Xml.Serialization;
   using System.Reflection;
   using System.Runtime.InteropServices;

   using Microsoft.SqlServer.Dts.Pipeline;
   using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
   using Microsoft.SqlServer.Dts.Runtime.Wrapper;
   using Microsoft.Win32;
   using Microsoft.Practices.EnterpriseLibrary.Caching;

    /// <summary>
    /// Parses and standardizes postal addresses.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [ComVisible(false)]
    [DtsPipelineComponent(ComponentType = ComponentType.Transform
                        , IconResource = "Address.Icon.ico"
                        , LocalizationType = typeof(AddressParse)
                        , UITypeName = "WelreRio.SqlServer.SSIS.AddressParseUI, WelreRio.SSISPlus.UI.2016, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
    public class AddressParse : PipelineComponentEx
    {
        /// <summary>
        /// Names shared by metadata setup, Validate, PreExecute and ProcessInput, so a renamed
        /// value changes all of them together.
        /// </summary>
        internal static class Consts
        {
            /// <summary>
            /// Length in characters given to every DT_WSTR output column that AddOutputColumns
            /// creates.
            /// </summary>
            public const int ColumnLen = 250;

            public const string   CheckReferenceDatabase = "CheckReferenceDatabase";
            public const string   AddressQuality = "AddressQuality";
            public const string   NoParseBehavior = "NoParseBehavior";
            public const string   NewlineSeparate = "NewlineSeparate";

            public const string   AddressInput = "Address Input";
            public const string   ParseOutput = "Address Parse Output";
            public const string   NoParseOutput = "Address No Parse Output";
            public const string   ErrorOutput = "Address Error Output";
            /// <summary>
            /// PreExecute looks the address column up by exactly this name in the input column
            /// collection, so the mapped upstream column must carry it.
            /// </summary>
            public const string   AddressInColumn = "AddressIn";

            public const string   QualityLow = "Low";
            public const string   QualityMedium = "Medium";
            public const string   QualityHigh = "High";
            
            // Column names
            public static string[] OutputColumns =
            {"AddressStandardized"
            ,"AddressStreet"
            ,"AddressType"
            ,"Leading"
            ,"Street"
            ,"Number"
            ,"Suite"
            ,"City"
            ,"State"
            ,"Zip"
            ,"Barcode"
            ,"Predir"
            ,"Suffix"
            ,"Postdir"};
        }

        /// <summary>
        /// With HighQuality, ProcessInput rejects rows the parser rates "M" as well as "L". With
        /// IncludeLowQuality, it rejects only "L" rows.
        /// </summary>
        public enum AddressQuality 
        { 
            IncludeLowQuality
           ,HighQuality
        };

        /// <summary>
        /// DirectToNoParseOutput sends rejected rows to the second output. DirectToErrorOutput
        /// leaves them to the main output's error row disposition.
        /// </summary>
        public enum NoParseBehavior 
        { 
            DirectToErrorOutput
           ,DirectToNoParseOutput
        };

        /// <summary>
        /// These values become the error code passed to DirectErrorRow.
        /// Address_GetReferenceParseError maps reference codes 50 to 55 onto 101 to 106.
        /// </summary>
        public enum ReferenceParseError
        {
             NoInformation = 100
            ,InvalidAddress = 101
            ,InsufficientAddress = 102
            ,StreetNotFound = 103
            ,InvalidNumber = 104
            ,NoStreets = 105
            ,MultipleMatch = 106
        };

        // Member variables
        ComponentHelper     m_helper = null;
        /// <summary>
        /// Created in PreExecute and released in PostExecute. Parse results are read from its
        /// properties after Parse, so it holds the state of one row at a time.
        /// </summary>
        NetAddress.NetAddress m_AddressASM = null;
        bool                  m_checkReferenceDatabase = false;
        AddressParse.NoParseBehavior m_noParseBehavior;
        AddressQuality      m_addressQuality = AddressQuality.HighQuality;
        /// <summary>
        /// Stays -1 until PreExecute resolves the buffer index of the address column.
        /// </summary>
        int                 m_addressInColumnIndex = -1;
        // output columns indexes
        int[]               m_outColumnsIndex = null;
        // cache
        static CacheManager m_cacheManager = null;
        /// <summary>
        /// Guards the one-time creation of the static cache manager and every CheckAddressWithCache
        /// call. All component instances in the process therefore share one reference lookup at a
        /// time.
        /// </summary>
        static object m_cacheManagerLock = new object();

        public AddressParse()
        {
            // The helper is bound to this component and is used for custom-property lookups, the
            // license check and the description text.
            m_helper = new ComponentHelper(this);
        }

       /// <summary>
       /// Check if reference database installed.
       /// </summary>
       /// <returns></returns>
       public static bool IsReferenceDatabaseInstalled()
       {
          // Any exception from AddressDB.Initialize is swallowed and reported as not installed.
          // PreExecute then asks AddressDB.Error() for the reason.
          bool installed = false;

          try
          {
             installed = AddressDB.Initialize();
          }
          catch
          {
          }

          return installed;
       }

        public override void Initialize()
        {
            // A component that has no custom properties yet returns before any property is
            // touched.
            base.Initialize ();

            // check if this is upgrade
            if (ComponentMetaData.CustomPropertyCollection.Count == 0)
                return;

            // TypeConverter holds the enum's assembly-qualified name, so the two enum properties
            // are shown by name. An ApplicationException is reported and turned into a failure
            // HRESULT, while any other exception is ignored and loading continues.
            try
            {
                // setup type converters
                m_helper.GetProperty(Consts.AddressQuality).TypeConverter = typeof(AddressQuality).AssemblyQualifiedName;
                m_helper.GetProperty(Consts.NoParseBehavior).TypeConverter = typeof(NoParseBehavior).AssemblyQualifiedName;
            }
            catch (ApplicationException eApp)
            {
                bool pbCancel = false;
                ErrorSupport.FireErrorWithArgs (-1073548540, out pbCancel, eApp.Message);
                throw new PipelineComponentHResultException (-1073741774);
            }
            catch
            {
            }
        }
        
        public override void ProcessInput(int inputID, PipelineBuffer buffer)
        {
            base.ProcessInput (inputID, buffer);
 
            try
            {
                // Outputs are indexed in the order ProvideComponentProperties adds them: parse
                // output, no-parse output, then error output. Validate rejects any other count.
                IDTSOutput100 outputZero         = ComponentMetaData.OutputCollection[0];
                IDTSOutput100 outputNoParse      = ComponentMetaData.OutputCollection[1];
                IDTSOutput100 outputErrorRows    = ComponentMetaData.OutputCollection[2];
            
                while (buffer.NextRow ())
                {
                    // A row with a null address is skipped. It is not directed to any output here,
                    // and its output columns stay unset.
                    if (buffer.IsDbNull (m_addressInColumnIndex))
                        continue;
                    
                    string address = buffer.GetString (m_addressInColumnIndex);
                    
                    AddressData ad = null;

                    // The first newline separates the street line from the city/state/zip line for
                    // the direct reference path.
                    int cszDelimPosition = address.IndexOf ("\n");

                    // The direct path is taken only when reference checking is on, no delimiter
                    // was configured in PreExecute, and the raw text contains a newline.
                    // ParseAddress is then skipped entirely, so the quality can only be "H" or
                    // "L".
                    if(m_checkReferenceDatabase && string.IsNullOrEmpty(m_AddressASM.Address_CSZ_Delimiter) && cszDelimPosition != -1)
                    {
                        lock(m_cacheManagerLock)
                        {
                            // Example: "12 Main St\nSpringfield IL 62701" is checked as line one
                            // "12 Main St" and line two "Springfield IL 62701". Any text after a
                            // second newline stays in line two.
                            ad = CheckAddressWithCache(address.Substring(0, cszDelimPosition), address.Substring(cszDelimPosition+1));
                        }
                    }
                    else
                    {
                        // parse
                        ad = ParseAddress(address);
                    
                        // lookup reference db
                        if(m_checkReferenceDatabase && ad.Quality != "L")
                        {
                            lock(m_cacheManagerLock)
                            {
                                // The reference result replaces the parse result completely. A row
                                // the parser rated "M" or "H" becomes "L" if the lookup fails, and
                                // is then rejected below.
                                ad = CheckAddressWithCache(ad.AddressStreet + " " + ad.Suite, ad.City + " " + ad.State + " " + ad.GetZip());
                            }
                        }
                    }
                  
                    // low quality - subject of settings
                    // medium quality addresses are always good
                    if (ad.Quality == "L" || (m_addressQuality == AddressQuality.HighQuality && ad.Quality == "M"))
                    {
                        // add to no parse port
                        if(m_noParseBehavior == NoParseBehavior.DirectToNoParseOutput)
                        {
                            // The row goes to the no-parse output without consulting the main
                            // output's disposition. This matches SetComponentProperty, which marks
                            // that disposition RD_NotUsed for this setting.
                            buffer.DirectRow (outputNoParse.ID);
                            continue;
                        }
                            
                        // Any other disposition falls through the switch, and the row is written
                        // to the main output with whatever parts were found.
                        switch (outputZero.ErrorRowDisposition)
                        {
                            case DTSRowDisposition.RD_IgnoreFailure:
                                continue;
                            case DTSRowDisposition.RD_RedirectRow:
                                // The row goes to the error output with its ReferenceParseError as
                                // the error code and the address column as the error column. Rows
                                // rejected by parsing alone carry NoInformation (100), because
                                // ParseAddress never sets ParseError.
                                buffer.DirectErrorRow (outputErrorRows.ID, (int) ad.ParseError, m_addressInColumnIndex);
                                continue;
                            case DTSRowDisposition.RD_FailComponent:
                                // Thrown into the catch below, which reports it and fails the
                                // component.
                                throw new Exception (string.Format(Res.Address.ErrorNoParse_1P, address));
                        }
                    }
                    
                    // fill output buffers
                    buffer[m_outColumnsIndex[0]] = ad.GetStandardized();
                    // Positions 0 to 13 follow the order of Consts.OutputColumns, because
                    // PreExecute filled m_outColumnsIndex in that order. The output must therefore
                    // have at least the first eleven columns.
                    buffer[m_outColumnsIndex[1]] = ad.AddressStreet;
                    buffer[m_outColumnsIndex[2]] = ad.GetAddressType();
                    buffer[m_outColumnsIndex[3]] = ad.Leading;
                    buffer[m_outColumnsIndex[4]] = ad.Street;
                    buffer[m_outColumnsIndex[5]] = ad.Number;
                    buffer[m_outColumnsIndex[6]] = ad.Suite;
                    buffer[m_outColumnsIndex[7]] = ad.City;
                    buffer[m_outColumnsIndex[8]] = ad.State;
                    buffer[m_outColumnsIndex[9]] = ad.GetZip();
                    // The barcode stays empty unless a reference check succeeded, since only
                    // CheckAddressWithCache sets _DPBC.
                    buffer[m_outColumnsIndex[10]] = ad.GetBarcode();
                    
                    // The direction columns are written only when PreExecute found more than
                    // eleven output columns.
                    if(m_outColumnsIndex.Length > 11)
                    {
                        buffer[m_outColumnsIndex[11]] = ad.Predir;
                        buffer[m_outColumnsIndex[12]] = ad.Suffix;
                        buffer[m_outColumnsIndex[13]] = ad.Postdir;
                    }

                    buffer.DirectRow (outputZero.ID);
                }
            }
            catch (Exception ex)
            {
                // Every failure in the loop ends here, including parser return codes thrown by
                // ParseAddress. It is reported as an error event and rethrown as an HRESULT
                // exception, which stops the component.
                bool cancel;
                ErrorSupport.FireErrorWithArgs (-1073548540, out cancel, ex.Message);
                throw new PipelineComponentHResultException (ex.Message, -1073548540);
            }
        }
        
        /// <summary>
        /// Holds one row's address parts, filled either from the NetAddress parser or from the
        /// reference database. Its Get methods build the combined strings written to the output
        /// columns.
        /// </summary>
        private sealed class AddressData
        {
            public AddressData ()
            {}

            /// <summary>
            /// ProcessInput compares this against "L" and "M". The reference check sets only "H" or
            /// "L".
            /// </summary>
            public string Quality = string.Empty;
            public AddressParse.ReferenceParseError ParseError = AddressParse.ReferenceParseError.NoInformation;
            public string Leading = string.Empty;
            public string AddressStreet = string.Empty;
            /// <summary>
            /// This one-letter code is translated into display text by GetAddressType.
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
            /// <summary>
            /// Set only by a successful reference check, and read only by GetBarcode.
            /// </summary>
            public string _DPBC = string.Empty;

            /// <summary>
            /// Example: Leading "ATTN", AddressStreet "12 MAIN ST", Suite "APT 4", City
            /// "SPRINGFIELD", State "IL", zip "62701-1234" gives "ATTN 12 MAIN ST APT 4,
            /// SPRINGFIELD IL 62701-1234". An empty zip omits the trailing space and zip.
            /// </summary>
            public string GetStandardized()
            {
                // street part
                string street = this.AddressStreet;
                
                // add suite
                if (!string.IsNullOrEmpty(this.Suite))
                    street += ' ' + this.Suite;

                // add leading data
                if (!string.IsNullOrEmpty(this.Leading))
                    street = this.Leading + ' ' + street;

                // total
                string total = street + ", " + this.City + ' ' + this.State;
    
                string zip = this.GetZip();

                if (!string.IsNullOrEmpty(zip))
                    total = total + ' ' + zip; 

                return total;
            }

            /// <summary>
            /// Maps the one-letter type code to a localized resource string. Any unlisted code,
            /// including an empty one, yields an empty string.
            /// </summary>
            public string GetAddressType()
            {
                switch(this._AddressType)
                {
                    case "S" :  return Res.Address.TypeStreet;
                    case "U" :  return Res.Address.TypeSuite;
                    case "B" :  return Res.Address.TypePOBOX;
                    case "R" :  return Res.Address.TypeRuralRoute;
                    case "H" :  return Res.Address.TypeHighwayContract;
                    case "L" :  return Res.Address.TypeHighrise;
                    case "G" :  return Res.Address.TypeGeneral;
                    case "M" :  return Res.Address.TypeMilitary;
                    case "I" :  return Res.Address.TypeUnknown;
                }

                return string.Empty;
            }

            /// <summary>
            /// Example: _Zip "62701" with _Zip4 "1234" gives "62701-1234". With an empty _Zip4, it
            /// gives just "62701".
            /// </summary>
            public string GetZip()
            {
                // zip part
                if(!string.IsNullOrEmpty(this._Zip4))
                    return string.Format("{0}-{1}", this._Zip, this._Zip4);
                else
                    return this._Zip;
            }

            /// <summary>
            /// Example: _Zip "62701", _Zip4 "1234", _DPBC "56" gives "62701123456". With an empty
            /// _DPBC, the result is empty even when zips are present.
            /// </summary>
            public string GetBarcode()
            {
                string barcode = string.Empty;
                                
                if(!string.IsNullOrEmpty(this._DPBC))
                    barcode = this._Zip + this._Zip4 + this._DPBC;

                return barcode;
            }
        }

        /// <summary>
        /// Turns an AddressDB.Error() code into a message. Even codes 102 to 116 give an open-file
        /// message and odd codes 103 to 115 a read-file message, each numbered from 1 to 8 in
        /// sequence. For example, 104 gives the open message with 2. Codes 101 and 119 show the raw
        /// code, and unlisted codes give an empty string, which PreExecute then does not report.
        /// </summary>
        static string DBInitializationError (int error)
        {
            string message = string.Empty;

            switch (error)
            {
                case 101:
                    message = string.Format (Res.Address.ErrorMemoryAllocation_1P, error);
                    break;
                case 102:
                    message = string.Format (Res.Address.ErrorOpenDataFile_1P, 1);
                    break;
                case 103:
                    message = string.Format (Res.Address.ErrorReadDataFile_1P, 1);
                    break;
                case 104:
                    message = string.Format (Res.Address.ErrorOpenDataFile_1P, 2);
                    break;
                case 105:
                    message = string.Format (Res.Address.ErrorReadDataFile_1P, 2);
                    break;
                case 106:
                    message = string.Format (Res.Address.ErrorOpenDataFile_1P, 3);
                    break;
                case 107:
                    message = string.Format (Res.Address.ErrorReadDataFile_1P, 3);
                    break;
                case 108:
                    message = string.Format (Res.Address.ErrorOpenDataFile_1P, 4);
                    break;
                case 109:
                    message = string.Format (Res.Address.ErrorReadDataFile_1P, 4);
                    break;
                case 110:
                    message = string.Format (Res.Address.ErrorOpenDataFile_1P, 5);
                    break;
                case 111:
                    message = string.Format (Res.Address.ErrorReadDataFile_1P, 5);
                    break;
                case 112:
                    message = string.Format (Res.Address.ErrorOpenDataFile_1P, 6);
                    break;
                case 113:
                    message = string.Format (Res.Address.ErrorReadDataFile_1P, 6);
                    break;
                case 114:
                    message = string.Format (Res.Address.ErrorOpenDataFile_1P, 7);
                    break;
                case 115:
                    message = string.Format (Res.Address.ErrorReadDataFile_1P, 7);
                    break;
                case 116:
                    message = string.Format (Res.Address.ErrorOpenDataFile_1P, 8);
                    break;
                case 117:
                    message = Res.Address.ErrorVersionMismatchZ8;
                    break;
                case 118:
                    message = Res.Address.ErrorInitReferenceDB;
                    break;
                case 119:
                    message = string.Format (Res.Address.ErrorMemoryAllocation_1P, error);
                    break;
            }

            return message;
        }
        
        /// <summary>
        /// Only reference codes 50 to 55 map to a specific error. Every other code, including 0, 56
        /// and 57, maps to NoInformation.
        /// </summary>
        static ReferenceParseError Address_GetReferenceParseError (int error)
        {
            ReferenceParseError ret = ReferenceParseError.NoInformation;
            
            switch (error)
            {
                case 50 :   ret = ReferenceParseError.InvalidAddress; break;
                case 51 :   ret = AddressParse.ReferenceParseError.InsufficientAddress; break;
                case 52 :   ret = AddressParse.ReferenceParseError.StreetNotFound; break;
                case 53 :   ret = AddressParse.ReferenceParseError.InvalidNumber; break;
                case 54 :   ret = AddressParse.ReferenceParseError.NoStreets; break;
                case 55 :   ret = AddressParse.ReferenceParseError.MultipleMatch; break;
            }

            return ret;
        }
        
        /// <summary>
        /// Must run before ProcessInput: it creates the parser, fixes its options and resolves
        /// every buffer index used per row.
        /// </summary>
        public override void PreExecute()
        {
            base.PreExecute();
                    
            // Create address operation
            m_AddressASM = new NetAddress.NetAddress();

            m_AddressASM.Static_Key_Name = "ADDRESS";
            m_AddressASM.Static_Key = "<NETADDRESS-LICENSE-KEY>";
            m_AddressASM.Address_CSZ_Combined = true;
            m_AddressASM.Output_Case = "MIXED";

            // The reference data folder is a fixed subfolder under the directory read from the
            // registry through Utils.GetRegistryValue.
            m_AddressASM.Reference_File_Path = Path.Combine ((string)Utils.GetRegistryValue(@"Software\WelreRio\SSIS+", null), @"Components\DataQuality\Z8DATA");

            // A non-empty Address_CSZ_Delimiter makes ProcessInput skip its split-on-newline
            // reference path and always call ParseAddress first.
            if(NewlineSeparate)
               m_AddressASM.Address_CSZ_Delimiter = @"\n";

            // The cache manager is static, so it is created once under the lock and then reused by
            // later runs and by other instances.
            lock(m_cacheManagerLock)
            {
                if((object)m_cacheManager == null)
                    m_cacheManager = Utils.GetCacheManager(Res.Address.DisplayName, 10, 10000, 3000);
            }

            // cache all
            m_addressQuality = this.AddressQualityP;
            // Properties are copied into fields once, so ProcessInput does no property lookups per
            // row.
            m_checkReferenceDatabase = this.CheckReferenceDatabase;
            m_noParseBehavior = this.NoParseBehaviorP;
            
            // When the database is missing, reference checking is switched off and the errors are
            // fired, but PreExecute does not throw. Rows are then only parsed.
            if(m_checkReferenceDatabase && !IsReferenceDatabaseInstalled())
            {
               m_checkReferenceDatabase = false;
             
               bool pbCancel = false;
               ErrorSupport.FireErrorWithArgs(-1073548540, out pbCancel, Res.Address.ErrorReferenceDB);

               string dbError = DBInitializationError(AddressDB.Error());
               if(!string.IsNullOrEmpty(dbError))
                  ErrorSupport.FireErrorWithArgs(-1073548540, out pbCancel, dbError);
            }

            // get input column index
            IDTSInput100 inputZero = this.ComponentMetaData.InputCollection[0];
            IDTSInputColumn100 addressInputColumn = inputZero.InputColumnCollection[Consts.AddressInColumn];
            // The input buffer index of the address column, found through its LineageID.
            m_addressInColumnIndex = BufferManager.FindColumnByLineageID(inputZero.Buffer, addressInputColumn.LineageID);

            // get output columns index
            IDTSOutput100 outputZero = this.ComponentMetaData.OutputCollection[0];
            // Example: an output holding only the first eleven named columns gives outCount 11, so
            // ProcessInput later skips Predir, Suffix and Postdir.
            int outCount = AddressParse.Consts.OutputColumns.Length;

            // optional
            if (outputZero.OutputColumnCollection.Count < outCount)
                outCount = outputZero.OutputColumnCollection.Count;

            m_outColumnsIndex = new int[outCount];

            for (int i=0; i<outCount; i++)
            {
                IDTSOutputColumn100 outputColumn = outputZero.OutputColumnCollection[AddressParse.Consts.OutputColumns[i]];
                // The lookup uses the input buffer because every output is synchronous to the
                // input and shares its buffer.
                m_outColumnsIndex[i] = BufferManager.FindColumnByLineageID (inputZero.Buffer, outputColumn.LineageID);
            }
        }

        /// <summary>
        /// Clears the per-run state. The static cache survives, so lookups cached in one run are
        /// reused by the next.
        /// </summary>
        public override void PostExecute()
        {
            base.PostExecute();

            // release parser
            m_AddressASM = null;

            m_addressInColumnIndex = -1;

            // arrays
            m_outColumnsIndex = null;
        }

        public override DTSValidationStatus Validate()
        {
            // The license check runs outside the try, so its exceptions are not turned into
            // VS_ISBROKEN.
            m_helper.VerifyLicensed();

            try
            {
                DTSValidationStatus status = base.Validate();

                if (status == DTSValidationStatus.VS_ISCORRUPT)
                    return status;
                    
                // Check inputs and outputs

                // component has only one input
                if (this.ComponentMetaData.InputCollection.Count != 1)
                {
                    bool pbCancel;
                    ErrorSupport.FireErrorWithArgs(-1071636454, out pbCancel, 1);
                    return DTSValidationStatus.VS_ISCORRUPT;
                }

                // component has only three outputs - zero, no parse and error
                if (this.ComponentMetaData.OutputCollection.Count != 3)
                {
                    bool pbCancel;
                    ErrorSupport.FireErrorWithArgs(-1071636456, out pbCancel, 3);
                    return DTSValidationStatus.VS_ISCORRUPT;
                }

                int dispValidID = -1;
                int dispInvalidID = -1;
                
                // Fails when the error output is missing or not set up as expected, and marks the
                // component corrupt.
                if (!GetErrorOutputInfo(ref dispValidID, ref dispInvalidID))
                {
                    bool pbCancel;
                    ErrorSupport.FireErrorWithArgs(-939524088, out pbCancel, this.ComponentMetaData.InputCollection[0].ID);
                    return DTSValidationStatus.VS_ISCORRUPT;
                }

                // check if all output columns present
                IDTSOutput100 outputZero = this.ComponentMetaData.OutputCollection[0];
                int outCount = AddressParse.Consts.OutputColumns.Length;

                // optional
                if (outputZero.OutputColumnCollection.Count < outCount)
                    outCount = outputZero.OutputColumnCollection.Count;

                // Checks each expected column name in turn, up to the number of columns present. A
                // name lookup that throws marks the metadata as needing a rebuild.
                for (int i=0; i<outCount; i++)
                {
                    try
                    {
                        string outputColumnName = AddressParse.Consts.OutputColumns[i];
                        IDTSOutputColumn100 outputColumn = outputZero.OutputColumnCollection[outputColumnName];
                    }
                    catch(Exception)
                    {
                        // VS_NEEDSNEWMETADATA lets the designer call ReinitializeMetaData, which
                        // recreates the columns.
                        return DTSValidationStatus.VS_NEEDSNEWMETADATA;
                    }
                }

                return status;
            }
            catch (Exception)
            {
                // Any other exception from base validation or collection access is reported as a
                // broken component.
                return DTSValidationStatus.VS_ISBROKEN;
            }
        }
        
        /// <summary>
        /// Builds the component from scratch, removing defaults and adding four custom properties,
        /// one input, the parse and no-parse outputs, the error output and all fourteen output
        /// columns.
        /// </summary>
        public override void ProvideComponentProperties()
        {
          // Reset the component.
          base.ProvideComponentProperties();

          // remove default inputs, outputs and custom properties
            base.RemoveAllInputsOutputsAndCustomProperties();
            
            // component description and contact info
            m_helper.SetDescriptionAndContactInfo(Res.Address.Description);

          // Custom Properties
            ExtensionMethods.New(ComponentMetaData.CustomPropertyCollection, Consts.AddressQuality, Res.Address.AddressQualityDesc
                               , AddressQuality.HighQuality, DTSCustomPropertyExpressionType.CPET_NONE
                               , DTSPersistState.PS_DEFAULT).TypeConverter = typeof(AddressQuality).AssemblyQualifiedName;

            // Off by default, so rows are only parsed unless the user opts in.
            ExtensionMethods.New(ComponentMetaData.CustomPropertyCollection, Consts.CheckReferenceDatabase, Res.Address.CheckReferenceDatabaseDesc
                               , false, DTSCustomPropertyExpressionType.CPET_NONE
                               , DTSPersistState.PS_DEFAULT);

            ExtensionMethods.New(ComponentMetaData.CustomPropertyCollection, Consts.NoParseBehavior, Res.Address.NoParseBehaviorDesc
                               , NoParseBehavior.DirectToErrorOutput, DTSCustomPropertyExpressionType.CPET_NONE
                               , DTSPersistState.PS_DEFAULT).TypeConverter = typeof(NoParseBehavior).AssemblyQualifiedName;
            
            // Off by default, and read through NewlineSeparate, which tolerates the property being
            // absent.
            ExtensionMethods.New(ComponentMetaData.CustomPropertyCollection, Consts.NewlineSeparate, Res.Address.NewlineSeparateDesc
                               , false, DTSCustomPropertyExpressionType.CPET_NONE
                               , DTSPersistState.PS_DEFAULT);
              
          // Inputs and outputs
          
            // Add main input.
            IDTSInput100 input = ComponentMetaData.InputCollection.New();
            input.Name = Consts.AddressInput;

            // Add main output
            IDTSOutput100 output = ComponentMetaData.OutputCollection.New ();
            output.Name = Consts.ParseOutput;
            // Outputs synchronous to the input share its buffer. Exclusion group 1 sends each row
            // only to the output chosen by DirectRow or DirectErrorRow.
            output.SynchronousInputID = input.ID;
            output.ExclusionGroup = 1;
            // Rejected rows fail the component until the user picks another disposition.
            output.ErrorRowDisposition = DTSRowDisposition.RD_FailComponent;
            output.ErrorOrTruncationOperation = Consts.AddressInColumn;

            // Add no parse output
            IDTSOutput100 noParseOutput = ComponentMetaData.OutputCollection.New ();
            noParseOutput.Name = Consts.NoParseOutput;
            noParseOutput.SynchronousInputID = input.ID;
            noParseOutput.ExclusionGroup = 1;
            noParseOutput.Description = Res.Address.NoParseOutputDesc;

            // main error output
            ComponentMetaData.UsesDispositions = true;
            // The error output joins the same exclusion group, so a redirected row leaves both
            // normal outputs.
            AddErrorOutput (Consts.ErrorOutput, input.ID, 1);

          // Add output columns
            AddOutputColumns();
        }

        /// <summary>
        /// Only the parse output's columns are removed and recreated. The no-parse and error
        /// outputs are left as they are.
        /// </summary>
        public override void ReinitializeMetaData()
        {
            base.ReinitializeMetaData();

            // Remove output columns
            this.ComponentMetaData.OutputCollection[0].OutputColumnCollection.RemoveAll();
            AddOutputColumns();
        }

        /// <summary>
        /// Appends all fourteen columns in Consts.OutputColumns order. Callers run it on an empty
        /// collection, since it does not check for existing names.
        /// </summary>
        void AddOutputColumns ()
        {
            IDTSOutput100 outputZero = this.ComponentMetaData.OutputCollection[0];
            
            int count = AddressParse.Consts.OutputColumns.Length;

            for(int i=0; i<count; i++)
            {
                IDTSOutputColumn100 outputColumn = outputZero.OutputColumnCollection.New();
                outputColumn.Name = AddressParse.Consts.OutputColumns[i];
                outputColumn.SetDataTypeProperties(DataType.DT_WSTR, Consts.ColumnLen, 0, 0, 0);
            }
        }

        /// <summary>
        /// Properties that could be accessed during design time.
        /// </summary>
        [Browsable(false)]
        public static string ComponentDescription { get { return Res.Address.Description;}}
        [Browsable(false)]
        public static string ComponentDisplayName { get { return Res.Address.DisplayName;}}

        /// <summary>
        /// When NoParseBehavior becomes DirectToNoParseOutput, the main output's disposition is set
        /// to RD_NotUsed, because ProcessInput then never consults it. Switching back does not
        /// restore a disposition.
        /// </summary>
        public override IDTSCustomProperty100 SetComponentProperty(string propertyName, object propertyValue)
        {
            // get the return value from the base call
            IDTSCustomProperty100 custProp = base.SetComponentProperty(propertyName, propertyValue);

            if (propertyName == Consts.NoParseBehavior && (NoParseBehavior) propertyValue == NoParseBehavior.DirectToNoParseOutput)
            {
                this.ComponentMetaData.OutputCollection[0].ErrorRowDisposition = DTSRowDisposition.RD_NotUsed;
            }

            return custProp;
        }

        #region Unsupported methods
        /// <summary>
        /// Each override below fires an error and throws, which keeps the fixed layout that
        /// Validate and PreExecute depend on.
        /// </summary>
        public override IDTSInput100 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
        {
            bool pbCancel;
            ErrorSupport.FireError(-1071611890, out pbCancel);
            throw new PipelineComponentHResultException(-1071611890);
        }

        public override void DeleteInput(int inputID)
        {
            bool pbCancel;
            ErrorSupport.FireError(-1071611888, out pbCancel);
            throw new PipelineComponentHResultException(-1071611888);
        }

        public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
        {
            bool pbCancel;
            ErrorSupport.FireError(-1071611889, out pbCancel);
            throw new PipelineComponentHResultException(-1071611889);
        }

        public override void DeleteOutput(int outputID)
        {
            bool pbCancel;
            ErrorSupport.FireError(-1071611887, out pbCancel);
            throw new PipelineComponentHResultException(-1071611887);
        }

        public override IDTSOutputColumn100 InsertOutputColumnAt(
            int outputID,
            int outputColumnIndex,
            string name,
            string description)
        {
            bool pbCancel;
            ErrorSupport.FireError(-1071611879, out pbCancel);
            throw new PipelineComponentHResultException(-1071611879);
        }

        public override void DeleteOutputColumn(int outputID, int outputColumnID)
        {
            bool pbCancel;
            ErrorSupport.FireError(-1071611880, out pbCancel);
            throw new PipelineComponentHResultException(-1071611880);
        }

        public override void SetOutputColumnDataTypeProperties(
            int iOutputID,
            int iOutputColumnID,
            DataType eDataType,
            int iLength,
            int iPrecision,
            int iScale,
            int iCodePage)
        {
            bool pbCancel;
            ErrorSupport.FireErrorWithArgs(-1071611011, out pbCancel, ComponentMetaData.IdentificationString);
            // Unlike the other refusals, this one throws a COMException carrying the same code.
            throw new System.Runtime.InteropServices.COMException(string.Empty, -1071611011);
        }
        #endregion
        
        #region Public properties
        /// <summary>
        /// These accessors cast the stored value directly, so a value of another type throws
        /// InvalidCastException.
        /// </summary>
        internal AddressQuality AddressQualityP
        {
            get {return (AddressQuality) m_helper.GetProperty(Consts.AddressQuality).Value;}
        }
            
        internal bool CheckReferenceDatabase
            {get {return (bool) m_helper.GetProperty(Consts.CheckReferenceDatabase).Value;}}

        internal NoParseBehavior NoParseBehaviorP
        {
            get {return (NoParseBehavior) m_helper.GetProperty(Consts.NoParseBehavior).Value;}
        }
        
        internal bool NewlineSeparate
        {
            // Any exception from the property lookup or the conversion yields false, so a missing
            // property reads as off.
            get {bool val = false; try{val = Convert.ToBoolean(m_helper.GetProperty(Consts.NewlineSeparate).Value);}catch(Exception){} return val;}
        }
        #endregion
        #region Address parse and check
        /// <summary>
        /// Feeds one address through the shared parser and copies its results into a new
        /// AddressData. ParseError keeps its default and _DPBC stays empty.
        /// </summary>
        private AddressData ParseAddress (string address)
        {
            AddressData ad = new AddressData();

            m_AddressASM.Address_In = address;

            // perform address parsing
            m_AddressASM.Parse ();

            // NetAddress parse error
            if (!string.IsNullOrEmpty(m_AddressASM.Return_Code))
            {
                // A non-empty Return_Code aborts the row with a message chosen by code. Unlisted
                // codes show the raw code. ProcessInput's catch then fails the component.
                string messageError = string.Empty;
                
                switch(m_AddressASM.Return_Code)
                {
                    case "01":  messageError = Res.Address.ErrorReferenceFileNotFound; break;
                    case "AS":  messageError = Res.Address.ErrorSuffixLimit; break;
                    case "AU":  messageError = Res.Address.ErrorSuiteTypeLimit; break;
                    case "FT":  messageError = Res.Address.ErrorFilterLimit; break;
                    default:    messageError = string.Format(Res.Address.ErrorFailure_1P, m_AddressASM.Return_Code); break;
                }
                
                throw new Exception (messageError);
            }

            // assign data
            ad.Quality = m_AddressASM.Address_Quality;
            // For type "R", leading data equal to "IN CARE OF" in any letter case is dropped. All
            // other leading data is kept.
            ad.Leading = m_AddressASM.Address_Type == "R" && m_AddressASM.Address_Leading_Data.Equals("IN CARE OF", StringComparison.OrdinalIgnoreCase) ? string.Empty : m_AddressASM.Address_Leading_Data;
            ad.AddressStreet = m_AddressASM.Address_Out_Street;
            ad._AddressType = m_AddressASM.Address_Type;
            // Box-type addresses ("B") take the box number as Number, and all others take the
            // street number.
            ad.Number = m_AddressASM.Address_Type == "B" ? m_AddressASM.Box_Type_Number : m_AddressASM.Street_Number;
            ad.Predir = m_AddressASM.Street_Pre_Dir;
            ad.Street = m_AddressASM.Street_Name;
            ad.Suffix = m_AddressASM.Street_Suffix;
            ad.Postdir = m_AddressASM.Street_Post_Dir;
            ad.Suite = m_AddressASM.Address_Out_Suite;
            ad.City = m_AddressASM.City;
            ad.State = m_AddressASM.State;
            ad._Zip = m_AddressASM.Zip;
            ad._Zip4 = m_AddressASM.Zip4;
            
            return ad;
        }
        
        /// <summary>
        /// Verifies two address lines against the reference database and caches the outcome under
        /// the two lines joined by a space. It runs only while the caller holds m_cacheManagerLock.
        /// </summary>
        private AddressData CheckAddressWithCache(string addressline1, string addressline2)
        {
          string cachekey = addressline1 + " " + addressline2;
          // A miss returns null and triggers a fresh lookup. A hit returns the stored object
          // itself, shared by every row with the same key.
          AddressData addressData = (AddressData)m_cacheManager.GetData(cachekey);
          if(addressData == null)
          {
             addressData = new AddressData();
             
             // verify address
             int res = AddressDB.CheckAddress (string.Empty, string.Empty, addressline1, addressline2);
             // Codes outside 50 to 57 are treated as success. For example, 12 becomes 0 and the
             // row is rated "H", while 56 stays a failure rated "L" with NoInformation as its
             // error.
             if ( res != 0 )
                if (res < 50 || res > 57) res = 0;

             // analyze results
             addressData.Quality = res == 0 ? "H" : "L";
             addressData.ParseError = Address_GetReferenceParseError (res);
                 
             // get breakout
             if (res == 0)
             {
                // get delivery point
                addressData._DPBC = AddressDB.GetDPBC();
                addressData._AddressType = AddressDB.GetAddressType();
                 
                string unit_type = string.Empty, unit_number = string.Empty;
                string box_number = string.Empty;
                string rural_route = string.Empty, rural_number = string.Empty;
                    
                // Fills the street, city, state and zip fields in place. The unit, box and rural
                // parts come back in locals, which the branches below combine.
                AddressDB.GetAddrComp(ref addressData.Number, ref addressData.Predir, ref addressData.Street, ref addressData.Suffix, ref addressData.Postdir, 
                                      ref unit_type, ref unit_number, ref box_number, ref rural_route, ref rural_number, 
                                      ref addressData.City, ref addressData.State, ref addressData._Zip, ref addressData._Zip4 ); 
                    
                // A box number, then a rural route, then a rural number takes the place of the
                // street number, prefixed by the address type's display text. A rural number
                // forces type "H". Otherwise AddressStreet starts empty.
                if(!string.IsNullOrEmpty(box_number))
                {
                    addressData.Number = box_number;
                    addressData.AddressStreet = addressData.GetAddressType() + " ";
                }
                else if(!string.IsNullOrEmpty(rural_route))
                {
                    addressData.Number = rural_route;
                    addressData.AddressStreet= addressData.GetAddressType() + " ";
                }
                else if(!string.IsNullOrEmpty(rural_number))
                {
                    addressData._AddressType = "H";
                    addressData.Number = rural_number;
                    addressData.AddressStreet= addressData.GetAddressType() + " ";
                }
                else
                    addressData.AddressStreet = string.Empty;
                
                // address part
                addressData.AddressStreet += addressData.Number;

                if (!string.IsNullOrEmpty(addressData.Predir))
                    addressData.AddressStreet = addressData.AddressStreet  + " " + addressData.Predir + " ";
                    
                // Example: Number "12", Street "MAIN", Suffix "ST" with no directions gives "12
                // MAIN ST".
                if (!string.IsNullOrEmpty(addressData.Street))
                    addressData.AddressStreet = addressData.AddressStreet + " " + addressData.Street;

                if (!string.IsNullOrEmpty(addressData.Suffix))
                    addressData.AddressStreet = addressData.AddressStreet + " " + addressData.Suffix;

                if (!string.IsNullOrEmpty(addressData.Postdir))
                    addressData.AddressStreet = addressData.AddressStreet + " " + addressData.Postdir;
                     
                // suite
                if (!string.IsNullOrEmpty(unit_type))
                    addressData.Suite = unit_type + " " + unit_number;
             }

             // Failed lookups are cached too, so a failing address is not rechecked while it
             // remains in the cache.
             m_cacheManager.Add(cachekey, addressData);
          }

          // return
          return addressData;
        }
        #endregion
    }
}
