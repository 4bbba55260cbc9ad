using System;
using System.IO;

namespace OftpConnector.data
{
	/// <summary>
	/// A content that can encode and decode itself to and from read-write buffers as well as optionally calculating the hash over the whole content.
	/// </summary>
	sealed class DataContent
	{
		/// <summary>
		/// Reused for every record. Its length caps both one encoded write and one decoded record.
		/// </summary>
		private readonly byte[]			_buffer;
		private readonly IOftpFile		_file;
		private readonly IOftpHasher	_hasher;
		private readonly bool			_compression;
		private readonly bool			_whitespaceCut;
		private long					_recordsCount;

		/// <summary>
		/// Create a new content to be transmitted via DATA transfers
		/// </summary>
		/// <param name="buf">Read / write buffer</param>
		/// <param name="file">Content file to read/write to</param>
		/// <param name="hasher">Content hasher to use</param>
		/// <param name="compress">Replace repeated bytes with a counter</param>
		/// <param name="noWhitespace">Remove trailing whitespace from the end of a record</param>
		public DataContent(byte[] buf, IOftpFile file, IOftpHasher hasher, bool compress, bool noWhitespace)
		{
			_buffer			= buf;
			_compression	= compress;
			_recordsCount	= 0;
			_whitespaceCut	= noWhitespace;
			_file			= file;
			_hasher			= hasher;
			_hasher?.ResetHash();
		}

		internal IOftpFile File
		{
			get { return _file; }
		}

		internal long RecordsCount
		{
			get { return _recordsCount; }
		}

		/// <summary>
		/// Encodes all remaining records into _buffer, then writes them in one call and flushes.
		/// Returns the number of bytes written.
		/// </summary>
		public int WriteTo(TransmissionStream buffStream)
		{
			int buffIndex = 0;
			int ctrlIndex = -1;
			while (!_file.EndOfFile)
			{
				byte[] data;
				int offset;
				int readSize			= _file.GetNextRecord(out data, out offset, GetRemainingFileSize(_buffer.Length - buffIndex - 1)); //reserve one for EOR
				_hasher?.HashBytes(data, offset, readSize);

				// A zero-length record ends the loop before it is counted.
				if (readSize == 0) break;
				_recordsCount++;

				if (!_compression) //dont copy things one by one
				{
					for (int i = 0; i < readSize;)
					{
						// Literal chunks hold at most 63 bytes, the limit of the six-bit count.
						int toCopy			= Math.Min(0b111111, readSize - i);
						ctrlIndex			= buffIndex++;
						_buffer[ctrlIndex]	= MakeCtrlByte(false, false, toCopy);
						Buffer.BlockCopy(data, offset + i, _buffer, buffIndex, toCopy);
						buffIndex			+= toCopy;
						i					+= toCopy;
					}
				}
				else
				{
					bool isRepeat	= false;
					int ctrlValue	= 1; //number of chars total in current ctrl window
					ctrlIndex		= buffIndex++;
					_buffer[buffIndex++] = data[offset]; //write the first byte immediately
					for (int q = 1; q < readSize; q++)
					{
						if (ctrlValue == 0b111111) //limit how long a control window is
						{
							_buffer[ctrlIndex]	= MakeCtrlByte(false, isRepeat, ctrlValue);
							ctrlValue			= 0;
							isRepeat			= false;
							ctrlIndex			= buffIndex++;
						}

						// A run switches when an equal byte appears in a literal run or a
						// different byte ends a repeat run.
						if ((data[offset + q] == data[offset + q - 1]) ^ isRepeat) //char has changed or we are in the middle of a repeat cycle
						{
							if (ctrlValue > 1) //write the control/begin new window
							{
								_buffer[ctrlIndex]	= MakeCtrlByte(false, isRepeat, ctrlValue - 1);
								ctrlIndex			= (isRepeat) ? buffIndex : buffIndex - 1;
								if (isRepeat)
									buffIndex++;
								_buffer[buffIndex++]= data[offset + q]; //write the next byte too - we will repeat it in the next sequence
								ctrlValue			= (isRepeat) ? 0 : 2; //two records - the current one and the previous one
							}
							else
							{
								ctrlValue = 2; //two records
							}

							isRepeat = !isRepeat;
						}
						else if (!isRepeat) //we are in a uncompressible but changed sequence - just copy 'as is'
						{
							_buffer[buffIndex++] = data[offset + q];
						}

						ctrlValue++;
					}
					_buffer[ctrlIndex]	= MakeCtrlByte(false, isRepeat, (isRepeat) ? ctrlValue - 1 : ctrlValue);
				}
				// Bit 7 on the record's last control byte tells the reader where the record ends.
				MarkLastCtrlByte(ctrlIndex);
			}

			//EOR bit
			if (ctrlIndex < 0)
			{
				//we actually have 0 bytes to write, but still gotta send an EOR
				_buffer[buffIndex++] = MakeCtrlByte(true, false, 0);
			}

			//final write
			buffStream.Write(_buffer, 0, buffIndex);
			buffStream.Flush();
			return buffIndex;
		}

