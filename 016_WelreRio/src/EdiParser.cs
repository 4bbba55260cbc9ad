/// <summary>
/// Reads EDI text from a stream segment by segment and reports it as nested start and end element
/// events plus character data, driven by a mapping model deserialized from XML. parseMappingModel
/// builds that model, and setMappingModel must be called before parse. parse then matches the
/// model's segment definitions against the SegmentReader it creates, checking occurrence, field,
/// component and subcomponent counts and required values. On a mismatch it throws EDIParseException
/// with the current segment's number and text. Element events nest as Root, Segment, Field,
/// Component and SubComponent, each start matched by an end.
/// </summary>
internal sealed class EdiParser
{
	/// <summary>
	/// Backing delegates for the events; each is checked for null before raising, so with no
	/// subscribers nothing is raised.
	/// </summary>
	private System.EventHandler startDocument;

	private System.EventHandler endDocument;

	private EdiParser.CharsHandler characters;

	private EdiParser.ElementHandler startElement;

	private EdiParser.ElementHandler endElement;

	/// <summary>
	/// Adds and removes handlers without a lock: the combined delegate is swapped in only if the
	/// field still holds the value it was built from, and the loop retries when another thread
	/// changed it in between. The other four events follow the same pattern.
	/// </summary>
	public event System.EventHandler StartDocument
	{
		add
		{
			System.EventHandler current = this.startDocument;
			System.EventHandler expected;

			do
			{
				expected = current;
				
				System.EventHandler updated = (System.EventHandler)System.Delegate.Combine(expected, value);
				
				current = System.Threading.Interlocked.CompareExchange<System.EventHandler>(ref this.startDocument, updated, expected);
			}
			while (current != expected);
		}
		remove
		{
			System.EventHandler current = this.startDocument;
			System.EventHandler expected;
			
			do
			{
				expected = current;
				
				System.EventHandler updated = (System.EventHandler)System.Delegate.Remove(expected, value);
				
				current = System.Threading.Interlocked.CompareExchange<System.EventHandler>(ref this.startDocument, updated, expected);
			}
			while (current != expected);
		}
	}

	public event System.EventHandler EndDocument
	{
		add
		{
			System.EventHandler current = this.endDocument;
			System.EventHandler expected;
			
			do
			{
				expected = current;
				
				System.EventHandler updated = (System.EventHandler)System.Delegate.Combine(expected, value);
				
				current = System.Threading.Interlocked.CompareExchange<System.EventHandler>(ref this.endDocument, updated, expected);
			}
			while (current != expected);
		}
		remove
		{
			System.EventHandler current = this.endDocument;
			System.EventHandler expected;
			
			do
			{
				expected = current;
				
				System.EventHandler updated = (System.EventHandler)System.Delegate.Remove(expected, value);
				
				current = System.Threading.Interlocked.CompareExchange<System.EventHandler>(ref this.endDocument, updated, expected);
			}
			while (current != expected);
		}
	}

	public event EdiParser.CharsHandler Characters
	{
		add
		{
			EdiParser.CharsHandler current = this.characters;
			EdiParser.CharsHandler expected;
			
			do
			{
				expected = current;
				
				EdiParser.CharsHandler updated = (EdiParser.CharsHandler)System.Delegate.Combine(expected, value);
				
				current = System.Threading.Interlocked.CompareExchange<EdiParser.CharsHandler>(ref this.characters, updated, expected);
			}
			while (current != expected);
		}
		remove
		{
			EdiParser.CharsHandler current = this.characters;
			EdiParser.CharsHandler expected;
			
			do
			{
				expected = current;
				
				EdiParser.CharsHandler updated = (EdiParser.CharsHandler)System.Delegate.Remove(expected, value);
				
				current = System.Threading.Interlocked.CompareExchange<EdiParser.CharsHandler>(ref this.characters, updated, expected);
			}
			while (current != expected);
		}
	}

