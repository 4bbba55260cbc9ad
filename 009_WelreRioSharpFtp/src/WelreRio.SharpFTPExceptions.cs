/*
 * Exception carrying a parse failure's description plus the caller-supplied offset, which
 * getErrorOffset returns.
 */
using System;

namespace WelreRio.SharpFtp
{
    public class ParseException : Exception
    {
        private int _errorOffset = -1;

        public ParseException(string description, int errorOffset)
            : base(description)
        {
            // Stored as given, with no range check.
            _errorOffset = errorOffset;
        }

        public int getErrorOffset()
        {
            return _errorOffset;
        }
    }
}
