/*
 * Lets a COM caller run a Jurassic script function, with the XMLHttpRequest as its argument, when
 * the object's default dispatch member is invoked.
 */
using Jurassic.Library;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class OnReadyStateChangeHandler
    {
        private XMLHttpRequest request;
        private FunctionInstance function;

        public OnReadyStateChangeHandler(XMLHttpRequest request, FunctionInstance function)
        {
            this.request = request;
            this.function = function;
        }

        /// <summary>
        /// DispId 0 makes Handle the default member, and it always returns 0.
        /// </summary>
        [DispId(0)]
        public object Handle()
        {
            function.Call(request);
            return 0;
        }
    }
}
