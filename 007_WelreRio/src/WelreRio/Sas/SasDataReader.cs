using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using WelreRio.Sas.SqlQuery;

namespace WelreRio.Sas
{
	/// <summary>
	/// Forward-only reader over the observations of a dataset that a <see cref="SasCommand"/> selected.
	/// Each field's value is the observation's <see cref="Cell"/>.
	/// </summary>
	public class SasDataReader : DbDataReader
	{
		private readonly SasDataSet _dataSet;
		private readonly List<int> _fields;
		private IEnumerator<Observation> _observations;
		private Observation _current;
		private bool _closed;

		internal SasDataReader(SasDataSet dataSet, string[] variables, List<WhereClause> whereClauses)
		{
			_dataSet = dataSet;
			_observations = dataSet.GetEnumerator(variables, whereClauses);

			_fields = new List<int>();
			for (int i = 0; i < dataSet.Variables.Count; i++)
				if (variables == null || dataSet.GetVariableIndex(variables).Contains(i))
					_fields.Add(i);
		}

		/// <summary>
		/// The dataset being read.
		/// </summary>
		public SasDataSet SasDataSet { get { return _dataSet; } }

		public override bool Read()
		{
			if (_closed || !_observations.MoveNext())
			{
				_current = null;
				return false;
			}
			_current = _observations.Current;
			return true;
		}

		public override void Close()
		{
			if (_closed)
				return;
			_closed = true;
			_observations.Dispose();
			_dataSet.Dispose();
		}

		public override int FieldCount { get { return _fields.Count; } }
		public override bool HasRows { get { return _dataSet.Observations.Count > 0 || _dataSet.TotalObservations > 0; } }
		public override bool IsClosed { get { return _closed; } }
		public override int Depth { get { return 0; } }
		public override int RecordsAffected { get { return -1; } }
		public override bool NextResult() { return false; }

		public override string GetName(int ordinal)
		{
			return _dataSet.Variables[_fields[ordinal]].Name;
		}

		public override int GetOrdinal(string name)
		{
			for (int i = 0; i < _fields.Count; i++)
				if (string.Equals(GetName(i), name, StringComparison.OrdinalIgnoreCase))
					return i;
			throw new IndexOutOfRangeException(name);
		}

		public override Type GetFieldType(int ordinal)
		{
			return _dataSet.Variables[_fields[ordinal]].VariableType == SasVariableType.Numeric ? typeof(double) : typeof(string);
		}

		public override string GetDataTypeName(int ordinal)
		{
			return _dataSet.Variables[_fields[ordinal]].VariableType.ToString();
		}

		/// <summary>
		/// The cell of the current observation at the given field.
		/// </summary>
		public override object GetValue(int ordinal)
		{
			return _current.Cells[ordinal];
		}

		public override int GetValues(object[] values)
		{
			int count = Math.Min(values.Length, FieldCount);
			for (int i = 0; i < count; i++)
				values[i] = GetValue(i);
			return count;
		}

		public override object this[int ordinal] { get { return GetValue(ordinal); } }
		public override object this[string name] { get { return GetValue(GetOrdinal(name)); } }

		private object CellValue(int ordinal) { return _current.Cells[ordinal].Value; }

		public override bool IsDBNull(int ordinal)
		{
			object value = CellValue(ordinal);
			return value == null || (value is double && double.IsNaN((double)value));
		}

		public override bool GetBoolean(int ordinal) { return Convert.ToBoolean(CellValue(ordinal)); }
		public override byte GetByte(int ordinal) { return Convert.ToByte(CellValue(ordinal)); }
		public override char GetChar(int ordinal) { return Convert.ToChar(CellValue(ordinal)); }
		public override DateTime GetDateTime(int ordinal) { return Convert.ToDateTime(CellValue(ordinal)); }
		public override decimal GetDecimal(int ordinal) { return Convert.ToDecimal(CellValue(ordinal)); }
		public override double GetDouble(int ordinal) { return Convert.ToDouble(CellValue(ordinal)); }
		public override float GetFloat(int ordinal) { return Convert.ToSingle(CellValue(ordinal)); }
		public override Guid GetGuid(int ordinal) { return new Guid(GetString(ordinal)); }
		public override short GetInt16(int ordinal) { return Convert.ToInt16(CellValue(ordinal)); }
		public override int GetInt32(int ordinal) { return Convert.ToInt32(CellValue(ordinal)); }
		public override long GetInt64(int ordinal) { return Convert.ToInt64(CellValue(ordinal)); }
		public override string GetString(int ordinal) { return Convert.ToString(CellValue(ordinal)); }

		public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length)
		{
			throw new NotSupportedException();
		}

		public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length)
		{
			throw new NotSupportedException();
		}

		public override IEnumerator GetEnumerator()
		{
			return new DbEnumerator(this);
		}
	}
}
