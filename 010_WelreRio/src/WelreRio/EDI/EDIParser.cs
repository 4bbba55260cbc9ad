/*
 * Parses a delimited EDI message stream against an XML mapping model and reports it as a series of
 * events: StartDocument, nested StartElement/EndElement pairs for root, segments, fields,
 * components and sub-components, Characters for leaf values, and EndDocument. parseMappingModel
 * loads and schema-validates the model, which must be passed to setMappingModel before parse is
 * called. parse wraps a BufferedSegmentReader around the input, and every mapping method shares
 * that reader. mapSegments walks the model's expected segments, checks how many times each occurs,
 * and descends through mapSegment, mapField and mapComponent. Each level splits its text with
 * Split and checks the piece count with the matching assert method before mapping, and any
 * mismatch is thrown as an EDIParseException carrying the current segment number and text.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace WelreRio.EDI
{
	/// <summary>
	/// Holds the mapping model and, during parse, the segment reader that every mapping method
	/// reads from.
	/// </summary>
	internal class EDIParser
	{
		/// <summary>
		/// Carries the text of one leaf value (an unsplit field, component or sub-component) to
		/// Characters handlers.
		/// </summary>
		public class CharsEventArgs : EventArgs
		{
			private char[] _chars;

			public CharsEventArgs( char[] chars )
			{
				_chars = chars;
			}


			public char[] Characters
			{
				get { return _chars; }
			}
		}

		/// <summary>
		/// Carries the level of a start or end event and the mapping node it belongs to, so
		/// handlers can read that node's settings.
		/// </summary>
		public class ElementEventArgs : EventArgs
		{
			private ElementTypes _elementType;
			private mappingnode _element;

			public ElementEventArgs( ElementTypes elementType, mappingnode element )
			{
				_elementType = elementType;
				_element = element;
			}


			public ElementTypes ElementType
			{
				get { return _elementType; }
			}


			public mappingnode Element
			{
				get { return _element; }
			}
		}


		public delegate void CharsHandler( object sender, CharsEventArgs e );
		public delegate void ElementHandler( object sender, ElementEventArgs e );

		/// <summary>
		/// Nesting level of an element event; Root encloses the whole document.
		/// </summary>
		public enum ElementTypes
		{
			Root,
			Segment,
			Field,
			Component,
			SubComponent
		}

		/// <summary>
		/// StartDocument and EndDocument are raised with null event args.
		/// </summary>
		public event EventHandler		StartDocument;
		public event EventHandler		EndDocument;
		public event CharsHandler		Characters;
		public event ElementHandler		StartElement;
		public event ElementHandler		EndElement;

		private edimap					mappingModel;
		/// <summary>
		/// Created anew by each parse call; the mapping methods work on its current segment.
		/// </summary>
		private BufferedSegmentReader	segmentReader;

		/// <summary>
		/// Placeholder that Split swaps in for escaped delimiters before splitting and turns back
		/// into the bare delimiter afterwards.
		/// </summary>
		private static string			EscapeThunk	= "Áß²ï";


		/// <summary>
		/// Deserializes the mapping model with the embedded config schema enforced; only
		/// XmlException is wrapped, so other failures, including those thrown by the validation
		/// handler, reach the caller unchanged.
		/// </summary>
		public static edimap parseMappingModel( TextReader mappingConfigStream )
		{
			edimap result = null;

			try
			{
				XmlReaderSettings settings = new XmlReaderSettings();
				settings.CheckCharacters = false;
				settings.Schemas.Add(null, XmlReader.Create(Res.EDI.ConfigSchema, settings));
				settings.ValidationType = ValidationType.Schema;
				// Because warnings are reported and the handler rethrows them, a schema warning
				// fails the load just as an error does.
				settings.ValidationFlags = XmlSchemaValidationFlags.ReportValidationWarnings;
				settings.ValidationEventHandler += new ValidationEventHandler(settings_ValidationEventHandler);

				XmlSerializer xs = new XmlSerializer( typeof( edimap ) );

				//
				//	Read XML mapping model into an object model:
				//
				XmlReader xr = XmlReader.Create(mappingConfigStream, settings);
				result = (edimap)xs.Deserialize(xr);

				// A model without an options element gets default options, so later code reads
				// options without null checks.
				if (result.options == null)
					result.options = new options();
				// skipNewline is expressed by adding CR and LF to the characters the segment
				// reader skips.
				if (result.options.skipNewline)
					result.options.skipCharacters += "\r\n";
			}
			catch ( XmlException ex )
			{
				throw new Exception( "EDI Mapping Model parse failure.", ex );
			}

			return result;
		}

		static void settings_ValidationEventHandler(object sender, System.Xml.Schema.ValidationEventArgs args)
		{
			throw args.Exception;
		}


		public void setMappingModel( edimap mappingModel )
		{
			this.mappingModel = mappingModel;
		}

		public edimap getMappingModel()
		{
			return mappingModel;
		}

		/// <summary>
		/// Requires setMappingModel first; if the stream holds no segment, only the Root start and
		/// end events are raised and no minOccurs rule is checked.
		/// </summary>
		public void parse( Stream ediInputSource )
		{
			if ( mappingModel == null )
				throw new InvalidOperationException( "'mappingModel' not set.  Cannot parse EDI stream." );

			segmentReader = new BufferedSegmentReader( ediInputSource, mappingModel.options, mappingModel.delimiters );

			if ( StartDocument != null )
				StartDocument( this, null );

			startElement( ElementTypes.Root, mappingModel.segments );
			
			// Loads the first segment, because mapSegments expects the reader to be positioned on
			// one already.
			if ( segmentReader.moveToNextSegment() )
			{
				mapSegments( mappingModel.segments.segment );

				// mapSegments returns once the model's expected segments are used up, so any
				// non-blank segment still unread means the message holds more than the model
				// describes.
				if ( segmentReader.hasCurrentSegment() &&
					 segmentReader.getCurrentSegment().Trim().Length > 0 )
				{
					throw new EDIParseException( mappingModel, "Reached end of mapping model but there are more EDI segments in the incoming message." + getCurrentSegmentDiagnostic() );
				}
			}

			endElement( ElementTypes.Root, mappingModel.segments );

			if ( EndDocument != null )
				EndDocument( this, null );
		}


		/// <summary>
		///	Split that allows escape-characters for allowing delimiters to exist in data.
		/// </summary>
		public static String [] Split( string value, string delimiter, string escape )
		{
			// Escaped delimiters are hidden behind the placeholder so the split passes over them,
			// then restored without the escape; e.g. value "a?+b+c", delimiter "+", escape "?"
			// gives "a+b" and "c".
			if ( escape != null && escape.Length > 0 )
				value = value.Replace( escape + delimiter, EscapeThunk );

			// Each character of delimiter acts as a separator on its own.
			string [] values = value.Split( delimiter.ToCharArray() );

			if ( escape != null && escape.Length > 0 )
			{
				int length = values.Length;
				for ( int i = 0; i < length; i++ )
					values[i] = values[i].Replace( EscapeThunk, delimiter );
			}

			return values;
		}
		

		/// <summary>
		/// Matches input segments in order against a list of sibling expected segments, counting
		/// repeats of the current one; the reader is advanced by mapSegment on each match, or here
		/// when an unmatched segment is skipped.
		/// </summary>
		private void mapSegments( segment [] expectedSegments )
		{
			if ( expectedSegments == null || expectedSegments.Length == 0 )
				return;

			int expectedSegmentIndex		= 0;
			int currentExpectedSegmentCount	= 0;
			
			while ( expectedSegmentIndex < expectedSegments.Length )
			{
				segment expectedSegment = (segment)expectedSegments[ expectedSegmentIndex ];

				// A negative maxOccurs means unbounded.
				int maxExpected = expectedSegment.maxOccurs;
				if ( maxExpected < 0 )
					maxExpected = int.MaxValue;

				int minExpected = expectedSegment.minOccurs;

				// sanity check
				if ( minExpected > maxExpected )
					maxExpected = minExpected;

				// Input has run out: the expected segment is finished if its minimum is met, and
				// each remaining expected segment is then checked the same way.
				if ( !segmentReader.hasCurrentSegment() )
				{
					if ( currentExpectedSegmentCount < minExpected )
					{
						throw new EDIParseException( mappingModel, "Reached end of EDI message stream but there must be a minimum of " + minExpected + " instances of segment [" + expectedSegment.segcode + "]." );
					}

					expectedSegmentIndex++;
					currentExpectedSegmentCount = 0;
				}
				else
				{
					string [] currentSegmentFields = segmentReader.getCurrentSegmentFields();
					string currentSegmentCode = currentSegmentFields[0]; // segment always at the first (0) position.
					// Matches either on the first field or on the trimmed segment text starting
					// with segcode, read as a regular expression, with no letter or digit right
					// after it; e.g. segcode NM1 matches "NM1*85" but not "NM12*85".
					if ( currentSegmentCode.Equals( expectedSegment.segcode ) ||
						 Regex.IsMatch(segmentReader.getCurrentSegment().Trim(), "^(?:" + expectedSegment.segcode + ")(?![A-Za-z0-9])") )
					{
						if ( currentExpectedSegmentCount >= maxExpected )
						{
							throw new EDIParseException( mappingModel, "Maximum of " + maxExpected + " instances of segment [" + expectedSegment.segcode + "] exceeded." + getCurrentSegmentDiagnostic() );
						}
						else
						{
							mapSegment( currentSegmentFields, expectedSegment );
							currentExpectedSegmentCount++;
						}
					}
					else
					{
						// An unmatched segment arrived before the minimum was met: if none has
						// been seen yet and undefinedFail is off, the input segment is skipped and
						// the same expected segment is tried against the next one; otherwise it is
						// an error.
						if ( currentExpectedSegmentCount < minExpected )
						{
							if ( currentExpectedSegmentCount == 0 && !mappingModel.options.undefinedFail )
							{
								segmentReader.moveToNextSegment();
							}
							else
							{
								throw new EDIParseException( mappingModel, "Must be a minimum of " + minExpected + " instances of segment [" + expectedSegment.segcode + "]." + getCurrentSegmentDiagnostic() );
							}
						}
						else
						{
							// Minimum met, so this input segment is left for the next expected
							// segment to match.
							expectedSegmentIndex++;
							currentExpectedSegmentCount = 0;
						}
					}
				}
			}
		}


		/// <summary>
		/// Raises the segment's element events around its fields and any child segments, moving the
		/// reader past the current segment before the end event.
		/// </summary>
		private void mapSegment( string [] currentSegmentFields, segment expectedSegment )
		{
			startElement( ElementTypes.Segment, expectedSegment );

			// A segid setting adds a leading field, tagged with segid, whose value is the reader's
			// current segment number.
			if ( expectedSegment.segid != null && expectedSegment.segid.Length > 0 )
			{
				field segIdField = new field();
				segIdField.xmltag = expectedSegment.segid;
				mapField( segmentReader.getCurrentSegmentNumber().ToString(), segIdField, 0, expectedSegment.segcode );
			}

			mapFields( currentSegmentFields, expectedSegment );

			// The reader advances first so child segments are read from the following input;
			// children are mapped only when a next segment exists.
			if ( segmentReader.moveToNextSegment() && expectedSegment.segment1 != null )
			{
				mapSegments( expectedSegment.segment1 );
			}

			endElement( ElementTypes.Segment, expectedSegment );
		}


		/// <summary>
		/// Maps model field i to input position i + 1; for a truncatable segment, missing trailing
		/// fields raise no events and extra input fields are ignored.
		/// </summary>
		private void mapFields( string [] currentSegmentFields, segment segment )
		{
			// NOTE: could avoid hitting this object model on each call.
			//		i.e. pull out array variables and String per each recursion.
			String segmentCode = segment.segcode;
			field [] expectedFields = segment.field;

			assertFieldsOK( currentSegmentFields, segment );
			
			int min = Math.Min( currentSegmentFields.Length - 1, expectedFields.Length );
			for ( int i = 0; i < min; i++ )
			{
				String fieldMessageVal = currentSegmentFields[ i + 1 ];  // add 1 to skip segment code.
				field expectedField = expectedFields[ i ];

				mapField( fieldMessageVal, expectedField, i, segmentCode );
			}
		}

		/// <summary>
		/// A field without components is one leaf value; otherwise its text is split on the
		/// component delimiter, checked, and each component is mapped in turn.
		/// </summary>
		private void mapField( String fieldMessageVal, field expectedField, int fieldIndex, String segmentCode )
		{
			component [] expectedComponents = expectedField.component;

			startElement( ElementTypes.Field, expectedField );

			if ( expectedComponents == null || expectedComponents.Length == 0 )
			{
				// The required check applies only to leaf fields; a field with components leaves
				// the check to its components.
				if ( expectedField.required && fieldMessageVal.Length == 0 )
				{
					throw new EDIParseException( mappingModel, "Segment [" + segmentCode + "], field " + (fieldIndex + 1) + " (" + expectedField.xmltag + ") expected to contain a value." + getCurrentSegmentDiagnostic() );
				}

				if ( Characters != null )
					Characters( this, new CharsEventArgs( fieldMessageVal.ToCharArray() ) );
			}
			else
			{
				String [] currentFieldComponents = Split( fieldMessageVal, mappingModel.delimiters.component, mappingModel.options.escape );

				assertComponentsOK( expectedField, fieldIndex, segmentCode, expectedComponents, currentFieldComponents );

				int min = Math.Min( currentFieldComponents.Length, expectedComponents.Length );
				for ( int i = 0; i < min; i++ )
				{
					String componentMessageVal = currentFieldComponents[ i ];
					component expectedComponent = expectedComponents[ i ];

					mapComponent( componentMessageVal, expectedComponent, fieldIndex, i, segmentCode, expectedField.xmltag );
				}
			}

			endElement( ElementTypes.Field, expectedField );
		}


		/// <summary>
		/// Repeats the field scheme one level down, splitting on the sub-component delimiter; each
		/// sub-component is a leaf, checked for required and emitted between its own start and end
		/// events.
		/// </summary>
		private void mapComponent( String componentMessageVal, component expectedComponent, int fieldIndex, int componentIndex, String segmentCode, String field )
		{
			subcomponent [] expectedSubComponents = expectedComponent.subcomponent;

			startElement( ElementTypes.Component, expectedComponent );

			if ( expectedSubComponents == null || expectedSubComponents.Length == 0 )
			{
				if ( expectedComponent.required && componentMessageVal.Length == 0 )
				{
					throw new EDIParseException( mappingModel, "Segment [" + segmentCode + "], field " + (fieldIndex + 1) + " (" + field + ")" +
															   ", component " + (componentIndex + 1) + " (" + expectedComponent.xmltag + ") expected to contain a value." +
															   getCurrentSegmentDiagnostic() );
				}

				if ( Characters != null )
					Characters( this, new CharsEventArgs( componentMessageVal.ToCharArray() ) );
			}
			else
			{
				String [] currentComponentSubComponents = Split( componentMessageVal, mappingModel.delimiters.subcomponent, mappingModel.options.escape );

				assertSubComponentsOK( expectedComponent, fieldIndex, componentIndex, segmentCode, field, expectedSubComponents, currentComponentSubComponents );

				int min = Math.Min( currentComponentSubComponents.Length, expectedSubComponents.Length );
				for ( int i = 0; i < min; i++ )
				{
					subcomponent expectedSubComponent = expectedSubComponents[ i];

					if ( expectedSubComponent.required && currentComponentSubComponents[ i ].Length == 0 )
					{
						throw new EDIParseException( mappingModel, "Segment [" + segmentCode + "], field " + (fieldIndex + 1) + " (" + field + ")" +
														", component " + (componentIndex + 1) + " (" + expectedComponent.xmltag + ")" +
														", sub-component " + (i + 1) + " (" + expectedSubComponent.xmltag + ") expected to contain a value." +
														getCurrentSegmentDiagnostic() );
					}

					startElement( ElementTypes.SubComponent, expectedSubComponent );
						if ( Characters != null )
							Characters( this, new CharsEventArgs( currentComponentSubComponents[ i ].ToCharArray() ) );
					endElement( ElementTypes.SubComponent, expectedSubComponent );
				}
			}

			endElement( ElementTypes.Component, expectedComponent );
		}


		/// <summary>
		/// Counts include the segment code, so a segment with 5 expected fields must split into 6
		/// pieces; if a truncatable segment arrives with the code and 3 fields, lengthDifference is
		/// 2 and the loop checks zero-based fields 4 and 3, failing if either is required.
		/// </summary>
		private void assertFieldsOK( String [] currentSegmentFields, segment segment )
		{
			field [] expectedFields = segment.field;
			int currentSegmentFieldsLength = expectedFields.Length + 1;
			
			if ( currentSegmentFields.Length != currentSegmentFieldsLength )
			{
				bool isError = false;

				// if the segment allows subtraction, compare the diff from actual to expected and ensure that
				// "missing" fields are marked as not required.  If they are, throw, else
				// treat as a string of empty values.
				if ( segment.truncatable )
				{
					int lengthDifference = currentSegmentFieldsLength - currentSegmentFields.Length;

					// Extra pieces are accepted unless undefinedFail is set; with a negative
					// difference the loop does not run.
					if ( lengthDifference < 0 && mappingModel.options.undefinedFail )
						isError = true;

					for ( int i = expectedFields.Length - 1; i > (expectedFields.Length - lengthDifference - 1) ; i-- )
					{
						if ( expectedFields[ i ].required )
						{
							isError = true;
							break;
						}
					}
				}
				else
				{
					isError = true;
				}

				if ( isError )
				{
					throw new EDIParseException( mappingModel, "Segment [" + segment.segcode + "] expected to contain " + (currentSegmentFieldsLength-1) + " fields.  Actually contains " + (currentSegmentFields.Length - 1) + " fields (not including segment code)." + getCurrentSegmentDiagnostic() );
				}
			}
		}

		/// <summary>
		/// Applies the rule of assertFieldsOK to components, without the segment-code offset: with
		/// 4 expected and 2 present, components 3 and 2 are checked.
		/// </summary>
		private void assertComponentsOK( field expectedField, int fieldIndex, String segmentCode, component [] expectedComponents, String [] currentFieldComponents )
		{
			if ( currentFieldComponents.Length != expectedComponents.Length )
			{
				bool isError = false;

				// if the field allows subtraction, compare the diff from actual to expected and ensure that
				// "missing" components are marked as not required.  If they are, throw, else
				// treat as a string of empty values.
				if ( expectedField.truncatable )
				{
					int lengthDifference = expectedComponents.Length - currentFieldComponents.Length;

					if ( lengthDifference < 0 && mappingModel.options.undefinedFail )
						isError = true;

					for ( int i = expectedComponents.Length - 1; i > (expectedComponents.Length - lengthDifference - 1); i-- )
					{
						if ( expectedComponents[ i ].required )
						{
							isError = true;
							break;
						}
					}
				}
				else
				{
					isError = true;
				}

				if ( isError )
				{
					throw new EDIParseException( mappingModel, "Segment [" + segmentCode + "], field " + (fieldIndex + 1) + " (" + expectedField.xmltag + ") expected to contain " + expectedComponents.Length + " components.  Actually contains " + currentFieldComponents.Length + " components." + getCurrentSegmentDiagnostic() );
				}
			}
		}

		
		/// <summary>
		/// Applies the same truncation rule to the sub-components of a truncatable component.
		/// </summary>
		private void assertSubComponentsOK( component expectedComponent, int fieldIndex, int componentIndex, String segmentCode, String field, subcomponent [] expectedSubComponents, String [] currentComponentSubComponents )
		{
			if ( currentComponentSubComponents.Length != expectedSubComponents.Length )
			{
				bool isError = false;

				// if the component allows subtraction, compare the diff from actual to expected and ensure that
				// "missing" sub components are marked as not required.  If they are, throw, else
				// treat as a string of empty values.
				if ( expectedComponent.truncatable )
				{
					int lengthDifference = expectedSubComponents.Length - currentComponentSubComponents.Length;

					if ( lengthDifference < 0 && mappingModel.options.undefinedFail )
						isError = true;

					for ( int i = expectedSubComponents.Length - 1; i > (expectedSubComponents.Length - lengthDifference - 1); i-- )
					{
						if ( expectedSubComponents[ i ].required )
						{
							isError = true;
							break;
						}
					}
				}
				else
				{
					isError = true;
				}

				if ( isError )
				{
					throw new EDIParseException( mappingModel, "Segment [" + segmentCode + "], field " + (fieldIndex + 1) + " (" + field + "), component " + (componentIndex + 1) + " (" + expectedComponent.xmltag + ") expected to contain " + expectedSubComponents.Length + " sub-components.  Actually contains " + currentComponentSubComponents.Length + " sub-components." + getCurrentSegmentDiagnostic() );
				}
			}
		}

		
		/// <summary>
		/// Event args are built only when a handler is attached.
		/// </summary>
		private void startElement( ElementTypes elementType, mappingnode element )
		{
			if ( StartElement != null )
				StartElement( this, new ElementEventArgs( elementType, element ) );
		}

		private void endElement( ElementTypes elementType, mappingnode element )
		{
			if ( EndElement != null )
				EndElement( this, new ElementEventArgs( elementType, element ) );
		}

		/// <summary>
		/// Appended to error messages: the reader's segment number and the raw text of its current
		/// segment.
		/// </summary>
		private String getCurrentSegmentDiagnostic()
		{
			return " Currently at segment number " + segmentReader.getCurrentSegmentNumber() + " - " + segmentReader.getCurrentSegment() + ".";
		}
	}
}
