/*
 * Wraps one SSIS variable, named at construction, and takes the lock on it through the
 * VariableDispenser whenever a property or method touches it. A counted lock lets calls nest: only
 * the outermost lock decides between shared and exclusive, and only the matching last unlock
 * releases the locked collection. Callers can hold the lock across several accesses by calling
 * LockShared or LockExclusive first and MakeUnlock afterwards. Each accessor locks, reads or
 * writes the variable, and unlocks. UnlockAfterExecution drops any lock still held, whatever the
 * nesting depth.
 */
using System;
using System.ComponentModel;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Class for reading/writing share/exclusive variable locking
    /// and allowing reentrance of variable locking.
    /// </summary>
    public class PowerShellVariable
    {
        /// <summary>
        /// Dispenser and name are fixed at construction and used to lock the variable again each
        /// time the count rises from zero.
        /// </summary>
        VariableDispenser m_variableDispenser;
        string m_name;

        /// <summary>
        /// Nesting depth of the current lock; zero means nothing is held.
        /// </summary>
        int nLock;

        /// <summary>
        /// Collection returned by the dispenser; while non-null and locked it is what holds the
        /// lock, and Unlock on it releases the variable.
        /// </summary>
        Variables m_variables;
        Variable m_variable;
        /// <summary>
        /// Mode chosen by the outermost lock, which nested calls are checked against.
        /// </summary>
        bool m_forWrite;

        /// <summary>
        /// Neither locks the variable nor checks that it exists; the first access does both through
        /// the dispenser.
        /// </summary>
        public PowerShellVariable(VariableDispenser variableDispenser, string name)
        {
            m_variableDispenser = variableDispenser;
            m_name = name;
        }

        void MakeLock(bool forWrite)
        {
            // A nested call reuses the lock already held; a write request inside a shared lock is
            // refused, because the shared lock could not be upgraded in place.
            if (nLock != 0)
            {
                if (forWrite && !m_forWrite)
                    throw new InvalidOperationException(Res.PowerShell.ExclusiveLockingNotAllowed);
                nLock++;
                return;
            }

            if (forWrite)
            {
                // The dispenser fills m_variables by reference, and the variable is then looked up
                // in it by name.
                m_variableDispenser.LockOneForWrite(m_name, ref m_variables);
                m_variable = m_variables[m_name];
            }
            else
            {
                m_variableDispenser.LockOneForRead(m_name, ref m_variables);
                m_variable = m_variables[m_name];
            }
            // Mode and count are set only after the dispenser call succeeds, so a failed lock
            // leaves the count at zero.
            m_forWrite = forWrite;
            nLock++;
        }

        /// <summary>
        /// Must be paired with MakeUnlock; reads inside still nest, but any setter inside it throws
        /// because it asks for a write lock.
        /// </summary>
        public void LockShared()
        {
            MakeLock(false);
        }

        /// <summary>
        /// Refuses when any lock is already held, even an exclusive one, so it can only be the
        /// outermost lock; after it, nested reads and writes both nest. For example, a Value set
        /// afterwards raises the count from 1 to 2 and back to 1, keeping the lock.
        /// </summary>
        public void LockExclusive()
        {
            if (nLock > 0)
                throw new InvalidOperationException(Res.PowerShell.ExclusiveLockingNotAllowed);
            MakeLock(true);
        }

        /// <summary>
        /// Each lock call needs exactly one matching call here; the collection is released and both
        /// references cleared only when the count returns to zero.
        /// </summary>
        public void MakeUnlock()
        {
            if (--nLock == 0)
            {
                m_variables.Unlock();
                m_variable = null;
                m_variables = null;
            }
        }

        /// <summary>
        /// The value is read or written while the lock is held; the setter releases the lock in a
        /// finally block, so an assignment that throws still unlocks.
        /// </summary>
        public object Value
        {
            get
            {
                MakeLock(false);
                var ret = m_variable.Value;
                MakeUnlock();
                return ret;
            }
            set
            {
                MakeLock(true);
                try
                {
                    m_variable.Value = value;
                }
                finally
                {
                    MakeUnlock();
                }
            }
        }

        public object SensitiveValue
        {
            get
            {
                MakeLock(false);
                // Reads through GetSensitiveValue rather than the Value property.
                object ret = m_variable.GetSensitiveValue();
                MakeUnlock();
                return ret;
            }
        }

        public string DataType
        {
            get
            {
                MakeLock(false);
                // Gives the name of the DataType value as a string.
                string ret = m_variable.DataType.ToString();
                MakeUnlock();
                return ret;
            }
        }

        public bool RaiseChangedEvent
        {
            get
            {
                MakeLock(false);
                bool ret = m_variable.RaiseChangedEvent;
                MakeUnlock();
                return ret;
            }
            set
            {
                MakeLock(true);
                m_variable.RaiseChangedEvent = value;
                MakeUnlock();
            }
        }

        public bool EvaluateAsExpression
        {
            get
            {
                MakeLock(false);
                bool ret = m_variable.EvaluateAsExpression;
                MakeUnlock();
                return ret;
            }
            set
            {
                MakeLock(true);
                m_variable.EvaluateAsExpression = value;
                MakeUnlock();
            }
        }

        public object VarProperties
        {
            get
            {
                MakeLock(false);
                // The properties object is returned after the lock has been released.
                DtsProperties ret = m_variable.Properties;
                MakeUnlock();
                return ret;
            }
        }

        public string Expression
        {
            get
            {
                MakeLock(false);
                string ret = m_variable.Expression;
                MakeUnlock();
                return ret;
            }
            set
            {
                MakeLock(true);
                m_variable.Expression = value;
                MakeUnlock();
            }
        }

        public bool SystemVariable
        {
            get
            {
                MakeLock(false);
                bool ret = m_variable.SystemVariable;
                MakeUnlock();
                return ret;
            }
        }

        public string Namespace
        {
            get
            {
                MakeLock(false);
                string ret = m_variable.Namespace;
                MakeUnlock();
                return ret;
            }
            set
            {
                MakeLock(true);
                m_variable.Namespace = value;
                MakeUnlock();
            }
        }

        public bool ReadOnly
        {
            get
            {
                MakeLock(false);
                bool ret = m_variable.ReadOnly;
                MakeUnlock();
                return ret;
            }
            set
            {
                MakeLock(true);
                m_variable.ReadOnly = value;
                MakeUnlock();
            }
        }

        /// <summary>
        /// The parent container is returned as object after unlocking.
        /// </summary>
        public object Parent
        {
            get
            {
                MakeLock(false);
                DtsContainer ret = m_variable.Parent;
                MakeUnlock();
                return ret;
            }
        }

        public string ID
        {
            get
            {
                MakeLock(false);
                string ret = m_variable.ID;
                MakeUnlock();
                return ret;
            }
        }

        public string Name
        {
            get
            {
                MakeLock(false);
                string ret = m_variable.Name;
                MakeUnlock();
                return ret;
            }
            set
            {
                MakeLock(true);
                m_variable.Name = value;
                MakeUnlock();
            }
        }

        public string CreationName
        {
            get
            {
                MakeLock(false);
                string ret = m_variable.CreationName;
                MakeUnlock();
                return ret;
            }
        }

        public string Description
        {
            get
            {
                MakeLock(false);
                string ret = m_variable.Description;
                MakeUnlock();
                return ret;
            }
            set
            {
                MakeLock(true);
                m_variable.Description = value;
                MakeUnlock();
            }
        }

        public object Site
        {
            get
            {
                MakeLock(false);
                ISite ret = m_variable.Site;
                MakeUnlock();
                return ret;
            }
            set
            {
                MakeLock(true);
                // A value that is not an ISite is stored as null.
                m_variable.Site = value as ISite;
                MakeUnlock();
            }
        }

        public bool IncludeInDebugDump
        {
            get
            {
                MakeLock(false);
                bool ret = m_variable.IncludeInDebugDump;
                MakeUnlock();
                return ret;
            }
            set
            {
                MakeLock(true);
                m_variable.IncludeInDebugDump = value;
                MakeUnlock();
            }
        }

        public string QualifiedName
        {
            get
            {
                MakeLock(false);
                string ret = m_variable.QualifiedName;
                MakeUnlock();
                return ret;
            }
        }

        /// <summary>
        /// Releases the lock and resets the count to zero regardless of nesting depth; when nothing
        /// is locked it changes nothing.
        /// </summary>
        public void UnlockAfterExecution()
        {
            if (m_variables != null && m_variables.Locked)
            {
                m_variables.Unlock();
                m_variable = null;
                m_variables = null;
                nLock = 0;
            }
        }

        public string GetExecutionPath()
        {
            MakeLock(false);
            var ret = m_variable.GetExecutionPath();
            MakeUnlock();
            return ret;
        }

        public string GetExpression(string propertyName)
        {
            MakeLock(false);
            var ret = m_variable.GetExpression(propertyName);
            MakeUnlock();
            return ret;
        }

        public string GetPackagePath()
        {
            MakeLock(false);
            var ret = m_variable.GetPackagePath();
            MakeUnlock();
            return ret;
        }

        /// <summary>
        /// Unlike the getter methods above, this takes an exclusive lock, so it throws inside a
        /// LockShared section.
        /// </summary>
        public void SetExpression(string propertyName, string expression)
        {
            MakeLock(true);
            m_variable.SetExpression(propertyName, expression);
            MakeUnlock();
        }
    }
}
