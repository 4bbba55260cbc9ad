/*
 * Reads text segments one character at a time in a given code page, splitting on a segment
 * terminator that may be several characters long. A terminator preceded by the escape sequence
 * stays in the text as a literal, and characters listed in options.skipCharacters are dropped.
 * Fields of the current segment are split on demand and kept until the next moveToNextSegment
 * call.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using WelreRio.EDI;

sealed class SegmentReader
{
    private StreamReader reader;
    /// <summary>
    /// Holds the current segment's text without its terminator; an empty buffer means there is no
    /// current segment.
    /// </summary>
    private StringBuilder sb = new StringBuilder(512);
    private options options;
    private delimiters delimiters;

    private string[] fields;
    private int segmentNumber;
    char[] sc;
    char[] ec;

    /// <summary>
    /// Captures the terminator and escape as char arrays so each appended character can be checked
    /// against the end of the buffer.
    /// </summary>
    public SegmentReader(Stream stream, int codePage, options options, delimiters delimiters)
    {
        this.reader = new StreamReader(stream, Encoding.GetEncoding(codePage));
        this.options = options;
        this.delimiters = delimiters;

        sc = delimiters.segment.ToCharArray();
        ec = options.escape.ToCharArray();
    }

    /// <summary>
    /// Appends characters until the buffer ends with an unescaped terminator, then strips the
    /// terminator. Returns true once a segment has been started, including a final segment with no
    /// terminator before end of stream.
    /// </summary>
    public bool moveToNextSegment()
    {
        var c = reader.Read();
        // Clearing the text and the cached fields together keeps getCurrentSegmentFields from
        // returning fields of an earlier segment.
        sb.Length = 0;
        fields = null;
        // End of stream before any character: returns false with an empty buffer.
        if (c == -1)
            return false;

        var lenEC = ec.Length;
        var lenSC = sc.Length;

        while (c != -1)
        {
            // Segment terminator can be followed by segment header which 
            // needs to be removed, otherwise it will be taken as the part of
            // the field content.
            if (options.skipCharacters.IndexOf((char)c) != -1)
            {
                c = reader.Read();
                continue;
            }

            // Characters are appended before matching, so the terminator is found at the end of
            // the buffer.
            sb.Append((char)c);
            var len = sb.Length;
            // Example with terminator "'" and escape "?": text "AB?'" matches "'" at the end and
            // "?" just before it, so both are removed and "'" is appended back, giving "AB'" and
            // reading continues.
            if (len >= lenSC && indexOf(sb, 0, sc))
            {
                // The escape is checked lenSC characters back from the end, just in front of the
                // terminator.
                if (lenEC > 0 && len >= lenEC + lenSC && indexOf(sb, lenSC, ec))
                {
                    sb.Length -= lenEC + lenSC;
                    sb.Append(sc);
                }
                else
                {
                    // Drops the terminator; a segment made of only a terminator leaves the buffer
                    // empty, so hasCurrentSegment is false even though true is returned.
                    sb.Length -= lenSC;
                    break;
                }
            }

            c = reader.Read();
        }
        // Counts every segment returned, starting at 1 for the first.
        segmentNumber++;
        return true;
    }

    public bool hasCurrentSegment()
    {
        return sb.Length > 0;
    }

    public string getCurrentSegment()
    {
        currentSegmentRequired();
        return sb.ToString();
    }

    /// <summary>
    /// Splits on the field delimiter with the escape once per segment and then returns the same
    /// cached array.
    /// </summary>
    public string[] getCurrentSegmentFields()
    {
        currentSegmentRequired();

        if (fields == null)
        {
            fields = EdiMappingParser.Split(getCurrentSegment(), delimiters.field, options.escape);

            // Only an apostrophe terminator is trimmed from the end of the last field, once per
            // segment, as the fields are kept for the next call.
            if (delimiters.segment.Equals("'")) {
                var last = fields.Length - 1;
                if (fields[last].EndsWith("'"))
                {
                    var len = fields[last].Length;
                    fields[last] = fields[last].Substring(0, len - 1);
                }
            }
        }

        return fields;
    }

    /// <summary>
    /// Current segment number
    /// </summary>
    public int getCurrentSegmentNumber()
    {
        return segmentNumber;
    }

    private void currentSegmentRequired()
    {
        if (!hasCurrentSegment())
            throw new InvalidOperationException("Current segment is not available.");
    }

    /// <summary>
    /// Checks whether find matches the buffer's characters ending start positions before its end,
    /// by comparing from the last character backwards. With start 0 it tests the end of the buffer.
    /// </summary>
    private bool indexOf(StringBuilder sb, int start, char[] find)
    {
        var rslt = true;
        var len = sb.Length;
        var cc = find.Length;
        for (var j = 1; j <= cc; j++)
        {
            // Callers check that the buffer is long enough first, so this index does not go below
            // 0.
            var c1 = sb[len - j - start];
            var c2 = find[cc - j];
            if (c1 != c2)
            {
                rslt = false;
                break;
            }
        }
        return rslt;
    }
}