	public event EdiParser.ElementHandler StartElement
	{
		add
		{
			EdiParser.ElementHandler current = this.startElement;
			EdiParser.ElementHandler expected;

			do
			{
				expected = current;
				
				EdiParser.ElementHandler updated = (EdiParser.ElementHandler)System.Delegate.Combine(expected, value);
				
				current = System.Threading.Interlocked.CompareExchange<EdiParser.ElementHandler>(ref this.startElement, updated, expected);
			}
			while (current != expected);
		}
		remove
		{
			EdiParser.ElementHandler current = this.startElement;
			EdiParser.ElementHandler expected;

			do
			{
				expected = current;
				
				EdiParser.ElementHandler updated = (EdiParser.ElementHandler)System.Delegate.Remove(expected, value);
				
				current = System.Threading.Interlocked.CompareExchange<EdiParser.ElementHandler>(ref this.startElement, updated, expected);
			}
			while (current != expected);
		}
	}

	public event EdiParser.ElementHandler EndElement
	{
		add
		{
			EdiParser.ElementHandler current = this.endElement;
			EdiParser.ElementHandler expected;
			
			do
			{
				expected = current;
				
				EdiParser.ElementHandler updated = (EdiParser.ElementHandler)System.Delegate.Combine(expected, value);
				
				current = System.Threading.Interlocked.CompareExchange<EdiParser.ElementHandler>(ref this.endElement, updated, expected);
			}
			while (current != expected);
		}
		remove
		{
			EdiParser.ElementHandler current = this.endElement;
			EdiParser.ElementHandler expected;
			
			do
			{
				expected = current;
				
				EdiParser.ElementHandler updated = (EdiParser.ElementHandler)System.Delegate.Remove(expected, value);
				
				current = System.Threading.Interlocked.CompareExchange<EdiParser.ElementHandler>(ref this.endElement, updated, expected);
			}
			while (current != expected);
		}
	}

	
	
	private WelreRio.EDI.edimap mappingModel;
	
	/// <summary>
	/// Recreated by each parse call and read by the parsing and error-reporting methods for the
	/// current segment.
	/// </summary>
	private SegmentReader segmentReader;
	
	/// <summary>
	/// Marker that Split puts in place of escaped delimiters and doubled escapes while splitting.
	/// </summary>
	private static string escapePlaceholder = af.S.A.bme(1616471318);
	
	/// <summary>
	/// Deserializes an edimap from XML, validating it against the embedded configuration schema
	/// with DTDs prohibited and no external resolver. Any validation warning or error thrown by
	/// OnSchemaValidation stops deserialization. An XmlException raised in this block is wrapped in
	/// a plain Exception; other exception types propagate as they are.
	/// </summary>
	public static WelreRio.EDI.edimap parseMappingModel(System.IO.TextReader reader)
	{
		WelreRio.EDI.edimap result = null;
		
		try
		{
			System.Xml.XmlReaderSettings xmlReaderSettings = new System.Xml.XmlReaderSettings();
			
			xmlReaderSettings.DtdProcessing = System.Xml.DtdProcessing.Prohibit;
			
			xmlReaderSettings.XmlResolver = null;
			
			xmlReaderSettings.CheckCharacters = false;
			
			// The schema reader is created while ValidationType is still at its default, so only
			// the edimap document itself is schema-validated.
			xmlReaderSettings.Schemas.Add(null, System.Xml.XmlReader.Create(Res.EDI.ConfigSchema, xmlReaderSettings));
			
			xmlReaderSettings.ValidationType = System.Xml.ValidationType.Schema;
			
			xmlReaderSettings.ValidationFlags = System.Xml.Schema.XmlSchemaValidationFlags.ReportValidationWarnings;
			
			xmlReaderSettings.ValidationEventHandler += new System.Xml.Schema.ValidationEventHandler(EdiParser.OnSchemaValidation);
		
			System.Xml.Serialization.XmlSerializer xmlSerializer = new System.Xml.Serialization.XmlSerializer(typeof(WelreRio.EDI.edimap));
		
			System.Xml.XmlReader xmlReader = System.Xml.XmlReader.Create(reader, xmlReaderSettings);
		
			result = (WelreRio.EDI.edimap)xmlSerializer.Deserialize(xmlReader);
		
			// A missing options element gets defaults, so later code reads options without null
			// checks.
			if (result.options == null)
			{
				result.options = new WelreRio.EDI.options();
			}
			
			// When skipNewline is set, further characters are appended to skipCharacters, which
			// parse hands to the SegmentReader.
			if (result.options.skipNewline)
			{
				result.options.skipCharacters += af.S.A.bme(1616471299);
			}
		}
		catch (System.Xml.XmlException ex)
		{
			throw new System.Exception(af.S.A.bme(1616471306), ex);
		}
		
		return result;
	}
	
