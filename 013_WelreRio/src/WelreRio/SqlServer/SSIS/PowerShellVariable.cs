using System;
using System.ComponentModel;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Wrapper class for native Variable class.
    /// </summary>
    public class PowerShellVariable
    {
        /// <summary>
        /// The wrapper keeps only the dispenser and the name; the Variable itself is held only
        /// while a lock is open.
        /// </summary>
        private VariableDispenser variableDispenser;

        private string name;
        private int lockingCount = 0;
        private Variables variables;
        private Variable variable;
        private bool lockedForWrite;

        /// <summary>
        /// Constructor method.
        /// </summary>
        /// <param name="variableDispenser"></param>
        /// <param name="name"></param>
        public PowerShellVariable(VariableDispenser variableDispenser, string name)
        {
            this.variableDispenser = variableDispenser;
            this.name = name;
        }

        /// <summary>
        /// Locks the variable for read
        /// </summary>
        public void LockShared()
        {
            Lock(false);
        }

        /// <summary>
        /// Locks the variable for write
        /// </summary>
        public void LockExclusive()
        {
            // An exclusive lock is refused while any lock is held, even a write lock, which Lock
            // itself would let nest.
            if (lockingCount > 0)
                throw new InvalidOperationException(Res.PowerShell.ExclusiveLockingNotAllowed);
            Lock(true);
        }

        /// <summary>
        /// Locks the variable (for write or read) if it's not already locked
        /// </summary>
        /// <param name="wantWrite"></param>
        private void Lock(bool wantWrite)
        {
            // Every Lock call must be matched by exactly one MakeUnlock; only the first call in a
            // nesting actually takes a dispenser lock, and a write inside a read lock is refused.
            if (lockingCount != 0)
            {
                if (wantWrite && !lockedForWrite)
                    throw new InvalidOperationException(Res.PowerShell.ExclusiveLockingNotAllowed);
                lockingCount++;
                return;
            }

            if (wantWrite)
            {
                //locks for write
                variableDispenser.LockOneForWrite(name, ref variables);
                // The collection returned by the dispenser is kept so MakeUnlock can release the
                // same lock later.
                variable = variables[name];
            }
            else
            {
                //locks for read
                variableDispenser.LockOneForRead(name, ref variables);
                variable = variables[name];
            }
            // Counted only once the dispenser lock is held.
            lockedForWrite = wantWrite;
            lockingCount++;
        }

        /// <summary>
        /// Unlocks the variable
        /// </summary>
        public void MakeUnlock()
        {
            // Releases the dispenser lock only when the count drops back to zero; calling this
            // without a matching Lock drives the count negative, and calling it before any lock
            // leaves variables null.
            if (--lockingCount == 0)
            {
                variables.Unlock();
                variable = null;
                variables = null;
            }
        }

        #region "public read-write properties"

        /// <summary>
        /// Gets or sets Variable's value
        /// </summary>
        public object Value
        {
            // Each property accessor takes and releases its own lock, so two reads in a row may
            // see different values unless the caller holds LockShared around them.
            get
            {
                //locks for read
                Lock(false);
                //retrieves value
                object x = variable.Value;
                //unlocks
                MakeUnlock();
                //return value
                return x;
            }
            // Takes a write lock for this one assignment; if the caller holds a shared lock
            // through LockShared, the write is refused.
            set
            {
                Lock(true);
                try
                {
                    variable.Value = value;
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
                //locks for read
                Lock(false);
                //retrieves value
                object x = variable.GetSensitiveValue();
                //unlocks
                MakeUnlock();
                //return value
                return x;
            }
        }

        /// <summary>
        /// Gets variable type
        /// </summary>
        public string DataType
        {
            get
            {
                Lock(false);
                string x = variable.DataType.ToString();
                MakeUnlock();
                return x;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this Variable raises a changed event
        /// </summary>
        public bool RaiseChangedEvent
        {
            get
            {
                Lock(false);
                bool x = variable.RaiseChangedEvent;
                MakeUnlock();
                return x;
            }
            set
            {
                Lock(true);
                variable.RaiseChangedEvent = value;
                MakeUnlock();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this Variable evaluates as an expression at evaluation time
        /// </summary>
        public bool EvaluateAsExpression
        {
            get
            {
                Lock(false);
                bool x = variable.EvaluateAsExpression;
                MakeUnlock();
                return x;
            }
            set
            {
                Lock(true);
                variable.EvaluateAsExpression = value;
                MakeUnlock();
            }
        }

        /// <summary>
        /// Gets a collection of user-defined properties
        /// </summary>
        public object VarProperties  //to avoid ambiguity with .Properties
        {
            get
            {
                Lock(false);
                DtsProperties x = variable.Properties;
                MakeUnlock();
                return x;
            }
        }

        /// <summary>
        /// Gets or sets Variable's expression
        /// </summary>
        public string Expression
        {
            get
            {
                Lock(false);
                string x = variable.Expression;
                MakeUnlock();
                return x;
            }
            set
            {
                Lock(true);
                variable.Expression = value;
                MakeUnlock();
            }
        }

        /// <summary>
        /// Gets a boolean value indicating if this Variable is system-created
        /// </summary>
        public bool SystemVariable
        {
            get
            {
                Lock(false);
                bool x = variable.SystemVariable;
                MakeUnlock();
                return x;
            }
        }

        /// <summary>
        /// Gets or sets Variable's namespace
        /// </summary>
        public string Namespace
        {
            get
            {
                Lock(false);
                string x = variable.Namespace;
                MakeUnlock();
                return x;
            }
            set
            {
                Lock(true);
                variable.Namespace = value;
                MakeUnlock();
            }
        }

        /// <summary>
        /// Gets or sets a boolean value indicating if this variable is read-only
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                Lock(false);
                bool x = variable.ReadOnly;
                MakeUnlock();
                return x;
            }
            set
            {
                Lock(true);
                variable.ReadOnly = value;
                MakeUnlock();
            }
        }

        /// <summary>
        /// Gets a reference to the container with this Variable
        /// </summary>
        public object Parent
        {
            get
            {
                Lock(false);
                DtsContainer x = variable.Parent;
                MakeUnlock();
                return x;
            }
        }

        /// <summary>
        /// Gets Variable's Id
        /// </summary>
        public string ID
        {
            get
            {
                Lock(false);
                string x = variable.ID;
                MakeUnlock();
                return x;
            }
        }

        /// <summary>
        /// Gets or sets Variable's name
        /// </summary>
        public string Name
        {
            get
            {
                Lock(false);
                string x = variable.Name;
                MakeUnlock();
                return x;
            }
            set
            {
                Lock(true);
                variable.Name = value;
                MakeUnlock();
            }
        }

        /// <summary>
        /// Gets Variable's CreationName
        /// </summary>
        public string CreationName
        {
            get
            {
                Lock(false);
                string x = variable.CreationName;
                MakeUnlock();
                return x;
            }
        }

        /// <summary>
        /// Gets or sets the Variable's description
        /// </summary>
        public string Description
        {
            get
            {
                Lock(false);
                string x = variable.Description;
                MakeUnlock();
                return x;
            }
            set
            {
                Lock(true);
                variable.Description = value;
                MakeUnlock();
            }
        }

        /// <summary>
        /// Gets or sets the site on which the Variable is running
        /// </summary>
        public object Site
        {
            get
            {
                Lock(false);
                ISite x = variable.Site;
                MakeUnlock();
                return x;
            }
            set
            {
                Lock(true);
                // A value that is not an ISite is stored as null.
                variable.Site = value as ISite;
                MakeUnlock();
            }
        }

        /// <summary>
        /// Gets or sets a boolean value indicating whether this package object should be included in the debug dump
        /// </summary>
        public bool IncludeInDebugDump
        {
            get
            {
                Lock(false);
                bool x = variable.IncludeInDebugDump;
                MakeUnlock();
                return x;
            }
            set
            {
                Lock(true);
                variable.IncludeInDebugDump = value;
                MakeUnlock();
            }
        }

        /// <summary>
        /// Gets the qualified name of the object, including the namespace.
        /// </summary>
        public string QualifiedName
        {
            get
            {
                Lock(false);
                string x = variable.QualifiedName;
                MakeUnlock();
                return x;
            }
        }

        #endregion

        #region "public read-only methods"

        /// <summary>
        /// Forces release regardless of the nesting count, so a script that left locks open does
        /// not keep the variable locked after the run; the count is reset to zero so the next Lock
        /// takes a fresh dispenser lock.
        /// </summary>
        public void UnlockAfterExecution()
        {
            // Does nothing when no lock is held, so it can be called on every cached wrapper.
            if (variables != null && variables.Locked)
            {
                variables.Unlock();
                variable = null;
                variables = null;
                lockingCount = 0;
            }
        }

        public string GetExecutionPath()
        {
            Lock(false);
            string x = variable.GetExecutionPath();
            MakeUnlock();
            return x;
        }

        public string GetExpression(string propertyName)
        {
            Lock(false);
            string x = variable.GetExpression(propertyName);
            MakeUnlock();
            return x;
        }

        public string GetPackagePath()
        {
            Lock(false);
            string x = variable.GetPackagePath();
            MakeUnlock();
            return x;
        }

        public void SetExpression(string propertyName, string expression)
        {
            Lock(true);
            variable.SetExpression(propertyName, expression);
            MakeUnlock();
        }

        #endregion
    }
}
