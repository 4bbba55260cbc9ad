namespace App.Formats
{
	using System;
	using System.IO;
	using System.Runtime.Remoting.Metadata.W3cXsd2001;
	using System.Globalization;
	using System.Text;

	/// <summary>
    /// The methods in this class handle the task of writing hex using a variety of data types.
    /// </summary>
    internal static class BinaryHelpers
    {
			public static void WriteHex(this BinaryWriter writer, long position, char[] value)
			{
				writer.BaseStream.Seek(position, SeekOrigin.Begin);

				if (value != null)
					writer.Write(value);
			}

            public static void WriteHex(this BinaryWriter writer, long position, uint value)
            {
                writer.BaseStream.Seek(position, SeekOrigin.Begin);

                writer.Write(value);
            }

            public static void WriteHex(this BinaryWriter writer, long position, int value)
            {
                writer.BaseStream.Seek(position, SeekOrigin.Begin);

                writer.Write(value);
            }

            public static void WriteHex(this BinaryWriter writer, long position, Int16 value)
            {
                writer.BaseStream.Seek(position, SeekOrigin.Begin);

                writer.Write(value);
            }

            public static void WriteHex(this BinaryWriter writer, long position, string value)
            {
                byte[] soapBytes = null;

			    soapBytes = GetSoapBytes(value);
			    writer.BaseStream.Seek(position, SeekOrigin.Begin);
				
				if (soapBytes != null)
 			    	writer.Write(soapBytes);
            }

			/// <summary>
			/// Overload for double values
			/// </summary>
			/// <param name="writer"></param>
			/// <param name="position"></param>
			/// <param name="value"></param>
			public static void WriteHex(this BinaryWriter writer, long position, double value)
			{
				writer.BaseStream.Seek(position, SeekOrigin.Begin);

				writer.Write(value);
			}

			public static void WriteHex(this BinaryWriter writer, long position, bool value)
			{
				writer.BaseStream.Seek(position, SeekOrigin.Begin);

				writer.Write(value);
			}

			/// <summary>
			/// This overload writes a byte [] 
			/// </summary>
			/// <param name="writer"></param>
			/// <param name="position"></param>
			/// <param name="value"></param>
			public static void WriteHex(this BinaryWriter writer, long position, byte[] value)
			{
				writer.BaseStream.Seek(position, SeekOrigin.Begin);

				if (value != null)
					writer.Write(value);
			}

            /// <summary>
            /// Writes a string to hex
            /// </summary>
            /// <param name="writer"></param>
            /// <param name="position"></param>
            /// <param name="value"></param>
            public static void WriteString(BinaryWriter writer, long position, string value)
            {
                writer.BaseStream.Seek(position, SeekOrigin.Begin);
                WriteString(writer, value);
            }

            /// <summary>
            /// Writes a string to hex at the current stream position
			/// In other words, will be appended.
            /// </summary>
            /// <param name="writer"></param>
            /// <param name="value"></param>
            public static void WriteString(BinaryWriter writer, string value)
            {
                if (value != null) 
                {
                    writer.Write(ToByteArray(value));
				}
            }

			/// <summary>
			/// Searches a byte [] subject for byte [] searchValue,
			/// returns the first occurrance index of searchValue
			/// in subject.
			/// </summary>
			/// <param name="subject"></param>
			/// <param name="searchValue"></param>
			/// <returns></returns>
			public static int GetFirstOccurrence(byte[] subject, byte[] searchValue)
			{
                
                int subjectMinusSearchValueLength = subject.Length - searchValue.Length;
				int matchCounter;
				int j;

				for (int i = 0; i < subject.Length; i++)
				{
					matchCounter = 0;

					if (i > subjectMinusSearchValueLength)
						return 0;
                    
					for (j = 0; j < searchValue.Length; j++)
					{
						if (Subset(subject, i + j, 1)[0] != Subset(searchValue, j, 1)[0])
							break;
 						
						matchCounter++;
					}

                	if (matchCounter == searchValue.Length && matchCounter > 0)
					{
						return i;
					}
				}

				return 0;
			}

			/// <summary>
			/// Searches a byte [] subject for byte [] searchValue,
			/// returns the last occurrance index of searchValue
			/// in subject.
			/// </summary>
			/// <param name="subject"></param>
			/// <param name="searchValue"></param>
			/// <returns></returns>
			public static int GetLastOccurrence(byte[] subject, byte[] searchValue)
			{
				int maxIndex = 0;
				int rowLength = BitConverter.ToInt32(searchValue, 0);
				int temp;

				for (int i = subject.Length; i > 0; i--)
				{
					if (i - 4 > 0)
					{
						temp = BitConverter.ToInt32(Subset(subject, i, 4), 0);
						if (temp == rowLength)
						{
							maxIndex = i;
							return maxIndex;
						}
					}
				}

				return maxIndex; 
			}

            /// <summary>
            /// Coarse validation if a string is SoapHex.
            /// </summary>
            /// <param name="value"></param>
            /// <returns></returns>
            private static byte[] GetSoapBytes(string value)
            {
				// let's make sure we are dealing with 0-9 or A-F chars only
				// when the assertion holds, we know we are dealing with a SOAP hex value, otherwise not
                try 
                {
                    SoapHexBinary binary =  SoapHexBinary.Parse(value);
                    return binary.Value;
                }
                catch
                {
                    return null;
                }
            }

			public static void WriteBytes(FileStream writer, byte[] value)
			{
				try
				{
					if (value != null)
					    writer.Write(value, 0, value.Length);

					// close the writer
					writer.Close();
				}
				catch (Exception)
				{
					throw;
				}
			}

			/// <summary>
			/// Reads length bytes starting at start.
			/// Returns an empty array when the read fails.
			/// </summary>
			/// <param name="reader"></param>
			/// <param name="start"></param>
			/// <param name="length"></param>
			/// <returns></returns>
			public static byte[] ReadHex(FileStream reader, long start, int length)
			{
				try
				{
					byte[] result = new byte[length];
					
					reader.Seek(start, SeekOrigin.Begin);
					reader.Read(result, 0, length);

					return result;
				}
				catch (Exception)
				{
					return new byte[0];
				}
			}	

			public static byte[] Subset(this byte[] source, int start, int length)
			{
				try
				{
					byte[] result = new byte[length];

					if ((length + start) <= source.Length)
						Buffer.BlockCopy(source, start, result, 0, length);

					return result;
				}
				catch (Exception)
				{
					return new byte[0];
				}
			}

			/// <summary>
			/// Converts a hexadecimal value to a decimal value.
			/// Example, will convert 0xFE to 254.
			/// </summary>
			/// <param name="hexString"></param>
			/// <returns></returns>
			public static int ConvertHexToInt32(string hexString)
			{
				return Int32.Parse(hexString, NumberStyles.HexNumber);
			}

            public static byte[] ToByteArray(string value)
            {
                return System.Text.Encoding.GetEncoding(1252).GetBytes(value);
            }

            public static void WriteDouble(BinaryWriter writer, long position, double value, int length = 8)
            {
                writer.BaseStream.Seek(position, SeekOrigin.Begin);
                WriteDouble(writer, value, length);
            }
            
            public static void WriteDouble(BinaryWriter writer, double value, int length = 8)
            {
                bool isNan = Double.IsNaN(value);

                if (!isNan)
                {
                    writer.Write(BitConverter.GetBytes(value), 8 - length, length);
                    return;
                }

                byte[] bytes = new byte[] { 0x00,0x00, 0x00, 0x00, 0x00, 0xD1, 0xFF, 0xFF };
                writer.Write(bytes, 8 - length, length);
            }

    }
}
