/*
 * Base class for user script components. The host calls these virtual methods from its own
 * design-time overrides, after first making sure the script object exists, and sets HostComponent
 * to itself before applying the script's initial property values. The defaults do nothing, so a
 * script overrides only the events it cares about.
 */
using System.ComponentModel;

using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Pipeline;

namespace WelreRio.SqlServer.SSIS
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ScriptComponentPlus : ScriptComponent
    {
        public ScriptComponentPlus() { }

        public virtual void ProvideComponentProperties() { }
        
        public virtual void OnInputPathAttached(int inputID) { }
        public virtual void OnInputPathDetached(int inputID) { }
        public virtual void OnOutputPathAttached(int outputID) { }
        public virtual void ReinitializeMetaData() { }
        /// <summary>
        /// The host replaces its status with this value only when its own validation passed, so the
        /// default keeps a valid component valid.
        /// </summary>
        public virtual DTSValidationStatus Validate() { return DTSValidationStatus.VS_ISVALID; }

        public Microsoft.SqlServer.Dts.Pipeline.PipelineComponent HostComponent
        {
            get { return host; }
            internal set { host = value; }
        }

        public Connections DesignConnections
        {
            get { return designConnections; }
            internal set { designConnections = value; }
        }


        private Microsoft.SqlServer.Dts.Pipeline.PipelineComponent host;
        private Connections designConnections;
    }
}
