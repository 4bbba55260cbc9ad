using System;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Runs the action of the first Case whose type the value has; later cases are skipped.
	/// </summary>
	internal sealed class TypeSwitch
	{
		private readonly object m_value;
		private bool m_matched;

		public TypeSwitch(object value)
		{
			m_value = value;
		}

		public TypeSwitch Case<T>(Action<T> action)
		{
			if (!m_matched && m_value is T typed)
			{
				m_matched = true;
				action(typed);
			}
			return this;
		}
	}
}
