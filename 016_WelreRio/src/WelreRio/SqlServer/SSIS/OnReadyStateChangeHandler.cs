/*
 * Adapts a Jurassic script function into a COM-visible callback: a call through dispatch ID 0, the
 * default member, runs Handle, which invokes the function with the request as its argument and
 * returns 0.
 */
namespace WelreRio.SqlServer.SSIS
{
	using Jurassic.Library;
	using System.Runtime.InteropServices;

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

		[DispId(0)]
		public object Handle()
		{
			function.Call(request);
			return 0;
		}
	}
}
