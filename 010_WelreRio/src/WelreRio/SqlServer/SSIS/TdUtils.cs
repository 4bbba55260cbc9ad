/*
 * Adjusts SSIS column data types and byte sizes and maps them to AlroRa.TdColumnTypes values;
 * ColumnData holds one column's settings.
 */
using System;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Summary description for TdUtils.
	/// </summary>
	internal static class TdUtils
	{
		/// <summary>
		/// String types double their size, so 20 becomes 40. DT_DBTIMESTAMP of size 16 becomes 52,
		/// size 6 becomes DT_DBDATE of size 4, and any other size throws. DT_NUMERIC takes 1, 2, 4,
		/// 8 or 16 bytes by precision, so precision 12 gives 8. Other types pass unchanged.
		/// </summary>
		public static void FixColumnSize(int precision, ref DataType dtsType, ref int columnSize)
		{
			switch (dtsType)
			{
				case DataType.DT_STR:
				case DataType.DT_WSTR:
				case DataType.DT_TEXT:
				case DataType.DT_NTEXT:
					columnSize = columnSize*2;
					break;
				case DataType.DT_DBTIMESTAMP:
					if (columnSize == 16) {
						columnSize = 52;
					}
					else if (columnSize == 6) {
						dtsType = DataType.DT_DBDATE;
						columnSize = 4;
					}
					else {
						throw new Exception("Unhandled date/time type.");
					}
					break;
				case DataType.DT_NUMERIC:
					if (precision < 3)
						columnSize = 1;
					else if (precision < 5)
						columnSize = 2;
					else if (precision < 10)
						columnSize = 4;
					else if (precision < 19)
						columnSize = 8;
					else
						columnSize = 16;
					break;
			}
		}

		public static AlroRa.TdColumnTypes GetTdColumnType(DataType dt)
		{
			// Types not listed below, such as DT_BOOL, return this zero default. The order of
			// calls matters: a size-6 timestamp that FixColumnSize changed to DT_DBDATE maps to
			// DATE here.
			AlroRa.TdColumnTypes tdType = default(AlroRa.TdColumnTypes);
			switch (dt)
			{
				case DataType.DT_BYTES:
					tdType = AlroRa.TdColumnTypes.BINARY;
					break;
				case DataType.DT_I2:
				case DataType.DT_UI2:
					tdType = AlroRa.TdColumnTypes.SMALLINT;
					break;
				case DataType.DT_I4:
				case DataType.DT_UI4:
					tdType = AlroRa.TdColumnTypes.INTEGER;
					break;
				case DataType.DT_I8:
				case DataType.DT_UI8:
					tdType = AlroRa.TdColumnTypes.BIGINT;
					break;
				case DataType.DT_R4:
				case DataType.DT_R8:
					tdType = AlroRa.TdColumnTypes.FLOAT;
					break;
				case DataType.DT_I1:
				case DataType.DT_UI1:
					tdType = AlroRa.TdColumnTypes.BYTEINT;
					break;
				case DataType.DT_DECIMAL:
				case DataType.DT_NUMERIC:
					tdType = AlroRa.TdColumnTypes.DECIMAL;
					break;
				case DataType.DT_STR:
				case DataType.DT_WSTR:
				case DataType.DT_TEXT:
				case DataType.DT_NTEXT:
					tdType = AlroRa.TdColumnTypes.CHAR;
					break;
				case DataType.DT_DBTIMESTAMP:
					tdType = AlroRa.TdColumnTypes.TIMESTAMP;
					break;
				case DataType.DT_DBDATE:
					tdType = AlroRa.TdColumnTypes.DATE;
					break;
			}

			return tdType;
		}


		/// <summary>
		/// Plain holder for a column's name, index, SSIS type, size, precision and scale.
		/// </summary>
		public class ColumnData
		{
			public string Name;
			public int Index;
			public DataType Type;
			public int Size;
			public int Precision;
			public int Scale;
		}
	}
}
