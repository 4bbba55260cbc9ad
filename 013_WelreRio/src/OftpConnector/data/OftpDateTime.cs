/*
 * This value pairs a DateTime with a single-digit counter and round-trips through an 18-byte
 * all-digit form: year 4, month, day, hour, minute and second 2 each, milliseconds 3, and counter
 * 1. Ordering and equality compare the time first and the counter second.
 */
using System;
using System.Diagnostics;

namespace OftpConnector.data
{
  /// <summary>
  /// Immutable datetime structure. Not guaranteed to be Unique.
  /// </summary>
  [DebuggerDisplay("{DateTime}, {Counter}")]
  public struct OftpDateTime : IComparable, IComparable<OftpDateTime>, IEquatable<OftpDateTime>, IOftpType
	{
		readonly DateTime _datetime;
		readonly short _counter;

		/// <param name="year"> Actual year (0000-9999)</param>
		public OftpDateTime(short year, short month, short day, short hour,
							short minute, short second, short millisecond, short counter = 0)
		{
			_datetime	= new DateTime(year, month, day, hour, minute, second, millisecond);
			_counter	= counter;
		}

		public OftpDateTime(DateTime dateTime, short counter = 0)
		{
			_datetime	= dateTime;
			_counter	= counter;
		}

		/// <summary>
		/// The constructor parses that form starting at offset and ignores length. It marks the
		/// result as UTC, while the other constructors keep the caller's kind.
		/// </summary>
		public OftpDateTime(byte[] buffer, int offset, int length)
		{
			_datetime	= new DateTime(
				(int) Tools.GetValueFromDigits(buffer, offset, 4),
				(int) Tools.GetValueFromDigits(buffer, offset + 4, 2),
				(int) Tools.GetValueFromDigits(buffer, offset + 6, 2),
				(int) Tools.GetValueFromDigits(buffer, offset + 8, 2),
				(int) Tools.GetValueFromDigits(buffer, offset + 10, 2),
				(int) Tools.GetValueFromDigits(buffer, offset + 12, 2),
				(int) Tools.GetValueFromDigits(buffer, offset + 14, 3),
				DateTimeKind.Utc);
			// Only one digit is read, so only counters 0 to 9 survive a round trip.
			_counter	= (short) Tools.GetValueFromDigits(buffer, offset + 17, 1);
		}

		/// <value>Odette Datetime</value>
		public DateTime DateTime
		{
			get { return _datetime; }
		}

		public short Counter
		{
			get { return _counter; }
		}
		
		/// <summary>
		/// When two values share the same instant, the counter breaks the tie.
		/// </summary>
		public int CompareTo(OftpDateTime other)
		{
			int rs	= DateTime.CompareTo(other.DateTime);
			return (rs == 0 ? Counter.CompareTo(other.Counter) : rs);
		}

		public int CompareTo(object obj)
		{
			// Any argument that is not a boxed OftpDateTime throws on the cast.
			return CompareTo((OftpDateTime) obj);
		}

		public bool Equals(OftpDateTime other)
		{
			// DateTime.Equals compares ticks only, so a parsed UTC value can equal a locally
			// constructed one.
			return DateTime.Equals(other.DateTime) && Counter.Equals(other.Counter);
		}
		
		public byte[] GetBytes()
		{
			byte[] buffer	= new byte[Const.TIMESTAMP_LEN];
			PutBytes(buffer, 0);
			return buffer;
		}

		public void PutBytes(byte[] buf, int offset)
		{
			Tools.FillDigitsFromValue(DateTime.Year, buf, offset, 4);
			Tools.FillDigitsFromValue(DateTime.Month, buf, offset + 4, 2);
			Tools.FillDigitsFromValue(DateTime.Day, buf, offset + 6, 2);
			Tools.FillDigitsFromValue(DateTime.Hour, buf, offset + 8, 2);
			Tools.FillDigitsFromValue(DateTime.Minute, buf, offset + 10, 2);
			Tools.FillDigitsFromValue(DateTime.Second, buf, offset + 12, 2);
			// Milliseconds are zero-padded to three digits, so 7 ms is written as "007".
			Tools.FillDigitsFromValue(DateTime.Millisecond, buf, offset + 14, 3);
			Tools.FillDigitsFromValue(Counter, buf, offset + 17, 1);
		}

		public int Length
		{
			get { return Const.TIMESTAMP_LEN; }
		}
	}
}
