using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace OftpConnector.data
{
  /// <summary>
  /// Implements a read-write buffer exchanged in ODETTE/OFTP sessions.
  /// </summary>
  /// <seealso cref="Bufs"/>
  sealed class ExchangeBuffer
	{
		/// <summary>
		/// Per-command layout: the buf type and its tagged fields, sorted by Order.
		/// </summary>
		private struct BufDef
		{
			//buf class/struct type
			public Type DefType;
			//Immutable fields
			public List<FieldDef> Fields;
			
			public BufDef(Type defClass)
			{
				DefType	= defClass;
				Fields	= new List<FieldDef>();
			}
		}

		private struct FieldDef
		{
			//field info
			public FieldInfo Field;
			//attributes
			public BinFieldAttribute Attr;
			
			public FieldDef(FieldInfo field, BinFieldAttribute attr)
			{
				Field = field;
				Attr = attr;
			}
		}
		
		protected Cmd		_command;
		protected IOftpBuf	_buffer;
		protected byte[]	_rawInput;
		protected int		_currentSize;
		protected IOftpSigner	_signer;
		protected DataContent	_contenter;

		/// <summary>
		/// Shared by all instances, built once and keyed by command code.
		/// </summary>
		private static Dictionary<Cmd, BufDef> _defs;

		/// <summary>
		/// Creates a new buffered reader and writer based on <code>Bufs</code>
		/// </summary>
		public ExchangeBuffer()
		{
			// Starts at MIN_BUFFER_SIZE and grows in ReadRawInputIntoBuffer when a larger field
			// arrives.
			_rawInput = new byte[_currentSize = Const.MIN_BUFFER_SIZE];
			LoadDefinitions();
		}

		/// <summary>
		/// Current command code in hexadecimal.
		/// </summary>
		/// <seealso cref="Cmd"/>
		public byte CurrentCommandCode	{ get { return (byte) _command; } }

		/// <summary>
		/// Current command.
		/// <para>
		/// Use <code>GetCommandCode(Type)</code> on the type of the buffer from <code>GetBuffer</code> to get the command code for the buffer.
		/// </para>
		/// </summary>
		/// <seealso cref="Cmd"/>
		public Cmd CurrentCommand		{ get { return _command; } }

		/// <summary>
		/// Gets the last action buffer (read or written)
		/// <para>
		/// T must be a type from Bufs.
		/// </para>
		/// </summary>
		/// <returns>The last read/write action buffer</returns>
		/// <seealso cref="Bufs"/>
		public T GetBuffer<T>() where T : IOftpBuf
		{
			// Throws InvalidCastException when T is not the type last read or set.
			return (T) _buffer;
		}
		
		/// <summary>
		/// Sets the current command buffer to write.
		/// </summary>
		public void SetBuffer(IOftpBuf buf)
		{
			_buffer	= buf;
			// The type must carry BinStructAttribute, because GetCommandCode takes its first match
			// by index.
			_command= GetCommandCode(_buffer.GetType());
		}

		/// <summary>
		/// A buffer signing calculator. If this property is not set, no exception will be thrown
		/// if a signature is required by the buffer Src code.
		/// <para>
		/// The signed part of any buffer is all fields read/written before a <code>BinSignatureAttribute</code>
		/// tagged field.
		/// </para>
		/// </summary>
		public IOftpSigner BufferSigner
		{
			set { _signer = value; }
			get { return _signer; }
		}
		
		/// <summary>
		/// Content data in/out to read/write.
		/// </summary>
		public DataContent DataHandler
		{
			get { return _contenter; }
			set { _contenter = value; }
		}
		
		/// <summary>
		/// Reads a buffer from input source.
		/// </summary>
		/// <exception cref="EndOfStreamException"></exception>
		/// <exception cref="FormatException"></exception>
		/// <seealso cref="GetBuffer{T}"/>
		public int ReadBuffer(TransmissionStream bufferStream)
		{
			// The returned count includes the command byte.
			int readSize	= 0;
			int cmd			= bufferStream.ReadByte();
			if (cmd == -1) throw new EndOfStreamException(Strings.nm11);
			byte cmdByte	= (byte) cmd;
			readSize++;
			// Unknown command codes fail before any body byte is read.
			if (!Enum.IsDefined(typeof(Cmd), (int) cmdByte)) throw new FormatException(String.Format(Strings.nm12, cmdByte));
			_command		= (Cmd) cmdByte;
			if (_command == Cmd.DATACMD)
			{
				// DataHandler must be set before a DATA command is read.
				readSize	+= _contenter.ReadFrom(bufferStream);
			}
			else
			{
				// A defined command with no buf class throws KeyNotFoundException here.
				var bdef= _defs[_command];
				_buffer	= (IOftpBuf)	Activator.CreateInstance(bdef.DefType);
				foreach (var field in bdef.Fields)
					readSize+= UnpackField(bufferStream, field);
			}

			return readSize;
		}
		
		/// <summary>
		/// Writes current buffer to output source.
		/// </summary>
		/// <exception cref="OverflowException"></exception>
		/// <seealso cref="GetBuffer{T}"/>
		public int WriteBuffer(TransmissionStream bufferStream)
		{
			// The command byte never enters the signable bytes.
			bufferStream.WriteByte((byte) _command);
			int writeSize			= 1;
			if (_command == Cmd.DATACMD)
			{
				writeSize			+= _contenter.WriteTo(bufferStream);
			}
			else
			{
				var bdef = _defs[_command];

				//pack the fields into a write buffer
				byte[] signableWriteBuff = null;
				foreach (var field in bdef.Fields)
				{
					int fieldSize			= field.Attr.Size;
					FieldType fieldType		= field.Attr.Type;
					FieldInfo fieldInfo		= field.Field;
					byte[] packedValue		= null;

					//built-in types
					if (typeof(IOftpType).IsAssignableFrom(fieldInfo.FieldType))
					{
						// Built-in types supply their own fixed-length bytes and are not padded.
						packedValue	= ((IOftpType)fieldInfo.GetValue(_buffer)).GetBytes();
						Tools.CheckField(packedValue, fieldType, fieldInfo);
					}
					//generic signable field
					else if (field.Attr is BinSignatureAttribute)
					{
						// The signature covers only the Sign fields packed before it. With no
						// signer an empty signature is sent, still with its length prefix.
						fieldInfo.SetValue(_buffer, _signer?.SignBuffer(signableWriteBuff) ?? new byte[0]);
						packedValue	= VariableFieldPack(field);
					}
					//variable length fields
					else if (field.Attr is BinVariableAttribute)
					{
						packedValue	= VariableFieldPack(field);
					}
					//generic numeric fields
					else if (fieldType == FieldType.Numeric)
					{
						packedValue	= NumbericFieldPack(field);
					}
					//generic alphanumeric and binary fields
					else
					{
						// Enums, bytes and binary arrays are padded with zero bytes. Only strings
						// get spaces.
						byte pad			= (byte) 0;
						//pad bytes in the spec are spaces (32), not nulls
						if (fieldType == FieldType.Binary)
						{
							packedValue		= (byte[]) fieldInfo.GetValue(_buffer);
						}
						//convert enum, type codes and other alphanumerics
						else if (fieldInfo.FieldType.IsEnum)
						{
							packedValue		= new byte[] { (byte)(int)fieldInfo.GetValue(_buffer) };
						}
						else if (Type.GetTypeCode(fieldInfo.FieldType) == TypeCode.Byte)
						{
							packedValue		= new byte[] { (byte)fieldInfo.GetValue(_buffer) };
						}
						//generic strings
						else
						{
							packedValue		= Value2Bytes(fieldType, fieldInfo);
							pad				= 0x20;
						}
						
						// Longer values are rejected, never truncated.
						if (packedValue.Length > fieldSize)
							throw new OverflowException(String.Format(Strings.nm13, fieldInfo.Name, packedValue.Length));

						packedValue = Tools.PadBuffer(packedValue, fieldSize, pad);
					}

					//if we are signing just concatenate each written byte into a signable buffer
					if (field.Attr.Sign)
						signableWriteBuff	= Tools.ConcatBuffer(signableWriteBuff, packedValue, 0, 0);
					
					//finally copy bytes to the transmission buffer
					bufferStream.Write(packedValue, 0, packedValue.Length);
					//don't forget to increment the number of bytes to write
					writeSize		+= packedValue.Length;
				}
			}
			//tx handshake
			bufferStream.Commit();

			return writeSize;
		}

		private int UnpackField(Stream bufferStream, FieldDef field)
		{
			int fieldSize	= field.Attr.Size;
			FieldType fType	= field.Attr.Type;
			FieldInfo finfo	= field.Field;

			// For variable fields this first read takes only the length prefix.
			int readLen		= ReadRawInputIntoBuffer(bufferStream, fieldSize);

			if (readLen < fieldSize) throw new FormatException(String.Format(Strings.nm14, finfo.Name));

			//built-in types
			if (typeof(IOftpType).IsAssignableFrom(finfo.FieldType))
			{
				// Built-in types need a constructor taking (byte[], int offset, int length).
				IOftpType val	= (IOftpType) Activator.CreateInstance(finfo.FieldType, _rawInput, 0, fieldSize);
				finfo.SetValue(_buffer, val);
			}
			//variable length fields
			else if (field.Attr is BinVariableAttribute)
			{
				int actualFieldSize;
				if (fType == FieldType.Numeric)
				{
					actualFieldSize	= (int) Tools.GetValueFromDigits(_rawInput, 0, fieldSize);
				}
				else if (fType == FieldType.Binary)
				{
					actualFieldSize = (int) Tools.GetValueFromBytes(_rawInput, 0, fieldSize);
				}
				else
				{
					throw new FormatException(String.Format(Strings.nm15, fType, finfo.Name));
				}
				// The payload overwrites the prefix at the start of _rawInput and is then
				// converted from offset 0.
				readLen					+= ReadRawInputIntoBuffer(bufferStream, actualFieldSize);
				SetVariableFieldValue(actualFieldSize, finfo, ((BinVariableAttribute)field.Attr).ValueType);
			}
			//fixed length fields
			else
			{
				SetVariableFieldValue(field.Attr.Size, finfo, fType);
			}
			return readLen;
		}

		//reads raw input into the buffer, growing the buffer when needed
		private int ReadRawInputIntoBuffer(Stream bufferStream, int fieldSize)
		{
			// The array is replaced without copying and never shrinks, so earlier field bytes are
			// valid only until the next read.
			if (fieldSize > _currentSize)
			{
				_rawInput	= new byte[_currentSize = fieldSize];
			}
			return bufferStream.Read(_rawInput, 0, fieldSize);
		}
		
		//sets an unpacked fieldbuffer bytes to a field value with a certain convert
		private void SetVariableFieldValue(int len, FieldInfo finfo, FieldType fType)
		{
			if (fType == FieldType.Binary)
			{
				byte[] result	= new byte[len];
				Buffer.BlockCopy(_rawInput, 0, result, 0, len);
				finfo.SetValue(_buffer, result);
				return;
			}

			if (fType == FieldType.Text)
			{
				finfo.SetValue(_buffer, Encoding.UTF8.GetString(_rawInput, 0, len));
				return;
			}

			// Remaining types are decoded as ASCII and must pass CheckField before conversion.
			string val		= Encoding.ASCII.GetString(_rawInput, 0, len);
			Tools.CheckField(val, fType, finfo);

			if (fType == FieldType.Numeric)
			{
				long vnum	= Tools.GetValueFromDigits(_rawInput, 0, len);
				//both long and int are inputted here
				if (Tools.IsLong(finfo.FieldType))
				{
					finfo.SetValue(_buffer, vnum);
				}
				else
				{
					finfo.SetValue(_buffer, (int) vnum);
				}
				return;
			}

			// Integer-typed fields take the first raw byte as their value.
			if (Tools.IsInteger(finfo.FieldType))
			{
				finfo.SetValue(_buffer, (int) _rawInput[0]);
				return;
			}

			// TrimEnd drops the space padding that WriteBuffer adds.
			if (!finfo.IsLiteral)
				//constant fields keep their declared value
				finfo.SetValue(_buffer, val.TrimEnd());
		}
		
		//converts a string field into a byte array with a certain convert
		private byte[] Value2Bytes(FieldType fType, FieldInfo finfo)
		{
			string val		= (string) finfo.GetValue(_buffer);
			Tools.CheckField(val, fType, finfo);
			return (fType == FieldType.Text ? Encoding.UTF8 : Encoding.ASCII).GetBytes(val);
		}

		//writes a number as digits - left-padded with '0' characters. this is the Odette way.
		private byte[] NumbericFieldPack(FieldDef field)
		{
			int fieldSize	= field.Attr.Size;
			FieldInfo finfo	= field.Field;
			byte[] packedValue= new byte[fieldSize];

			// Read as long when Tools.IsLong says so, otherwise unboxed as int.
			long value		= Tools.IsLong(finfo.FieldType) ? (long) finfo.GetValue(_buffer) : (int) finfo.GetValue(_buffer);
			if (field.Attr is BinNumericAttribute)
			{
				// This range check applies only on write.
				if (((BinNumericAttribute)field.Attr).Min > value || ((BinNumericAttribute)field.Attr).Max < value)
					throw new InvalidDataException(String.Format(Strings.nm16, finfo.Name, value));
			}
			Tools.FillDigitsFromValue(value, packedValue, 0, fieldSize);

			return packedValue;
		}

		//writes a variable length field: first in a binary/numeric field, then the field data itself in the requested format (alpha/text)
		private byte[] VariableFieldPack(FieldDef field)
		{
			int fieldSize	= field.Attr.Size;
			FieldType ftype	= field.Attr.Type;
			FieldInfo finfo	= field.Field;

			byte[] payload;

			if (finfo.FieldType == typeof(byte[]))
			{
				payload		= (byte[]) finfo.GetValue(_buffer);
			}
			else if (Type.GetTypeCode(finfo.FieldType) == TypeCode.String)
			{
				payload		= Value2Bytes(((BinVariableAttribute)field.Attr).ValueType, finfo);
			}
			else
			{
				throw new InvalidDataException(String.Format(Strings.nm17, 
					finfo.Name, finfo.FieldType.ToString()));
			}
			
			// The length prefix comes first, then the payload. For example, "ABC" with a
			// three-digit Numeric prefix packs as "003ABC".
			byte[] packedValue	= new byte[payload.Length + fieldSize];
			Buffer.BlockCopy(payload, 0, packedValue, fieldSize, payload.Length);
			if (ftype == FieldType.Numeric)
			{
				Tools.FillDigitsFromValue(payload.Length, packedValue, 0, fieldSize);
			}
			else if (ftype == FieldType.Binary)
			{
				Tools.FillBytesFromValue(payload.Length, packedValue, 0, fieldSize);
			}
			else
			{
				throw new FormatException(String.Format(Strings.nm15, ftype, finfo.Name));
			}
			return packedValue;
		}

		/// <summary>
		/// Gets the command code in a class defined in Bufs.
		/// Accepts a type defined in Bufs turning it into a read-write buffer.
		/// </summary>
		/// <seealso cref="Bufs"/>
		public static Cmd GetCommandCode(Type bufType)
		{
			BinStructAttribute attribute = (BinStructAttribute)bufType
				.GetCustomAttributes(typeof(BinStructAttribute), false)[0];
			return attribute.Command;
		}
		
		/// <summary>
		/// Precalculates all possible read-write buffers into memory.
		/// Doesn't need to be called by client code.
		/// </summary>
		public static void LoadDefinitions()
		{
			// Later constructions return here without rescanning.
			if (_defs != null)
				return;

			//filters classes to just buf types
			var buffers =
				from buf in Assembly.GetAssembly(typeof(ExchangeBuffer)).GetTypes()
				where typeof(IOftpBuf).IsAssignableFrom(buf) && !buf.IsInterface
				select buf;

			//selects all defined fields in a buffer
			var defs =
				from buf in buffers
				select GetBufDef(buf);

			// ToDictionary throws ArgumentException if two buf types share a command code.
			_defs = defs.ToDictionary(d => GetCommandCode(d.DefType));
		}

		//get a read-write buffer with all annotated field signatures in search order
		private static BufDef GetBufDef(Type buf)
		{
			BufDef def	= new BufDef(buf);
			//filter all annotated fields
			foreach (var field in buf.GetFields())
			{
				// GetFields returns public fields only, const fields included, so Reserved and CR
				// constants take part.
				var attrs	= field.GetCustomAttributes(typeof(BinFieldAttribute), true);
				//if they are tagged with a bin attribute - will always give an array of size 1
				if (attrs.Length >= 1)
				{
					def.Fields.Add(new FieldDef(field, (BinFieldAttribute)attrs[0]));
				}
			}
			//order fields by ascending processing order
			def.Fields.Sort((f, s) => f.Attr.Order - s.Attr.Order);
			return def;
		}
	}
}
