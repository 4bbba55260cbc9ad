/*
 * Each nested class describes the wire layout of one non-DATA OFTP command through attributed
 * public fields. ExchangeBuffer.LoadDefinitions finds every IOftpBuf class by reflection, keys it
 * by its BinStructAttribute command, and sorts its attributed fields by ascending Order.
 * WriteBuffer sends the command byte and then packs each field to its Size. ReadBuffer creates a
 * fresh instance and fills the fields in the same order. Bytes of fields flagged Sign are
 * collected as they are written and handed to the signer for the BinSignatureAttribute field.
 */
using System;
using static OftpConnector.data.Const;

namespace OftpConnector.data
{
  /// <summary>
  /// Provides basic access to Odette OFTP protocol session buffers.
  /// Each class is a search definition for fields bound to primitive reference types in the Src code section.
  /// These field of these reference types back the actual buffer state during an OFTP session.
  /// </summary>
  sealed class Bufs
	{
		[BinStructAttribute(Cmd.AUCHCMD)]
		public sealed class AUCH : IOftpBuf
		{
			/// <summary>
			/// The challenge is sent as a 2-byte binary length followed by that many raw bytes. On
			/// read, the prefix is parsed first and then exactly that many bytes are consumed.
			/// </summary>
			[BinVariableAttribute(1, FieldType.Binary, FieldType.Binary,
				Size = 2, Pos = 1)]
			public byte[] AuthChallenge;
		}

		[BinStructAttribute(Cmd.AURPCMD)]
		public sealed class AURP : IOftpBuf
		{
			/// <summary>
			/// This is a fixed 20-byte binary field. A longer array throws OverflowException on
			/// write, and a shorter one is passed to Tools.PadBuffer with a zero pad byte.
			/// </summary>
			[BinFieldAttribute(1, FieldType.Binary, Size = CHALLENGE_LEN, Pos = 1)]
			public byte[] AuthResponse;
		}

		/// <summary>
		/// With no fields, writing sends only the command byte and reading consumes nothing after
		/// it.
		/// </summary>
		[BinStructAttribute(Cmd.CDCMD)]
		public sealed class CD : IOftpBuf
		{ }

		[BinStructAttribute(Cmd.CDTCMD)]
		public sealed class CDT : IOftpBuf
		{
			/// <summary>
			/// A constant field is still packed on write from its declared value. On read, its two
			/// bytes are consumed and checked, but it is never assigned.
			/// </summary>
			[BinFieldAttribute(1, FieldType.AlphaNumeric, Size = 2, Pos = 1)]
			public const string Reserved = "00";
		}

		/// <summary>
		/// ReadBuffer and WriteBuffer hand DATA to the DataContent set as DataHandler instead of
		/// walking a field list.
		/// </summary>
		[BinStructAttribute(Cmd.DATACMD)]
		public sealed class DATA : IOftpBuf
		{ }

		[BinStructAttribute(Cmd.EERPCMD)]
		public sealed class EERP : IOftpBuf
		{
			/// <summary>
			/// In order, the name, timestamp, both codes and the hash are flagged Sign, so these
			/// bytes form the input to the signer. The reserved bytes and UserData are not part of
			/// it.
			/// </summary>
			[BinFieldAttribute(1, FieldType.AlphaNumeric, Size = 26, Pos = 1, Sign = true)]
			public String DatasetName;
			[BinFieldAttribute(2, FieldType.AlphaNumeric, Size = 3, Pos = 27)]
			public const string Reserved = "000";
			/// <summary>
			/// The timestamp fills 18 digits, the length OftpDateTime.GetBytes returns. It is
			/// written through GetBytes and read back through the (buffer, offset, length)
			/// constructor.
			/// </summary>
			[BinNumericAttribute(3, 18, Pos = 30, Sign = true)]
			public OftpDateTime DateTime;
			[BinFieldAttribute(5, FieldType.AlphaNumeric, Size = 8, Pos = 48)]
			public string UserData;
			[BinFieldAttribute(6, FieldType.AlphaNumeric, Size = IDCODE_LEN, Pos = 56, Sign = true)]
			public OftpIdCode Destination;
			[BinFieldAttribute(7, FieldType.AlphaNumeric, Size = IDCODE_LEN, Pos = 81, Sign = true)]
			public OftpIdCode Originator;
			/// <summary>
			/// The hash has a 2-byte binary length prefix, so a 20-byte hash occupies 22 bytes.
			/// </summary>
			[BinVariableAttribute(8, FieldType.Binary, FieldType.Binary, Size = 2, Pos = 106, Sign = true)]
			public byte[] FileHash;
			/// <summary>
			/// WriteBuffer replaces this value with the signer's result over the signed bytes
			/// gathered so far. If BufferSigner is null, it uses an empty array instead. It then
			/// packs the value as a variable-length field.
			/// </summary>
			[BinSignatureAttribute(10)]
			public byte[] Sign;
		}
		
