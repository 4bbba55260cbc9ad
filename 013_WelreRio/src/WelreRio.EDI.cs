/*
 * Reads a delimited EDI stream against an XML mapping model and reports what it finds as nested
 * start, end and text events. parseMappingModel checks the mapping XML against an embedded schema
 * and builds an edimap from it. setMappingModel must store that map before parse runs. parse reads
 * one segment at a time through a SegmentReader and walks the model tree recursively, from
 * segments down to fields, components and subcomponents. Around each matched node it raises
 * StartElement and EndElement, and it raises Characters for leaf values. Count and required-value
 * checks throw EDIParseException, with the current segment number and text added to the message.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using WelreRio.EDI;

/// <summary>
/// Each instance holds one mapping model and one segment reader. Every parse call replaces the
/// reader, and every event handler receives this instance as the sender.
/// </summary>
internal sealed class EdiMappingParser
{
    public EdiMappingParser()
    {
    }

    // Event handling
    public delegate void ElementHandler(object sender, ElementEventArgs e);
    public delegate void CharsHandler(object sender, CharsEventArgs e);

    public event EventHandler StartDocument;
    public event EventHandler EndDocument;
    public event ElementHandler StartElement;
    public event ElementHandler EndElement;
    public event CharsHandler Characters;

    /// <summary>
    /// Nesting levels of the events, from outermost to innermost. Root wraps the whole document,
    /// and SubComponent is the deepest level, split on the subcomponent delimiter.
    /// </summary>
    public enum ElementTypes { Root, Segment, Field, Component, SubComponent };

    /// <summary>
    /// Carries the level and the mapping node behind an event: the map's segments object for Root,
    /// or the model node itself below it. Handlers therefore see the same node instance for every
    /// occurrence of that node.
    /// </summary>
    public sealed class ElementEventArgs : EventArgs
    {
        private ElementTypes elementType;
        private mappingnode element;

        public ElementEventArgs(ElementTypes elementType,
        mappingnode element)
        {
            this.elementType = elementType;
            this.element = element;
        }

        public ElementTypes ElementType
        {
            get { return this.elementType; }
        }

        public mappingnode Element
        {
            get { return this.element; }
        }
    }

    /// <summary>
    /// Leaf text as it stands after sendOutChars has collapsed escape pairs. Each event gets a new
    /// array.
    /// </summary>
    public sealed class CharsEventArgs : EventArgs
    {
        private char[] chars;

        public CharsEventArgs(char[] chars)
        {
            this.chars = chars;
        }

        public char[] Characters
        {
            get { return this.chars; }
        }
    }

    /// <summary>
    /// Convert from an xml stream to an EDIMap structure that can be passed around and used later
    /// </summary>
    public static edimap parseMappingModel(TextReader myTextReader)
    {
        edimap myMap = null;
        try
        {
            // Prohibiting DTDs and clearing the resolver stop the reader from fetching external
            // entities or documents. CheckCharacters false lets characters outside the XML
            // character ranges through instead of raising an error.
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.DtdProcessing = DtdProcessing.Prohibit;
            settings.XmlResolver = null;
            settings.CheckCharacters = false;

            // The schema reader is built from this settings object before schema validation is
            // switched on, so the schema itself is not validated when it loads.
            settings.Schemas.Add(null, XmlReader.Create(Res.EDI.ConfigSchema, settings));
            settings.ValidationType = ValidationType.Schema;
            // Warnings are reported as well as errors. Because ValidationCallBack throws, any
            // schema warning or error stops deserialization.
            settings.ValidationFlags = XmlSchemaValidationFlags.ReportValidationWarnings;
            settings.ValidationEventHandler += new ValidationEventHandler(ValidationCallBack);

            XmlSerializer myXmlSerializer = new XmlSerializer(typeof(edimap));
            XmlReader myXmlReader = XmlReader.Create(myTextReader, settings);

            // The serializer reads through the validating reader, so validation runs while the
            // object graph is being built.
            myMap = (edimap)myXmlSerializer.Deserialize(myXmlReader);

            // A missing options element becomes a default options object, so later steps read
            // myMap.options without null checks. skipNewline then adds CR and LF to the characters
            // to skip.
            if (null == myMap.options)
                myMap.options = new options();

            // auto append CR/LF chars 
            if (myMap.options.skipNewline)
                myMap.options.skipCharacters += "\r\n";

        }
        catch (XmlException ex)
        {
            // Only XmlException is wrapped here. Exceptions of other types propagate unchanged.
            throw new Exception("Cannot read EDI format mapping file.", ex);
        }

        return myMap;
    }

    /// <summary>
    /// Validate against schema
    /// </summary>
    private static void ValidationCallBack(object sender, ValidationEventArgs args)
    {
        // Rethrows so that the first warning or error ends the read instead of being collected.
        throw args.Exception;
    }

    /// <summary>
    /// Set by setMappingModel and read by every parsing step. A new reader is created on each parse
    /// call.
    /// </summary>
    private edimap myEDIMap;
    private SegmentReader myEDIBuffer;

    public void setMappingModel(edimap myEDIMap)
    {
        this.myEDIMap = myEDIMap;
    }

    public edimap getMappingModel()
    {
        return myEDIMap;
    }

    public void parse(Stream inputStream, int bufferSize)
    {
        // setMappingModel must run first, because the map supplies the delimiters, the options and
        // the segment models.
        if (null == myEDIMap)
            throw new InvalidOperationException("Mapping model is undefined.");

        // Create stream buffer
        this.myEDIBuffer = new SegmentReader(inputStream, bufferSize
            , myEDIMap.options, myEDIMap.delimiters);

        // Send start  
        if (null != this.StartDocument)
            this.StartDocument(this, null);

        // Parse a root with segment models
        sendOutStart(ElementTypes.Root, myEDIMap.segments);
        // moveToNextSegment loads the first segment. When it returns false, doSegments never runs
        // and only the Root start and end events are raised, so the minOccurs of the top-level
        // models are not checked for empty input.
        if (this.myEDIBuffer.moveToNextSegment())
        {
            // doSegments returns once it has passed the last top-level model. A non-blank segment
            // that is still current at that point fitted no model and is reported as extraneous; a
            // leftover that is only whitespace is accepted.
            doSegments(myEDIMap.segments.segment);

            // Extraneous segments detected
            if (this.myEDIBuffer.hasCurrentSegment()
                && !String.IsNullOrEmpty(this.myEDIBuffer.getCurrentSegment().Trim()))
                throw new EDIParseException(myEDIMap
                    , "Extraneous segments detected. " +
                    sendErrorTail());

        }
        sendOutEnd(ElementTypes.Root, myEDIMap.segments);

        // Send end 
        if (null != this.EndDocument)
            this.EndDocument(this, null);
    }

    /// <summary>
    /// Matches input segments against a list of sibling models, much as a regex sequence matches
    /// text. segmentModelIndex points at the model being tried, and segmentModelOccurs counts the
    /// consecutive input segments it has consumed. A match consumes input, because doSegment
    /// advances the reader, and stays on the same model. A miss moves on to the next model once
    /// minOccurs is met. The method returns after the last model, leaving any unmatched segment for
    /// the calling level.
    /// </summary>
    private void doSegments(segment[] mySegments)
    {
        if (null == mySegments || 0 == mySegments.Length)
            return;

        int segmentModelIndex = 0;
        int segmentModelOccurs = 0;
        while (segmentModelIndex < mySegments.Length)
        {
            segment mySegment = mySegments[segmentModelIndex];
            int _maxOccurs = mySegment.maxOccurs;
            // A negative maxOccurs means no upper limit. A minOccurs above maxOccurs raises the
            // limit to match it, so minOccurs 3 with maxOccurs 1 is treated as exactly 3.
            if (0 > _maxOccurs)
                _maxOccurs = int.MaxValue;
            int _minOccurs = mySegment.minOccurs;
            if (_minOccurs > _maxOccurs)
                _maxOccurs = _minOccurs;

            // EOF handling
            if (!myEDIBuffer.hasCurrentSegment())
            {
                // At end of input, each remaining model is checked only against its minOccurs.
                // Trailing optional models pass, and a required one throws.
                if (segmentModelOccurs < _minOccurs)
                    throw new EDIParseException(myEDIMap
                    , "Segment model succeed at least " + _minOccurs
                    + " times for segment '" + mySegment.segcode + "'.");

                segmentModelIndex++;
                segmentModelOccurs = 0;

                continue;
            }

            // Get fields
            string[] mySegFields = myEDIBuffer.getCurrentSegmentFields();

            // Verify segment match
            if (mySegFields[0].Equals(mySegment.segcode)
                || Regex.IsMatch(myEDIBuffer.getCurrentSegment().Trim(), @"^(?:" + mySegment.segcode + @")(?![A-Za-z0-9])"))
            {
                // segment overflow detection
                if (segmentModelOccurs >= _maxOccurs)
                    throw new EDIParseException(myEDIMap
                        , "Segment model succeed no more than " + _maxOccurs
                        + " times for segment '" + mySegment.segcode + "'. " +
                        sendErrorTail());

                // Reaching this call means the segment matched: either its first field equals
                // segcode, or segcode, used as a regular expression, matches the start of the
                // trimmed raw segment and is not followed by a letter or digit. For example,
                // segcode 'N1|N2' matches 'N2*X' but not 'N2A*X'. The check above rejects the
                // match that would come after maxOccurs consecutive matches.
                doSegment((mySegFields), mySegment); 

                segmentModelOccurs++;
                continue;
            }

            // Non null and unmatch segments
            if (segmentModelOccurs < _minOccurs)
            {
                // Below minOccurs, an unmatched segment is dropped only if this model has no
                // occurrences yet and undefinedFail is off; the same model is then tried on the
                // next segment. In every other case the shortfall throws.
                if (0 == segmentModelOccurs && !myEDIMap.options.undefinedFail)
                    // Squlecth out undefined segment
                    myEDIBuffer.moveToNextSegment();
                else
                    throw new EDIParseException(myEDIMap
                    , "Segment model succeed at least " + _minOccurs
                    + " times for segment '" + mySegment.segcode + "'. " +
                    sendErrorTail());
            }
            else
            {
                // With minOccurs met, the miss is left for a later model: the same input segment
                // is tried against the next model without being consumed.
                segmentModelIndex++;
                segmentModelOccurs = 0;
            }
        } // while
    }

    /// <summary>
    /// Emits one matched segment in this order: an optional field for the raw segment code
    /// (segname), an optional field for the reader's segment number (segid), the modelled fields,
    /// then any child segments. The reader advances before the recursion, so child models start at
    /// the segment after this one. The segment's end event follows all of its nested children.
    /// </summary>
    private void doSegment(string[] mySegFields, segment mySegment)
    {
        sendOutStart(ElementTypes.Segment, mySegment);
        
        // output segment segcode
        if (!String.IsNullOrEmpty(mySegment.segname))
        {
            field myField = new field();
            myField.xmltag = mySegment.segname;
            // Passes the raw first field, so a segcode matched as a regex outputs the code
            // actually read, not the pattern.
            doField(mySegFields[0], myField, 0, mySegment.segcode);
        }

        // output segment sequence id
        if (!String.IsNullOrEmpty(mySegment.segid))
        {
            field myField = new field();
            myField.xmltag = mySegment.segid;
            doField(myEDIBuffer.getCurrentSegmentNumber().ToString(), myField, 0
                    , mySegment.segcode);
        }

        doFields(mySegFields, mySegment);

        // Drop - new buffer read
        if (myEDIBuffer.moveToNextSegment())
            doSegments(mySegment.segment1);

        sendOutEnd(ElementTypes.Segment, mySegment);
    }

    private void doFields(string[] mySegFields, segment mySegment)
    {
        // Store fields in a temp variable
        string mySegmentName = mySegment.segcode;
        field[] mySegmentFields = mySegment.field;

        // First check fields count
        checkFieldsCount(mySegFields, mySegment);

        // Parse values
        int segmentFieldsCount = Math.Min(mySegFields.Length - 1, mySegmentFields.Length);
        // mySegFields[0] holds the segment code, so input part i+1 pairs with model field i. Once
        // checkFieldsCount has accepted the counts, surplus input parts and model fields beyond
        // the input are both skipped.
        for (int segmentFieldIndex = 0; segmentFieldIndex < segmentFieldsCount; segmentFieldIndex++)
        {
            string value = mySegFields[segmentFieldIndex + 1];
            field myField = mySegmentFields[segmentFieldIndex];

            doField(value, myField, segmentFieldIndex, mySegmentName);
        }
    }

    /// <summary>
    /// A field with component models is split on the component delimiter, and each piece goes to
    /// doComponent. A field without them is emitted as text. fieldIndex is zero-based and appears
    /// one-based in error messages.
    /// </summary>
    private void doField(string fieldValue, field myField, int fieldIndex
        , string segmentName)
    {
        // Store fields to temp variables
        component[] myComponents = myField.component;

        sendOutStart(ElementTypes.Field, myField);
        if (null != myComponents && 0 != myComponents.Length)
        {
            // Split honours the escape string, so an escaped delimiter stays inside its component.
            string[] myFieldComponents = EdiMappingParser.Split(fieldValue
                , myEDIMap.delimiters.component, myEDIMap.options.escape);

            // First check component count
            checkComponentsCount(myField, fieldIndex, segmentName, myComponents
                , myFieldComponents);

            // Parse components
            int myComponentCount = Math.Min(myFieldComponents.Length, myComponents.Length);
            for (int componentIndex = 0; componentIndex < myComponentCount; componentIndex++)
            {
                string value = myFieldComponents[componentIndex];
                component myComponent = myComponents[componentIndex];

                doComponent(value, myComponent, fieldIndex, componentIndex, segmentName, myField.xmltag);
            }
        }
        else
        {
            // A required field with zero length value
            if (myField.required && 0 == fieldValue.Length)
            {
                // Only fields without component models get this emptiness check. When a field has
                // components, requiredness is checked for each component instead.
                throw new EDIParseException(myEDIMap
                   , "Required component '" + segmentName
                   + "', field " + (fieldIndex + 1) + ", '" + myField.xmltag + "', shall not be empty. " +
                   sendErrorTail());
            }

            // To be backward compatible with old form
            sendOutChars(fieldValue);
        }
        sendOutEnd(ElementTypes.Field, myField);
    }

    /// <summary>
    /// Follows the pattern of doField one level down. Subcomponents are leaves, so each gets its
    /// own start, text and end events.
    /// </summary>
    private void doComponent(string componentValue, component myComponent, int fieldIndex
        , int componentIndex, string segmentName, string fieldName)
    {
        // Store subcomponents in a temp variables
        subcomponent[] mySubComponents = myComponent.subcomponent;

        sendOutStart(ElementTypes.Component, myComponent);
        if (null != mySubComponents && 0 != mySubComponents.Length)
        {
            string[] myComponentComponents = EdiMappingParser.Split(componentValue
                , myEDIMap.delimiters.subcomponent, myEDIMap.options.escape);

            // First check subcomponents count
            checkSubcomponentsCount(myComponent, fieldIndex, componentIndex, segmentName
                , fieldName, mySubComponents, myComponentComponents);

            // Parse subcomponents
            int mySubComponentCount = Math.Min(myComponentComponents.Length, mySubComponents.Length);
            for (int subComponentIndex = 0; subComponentIndex < mySubComponentCount; subComponentIndex++)
            {
                // Required subcomponents are checked here only within the count both sides share.
                // A required subcomponent missing from the end is caught by
                // checkSubcomponentsCount.
                if (mySubComponents[subComponentIndex].required
                    && 0 == myComponentComponents[subComponentIndex].Length)
                    throw new EDIParseException(myEDIMap
                    , "Required component '" + segmentName + "', field " + (fieldIndex + 1)
                    + ", '" + fieldName + "', component " + (componentIndex + 1) + ", "
                    + "'" + myComponent.xmltag + "', subcomponent " + (subComponentIndex + 1) + ", "
                    + "'" + mySubComponents[subComponentIndex].xmltag + "', shall not be empty." +
                    sendErrorTail());

                sendOutStart(ElementTypes.SubComponent, mySubComponents[subComponentIndex]);
                sendOutChars(myComponentComponents[subComponentIndex]);
                sendOutEnd(ElementTypes.SubComponent, mySubComponents[subComponentIndex]);
            }
        }
        else
        {
            // A required component with zero length value
            if (myComponent.required && 0 == componentValue.Length)
                throw new EDIParseException(myEDIMap
                   , "Required component '" + segmentName + "', field " + (fieldIndex + 1)
                   + ", '" + fieldName + "', component " + (componentIndex + 1) + ", "
                   + "'" + myComponent.xmltag + "', shall not be empty. " +
                    sendErrorTail());

            // To be backward compatible with old form
            sendOutChars(componentValue);
        }
        sendOutEnd(ElementTypes.Component, myComponent);
    }

    /// <summary>
    /// The expected count is the number of model fields plus one for the segment code. A mismatch
    /// fails unless the segment is truncatable. For a truncatable segment, offset is the number of
    /// trailing fields missing: with 5 field models (6 expected) and 4 input parts, offset is 2,
    /// and model fields 4 and 3 are checked, failing if either is required. A negative offset means
    /// surplus fields, which fail only with undefinedFail; otherwise the loop runs zero times.
    /// </summary>
    private void checkFieldsCount(string[] mySegFields, segment mySegment)
    {
        // Store fields in a temp variable
        field[] segmentFields = mySegment.field;

        int mySegmentFieldsNumber = segmentFields.Length + 1; // segcode mandatory
        if (mySegFields.Length != mySegmentFieldsNumber)
        {
            bool isError = false;
            if (mySegment.truncatable)
            {
                // Check for eventual overflow
                int offset = mySegmentFieldsNumber - mySegFields.Length;
                if (0 > offset && myEDIMap.options.undefinedFail)
                    isError = true;

                // Check for required fields in overflow
                for (int i = segmentFields.Length - 1;
                    i > segmentFields.Length - offset - 1; i--)
                    if (segmentFields[i].required)
                    {
                        isError = true;
                        break;
                    }
            }
            else
                isError = true;

            if (isError)
                throw new EDIParseException(myEDIMap
                    , "Unexpected number of fields for segment '"
                    + mySegment.segcode + "'. Expect " + (mySegmentFieldsNumber - 1)
                    + ", but + " + (mySegFields.Length - 1) + " found. " +
                    sendErrorTail());
        }
    }

    /// <summary>
    /// Uses the rule of checkFieldsCount without the segment-code slot, so offset is the number of
    /// component models minus the number of components read. With 3 models and 1 component read,
    /// offset is 2 and models 2 and 1 are checked for required.
    /// </summary>
    private void checkComponentsCount(field myField, int fieldIndex, string segmentName
        , component[] myComponents, string[] myFieldComponents)
    {
        if (myFieldComponents.Length != myComponents.Length)
        {
            bool isError = false;
            if (myField.truncatable)
            {
                // Check for eventual overflow
                int offset = myComponents.Length - myFieldComponents.Length;
                if (0 > offset && myEDIMap.options.undefinedFail)
                    isError = true;

                // Check for required fields in overflow
                for (int i = myComponents.Length - 1;
                    i > myComponents.Length - offset - 1; i--)
                    if (myComponents[i].required)
                    {
                        isError = true;
                        break;
                    }
            }
            else
                isError = true;

            if (isError)
                throw new EDIParseException(myEDIMap
                    , "Unexpected number of components for segment '"
                    + segmentName + "' field " + (fieldIndex + 1) + ", '" + myField.xmltag
                    + "'. Expect " + myComponents.Length + ", but + "
                    + myFieldComponents.Length + " found. " +
                    sendErrorTail());
        }
    }

    /// <summary>
    /// Applies the same truncation rule to the subcomponents of one component.
    /// </summary>
    private void checkSubcomponentsCount(component myComponent, int fieldIndex
        , int componentIndex, string segmentName, string fieldName
        , subcomponent[] mySubComponents, string[] myComponentComponents)
    {
        if (myComponentComponents.Length != mySubComponents.Length)
        {
            bool isError = false;
            if (myComponent.truncatable)
            {
                // Check for eventual overflow
                int offset = mySubComponents.Length - myComponentComponents.Length;
                if (0 > offset && myEDIMap.options.undefinedFail)
                    isError = true;

                // Check for required fields in overflow
                for (int i = mySubComponents.Length - 1;
                    i > mySubComponents.Length - offset - 1; i--)
                    if (mySubComponents[i].required)
                    {
                        isError = true;
                        break;
                    }
            }
            else
                isError = true;

            if (isError)
                throw new EDIParseException(myEDIMap
                    , "Unexpected number of subcomponents for segment '" + segmentName
                    + "' field " + (fieldIndex + 1) + ", '" + fieldName
                    + "', component " + (componentIndex + 1) + ", '"
                    + myComponent.xmltag + "'. Expect " + mySubComponents.Length
                    + ", but + " + myComponentComponents.Length + " found. " +
                    sendErrorTail());
        }
    }

    /// <summary>
    /// Raises the event only when a handler is attached, and builds a new args object for each
    /// event.
    /// </summary>
    private void sendOutStart(ElementTypes elementType, mappingnode mapNode)
    {
        if (null != this.StartElement)
            this.StartElement(this, new ElementEventArgs(elementType, mapNode));
    }

    private void sendOutEnd(ElementTypes elementType, mappingnode mapNode)
    {
        if (null != this.EndElement)
            this.EndElement(this, new ElementEventArgs(elementType, mapNode));
    }

    /// <summary>
    /// Added to every parse error: the number and raw text of the segment the reader is currently
    /// on.
    /// </summary>
    private string sendErrorTail()
    {
        return "Segment number: " + this.myEDIBuffer.getCurrentSegmentNumber()
            + ", '" + this.myEDIBuffer.getCurrentSegment() + "'.";
    }

    /// <summary>
    /// Handlers receive escape pairs collapsed to a single escape: with escape '?', 'a??b' reaches
    /// them as 'a?b'. Split restores escape pairs rather than collapsing them, so the collapse
    /// happens once, at the leaf.
    /// </summary>
    private void sendOutChars(string chars)
    {
        if (null != this.Characters)
        {
            String escape = myEDIMap.options.escape;
            if (!String.IsNullOrEmpty(escape))
                chars = chars.Replace(escape + escape, escape);

            this.Characters(this, new CharsEventArgs(chars.ToCharArray()));
        }
    }

    /// <summary>
    /// Placeholder prefix that stands in for escape sequences while Split runs.
    /// </summary>
    private static string hash = @"''";

    /// <summary>
    /// Escaped degfualt spliter may produce odd results.
    /// </summary>
    public static string[] Split(string inString, string spliter, string escape)
    {
        // Hides escape sequences from string.Split. A doubled escape becomes two placeholders, and
        // an escape followed by a delimiter character becomes the placeholder followed by that
        // character's hash code, so none of them contains a delimiter. Doubled escapes are
        // replaced first, so with escape '?' and delimiter '+', '??+x' keeps its real '+' and
        // splits into '??' and 'x'.
        if (!String.IsNullOrEmpty(escape))
        {
            inString = inString.Replace(escape + escape, hash + hash);
            foreach (Char ch in spliter.ToCharArray())
                inString = inString.Replace(escape + ch, hash + ch.GetHashCode());
        }

        // Each character of spliter acts as a separate delimiter.
        String[] outStrings = inString.Split(spliter.ToCharArray());

        // Restores each part: placeholder plus hash code turns back into the bare delimiter, and a
        // placeholder pair turns back into an escape pair. With escape '?' and delimiter '+',
        // 'a?+b+c' yields 'a+b' and 'c'.
        if (!String.IsNullOrEmpty(escape))
            for (Int32 strIndex = 0, upper = outStrings.Length;
                upper > strIndex; strIndex++)
            {
                foreach (Char ch in spliter.ToCharArray())
                    outStrings[strIndex] = outStrings[strIndex]
                        .Replace(hash + ch.GetHashCode(), ch.ToString());

                outStrings[strIndex] = outStrings[strIndex]
                    .Replace(hash + hash, escape + escape);
            }

        return outStrings;
    }

}
