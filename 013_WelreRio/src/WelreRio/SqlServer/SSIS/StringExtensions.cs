using System;
using System.IO;
using System.Linq;

namespace WelreRio.SqlServer.SSIS
{
  public static class StringExtensions
  {
    public static string FirstCharToUpper(this string input)
    {
      // This throws on an empty string, since First needs at least one character.
      return input.First().ToString().ToUpper() + input.Substring(1);
    }

    public static string NullifyEmpty(this string input)
    {
      return !String.IsNullOrEmpty(input) ? input : null;
    }

    public static Stream ToStream(this string input)
    {
      var stream = new MemoryStream();
      var writer = new StreamWriter(stream);
      writer.Write(input ?? string.Empty);
      writer.Flush();
      // The position is rewound so readers start at the beginning; the writer is not disposed,
      // because that would close the stream.
      stream.Position = 0;
      return stream;
    }
  }
}
