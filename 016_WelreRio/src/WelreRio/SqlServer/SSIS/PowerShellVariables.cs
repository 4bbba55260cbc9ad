/*
 * Hands out one PowerShellVariable per variable name, created on first use and kept for reuse, and
 * can release all of their locks together.
 */
using System.Collections.Generic;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
	public class PowerShellVariables
	{
        private readonly VariableDispenser variableDispenser;
        private readonly Dictionary<string, PowerShellVariable> variables = new Dictionary<string, PowerShellVariable>();

		public PowerShellVariables(VariableDispenser variableDispenser)
		{
            this.variableDispenser = variableDispenser;
        }

        /// <summary>
        /// Throws when the dispenser has no variable of that name; otherwise returns the cached
        /// wrapper, creating and storing it the first time.
        /// </summary>
        public PowerShellVariable this[string variableName]
		{
			get
			{
				if (!variableDispenser.Contains(variableName))
					throw new System.Exception(string.Format(Res.PowerShell.VariableNameDoesntExists_1P, variableName));
				if (!variables.TryGetValue(variableName, out PowerShellVariable variable))
				{
					variable = new PowerShellVariable(variableDispenser, variableName);
					variables[variableName] = variable;
				}
				return variable;
			}
		}

		public bool Contains(string variable)
		{
			return variableDispenser.Contains(variable);
		}

		/// <summary>
		/// Covers only variables that have been fetched through the indexer.
		/// </summary>
		public void Unlock()
		{
			foreach (PowerShellVariable var in variables.Values)
				var.UnlockAfterExecution();
		}
	}
}
