/*
 * Holds the parts of a format specification as three plain settable values, with no validation and
 * no defaults beyond the language's null and zero.
 */
namespace WelreRio.Sas
{
  public class FormatParts
  {
    string formatName;
    int formatLengthInteger;
    int formatLengthDecimal;

    public string FormatName
    {
      get { return formatName; }
      set { formatName = value; }
    }

    public int FormatLengthInteger
    {
      get { return formatLengthInteger; }
      set { formatLengthInteger = value; }
    }

    public int FormatLengthDecimal
    {
      get { return formatLengthDecimal; }
      set { formatLengthDecimal = value; }
    }

  }
}
