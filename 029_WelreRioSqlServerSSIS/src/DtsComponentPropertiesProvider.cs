/*
 * Presents a data flow task host as a DtsContainer whose Properties list only one component's
 * properties. The base container is the object that UtilsUI.GetField returns for the task host's
 * "container" field. The constructor reflects on DtsProperties for its non-public constructor
 * taking an IDTSProperties100 and passes it a DtsComponentProperties filter over the task host's
 * inner property collection. Expression reads and writes go straight to the task host.
 */
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using System.Reflection;

namespace WelreRio.SqlServer.SSIS
{
    public class DtsComponentPropertiesProvider : DtsContainer, IDTSPropertiesProvider
    {
        private TaskHost taskHost;
        private Microsoft.SqlServer.Dts.Runtime.DtsProperties properties;

        public DtsComponentPropertiesProvider(
          IDTSComponentMetaData100 componentMetadata,
          TaskHost taskHost)
          : base(UtilsUI.GetField((object)taskHost, "container") as Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSContainer100)
        {
            this.taskHost = taskHost;
            // GetConstructor returns null if no such constructor exists, and the Invoke call below
            // would then throw a NullReferenceException.
            ConstructorInfo constructor = typeof(Microsoft.SqlServer.Dts.Runtime.DtsProperties).GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic, (Binder)null, new System.Type[1]
            {
        typeof (Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSProperties100)
            }, (ParameterModifier[])null);
            this.properties = (Microsoft.SqlServer.Dts.Runtime.DtsProperties)constructor.Invoke(new object[1]
            {
         (object) new DtsComponentProperties( componentMetadata, (Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSProperties100) UtilsUI.GetField(taskHost.Properties, "properties"))
           });
        }

        public Microsoft.SqlServer.Dts.Runtime.DtsProperties Properties => this.properties;

        /// <summary>
        /// Property names are passed to the task host unchanged and are not checked against the
        /// filtered list.
        /// </summary>
        public string GetExpression(string propertyName) => this.taskHost.GetExpression(propertyName);

        public void SetExpression(string propertyName, string expression) => this.taskHost.SetExpression(propertyName, expression);
    }
}
