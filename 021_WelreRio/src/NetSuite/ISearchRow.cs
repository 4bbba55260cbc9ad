/*
 * The fields of one search row type, plus a method that reads a field's value from a row object.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.NetSuite{
	[Guid("0AFFE958-6B0D-475F-8379-B5C8815AFBF6"), ComVisible(true)]
	public interface ISearchRow
	{
		string Record
		{
			get;
		}

		IField[] GetFields();
		object GetFieldValue(object searchRow, string field);
	}
}
