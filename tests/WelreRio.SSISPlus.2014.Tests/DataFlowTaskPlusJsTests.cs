using WelreRio.SqlServer.SSIS;
using Xunit;

namespace WelreRio.SSISPlus.Tests
{
    /// <summary>DataFlowTaskPlus's dynamic JavaScript component.</summary>
    public class DataFlowTaskPlusJsTests
    {
        [Fact]
        public void DataFlowTaskPlus_FindsItsJavaScriptComponentByTheComponentsClsid()
        {
            // A JavaScript component in the task's data flow is hosted by the dynamic component registered under its class id.
            Assert.Equal(typeof(DataFlowTaskPlus.DynamicJavaScriptComponent),
                DataFlowTaskPlus.DynamicComponent.GetClsidType(typeof(JavaScriptComponent).FullName));
        }
    }
}
