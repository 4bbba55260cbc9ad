using System.Collections.Generic;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>Type names of the designer editors the SharePoint source puts on its properties.</summary>
	internal static class ResrcPaths
	{
		public const string SpSourceViewConverter = "WelreRio.SqlServer.SSIS.SharePointViewsEditor, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea";
		public const string CamlExEditor = "WelreRio.SqlServer.SSIS.CamlBuilderEditor";
	}

	/// <summary>
	/// The JSON body of a list item's form update: the field name/value pairs under "formValues" (the
	/// SharePoint destination's REST update, whose answer it reads as FieldName/hasException/errorMessage).
	/// </summary>
	internal sealed class Dict<T> : Dictionary<string, T>
	{
		public Dict(T formValues)
		{
			this["formValues"] = formValues;
		}
	}
}