		[BinStructAttribute(Cmd.EFIDCMD)]
		public sealed class EFID : IOftpBuf
		{
			/// <summary>
			/// Counts are written as 17 decimal digits, left-padded with '0'.
			/// </summary>
			[BinNumericAttribute(1, 17, Pos = 1)]
			public long RecordCount;
			[BinNumericAttribute(2, 17, Pos = 18)]
			public long UnitCount;
		}

		[BinStructAttribute(Cmd.EFNACMD)]
		public sealed class EFNA : IOftpBuf
		{
			/// <summary>
			/// A Numeric enum goes through NumbericFieldPack as two decimal digits of its value.
			/// </summary>
			[BinFieldAttribute(1, FieldType.Numeric, Size = 2, Pos = 1)]
			public FileReasonCode ReasonCode;
			/// <summary>
			/// The ASCII reason text has a 3-digit decimal length prefix, so 12 characters are sent
			/// as "012" followed by the text.
			/// </summary>
			[BinVariableAttribute(2, FieldType.AlphaNumeric, FieldType.Numeric, Size = 3, Pos = 3)]
			public String ReasonText;
		}
		
		[BinStructAttribute(Cmd.EFPACMD)]
		public sealed class EFPA : IOftpBuf
		{
			/// <summary>
			/// An AlphaNumeric enum is written as one raw byte holding its integer value, not as
			/// digits.
			/// </summary>
			[BinFieldAttribute(1, FieldType.AlphaNumeric, Size = 1, Pos = 1)]
			public Confirmation ChangeDirection;
		}
		
		[BinStructAttribute(Cmd.ESIDCMD)]
		public sealed class ESID : IOftpBuf
		{
			[BinFieldAttribute(1, FieldType.Numeric, Size = 2, Pos = 1)]
			public SessionReasonCode ReasonCode;
			/// <summary>
			/// Text values are UTF-8, and the 3-digit prefix counts encoded bytes. A character that
			/// encodes to two bytes therefore adds 2 to the length.
			/// </summary>
			[BinVariableAttribute(2, FieldType.Text, FieldType.Numeric, Size = 3, Pos = 3)]
			public String ReasonText;
			[BinFieldAttribute(4, FieldType.AlphaNumeric, Size = 1)]
			public const String CR = Const.CR;
		}