	/// <summary>
	/// Rethrows every validation event's exception, so warnings fail as errors do.
	/// </summary>
	private static void OnSchemaValidation(object sender, System.Xml.Schema.ValidationEventArgs e)
	{
		throw e.Exception;
	}
	
	public void setMappingModel(WelreRio.EDI.edimap map)
	{
		mappingModel = map;
	}
	
	public WelreRio.EDI.edimap getMappingModel()
	{
		return mappingModel;
	}
	
	/// <summary>
	/// Events come in this order: document start, Root start, the segments, Root end and document
	/// end. If the reader finds no first segment, ParseSegments is skipped and only the document
	/// and Root events are raised. After matching, a leftover non-blank current segment is input
	/// the model does not cover, and it throws.
	/// </summary>
	public void parse(System.IO.Stream stream, int bufferSize)
	{
		if (mappingModel == null)
		{
			throw new System.InvalidOperationException(af.S.A.bme(1616471507));
		}
		
		// A fresh reader per call lets one parser instance handle several streams in turn.
		segmentReader = new SegmentReader(stream, bufferSize, mappingModel.options, mappingModel.delimiters);
		
		if (startDocument != null)
		{
			startDocument(this, null);
		}
		
		RaiseStartElement(EdiParser.ElementTypes.Root, mappingModel.segments);
		
		if (segmentReader.moveToNextSegment())
		{
			ParseSegments(mappingModel.segments.segment);
		
			if (segmentReader.hasCurrentSegment() && !string.IsNullOrEmpty(segmentReader.getCurrentSegment().Trim()))
			{
				throw new WelreRio.EDI.EDIParseException(mappingModel, af.S.A.bme(1616471467) + GetSegmentInfo());
			}
		}
		
		RaiseEndElement(EdiParser.ElementTypes.Root, mappingModel.segments);
		
		if (endDocument != null)
		{
			endDocument(this, null);
		}
	}
	
	/// <summary>
	/// Splits source on any delimiter character while keeping escaped delimiters inside their part.
	/// Escape pairs are swapped for placeholders before splitting and restored afterwards: an
	/// escaped delimiter comes back bare, and a doubled escape stays doubled for RaiseCharacters to
	/// collapse. With escape "?" and delimiter "+", "a?+b+c" yields "a+b" and "c". Without an
	/// escape the text is split as is.
	/// </summary>
	public static string[] Split(string source, string delimiters, string escape)
	{
		if (!string.IsNullOrEmpty(escape))
		{
			// Doubled escapes are hidden first, so an escape that is itself escaped does not
			// escape the delimiter after it.
			source = source.Replace(escape + escape, EdiParser.escapePlaceholder + EdiParser.escapePlaceholder);
			
			char[] delimiterChars = delimiters.ToCharArray();
		
			for (int i = 0; i < delimiterChars.Length; i++)
			{
				char delimiter = delimiterChars[i];
				
				// Appending the delimiter's hash code makes the placeholder distinct per
				// delimiter, so restoring puts back the right character.
				source = source.Replace(escape + delimiter.ToString(), EdiParser.escapePlaceholder + delimiter.GetHashCode());
			}
		}
		
		string[] parts = source.Split(delimiters.ToCharArray());
		
		if (!string.IsNullOrEmpty(escape))
		{
			int count = parts.Length;
			
			for (int j = 0; j < count; j++)
			{
				char[] delimiterChars = delimiters.ToCharArray();
				
				for (int i = 0; i < delimiterChars.Length; i++)
				{
					char delimiter = delimiterChars[i];
					
					parts[j] = parts[j].Replace(EdiParser.escapePlaceholder + delimiter.GetHashCode(), delimiter.ToString());
				}
				
				parts[j] = parts[j].Replace(EdiParser.escapePlaceholder + EdiParser.escapePlaceholder, escape + escape);
			}
		}
		return parts;
	}

