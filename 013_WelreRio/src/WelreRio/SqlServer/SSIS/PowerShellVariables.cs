/*
 * Hands out one PowerShellVariable wrapper per variable name over a single shared
 * VariableDispenser. The wrapper is created on the first lookup and returned again on later
 * lookups, so a lock count taken through one lookup is still in effect on the next. Unlock then
 * releases whatever dispenser locks the cached wrappers still hold.
 */
using System;
using System.Collections.Generic;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Wrapper class for VariableDispenser class
    /// </summary>
    public class PowerShellVariables
    {
        private VariableDispenser variableDispenser;
        /// <summary>
        /// Filled only by the indexer, after the dispenser has confirmed the name, and never
        /// emptied, so wrappers live as long as this object.
        /// </summary>
        private Dictionary<string, PowerShellVariable> cache = new Dictionary<string, PowerShellVariable>();

        public PowerShellVariables(VariableDispenser variableDispenser)
        {
            this.variableDispenser = variableDispenser;
        }

        public PowerShellVariable this[string variableName]
        {
            get
            {
                // Checked on every lookup, cached or not, so a name the dispenser no longer
                // contains throws even if a wrapper for it was cached earlier.
                if (!variableDispenser.Contains(variableName))
                    throw new Exception(string.Format(Res.PowerShell.VariableNameDoesntExists_1P, variableName));
                PowerShellVariable v;
                if (!cache.TryGetValue(variableName, out v))
                {
                    v = new PowerShellVariable(variableDispenser, variableName);
                    cache[variableName] = v;
                }
                return v;
            }
        }

        public bool Contains(string variable)
        {
            return variableDispenser.Contains(variable);
        }

        /// <summary>
        /// Each cached wrapper drops its dispenser lock and resets its count to zero, whatever
        /// nesting was still open; the wrappers stay cached for reuse.
        /// </summary>
        public void Unlock()
        {
            foreach (var variable in cache.Values)
                variable.UnlockAfterExecution();
        }
    }
}