		/// <summary>
		/// Decodes control bytes until the stream reports the buffer end. Each record goes to the
		/// file when its EOR bit is seen. Returns the bytes consumed, control bytes included.
		/// </summary>
		public int ReadFrom(TransmissionStream buffStream)
		{
			int fileCursor = 0;
			int buffCursor = 0;

			do
			{
				int data = buffStream.ReadByte();
				if (data < 0) throw new EndOfStreamException();

				fileCursor++;

				int ctrlValue = GetSize(data);

				// Rejects a run that would overflow _buffer before any byte of it is stored.
				if (buffCursor + ctrlValue > _buffer.Length)
					throw new InvalidDataException(String.Format(Messages.TooLargeBufferRequested, buffCursor + ctrlValue, _buffer.Length));

				if (IsRepeat(data))
				{
					// A repeat run costs two input bytes: the control byte and the byte to copy.
					int byteToRepeat = buffStream.ReadByte();
					if (byteToRepeat < 0) throw new EndOfStreamException();

					fileCursor++;

					for (int i = 0; i < ctrlValue; i++)
					{
						_buffer[buffCursor++] = (byte) byteToRepeat;
					}
				}
				else if (ctrlValue > 0)
				{
					fileCursor += buffStream.Read(_buffer, buffCursor, ctrlValue);
					buffCursor += ctrlValue;
				}

				if (IsEOR(data)) //if we have repeated to the end or just exactly to the end
				{
					_hasher?.HashBytes(_buffer, 0, buffCursor);
					_file.PutNextRecord(_buffer, 0, buffCursor);
					_recordsCount++;
					buffCursor = 0; //reset before a next packet
				}
			} while (!buffStream.IsBufferEnd);

			return fileCursor;
		}

		public bool VerifyCRC()
		{
			return true;
		}

		public byte[] Hash
		{
			get { return _hasher?.GetHash(); }
		}

		//BIT7: 0 = Not End, 1 = End of Record
		//BIT6: 0 = Not Compressed, 1 = Compressed
		//BIT5-0: 0-63 number of transparent bytes | if compressed, this is number of times to copy the following byte
		private byte MakeCtrlByte(bool bEOR, bool bSequenced, int value)
		{
			// Example: EOR, repeat and count 5 give 0x80 + 0x40 + 5 = 0xC5. Counts above 63 keep
			// only their low six bits.
			return (byte) ((bEOR ? 0b10000000 : 0) + (bSequenced ? 0b1000000 : 0) + (value & 0b111111));
		}

		private void MarkLastCtrlByte(int byteIndex)
		{
			//this will only work with numbers < 64 !!
			_buffer[byteIndex] = (byte)(_buffer[byteIndex] | 0b10000000);
		}

		private bool IsEOR(int value)
		{
			return (value & 0b10000000) != 0;
		}

		private bool IsRepeat(int value)
		{
			return (value & 0b1000000) != 0;
		}

		private short GetSize(int value)
		{
			return (short) (value & 0b111111);
		}

		/// <summary>
		/// Leaves room for one control byte per 63 data bytes. For example, 1023 gives 1023 - 17 =
		/// 1006.
		/// </summary>
		private int GetRemainingFileSize(int buffSize)
		{
			return buffSize - ((buffSize + 63 - 1) / 63);
		}
	}
}