	/// <summary>
	/// Matches input against sibling segment definitions in order, tracking the current definition
	/// and how often it has matched. A matching segment is parsed, which also advances the reader;
	/// otherwise the definition is left once its minimum is met. maxOccurs below zero means
	/// unbounded, and a minOccurs above maxOccurs raises the maximum to it.
	/// </summary>
	private void ParseSegments(WelreRio.EDI.segment[] segments)
	{
		int segmentIndex = 0;
		
		int occurrences = 0;
		
		if (segments == null || segments.Length == 0)
		{
			return;
		}
		
		while (segmentIndex < segments.Length)
		{
			WelreRio.EDI.segment segment = segments[segmentIndex];
			
			int maxOccurs = segment.maxOccurs;
			
			if (maxOccurs < 0)
			{
				maxOccurs = 2147483647;
			}
			
			int minOccurs = segment.minOccurs;
			
			if (minOccurs > maxOccurs)
			{
				maxOccurs = minOccurs;
			}
			
			// Out of input: each remaining definition is only checked against its minimum, so
			// trailing optional definitions pass and a required one throws.
			if (!segmentReader.hasCurrentSegment())
			{
				if (occurrences < minOccurs)
				{
					throw new WelreRio.EDI.EDIParseException(mappingModel, string.Concat(new object[]
					{
						af.S.A.bme(1616471623),
						minOccurs,
						af.S.A.bme(1616471567),
						segment.segcode,
						af.S.A.bme(1616471343)
					}));
				}
				segmentIndex++;
				occurrences = 0;
			}
			else
			{
				string[] currentSegmentFields = segmentReader.getCurrentSegmentFields();
				
				// A segment matches when its first field equals the code or its trimmed text
				// matches the pattern built from the code.
				if (currentSegmentFields[0].Equals(segment.segcode) || System.Text.RegularExpressions.Regex.IsMatch(segmentReader.getCurrentSegment().Trim(), af.S.A.bme(1616471785) + segment.segcode))
				{
					if (occurrences >= maxOccurs)
					{
						throw new WelreRio.EDI.EDIParseException(mappingModel, string.Concat(new object[]
						{
							af.S.A.bme(1616471761),
							maxOccurs,
							af.S.A.bme(1616471567),
							segment.segcode,
							af.S.A.bme(1616471751),
							GetSegmentInfo()
						}));
					}
					ParseSegment(currentSegmentFields, segment);
					occurrences++;
				}
				else if (occurrences < minOccurs)
				{
					// An unmatched segment met before any occurrence of a required definition is
					// skipped when undefinedFail is off, and the same definition is tried again on
					// the next segment; otherwise the unmet minimum throws.
					if (occurrences == 0 && !mappingModel.options.undefinedFail)
					{
						segmentReader.moveToNextSegment();
					}
					else
					{
						throw new WelreRio.EDI.EDIParseException(mappingModel, string.Concat(new object[]
						{
							af.S.A.bme(1616471733),
							minOccurs,
							af.S.A.bme(1616471567),
							segment.segcode,
							af.S.A.bme(1616471343),
							GetSegmentInfo()
						}));
					}
				}
				else
				{
					// The minimum is met and this segment belongs to a later definition, so the
					// next definition gets to try the same segment.
					segmentIndex++;
					occurrences = 0;
				}
			}
		}
	}

	/// <summary>
	/// Wraps in a Segment element an optional name field holding the first field, an optional id
	/// field holding the reader's segment number, and the defined fields. Any child segments
	/// follow. The number is read before the reader advances, so it is this segment's. Children are
	/// matched against segment1 only when the reader moves to another segment.
	/// </summary>
	private void ParseSegment(string[] fields, WelreRio.EDI.segment segment)
	{
		RaiseStartElement(EdiParser.ElementTypes.Segment, segment);
		
		if (!string.IsNullOrEmpty(segment.segname))
		{
			WelreRio.EDI.@field field = new WelreRio.EDI.@field();
			
			field.xmltag = segment.segname;
			
			ParseField(fields[0], field, 0, segment.segcode);
		}
		
		if (!string.IsNullOrEmpty(segment.segid))
		{
			WelreRio.EDI.@field field2 = new WelreRio.EDI.@field();
			
			field2.xmltag = segment.segid;
			
			ParseField(segmentReader.getCurrentSegmentNumber().ToString(), field2, 0, segment.segcode);
		}
		
		ParseFields(fields, segment);
		
		if (segmentReader.moveToNextSegment())
		{
			ParseSegments(segment.segment1);
		}
		
		RaiseEndElement(EdiParser.ElementTypes.Segment, segment);
	}

