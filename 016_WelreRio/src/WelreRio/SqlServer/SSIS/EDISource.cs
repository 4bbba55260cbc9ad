/*
 * Reads an EDI file in an SSIS data flow and writes each mapped segment to its own output, with
 * every column a DT_WSTR string. At design time the mapping comes from a hidden XML property, or
 * else from the EDI connection. GetSegmentColumns flattens it into an ordered table of tags and
 * column names, and ReinitializeMetaData turns that table into outputs. At run time PreExecute
 * opens the input stream and wires the EdiParser events. PrimeOutput then builds one
 * OutputProcessor per table entry, binds each output's buffer and runs the parse, and the
 * StartElement, Characters and EndElement handlers route text into the current segment row and its
 * parent row through the shared op and op2 fields. When InsertSequenceTerminator is set, a
 * SequenceTerminator watches segment boundaries and has HandleEmptyOccurrence add empty rows where
 * a run of child segments ends.
 */
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// ProvideComponentProperties copies CurrentVersion into ComponentMetaData.Version. A version
    /// above 0 makes AddUnique reject duplicate names and makes ExtractColumns merge
    /// single-occurrence segments that have nested segments.
    /// </summary>
    [ComVisible(false)]
    [DtsPipelineComponent(
        ComponentType = ComponentType.SourceAdapter,
        IconResource = "EDI.Source.Icon.ico",
        CurrentVersion = 1,
        LocalizationType = typeof(EDISource),
        UITypeName = "WelreRio.SqlServer.SSIS.EDISourceUI, WelreRio.SSISPlus.UI.2016, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class EDISource : PipelineComponentEx
    {
        #region Consts

        /// <summary>
        /// Custom property names shared by design-time and run-time code; the hidden properties are
        /// named with the NotBrowsable prefix followed by a suffix.
        /// </summary>
        public static class Consts
        {
            public const string MappingXml = @"MappingXml";
            public const string IsInputVar = "IsInputFileVariable";
            public const string InputFile = "InputFile";
            public const string InputFileVar = "InputFileVariable";
            public const string SegmentDelimiter = "SegmentDelimiter";
            public const string FieldDelimiter = "FieldDelimiter";
            public const string ComponentDelimiter = "ComponentDelimiter";
            public const string SubComponentDelimiter = "SubcomponentDelimiter";
            public const string InsertSequenceTerminator = "InsertSequenceTerminator";
            /// <summary>
            /// Prefix of every hidden property created in ProvideComponentProperties; followed by
            /// IGNORE, it also marks segment and column names that ReinitializeMetaData leaves out
            /// of the outputs.
            /// </summary>
            public const string NotBrowsable = "NOTBROWSABLE";
            public const string IgnorePrefix = "IGNORE";
        }

        #endregion

        [Browsable(false)]
        public static string ComponentDescription => Res.EDISource.Description;

        [Browsable(false)]
        public static string ComponentDisplayName => Res.EDISource.DisplayName;

        #region Vars

        /// <summary>
        /// Set in AcquireConnections and null before then or after a failed acquisition, in which
        /// case ColumnLength, InputFile and CodePage fall back to the component's own values.
        /// </summary>
        private WelreRio.EDI.IConnection edi;
        private ComponentHelper helper;
        /// <summary>
        /// Created in PreExecute and read again in PrimeOutput, so PreExecute must run first.
        /// </summary>
        private EdiParser parser;
        /// <summary>
        /// Opened in PreExecute, consumed by the parse in PrimeOutput and disposed in PostExecute.
        /// </summary>
        private Stream stream;
        /// <summary>
        /// Maps a segment xmltag to its OutputProcessor; built once in PrimeOutput and cleared by
        /// ReinitializeMetaData so that a changed mapping is rebuilt.
        /// </summary>
        private Hashtable outProcessors;
        /// <summary>
        /// Processor of the segment row being filled; field text from the parser is written here.
        /// </summary>
        private OutputProcessor op;
        /// <summary>
        /// Processor of the current segment's parent; field text is mirrored into it, and it
        /// becomes op again when the current segment ends.
        /// </summary>
        private OutputProcessor op2;
        private bool insertSeqTerm;
        private SequenceTerminator sequenceTerminator;

        #endregion

        public EDISource()
        {
            helper = new ComponentHelper(this);
        }

        #region Properties

        /// <summary>
        /// Prefers the connection's length, then the hidden property, with 250 when that is absent;
        /// every output column is created with this length.
        /// </summary>
        internal int ColumnLength => edi?.ColumnLength ?? helper.GetPropertyValue(Consts.NotBrowsable + "ColumnLength", 250);

        /// <summary>
        /// Chooses whether PreExecute treats InputFileVariable as the source or InputFile as a
        /// path.
        /// </summary>
        internal bool IsInputFileVariable => Convert.ToBoolean(helper.GetProperty(Consts.IsInputVar).Value);

        /// <summary>
        /// Whenever a connection is acquired and its path is not null, that path wins over the
        /// InputFile property.
        /// </summary>
        internal string InputFile => edi?.FilePath ?? helper.GetPropertyAsString(Consts.InputFile);

        internal string InputFileVariable => helper.GetPropertyAsString(Consts.InputFileVar);

        /// <summary>
        /// Hash of the connection configuration the outputs were last built from; Validate compares
        /// it with edi.ConfigurationHash to ask for new metadata.
        /// </summary>
        internal string ConfigurationHash
        {
            set
            {
                var value2 = value;
                // When the hidden property does not exist, nothing is stored.
                helper.GetProperty(Consts.NotBrowsable + "ConfigurationHash")
                    ?.Let(e => e.Value = value2);
            }
            get => helper.GetPropertyAsString(Consts.NotBrowsable + "ConfigurationHash");
        }

        /// <summary>
        /// Used both to load the stream and to parse it; 28591 when no connection is acquired.
        /// </summary>
        public int CodePage => edi?.CodePage ?? 28591;

        #endregion

        #region Methods

        /// <summary>
        /// Parents are inserted before their children, which PrimeOutput relies on when it looks
        /// for an ancestor that already has a processor.
        /// </summary>
        internal OrderedDictionary GetSegmentColumns(WelreRio.EDI.segment[] segments)
        {
            var r = new OrderedDictionary();
            ExtractColumns(segments, null, r);
            return r;
        }

        /// <summary>
        /// A segment that gets its own entry starts with a copy of its parent's columns, then its
        /// segname and segid, then its fields with their components and subcomponents in mapping
        /// order. For example, with parent columns [H, A] and a repeating child whose segname is L,
        /// segid is empty and field is B, the child's list is [H, A, L, B].
        /// </summary>
        void ExtractColumns(WelreRio.EDI.segment[] segments, string parent, OrderedDictionary r)
        {
            var segments_len = segments.Length;
            for (var i = 0; i < segments_len; i++)
            {
                var segment = segments[i];

                // Add fields of single-occurrence segments to the parent
                if (parent != null && segment.maxOccurs == 1)
                {
                    // With version 0 metadata, a single-occurrence segment that has nested
                    // segments still gets its own entry. Otherwise its fields join the parent's
                    // list, and its nested segments are walked with the same parent, so they
                    // attach to that parent as if they were siblings.
                    if (this.ComponentMetaData.Version > 0 || segment.segment1 == null)
                    {
                        ExtractFields((ArrayList)r[parent], segment.@field);
                        if (segment.segment1 == null)
                            continue;
                        ExtractColumns(segment.segment1, parent, r);
                        continue;
                    }
                }

                // Tags must be unique across the whole mapping, because each tag becomes an output
                // name.
                if (r.Contains(segment.xmltag))
                    throw new Exception(string.Format(Res.Common.DuplicateFound_1P, segment.xmltag));

                var t = new ArrayList();
                r[segment.xmltag] = t;

                // Copying the parent's columns first lets each child row carry the parent's
                // values, which parser_StartElement fills in from the parent's processor.
                if (parent != null)
                    foreach (var col in (ArrayList)r[parent])
                        AddUnique(t, (string)col);

                if (!string.IsNullOrEmpty(segment.segname))
                    AddUnique(t, segment.segname);

                if (!string.IsNullOrEmpty(segment.segid))
                    AddUnique(t, segment.segid);

                // Add segment fields
                ExtractFields(t, segment.@field);

                if (segment.segment1 != null)
                    ExtractColumns(segment.segment1, segment.xmltag, r);
            }
        }

        /// <summary>
        /// Each field's tag is followed directly by the tags of its components and subcomponents,
        /// so a field and its parts stay next to each other in the column order.
        /// </summary>
        void ExtractFields(ArrayList t, WelreRio.EDI.@field[] fields)
        {
            var fields_len = fields.Length;
            for (var j = 0; j < fields_len; j++)
            {
                var field = fields[j];

                AddUnique(t, field.xmltag);

                if (field.component != null)
                {
                        var components = field.component;
                        ExtractComponents(t, components);
                }
            }
        }

        void ExtractComponents(ArrayList t, WelreRio.EDI.component[] components)
        {
            var components_len = components.Length;
            for (var h = 0; h < components_len; h++)
            {
                var component = components[h];

                AddUnique(t, component.xmltag);

                if (component.subcomponent != null)
                {
                        var subcomponents = component.subcomponent;
                        ExtractSubComponents(t, subcomponents);
                }
            }
        }

        void ExtractSubComponents(ArrayList t, WelreRio.EDI.subcomponent[] subcomponents)
        {
            var subcomponents_len = subcomponents.Length;
            for (var k = 0; k < subcomponents_len; k++)
            {
                var subcomponent = subcomponents[k];

                AddUnique(t, subcomponent.xmltag);
            }
        }

        /// <summary>
        /// Returns null when neither the stored XML nor the connection yields a mapping, which
        /// Validate reports as broken.
        /// </summary>
        WelreRio.EDI.edimap GetMapping()
        {
            WelreRio.EDI.edimap m = GetMappingFromConfiguration();
            // Fall back to the connection manager's configuration
            if (m == null)
                m = (WelreRio.EDI.edimap)Utils.CloneObject(edi?.Configuration);

            var r = m;
            if (r != null)
            {
                // Each delimiter is read from its hidden property, with the mapping's delimiter as
                // the default. Regex.Unescape turns escape sequences typed into the property, such
                // as \r\n, into the actual characters.
                r.delimiters.segment = System.Text.RegularExpressions.Regex.Unescape(helper.GetPropertyAsString(Consts.NotBrowsable + "SegmentDelimiter", r.delimiters.segment));
                r.delimiters.field = System.Text.RegularExpressions.Regex.Unescape(helper.GetPropertyAsString(Consts.NotBrowsable + "FieldDelimiter", r.delimiters.field));
                r.delimiters.component = System.Text.RegularExpressions.Regex.Unescape(helper.GetPropertyAsString(Consts.NotBrowsable + "ComponentDelimiter", r.delimiters.component));
                r.delimiters.subcomponent = System.Text.RegularExpressions.Regex.Unescape(helper.GetPropertyAsString(Consts.NotBrowsable + "SubcomponentDelimiter", r.delimiters.subcomponent));
            }
            return r;
        }

        private WelreRio.EDI.edimap GetMappingFromConfiguration()
        {
            // A missing or empty stored XML gives no mapping, so GetMapping falls back to the
            // connection.
            var s = helper.GetPropertyValue<string>(Consts.NotBrowsable + "MappingXml", null);

            return s == null
                ? null
                : s.ValueIf(a => !string.IsNullOrEmpty(a))
                    ?.Let(t => EdiParser.parseMappingModel(new StringReader(t)));
        }

        /// <summary>
        /// For every segment at any depth, records the xmltag of the enclosing segment, or null at
        /// top level; a repeated tag throws, as in ExtractColumns.
        /// </summary>
        void MakeParent(string child_name, WelreRio.EDI.segment[] segments, Hashtable result)
        {
            var segments_len = segments.Length;
            for (var i = 0; i < segments_len; i++)
            {
                var s = segments[i];

                if (result.Contains(s.xmltag))
                    throw new Exception(string.Format(Res.Common.DuplicateFound_1P, s.xmltag));

                result[s.xmltag] = child_name;

                if (s.segment1 != null)
                    MakeParent(s.xmltag, s.segment1, result);
            }
        }

        #endregion

        #region Parser Events

        void parser_StartElement(object sender, EdiParser.ElementEventArgs args)
        {
            switch (args.ElementType)
            {
                case EdiParser.ElementTypes.Segment:
                    {
                        // A segment merged into its parent has no processor, so op and op2 stay on
                        // the enclosing segment and the merged segment's fields land in that row.
                        var output_processor = (OutputProcessor)outProcessors[args.Element.xmltag];
                        if (output_processor != null)
                        {
                            // Runs before the new row is added, so an empty terminating row of the
                            // previous segment comes ahead of this one.
                            if (insertSeqTerm)
                                sequenceTerminator.HandleSegmentStarting(args.Element.xmltag);

                            // Initialize segment
                            op = output_processor;
                            // A processor without a bound buffer clears its held values here
                            // instead of adding a buffer row.
                            op.AddRow();
                            // Initialize segment's parent
                            op2 = null;
                            if (op.Parent != null)
                            {
                                op2 = (OutputProcessor)outProcessors[op.Parent];
                            }
                            // Copies each parent column into the new row. For a name the child
                            // lacks, SetColumn leaves the selection at -1 and SetValue ignores the
                            // value. The parent's value comes from its current buffer row or from
                            // its held values.
                            if (op2 != null)
                            {
                                foreach (string col in op2.GetColumns())
                                {
                                    op.SetColumn(col);
                                    op.SetValue(op2.GetValue(col));
                                }
                            }
                        }
                        break;
                    }
                case EdiParser.ElementTypes.Field:
                case EdiParser.ElementTypes.Component:
                case EdiParser.ElementTypes.SubComponent:
                    {
                        // Both the segment and its parent select the column, so when they share a
                        // column name the text updates both rows.
                        if (op != null)
                            op.SetColumn(args.Element.xmltag);
                        if (op2 != null)
                            op2.SetColumn(args.Element.xmltag);
                        break;
                    }
            }
        }

        void parser_EndElement(object sender, EdiParser.ElementEventArgs args)
        {
            switch (args.ElementType)
            {
                case EdiParser.ElementTypes.Segment:
                    {
                        // Only segments that have a processor are reported, matching the start
                        // handler.
                        if (insertSeqTerm && outProcessors[args.Element.xmltag] != null)
                        {
                            sequenceTerminator.HandleSegmentEnding(args.Element);
                        }

                        // Move the segment back to it's parent
                        if (op.Name == args.Element.xmltag)
                        {
                            op = op2;
                            op2 = null;
                            if (op != null && op.Parent != null)
                            {
                                op2 = (OutputProcessor)outProcessors[op.Parent];
                            }
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Used by SequenceTerminator to find which child sequence to close when a segment ends.
        /// </summary>
        static WelreRio.EDI.segment GetLastChildSegment(WelreRio.EDI.mappingnode element)
        {
            // Not all mappingnodes are segments. Get the LAST child segment
            return element is WelreRio.EDI.segment segment ? segment.segment1?.LastOrDefault() : null;
        }

        void parser_Characters(object sender, EdiParser.CharsEventArgs args)
        {
            // Text goes to whichever columns are selected. Each SetValue consumes its selection,
            // so further characters with no new element start are dropped.
            if (op != null)
                op.SetValue(new string(args.Characters));
            if (op2 != null)
                op2.SetValue(new string(args.Characters));
        }

        #endregion

        #region Misc

        /// <summary>
        /// With version 0 metadata a repeated name is skipped and the first position is kept; later
        /// versions reject it.
        /// </summary>
        void AddUnique(ArrayList c, string value)
        {
            if (c.Contains(value))
            {
                if (this.ComponentMetaData.Version > 0)
                    throw new Exception(string.Format(Res.Common.DuplicateFound_1P, value));
            }
            else
                c.Add(value);
        }

        /// <summary>
        /// Adds an empty row to the segment's output to mark where a sequence ends, which also
        /// resets the processor's column selection; top-level segments have no parent and never get
        /// one.
        /// </summary>
        void HandleEmptyOccurrence(string key)
        {
            var op = (OutputProcessor)outProcessors[key];
            if (op != null)
            {
                op.ValueIf(t => t.Parent != null)
                    ?.Apply(t => t.AddRow());
            }
        }

        #endregion

        #region PipelineComponentEx

        public override void Initialize()
        {
            base.Initialize();

            // Nothing to set up until ProvideComponentProperties has created the custom
            // properties.
            if (ComponentMetaData.CustomPropertyCollection.Count == 0)
                return;

            try
            {
                helper.SetComponentObjectReference();

                // Adds these properties to metadata that lacks them, so the rest of the code can
                // read them.
                if (helper.GetProperty(Consts.InsertSequenceTerminator) == null)
                {
                    ComponentMetaData.CustomPropertyCollection.New(
                        Consts.InsertSequenceTerminator,
                        Res.EDISource.InsertSequenceTerminatorDescription,
                        false);
                }

                if (helper.GetProperty(Consts.NotBrowsable + "ConfigurationHash") == null)
                {
                    ComponentMetaData.CustomPropertyCollection.NewHidden(Consts.NotBrowsable + "ConfigurationHash", string.Empty);
                }
            }
            catch (ApplicationException e)
            {
                // The error is reported as an event, then the call fails with an HRESULT exception
                // the pipeline understands.
                bool cancel = false;
                ErrorSupport.FireErrorWithArgs(
                    -1073548540,
                    out cancel, e.Message);

                throw new PipelineComponentHResultException(-1073741774);
            }
            catch (Exception)
            {
                // Errors while setting up the component are ignored.
            }
        }

        public override void PrimeOutput(int outputs, int[] outputIDs, PipelineBuffer[] buffers)
        {
            base.PrimeOutput(outputs, outputIDs, buffers);

            // Built once per metadata refresh; ReinitializeMetaData sets it back to null.
            if (outProcessors == null)
            {
                // Uses the parser created in PreExecute, which holds the mapping.
                var segments = parser.getMappingModel().segments.segment;

                var segments_map = new Hashtable();
                MakeParent(null, segments, segments_map);
                var r_ = GetSegmentColumns(segments);
                outProcessors = new Hashtable();
                foreach (DictionaryEntry r in r_)
                {
                    string xmltag = (string)r.Key;
                    string parent = (string)segments_map[xmltag];
                    // Walks up past merged single-occurrence segments to the nearest ancestor that
                    // has a processor. For A > B (maxOccurs 1) > C, C's recorded parent is B,
                    // which has no entry, so C's processor gets parent A.
                    while (parent != null && !outProcessors.Contains(parent))
                        parent = (string)segments_map[parent];
                    var op = new OutputProcessor(xmltag, parent);
                    op.SetColumns((ArrayList)r.Value);
                    outProcessors[xmltag] = op;
                }
            }

            // Add columns to segments
            for (int k = 0; k < outputs; k++)
            {
                // Output names must equal segment xmltags, because that is how an output finds its
                // processor.
                var output = ComponentMetaData.OutputCollection.GetObjectByID(outputIDs[k]);
                var output_processor = (OutputProcessor)outProcessors[output.Name];
                var columns = new ArrayList();

                var outputColumns = output.OutputColumnCollection;
                var outputColumnsCount = outputColumns.Count;

                // Position i in the output column collection is used as the buffer column index. A
                // column without external metadata gets an empty name, which SetColumns skips.
                for (var i = 0; i < outputColumnsCount; i++)
                {
                    var col = outputColumns[i];

                    var col_name = string.Empty;
                    if (col.ExternalMetadataColumnID != 0)
                        col_name = output.ExternalMetadataColumnCollection.GetObjectByID(col.ExternalMetadataColumnID).Name;

                    columns.Add(col_name);
                }

                // Replaces the mapping-derived column list with the output's own, so only columns
                // present in the output are written.
                output_processor.SetColumns(columns);
                output_processor.SetBuffer(buffers[k]);
            }

            // The parse drives all row creation through the event handlers. Afterwards every
            // processor is flushed; for one with no bound buffer, Flush does nothing.
            parser.parse(stream, CodePage);

            foreach (DictionaryEntry e in outProcessors)
            {
                var op = (OutputProcessor)e.Value;
                op.Flush();
            }
        }

        public override void AcquireConnections(object transaction)
        {
            // With no runtime connection slot there is nothing to acquire, and edi keeps its
            // previous value.
            if (ComponentMetaData.RuntimeConnectionCollection.Count == 0)
                return;

            base.AcquireConnections(transaction);

            try
            {
                // Cleared first so a failed acquisition leaves no connection from an earlier call.
                edi = null;

                var runtimeConnection = GetRuntimeConnection();
                var connectionManager = GetConnectionManager(runtimeConnection);
                edi = GetEDIConnection(connectionManager);
            }
            catch (PipelineComponentHResultException)
            {
                // These errors were already reported by the helpers below; any other error goes to
                // the helper's handling.
                throw;
            }
            catch (Exception ex)
            {
                helper.HandleAcquireConnectionError(ex);
            }
        }

        /// <summary>
        /// Looks up the connection slot created in ProvideComponentProperties by its hidden name; a
        /// failed lookup is reported and rethrown as an HRESULT exception.
        /// </summary>
        private IDTSRuntimeConnection100 GetRuntimeConnection()
        {
            try
            {
                return ComponentMetaData.RuntimeConnectionCollection[Consts.NotBrowsable + "EDI"];
            }
            catch (Exception)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(
                    -1071611878,
                    out cancel, Consts.NotBrowsable + "EDI");

                throw new PipelineComponentHResultException(-1071611878);
            }
        }

        private IDTSConnectionManager100 GetConnectionManager(IDTSRuntimeConnection100 connection)
        {
            var mgr = connection.ConnectionManager;
            if (mgr == null)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(
                    -1071611877,
                    out cancel, connection.ConnectionManagerID);

                throw new PipelineComponentHResultException(-1071611877);
            }

            return mgr;
        }

        /// <summary>
        /// Fails when the connection manager returns an object that is not an EDI connection.
        /// </summary>
        private WelreRio.EDI.IConnection GetEDIConnection(IDTSConnectionManager100 connMgr)
        {
            var edi = connMgr.AcquireConnection(null) as WelreRio.EDI.IConnection;

            if (edi == null)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(
                        -1073548540,
                        out cancel, Res.EDI.ErrorConnectionManagerNotSet);

                throw new PipelineComponentHResultException(-1071611876);
            }
            return edi;
        }

        public override void PreExecute()
        {
            base.PreExecute();

            // In variable mode the variable name and the flag are passed, and the helper resolves
            // the name.
            var inputFile = IsInputFileVariable ? InputFileVariable : InputFile;
            stream = helper.LoadStream(inputFile, IsInputFileVariable, CodePage);

            if (stream == null)
                throw new Exception(Res.Common.CannotLoadMappingAssembly);

            parser = new EdiParser();
            // The mapping must be set here, because PrimeOutput reads the segment tree back from
            // the parser.
            parser.setMappingModel(GetMapping());
            parser.StartElement += parser_StartElement;
            parser.EndElement += parser_EndElement;
            parser.Characters += parser_Characters;

            insertSeqTerm = helper.GetPropertyValue(Consts.InsertSequenceTerminator, false);

            // The callback is HandleEmptyOccurrence, so every reported termination becomes an
            // empty row.
            if (insertSeqTerm)
                sequenceTerminator = new SequenceTerminator(HandleEmptyOccurrence);
        }

        public override void PostExecute()
        {
            base.PostExecute();

            if (stream != null)
            {
                stream.Dispose();
                stream = null;
            }

            // Dropped so the previous-segment state does not carry into a later execution.
            sequenceTerminator = null;
        }

        public override DTSValidationStatus Validate()
        {
            helper.VerifyLicensed();

            // && binds tighter than ||, so new metadata is needed when there are no outputs, or
            // when a connection is acquired and its hash differs from the one stored by
            // ReinitializeMetaData.
            if (ComponentMetaData.OutputCollection.Count == 0 || edi != null && ConfigurationHash != edi.ConfigurationHash)
                return DTSValidationStatus.VS_NEEDSNEWMETADATA;

            DTSValidationStatus fResult;
            if ((fResult = base.Validate()) == DTSValidationStatus.VS_ISCORRUPT)
                return fResult;

            // Don't allow input into this component since the EDI source does not support it.
            if (ComponentMetaData.InputCollection.Count != 0)
                return DTSValidationStatus.VS_ISCORRUPT;

            WelreRio.EDI.edimap m = GetMapping();
            if (m == null)
                return DTSValidationStatus.VS_ISBROKEN;

            // In variable mode the variable name is required; otherwise either the file path or
            // the variable name is enough.
            if (IsInputFileVariable) 
            {
                if (string.IsNullOrEmpty(InputFileVariable))
                {
                    bool cancel;
                    ErrorSupport.FireErrorWithArgs(
                        -1071607640,
                        out cancel, Consts.InputFileVar, ComponentMetaData.IdentificationString);
                    return DTSValidationStatus.VS_ISBROKEN;
                }
            }
            else if (string.IsNullOrEmpty(InputFile) && string.IsNullOrEmpty(InputFileVariable))
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(
                    -1071607640,
                    out cancel, Consts.InputFile, ComponentMetaData.IdentificationString);
                return DTSValidationStatus.VS_ISBROKEN;
            }

            // Returns the base result, so any status it found other than corrupt still stands.
            return fResult;
        }

        public override void PerformUpgrade(int pipelineVersion)
        {
        }

        #endregion

        #region Design Time

        public override void ProvideComponentProperties()
        {
            base.ProvideComponentProperties();

            // The component starts with no inputs or outputs; outputs are created later by
            // ReinitializeMetaData from the mapping.
            base.RemoveAllInputsOutputsAndCustomProperties();

            ComponentMetaData.ValidateExternalMetadata = true;

            helper.SetDescriptionAndContactInfo(Res.EDISource.Description);

            helper.SetRuntimeConnection(
                Consts.NotBrowsable + "EDI",
                Res.Connections.EDIConnectionManagerDescription);

            var attr = (DtsPipelineComponentAttribute)Attribute.GetCustomAttribute(
                typeof(EDISource), typeof(DtsPipelineComponentAttribute), false);

            // New components get the attribute's version, 1, which turns on the stricter column
            // extraction and duplicate checks.
            ComponentMetaData.Version = attr.CurrentVersion;

            helper.SetComponentObjectReference();

            ComponentMetaData.CustomPropertyCollection.NewHidden(Consts.NotBrowsable + "ColumnLength", 250);

            ComponentMetaData.CustomPropertyCollection.New(Consts.IsInputVar, Res.EDISource.IsInputVarDescription, false);
            ComponentMetaData.CustomPropertyCollection.NewHidden(Consts.NotBrowsable + "MappingXml", string.Empty)
                .Hide();

            ComponentMetaData.CustomPropertyCollection.New(Consts.InputFileVar, Res.EDISource.InputFileVarDescription, string.Empty);

            ComponentMetaData.CustomPropertyCollection.New(Consts.InputFile, Res.EDISource.InputFileDescription, string.Empty);

            // The four delimiter properties accept expressions, and GetMapping reads them as
            // overrides of the mapping's delimiters.
            ComponentMetaData.CustomPropertyCollection.NewHidden(Consts.NotBrowsable + "SegmentDelimiter", string.Empty).ExpressionType = DTSCustomPropertyExpressionType.CPET_NOTIFY;
            ComponentMetaData.CustomPropertyCollection.NewHidden(Consts.NotBrowsable + "FieldDelimiter", string.Empty).ExpressionType = DTSCustomPropertyExpressionType.CPET_NOTIFY;
            ComponentMetaData.CustomPropertyCollection.NewHidden(Consts.NotBrowsable + "ComponentDelimiter", string.Empty).ExpressionType = DTSCustomPropertyExpressionType.CPET_NOTIFY;
            ComponentMetaData.CustomPropertyCollection.NewHidden(Consts.NotBrowsable + "SubcomponentDelimiter", string.Empty).ExpressionType = DTSCustomPropertyExpressionType.CPET_NOTIFY;

            ComponentMetaData.CustomPropertyCollection.New(Consts.InsertSequenceTerminator, 
                Res.EDISource.InsertSequenceTerminatorDescription, false);
            ComponentMetaData.CustomPropertyCollection.NewHidden(Consts.NotBrowsable + "ConfigurationHash", string.Empty);
        }

        public override void ReinitializeMetaData()
        {
            base.ReinitializeMetaData();

            // Forces PrimeOutput to rebuild its processors from the new column lists.
            outProcessors = null;
            var outputColumns = new OrderedDictionary();

            var m = GetMapping();
            if (m != null)
            {
                foreach (DictionaryEntry _e in GetSegmentColumns(m.segments.segment))
                {
                    var key = (string)_e.Key;

                    // A segment whose tag starts with NOTBROWSABLEIGNORE gets no output, and a
                    // column name with that prefix gets no column.
                    if (key.StartsWith(Consts.NotBrowsable + "IGNORE"))
                        continue;

                    var tempOutputColumns = new ArrayList();

                    foreach (string colname in (ArrayList)_e.Value)
                    {
                        if (colname.StartsWith(Consts.NotBrowsable + "IGNORE"))
                            continue;

                        var outputColumn = new RefreshColumn();
                        outputColumn.Name = colname;
                        // Every column is a Unicode string of ColumnLength characters, because
                        // OutputProcessor writes all values as strings.
                        outputColumn.DataType = DataType.DT_WSTR;
                        outputColumn.Length = this.ColumnLength;

                        tempOutputColumns.Add(outputColumn);
                    }
                    outputColumns[key] = tempOutputColumns;
                }
            }

            helper.RefreshOutputColumns(outputColumns, false, false);

            // Recording the connection's hash lets Validate detect later configuration changes;
            // with no connection the stored hash becomes null.
            this.ConfigurationHash = edi?.ConfigurationHash;
        }

        public override IDTSCustomProperty100 SetComponentProperty(string propertyName, object propertyValue)
        {
            // Switching the input mode swaps editors. In variable mode InputFile gets the variable
            // list and InputFileVar the variable editor; otherwise InputFile has no converter and
            // InputFileVar shows the variable list.
            if (propertyName == Consts.IsInputVar)
            {
                // Update type converter for Input File property
                var isInputVar = (bool)propertyValue;
                var pInputFile = helper.GetProperty(Consts.InputFile);
                pInputFile?.Let(p =>
                    p.TypeConverter = isInputVar ? AssemblyRef.VariableList : string.Empty);

                helper.GetProperty(Consts.InputFileVar).TypeConverter = isInputVar
                    ? Utils.GetVariableEditor()
                    : AssemblyRef.VariableList;
            }

            if (propertyName == Consts.MappingXml)
            {
                // The value given here is a file path, and the file is parsed first. A parse
                // failure is reported with its inner and outer messages, then the call fails.
                var path = (string)propertyValue;
                WelreRio.EDI.edimap mapping = null;
                using (var fileStream = File.OpenRead(path))
                {
                    try
                    {
                        mapping = EdiParser.parseMappingModel(new StreamReader(fileStream));
                    }
                    catch (Exception e)
                    {
                        bool cancel;
                        if (e.InnerException != null)
                            ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, e.InnerException.Message);
                        ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, e.Message);
                        ErrorSupport.FireErrorWithArgs(-1071607640, out cancel, Consts.MappingXml, ComponentMetaData.IdentificationString);
                        throw new PipelineComponentHResultException(-1071607640);
                    }
                }

                // The XML text goes into the hidden property and the outputs are rebuilt. The
                // visible property keeps only the mapping's name and version.
                helper.GetProperty(Consts.NotBrowsable + "MappingXml").Value = File.ReadAllText(path);
                ReinitializeMetaData();
                propertyValue = string.Format("{0} {1}", mapping.description.name, mapping.description.version);
            }

            return base.SetComponentProperty(propertyName, propertyValue);
        }

        /// <summary>
        /// Inputs cannot be added because this component only produces rows; Validate also treats
        /// any input as corrupt.
        /// </summary>
        public override IDTSInput100 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
        {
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

        /// <summary>
        /// Outputs come only from the mapping, so adding one by hand is refused with an error
        /// event.
        /// </summary>
        public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
        {
            bool cancel;
            ErrorSupport.FireError(-1071611889, out cancel);
            throw new PipelineComponentHResultException(-1071611889);
        }

        /// <summary>
        /// Unlike inserting, deleting an output is allowed.
        /// </summary>
        public override void DeleteOutput(int outputID)
        {
            ComponentMetaData.OutputCollection.RemoveObjectByID(outputID);
        }

        public override IDTSOutputColumn100 InsertOutputColumnAt(int outputID, int outputColumnIndex, string name, string description)
        {
            // The column name passed on is the one the helper returns for the requested name.
            return base.InsertOutputColumnAt(
                outputID, outputColumnIndex,
                helper.GetOutputColumnName(outputID, name), description);
        }

        public override void DeleteOutputColumn(int outputID, int outputColumnID)
        {
            var output = ComponentMetaData.OutputCollection.GetObjectByID(outputID);
            output.OutputColumnCollection.RemoveObjectByID(outputColumnID);
        }

        public override void SetOutputColumnDataTypeProperties(int outputID, int outputColumnID, DataType dataType, int length, int precision, int scale, int codePage)
        {
            var output = ComponentMetaData.OutputCollection.GetObjectByID(outputID);
            var outputColumn = output.OutputColumnCollection.GetObjectByID(outputColumnID);
            outputColumn.SetDataTypeProperties(dataType, length, precision, scale, codePage);
        }

        #endregion

        #region OutputProcessor

        /// <summary>
        /// Writes the rows of one segment. SetColumn selects a column by name, and the next
        /// SetValue writes to it and clears the selection, so each value needs its own SetColumn.
        /// With a bound buffer, values go to the buffer's current row; without one, they are kept
        /// in op_values so child segments can still copy them.
        /// </summary>
        sealed class OutputProcessor
        {
            /// <summary>
            /// -1 means no column is selected, and SetValue then does nothing.
            /// </summary>
            private int op_column_index = -1;
            private string op_column_name;

            private PipelineBuffer op_buffer;

            private Hashtable op_column_indexes;
            private string op_parent;
            private string op_name;

            private string[] op_values;

            public OutputProcessor(string name, string parent)
            {
                op_name = name;
                op_parent = parent;
            }

            /// <summary>
            /// Index i of the list becomes the column's index in both the buffer and the array, and
            /// empty names keep their position but cannot be selected. For ["", "A", "B"], A maps
            /// to 1, B maps to 2, and op_values has three slots.
            /// </summary>
            public void SetColumns(ArrayList columns)
            {
                var columns_len = columns.Count;
                op_column_indexes = new Hashtable();
                for (var i = 0; i < columns_len; i++)
                {
                    var name = (string)columns[i];
                    if (!string.IsNullOrEmpty(name))
                        op_column_indexes[name] = i;
                }

                op_values = new string[columns_len];
            }

            public void SetBuffer(PipelineBuffer buffer)
            {
                op_buffer = buffer;
            }

            public void AddRow()
            {
                if (op_buffer != null)
                    op_buffer.AddRow();
                else
                {
                    // An unbound processor reuses one array, so clearing it keeps values from the
                    // previous occurrence out of the next one.
                    for (int i = 0, iLen = op_values.Length; i < iLen; i++)
                        op_values[i] = null;
                }

                op_column_index = -1;
                op_column_name = string.Empty;
            }

            public void Flush()
            {
                if (op_buffer != null)
                    op_buffer.SetEndOfRowset();
            }

            public void SetColumn(string name)
            {
                // An unknown name leaves the current selection unchanged.
                var index = op_column_indexes[name];
                if (index != null)
                {
                    op_column_name = name;
                    op_column_index = (int)index;
                }
            }

            public void SetValue(string value)
            {
                if (op_column_index != -1)
                {
                    if (op_buffer != null)
                    {
                        try
                        {
                            op_buffer[op_column_index] = value;
                        }
                        catch (Exception e)
                        {
                            // The failure is rethrown with the value and the column name, keeping
                            // the original exception as the inner one.
                            throw new Exception(string.Format(Res.Common.FailedToProcess_2P, value, op_column_name), e);
                        }
                    }
                    else
                        op_values[op_column_index] = value;

                    op_column_index = -1;
                    op_column_name = string.Empty;
                }
            }

            /// <summary>
            /// Returns an empty string for a column this processor does not have; a held value that
            /// was never set comes back as null.
            /// </summary>
            public string GetValue(string name)
            {
                var result = string.Empty;
                var index = op_column_indexes[name];
                if (index != null)
                {
                    if (op_buffer != null)
                        result = op_buffer.GetString((int)index);
                    else
                        result = op_values[(int)index];
                }
                return result;
            }

            public ICollection GetColumns()
            {
                // Holds only named columns, because SetColumns skips empty names.
                return op_column_indexes.Keys;
            }

            public string Parent => op_parent;

            public string Name => op_name;
        }

        #endregion

        #region SequenceTerminator

        /// <summary>
        /// Tracks the last segment that ended and reports through the callback where a run of
        /// repeated segments stops. For parent P with two C children: the first end C records C,
        /// the next start C sees the same name and only clears the flag, and the second end C
        /// records C again. End P then sees C differ from P and reports C, so one empty C row
        /// follows the run.
        /// </summary>
        private sealed class SequenceTerminator
        {
            private string _prevSegment;
            private bool _hasPrevSegment;

            private readonly System.Action<string> _sequenceTerminated;

            public SequenceTerminator(System.Action<string> sequenceTerminated)
            {
                _sequenceTerminated = sequenceTerminated;
            }

            public void HandleSegmentStarting(string name)
            {
                // A different segment starting right after one ended closes the ended segment's
                // run. The flag is cleared either way, so HandleSegmentEnding compares only with
                // an ending that directly precedes it.
                if (_hasPrevSegment && _prevSegment != name)
                    _sequenceTerminated?.Invoke(_prevSegment);

                _hasPrevSegment = false;
            }

            public void HandleSegmentEnding(WelreRio.EDI.mappingnode mappingnode)
            {
                // Another segment ended just before this one, so that segment's run is closed.
                // Otherwise, either no processed segment ended since this one started or the last
                // one had this same tag.
                if (_hasPrevSegment && _prevSegment != mappingnode.xmltag)
                {
                    _sequenceTerminated?.Invoke(_prevSegment);
                }
                else
                {
                    // Get the child of the current segment and write an empty segment if it's allowed to occur zero times
                    var segment = GetLastChildSegment(mappingnode);
                    if (segment?.minOccurs == 0)
                        _sequenceTerminated?.Invoke(segment.xmltag);
                }

                _prevSegment = mappingnode.xmltag;
                _hasPrevSegment = true;
            }
        }

        #endregion
    }
}
