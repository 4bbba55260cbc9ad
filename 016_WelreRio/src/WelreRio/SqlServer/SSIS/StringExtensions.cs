/*
 * String helpers: uppercasing the first character, mapping an empty string to null, and wrapping
 * text in a readable stream.
 */
using System;
using System.IO;
using System.Linq;

namespace WelreRio.SqlServer.SSIS
{
    public static class StringExtensions
    {
        /// <summary>
        /// First() throws on an empty string.
        /// </summary>
        public static string FirstCharToUpper(this string input)
            => input.First().ToString().ToUpper() + input.Substring(1);

        public static string NullifyEmpty(this string input)
            => !String.IsNullOrEmpty(input) ? input : null;

        public static Stream ToStream(this string input)
        {
            var stream = new MemoryStream();

            var writer = new StreamWriter(stream);

            writer.Write(input ?? String.Empty);
            writer.Flush();

            // Rewound so readers start at the first byte.
            stream.Position = 0;

            return stream;
        }
    }
}