	/// <summary>
	/// Values start at index 1 because fields[0] holds the segment code. Only as many values as
	/// both sides have are parsed, so an accepted short row leaves trailing fields without events,
	/// and values beyond the definitions are ignored.
	/// </summary>
	private void ParseFields(string[] fields, WelreRio.EDI.segment segment)
	{
		string segcode = segment.segcode;
		
		WelreRio.EDI.@field[] @field = segment.@field;
		
		ValidateFieldCount(fields, segment);
		
		int count = System.Math.Min(fields.Length - 1, @field.Length);
		
		for (int i = 0; i < count; i++)
		{
			string value = fields[i + 1];
			
			WelreRio.EDI.@field currentField = @field[i];
			
			ParseField(value, currentField, i, segcode);
		}
	}

	/// <summary>
	/// With component definitions, the value is split on the component delimiter and each part is
	/// parsed as a component. Otherwise it is checked against required and raised as characters.
	/// index is zero-based and reported one-based in messages.
	/// </summary>
	private void ParseField(string cdata, WelreRio.EDI.@field field, int index, string segment)
	{
		WelreRio.EDI.component[] component = field.component;
		
		RaiseStartElement(EdiParser.ElementTypes.Field, field);
		
		if (component != null && component.Length != 0)
		{
			string[] values = EdiParser.Split(cdata, mappingModel.delimiters.component, mappingModel.options.escape);
			
			ValidateComponentCount(field, index, segment, component, values);
			
			int count = System.Math.Min(values.Length, component.Length);
			
			for (int i = 0; i < count; i++)
			{
				string value = values[i];
				
				WelreRio.EDI.component comp = component[i];
				
				ParseComponent(value, comp, index, i, segment, field.xmltag);
			}
			
			RaiseEndElement(EdiParser.ElementTypes.Field, field);
			
			return;
		}
		
		if (field.@required && cdata.Length == 0)
		{
			throw new WelreRio.EDI.EDIParseException(mappingModel, string.Concat(new object[]
			{
				af.S.A.bme(1616471697),
				segment,
				af.S.A.bme(1616471681),
				index + 1,
				af.S.A.bme(1616471921),
				field.xmltag,
				af.S.A.bme(1616471928),
				GetSegmentInfo()
			}));
		}
		
		RaiseCharacters(cdata);
		
		RaiseEndElement(EdiParser.ElementTypes.Field, field);
	}
	
	/// <summary>
	/// Same shape as ParseField one level down: each subcomponent part gets its own required check
	/// and is raised as a SubComponent with its characters.
	/// </summary>
	private void ParseComponent(string cdata, WelreRio.EDI.component comp, int fieldIndex, int componentIndex, string segment, string fieldName)
	{
		WelreRio.EDI.subcomponent[] subcomponent = comp.subcomponent;
		
		RaiseStartElement(EdiParser.ElementTypes.Component, comp);
		
		if (subcomponent != null && subcomponent.Length != 0)
		{
			string[] values = EdiParser.Split(cdata, mappingModel.delimiters.subcomponent, mappingModel.options.escape);
			
			ValidateSubcomponentCount(comp, fieldIndex, componentIndex, segment, fieldName, subcomponent, values);
			
			int count = System.Math.Min(values.Length, subcomponent.Length);
			
			for (int i = 0; i < count; i++)
			{
				if (subcomponent[i].@required && values[i].Length == 0)
				{
					throw new WelreRio.EDI.EDIParseException(mappingModel, string.Concat(new object[]
					{
						af.S.A.bme(1616471697),
						segment,
						af.S.A.bme(1616471681),
						fieldIndex + 1,
						af.S.A.bme(1616471921),
						fieldName,
						af.S.A.bme(1616471875),
						componentIndex + 1,
						af.S.A.bme(1616471921),
						comp.xmltag,
						af.S.A.bme(1616471863),
						i + 1,
						af.S.A.bme(1616471921),
						subcomponent[i].xmltag,
						af.S.A.bme(1616471928),
						GetSegmentInfo()
					}));
				}
				
				RaiseStartElement(EdiParser.ElementTypes.SubComponent, subcomponent[i]);
				
				RaiseCharacters(values[i]);
				
				RaiseEndElement(EdiParser.ElementTypes.SubComponent, subcomponent[i]);
			}
			
			RaiseEndElement(EdiParser.ElementTypes.Component, comp);
			
			return;
		}
		
		if (comp.@required && cdata.Length == 0)
		{
			throw new WelreRio.EDI.EDIParseException(mappingModel, string.Concat(new object[]
			{
				af.S.A.bme(1616471697),
				segment,
				af.S.A.bme(1616471681),
				fieldIndex + 1,
				af.S.A.bme(1616471921),
				fieldName,
				af.S.A.bme(1616471875),
				componentIndex + 1,
				af.S.A.bme(1616471921),
				comp.xmltag,
				af.S.A.bme(1616471928),
				GetSegmentInfo()
			}));
		}
		
		RaiseCharacters(cdata);
		
		RaiseEndElement(EdiParser.ElementTypes.Component, comp);
	}