		[BinStructAttribute(Cmd.NERPCMD)]
		public sealed class NERP : IOftpBuf
		{
			[BinFieldAttribute(1, FieldType.AlphaNumeric, Size = 26, Pos = 1, Sign = true)]
			public String DatasetName;
			[BinFieldAttribute(2, FieldType.AlphaNumeric, Size = 6, Pos = 27)]
			public const string Reserved = "000000";
			[BinNumericAttribute(3, 18, Pos = 33, Sign = true)]
			public OftpDateTime DateTime;
			[BinFieldAttribute(4, FieldType.AlphaNumeric, Size = IDCODE_LEN, Pos = 51, Sign = true)]
			public OftpIdCode Destination;
			[BinFieldAttribute(5, FieldType.AlphaNumeric, Size = IDCODE_LEN, Pos = 76, Sign = true)]
			public OftpIdCode Originator;
			/// <summary>
			/// A third 25-character code follows destination and originator, and all three feed the
			/// signed bytes.
			/// </summary>
			[BinFieldAttribute(6, FieldType.AlphaNumeric, Size = IDCODE_LEN, Pos = 101, Sign = true)]
			public OftpIdCode AnswerCreator;
			[BinFieldAttribute(7, FieldType.Numeric, Size = 2, Pos = 126)]
			public FileReasonCode ReasonCode;
			[BinVariableAttribute(8, FieldType.Text, FieldType.Numeric, Size = 3, Pos = 128)]
			public String ReasonText;
			/// <summary>
			/// The hash follows the reason text with a 2-byte binary length prefix and is signed.
			/// </summary>
			[BinVariableAttribute(10, FieldType.Binary, FieldType.Binary, Size = 2, Sign = true)]
			public byte[] FileHash;
			[BinSignatureAttribute(12)]
			public byte[] Sign;
		}
		
		[BinStructAttribute(Cmd.RTRCMD)]
		public sealed class RTR : IOftpBuf
		{ }
		
		[BinStructAttribute(Cmd.SECDCMD)]
		public sealed class SECD : IOftpBuf
		{ }
		
		[BinStructAttribute(Cmd.SFIDCMD)]
		public sealed class SFID : IOftpBuf
		{
			[BinFieldAttribute(1, FieldType.AlphaNumeric, Size = 26, Pos = 1)]
			public String DatasetName;
			[BinFieldAttribute(2, FieldType.AlphaNumeric, Size = 3, Pos = 27)]
			public const string Reserved = "000";
			[BinNumericAttribute(3, 18, Pos = 30)]
			public OftpDateTime DateTime;
			[BinFieldAttribute(5, FieldType.AlphaNumeric, Size = 8, Pos = 48)]
			public string UserData;
			[BinFieldAttribute(6, FieldType.AlphaNumeric, Size = IDCODE_LEN, Pos = 56)]
			public OftpIdCode Destination;
			[BinFieldAttribute(7, FieldType.AlphaNumeric, Size = IDCODE_LEN, Pos = 81)]
			public OftpIdCode Originator;
			[BinFieldAttribute(8, FieldType.AlphaNumeric, Size = 1, Pos = 106)]
			public FileFormat FileFormat;
			/// <summary>
			/// Five digits hold at most 99999.
			/// </summary>
			[BinNumericAttribute(9, 5, Pos = 107)]
			public int MaxRecordSize;
			[BinNumericAttribute(10, 13, Pos = 112)]
			public long FileSize;
			[BinNumericAttribute(11, 13, Pos = 125)]
			public long OriginalFileSize;
			/// <summary>
			/// On read, digits are parsed into a long and stored as a long or cast to int,
			/// according to the field's declared type.
			/// </summary>
			[BinNumericAttribute(12, 17, Pos = 138)]
			public long RestartPos;
			[BinFieldAttribute(13, FieldType.Numeric, Size = 2, Pos = 155)]
			public SecurityLevel SecurityLevel;
			[BinFieldAttribute(14, FieldType.Numeric, Size = 2, Pos = 157)]
			public CipherSelection CipherSuite;
			[BinFieldAttribute(15, FieldType.Numeric, Size = 1, Pos = 159)]
			public CompressionType FileCompression;
			[BinFieldAttribute(16, FieldType.Numeric, Size = 1, Pos = 160)]
			public EnvelopeFormat FileEnvelope;
			[BinFieldAttribute(17, FieldType.AlphaNumeric, Size = 1, Pos = 161)]
			public Confirmation ShouldSign;
			/// <summary>
			/// The description follows 161 fixed bytes and is UTF-8 with a 3-digit byte-count
			/// prefix.
			/// </summary>
			[BinVariableAttribute(18, FieldType.Text, FieldType.Numeric, Size = 3, Pos = 162)]
			public String FileDescription;
		}

