/*
 * Lookup helpers for SSIS metadata collections that return null instead of throwing. One finds a
 * custom property by name and swallows any indexer exception. The others find the first input or
 * output column bound to a given external metadata column ID by linear scan.
 */
using System;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
	internal static class ExtensionMethods 
	{
		public static IDTSCustomProperty90 GetObjectByName(this IDTSCustomPropertyCollection90 collection, string name)
		{
			IDTSCustomProperty90 prop = null;
			try
			{
				prop = collection[name];
			}
			catch(Exception)
			{
			}
			return prop;
		}

		public static IDTSInputColumn90 GetInputColumnByExternalID(this IDTSInputColumnCollection90 collection, int externalID)
		{
			IDTSInputColumn90 foundObj = null;
			foreach(IDTSInputColumn90 obj in collection)
			{
				if(obj.ExternalMetadataColumnID == externalID)
				{
					foundObj = obj;
					break;
				}
			}
			return foundObj;
		}

		public static IDTSOutputColumn90 GetOutputColumnByExternalID(this IDTSOutputColumnCollection90 collection, int externalID)
		{
			IDTSOutputColumn90 foundObj = null;
			foreach(IDTSOutputColumn90 obj in collection)
			{
				if(obj.ExternalMetadataColumnID == externalID)
				{
					foundObj = obj;
					break;
				}
			}
			return foundObj;
		}
	}
}