	/// <summary>
	/// A row whose length differs from field count plus one passes only for a truncatable segment.
	/// The omitted trailing fields must all be optional, and extra values need undefinedFail off.
	/// With five fields and a row of code plus three values, expected is 6 and missing is 2, so
	/// fields 4 and 3 (zero-based) are checked for required.
	/// </summary>
	private void ValidateFieldCount(string[] row, WelreRio.EDI.segment segment)
	{
		WelreRio.EDI.@field[] @field = segment.@field;
		
		int expectedLength = @field.Length + 1;
		
		if (row.Length != expectedLength)
		{
			bool invalid = false;
			
			if (segment.truncatable)
			{
				int missing = expectedLength - row.Length;
				
				if (missing < 0 && mappingModel.options.undefinedFail)
				{
					invalid = true;
				}
				
				// For a negative missing count the loop runs zero times, leaving extra values to
				// the undefinedFail check alone.
				for (int i = @field.Length - 1; i > @field.Length - missing - 1; i--)
				{
					if (@field[i].@required)
					{
						invalid = true;
						
						break;
					}
				}
			}
			else
			{
				invalid = true;
			}
			
			if (invalid)
			{
				throw new WelreRio.EDI.EDIParseException(mappingModel, string.Concat(new object[]
				{
					af.S.A.bme(1616471697),
					segment.segcode,
					af.S.A.bme(1616471855),
					expectedLength - 1,
					af.S.A.bme(1616471818),
					row.Length - 1,
					af.S.A.bme(1616472047),
					GetSegmentInfo()
				}));
			}
		}
	}
	
	/// <summary>
	/// Same rule as ValidateFieldCount, applied to the parts of one field against its component
	/// definitions, with no segment-code offset.
	/// </summary>
	private void ValidateComponentCount(WelreRio.EDI.@field field, int fieldIndex, string segment, WelreRio.EDI.component[] components, string[] fieldValue)
	{
		if (fieldValue.Length != components.Length)
		{
			bool invalid = false;
			
			if (field.truncatable)
			{
				int missing = components.Length - fieldValue.Length;
				
				if (missing < 0 && mappingModel.options.undefinedFail)
				{
					invalid = true;
				}
				
				for (int i = components.Length - 1; i > components.Length - missing - 1; i--)
				{
					if (components[i].@required)
					{
						invalid = true;
						
						break;
					}
				}
			}
			else
			{
				invalid = true;
			}
			
			if (invalid)
			{
				throw new WelreRio.EDI.EDIParseException(mappingModel, string.Concat(new object[]
				{
					af.S.A.bme(1616471697),
					segment,
					af.S.A.bme(1616471681),
					fieldIndex + 1,
					af.S.A.bme(1616471921),
					field.xmltag,
					af.S.A.bme(1616471995),
					components.Length,
					af.S.A.bme(1616471958),
					fieldValue.Length,
					af.S.A.bme(1616470143),
					GetSegmentInfo()
				}));
			}
		}
	}