		[BinStructAttribute(Cmd.SFNACMD)]
		public sealed class SFNA : IOftpBuf
		{
			[BinFieldAttribute(1, FieldType.Numeric, Size = 2, Pos = 1)]
			public FileReasonCode ReasonCode;
			[BinFieldAttribute(2, FieldType.AlphaNumeric, Size = 1, Pos = 3)]
			public Confirmation CanRetry;
			[BinVariableAttribute(3, FieldType.Text, FieldType.Numeric, Size = 3, Pos = 4)]
			public String ReasonText;
		}
		
		[BinStructAttribute(Cmd.SFPACMD)]
		public sealed class SFPA : IOftpBuf
		{
			[BinNumericAttribute(1, 17, Pos = 1)]
			public long AnswerCount;
		}
		
		[BinStructAttribute(Cmd.SSIDCMD)]
		public sealed class SSID : IOftpBuf
		{
			[BinNumericAttribute(1, 1, Pos = 1)]
			public OftpVersion ProtocolLevel;
			[BinFieldAttribute(2, FieldType.AlphaNumeric, Size = IDCODE_LEN, Pos = 2)]
			public OftpIdCode Initiator;
			[BinFieldAttribute(3, FieldType.AlphaNumeric, Size = 8, Pos = 27)]
			public String InitiatorPassword;
			/// <summary>
			/// With Min = 128, NumbericFieldPack throws InvalidDataException when asked to write a
			/// smaller size. The 5-digit width caps the value at 99999, equal to MAX_BUFFER_SIZE.
			/// </summary>
			[BinNumericAttribute(4, 5, Min = 128, Pos = 35)]
			public int DataBufferSize;
			[BinFieldAttribute(5, FieldType.AlphaNumeric, Size = 1, Pos = 40)]
			public TransferMode SendReceiveCaps;
			[BinFieldAttribute(6, FieldType.AlphaNumeric, Size = 1, Pos = 41)]
			public Confirmation BufferCompressionCaps;
			[BinFieldAttribute(7, FieldType.AlphaNumeric, Size = 1, Pos = 42)]
			public Confirmation RestartCaps;
			[BinFieldAttribute(8, FieldType.AlphaNumeric, Size = 1, Pos = 43)]
			public Confirmation SpecialLogicCaps;
			/// <summary>
			/// Three digits limit the credit to 999.
			/// </summary>
			[BinNumericAttribute(9, 3, Pos = 44)]
			public int Credit;
			[BinFieldAttribute(10, FieldType.AlphaNumeric, Size = 1, Pos = 47)]
			public Confirmation AuthenticationCaps;
			[BinFieldAttribute(11, FieldType.AlphaNumeric, Size = 4, Pos = 48)]
			public const string Reserved = "0000";
			[BinFieldAttribute(12, FieldType.AlphaNumeric, Size = 8, Pos = 52)]
			public string UserData;
			/// <summary>
			/// The fixed sizes sum to 60 bytes after the command byte (1+25+8+5+1+1+1+1+3+1+4+8+1),
			/// closing with this carriage return.
			/// </summary>
			[BinFieldAttribute(13, FieldType.AlphaNumeric, Size = 1, Pos = 60)]
			public const string CR = Const.CR;
		}
		
		[BinStructAttribute(Cmd.SSRMCMD)]
		public sealed class SSRM : IOftpBuf
		{
			/// <summary>
			/// "ODETTE FTP READY " is exactly 17 characters including its trailing space, so it
			/// fills the field without padding.
			/// </summary>
			[BinFieldAttribute(1, FieldType.AlphaNumeric, Size = 17, Pos = 1)]
			public const string ReadyMessage = SSRMMSG;
			[BinFieldAttribute(2, FieldType.AlphaNumeric, Size = 1, Pos = 18)]
			public const string CR = Const.CR;
		}
	}
}
