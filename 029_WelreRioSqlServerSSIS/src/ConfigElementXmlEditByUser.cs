using System;
using System.Collections.Generic;
using Microsoft.DataWarehouse.Controls;
using WelreRio.Rest.Configuration;

namespace WelreRio.SqlServer.SSIS
{
	#region ConfigElementXmlEditByUser

	/// <summary>
	/// Launches user XML editor with serialized source object.
	/// After user is done with the editing, it deserializes and copies values back to original object
	/// </summary>
	internal sealed class ConfigElementXmlEditByUser<T>
	{
		/// <summary>
		/// serialized type of element to be renamed for display
		/// for example in "RestConfigurationRequest" -> request will be renamed to parameter
		/// </summary>
		public string RootElementToRename;

		/// <summary>
		/// value to use as rename instead of RootElementToRename
		/// </summary>
		public string RootElementNewName;

		/// <summary>
		/// similar to RootElementToRename, but for child only rename
		/// </summary>
		public string ChildElementToRename;

		/// <summary>
		/// value to use as rename instead of ChildElementToRename
		/// </summary>
		public string ChildElementNewName;

		/// <summary>
		/// launch UI editing for a single element
		/// </summary>
		public bool EditObjectAsXml(object o, string titleName)
		{
			string xmlStr;
			if(!InternalEditXml(o, titleName, out xmlStr))
				return false;

			try
			{
				// deserialize T and copy resulting properties to original object
				T newO = Utils.DeserializeObject<T>(xmlStr, SerializerExtensions.CreationXmlProcessing);
				// Values are copied into o because callers hold the original reference; a replaced
				// object would be lost.
				newO.CopyProperties(o);
				return true;
			}
			catch(Exception ex)
			{
				UtilsUI.ShowException(ex);
			}

			return false;
		}

		/// <summary>
		/// launch UI editing for collection of elements
		/// </summary>
		public bool EditListAsXml(List<T> oList, string titleName)
		{
			// Must be set before the dialog opens so validation checks the text as List<T> rather
			// than T.
			isList = true;

			string xmlStr;
			if(!InternalEditXml(oList, titleName, out xmlStr))
				return false;

			try
			{
				// deserialize List<T> copy to original list to preserve editor internal reference
				List<T> newOList = Utils.DeserializeObject<List<T>>(xmlStr, SerializerExtensions.CreationXmlProcessing);
				// Clearing and refilling keeps the caller's list instance, which the editor still
				// references.
				oList.Clear();
				oList.AddRange(newOList);

				return true;
			}
			catch(Exception ex)
			{
				UtilsUI.ShowException(ex);
			}

			return false;
		}

		/// <summary>
		/// Serializes the object, shows it with display renames applied, and on OK returns the text
		/// with the original element names restored; false means the user cancelled and xmlStr is
		/// not to be used.
		/// </summary>
		bool InternalEditXml(object o, string titleName, out string xmlStr)
		{
			// generate text from DataContract
			xmlStr = Utils.SerializeObject(o, SerializerExtensions.CreationXmlProcessing);
			xmlStr = TrimXmlStr(xmlStr);

			// launch XML editing by user
			using(TextDlg dlg = new TextDlg())
			{
				dlg.Height = 600;
				dlg.Width = 800;
				dlg.Text = "Edit " + titleName + " XML";
				dlg.Format = "XML";
				dlg.TextResult = xmlStr;
				dlg.OnTextValidate += DlgTextValidate;
				if(dlg.ShowDialog() != System.Windows.Forms.DialogResult.OK)
					return false;
				xmlStr = UpdateBackXmlStr(dlg.TextResult);

				// trim extra empty text
				xmlStr = BaseRestConfigurationPage.TrimSimpleXmlElementContent(xmlStr, new string[] { SerializerExtensions.CreationXmlDocumentType });
			}

			return true;
		}

		bool DlgTextValidate(string text, ref string info)
		{
			// is text can be converted back to T
			try
			{
				// Validation runs on the displayed text, so names must be mapped back before
				// trying to deserialize.
				text = UpdateBackXmlStr(text);

				if(isList)
					Utils.DeserializeObject<List<T>>(text, SerializerExtensions.CreationXmlProcessing);
				else
					Utils.DeserializeObject<T>(text, SerializerExtensions.CreationXmlProcessing);

				return true;
			}
			catch(Exception ex)
			{
				// The inner exception usually holds the parser message with position, so it is
				// preferred for the user.
				info = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
				return false;
			}
		}

		/// internal editing to allow List serialization
		bool isList = false;

		string TrimXmlStr(string xmlStr)
		{
			xmlStr = XmlTrim(xmlStr, RootElementToRename, RootElementNewName);
			xmlStr = XmlTrim(xmlStr, ChildElementToRename, ChildElementNewName);
			return xmlStr;
		}

		/// <summary>
		/// Reverses TrimXmlStr so the text deserializes as T again; must use the same four names as
		/// were used for display.
		/// </summary>
		string UpdateBackXmlStr(string xmlStr)
		{
			xmlStr = XmlTrim(xmlStr, RootElementNewName, RootElementToRename);
			xmlStr = XmlTrim(xmlStr, ChildElementNewName, ChildElementToRename);
			return xmlStr;
		}

		/// <summary>
		/// Plain text replacement on opening and closing tags only, so "&lt;name " and
		/// "&lt;name&gt;" match but a longer name sharing the prefix does not; either name being
		/// null leaves the text unchanged.
		/// </summary>
		static string XmlTrim(string xmlStr, string nameFrom, string nameTo)
		{
			string newXmlStrName = xmlStr;
			if(nameFrom != null && nameTo != null)
			{
				newXmlStrName = newXmlStrName.Replace("<" + nameFrom + " ", "<" + nameTo + " ");
				newXmlStrName = newXmlStrName.Replace("<" + nameFrom + ">", "<" + nameTo + ">");
				newXmlStrName = newXmlStrName.Replace("</" + nameFrom + ">", "</" + nameTo + ">");
			}
			return newXmlStrName;
		}
	}

	#endregion
}