	/// <summary>
	/// Same rule again for the parts of one component against its subcomponent definitions; the
	/// index arguments only feed the error message.
	/// </summary>
	private void ValidateSubcomponentCount(WelreRio.EDI.component component, int parentComponentIndex, int subcomponentIndex, string segment, string field, WelreRio.EDI.subcomponent[] subcomponenets, string[] subcomponentValues)
	{
		if (subcomponentValues.Length != subcomponenets.Length)
		{
			bool invalid = false;
			
			if (component.truncatable)
			{
				int missing = subcomponenets.Length - subcomponentValues.Length;
				
				if (missing < 0 && mappingModel.options.undefinedFail)
				{
					invalid = true;
				}
				
				for (int i = subcomponenets.Length - 1; i > subcomponenets.Length - missing - 1; i--)
				{
					if (subcomponenets[i].@required)
					{
						invalid = true;
						
						break;
					}
				}
			}
			else
			{
				invalid = true;
			}
			
			if (invalid)
			{
				throw new WelreRio.EDI.EDIParseException(mappingModel, string.Concat(new object[]
				{
					af.S.A.bme(1616471697),
					segment,
					af.S.A.bme(1616471681),
					parentComponentIndex + 1,
					af.S.A.bme(1616471921),
					field,
					af.S.A.bme(1616471875),
					subcomponentIndex + 1,
					af.S.A.bme(1616471921),
					component.xmltag,
					af.S.A.bme(1616471995),
					subcomponenets.Length,
					af.S.A.bme(1616470124),
					subcomponentValues.Length,
					af.S.A.bme(1616470073),
					GetSegmentInfo()
				}));
			}
		}
	}

	/// <summary>
	/// Each call builds new event arguments from the element type and mapping node, only when a
	/// handler is attached.
	/// </summary>
	private void RaiseStartElement(EdiParser.ElementTypes elementType, WelreRio.EDI.mappingnode mappingElement)
	{
		if (startElement != null)
		{
			startElement(this, new EdiParser.ElementEventArgs(elementType, mappingElement));
		}
	}
	
	private void RaiseEndElement(EdiParser.ElementTypes elementType, WelreRio.EDI.mappingnode mappingElement)
	{
		if (endElement != null)
		{
			endElement(this, new EdiParser.ElementEventArgs(elementType, mappingElement));
		}
	}
	
	/// <summary>
	/// Describes the reader's current segment number and text for error messages.
	/// </summary>
	private string GetSegmentInfo()
	{
		return string.Format(af.S.A.bme(1616470034), segmentReader.getCurrentSegmentNumber(), segmentReader.getCurrentSegment());
	}

	/// <summary>
	/// Collapses each doubled escape to one before handing the text to handlers, finishing the
	/// unescaping Split leaves; with escape "?", "a??b" arrives as "a?b".
	/// </summary>
	private void RaiseCharacters(string cdata)
	{
		if (characters != null)
		{
			string escape = mappingModel.options.escape;
			
			if (!string.IsNullOrEmpty(escape))
			{
				cdata = cdata.Replace(escape + escape, escape);
			}
			
			characters(this, new EdiParser.CharsEventArgs(cdata.ToCharArray()));
		}
	}

	/// <summary>
	/// Nesting level of an element event, from the whole document down to a subcomponent.
	/// </summary>
	public enum ElementTypes
	{
		Root,
		Segment,
		Field,
		Component,
		SubComponent
	}

	public sealed class CharsEventArgs : System.EventArgs
	{
		private char[] chars;
		
		public CharsEventArgs(char[] chars)
		{
			this.chars = chars;
		}
		
		public char[] Characters
		{
			get
			{
				return chars;
			}
		}
	}

	/// <summary>
	/// Identifies which mapping node an element event starts or ends, and at what level.
	/// </summary>
	public sealed class ElementEventArgs : System.EventArgs
	{
		private EdiParser.ElementTypes elementType;
		
		private WelreRio.EDI.mappingnode element;
		
		public ElementEventArgs(EdiParser.ElementTypes elementType, WelreRio.EDI.mappingnode mappingElement)
		{
			this.elementType = elementType;
			this.element = mappingElement;
		}
		
		public EdiParser.ElementTypes ElementType
		{
			get
			{
				return elementType;
			}
		}
		
		public WelreRio.EDI.mappingnode Element
		{
			get
			{
				return element;
			}
		}
	}

	public delegate void CharsHandler(object sender, EdiParser.CharsEventArgs e);

	public delegate void ElementHandler(object sender, EdiParser.ElementEventArgs e);
}
