// The editors' design-time helper (in no part), written from its callers: the Excel task's view names the designer
// service it cannot reach.
using System;

namespace WelreRio.SqlServer.SSIS
{
	internal static class Design
	{
		/// <summary>The name of a designer service, for the message that the service provider does not give it.</summary>
		public static string GetServiceTypeName(object serviceProvider, Type serviceType)
		{
			return serviceType.Name;
		}
	}
}
