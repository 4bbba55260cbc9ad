using System;
using System.Reflection;

namespace WelreRio.SqlServer.SSIS
{
	internal class AssemblyInfo
	{
		private System.Type myType;

		public AssemblyInfo()
		{
			myType = typeof(AssemblyInfo);
		}
		public string AssemblyName
		{
			get
			{
				return myType.Assembly.GetName().Name.ToString();
			}
		}
		public string AssemblyFullName
		{
			get
			{
				return myType.Assembly.GetName().FullName.ToString();
			}
		}

		public string CodeBase 
		{
			get 
			{
				return myType.Assembly.CodeBase;
			}
		}

		public string Copyright 
		{
			get 
			{
				System.Type myType1 = typeof(System.Reflection.AssemblyCopyrightAttribute);
				object[] objustom =myType.Assembly.GetCustomAttributes(myType1,false);
				System.Reflection.AssemblyCopyrightAttribute myAttribute = (System.Reflection.AssemblyCopyrightAttribute)objustom[0];
				return myAttribute.Copyright;
			}
		}

		public string Company 
		{
			get 
			{
				System.Type myType1 = typeof(System.Reflection.AssemblyCompanyAttribute);
				object[] objustom =myType.Assembly.GetCustomAttributes(myType1,false);
				System.Reflection.AssemblyCompanyAttribute myAttribute = (System.Reflection.AssemblyCompanyAttribute)objustom[0];
				return myAttribute.Company;
			}
		}

		public string Description 
		{
			get 
			{
				System.Type myType1 = typeof(System.Reflection.AssemblyDescriptionAttribute);
				object[] objustom =myType.Assembly.GetCustomAttributes(myType1,false);
				System.Reflection.AssemblyDescriptionAttribute myAttribute = (System.Reflection.AssemblyDescriptionAttribute)objustom[0];
				return myAttribute.Description;
			}
		}

		public string Product 
		{
			get 
			{
				System.Type myType1 = typeof(System.Reflection.AssemblyProductAttribute);
				object[] objustom =myType.Assembly.GetCustomAttributes(myType1,false);
				System.Reflection.AssemblyProductAttribute myAttribute = (System.Reflection.AssemblyProductAttribute)objustom[0];
				return myAttribute.Product;
			}
		}

		public string Title 
		{
			get 
			{
				System.Type myType1 = typeof(System.Reflection.AssemblyTitleAttribute);
				object[] objustom =myType.Assembly.GetCustomAttributes(myType1,false);
				System.Reflection.AssemblyTitleAttribute myAttribute = (System.Reflection.AssemblyTitleAttribute)objustom[0];
				return myAttribute.Title;
			}
		}

		public string Version 
		{
			get 
			{
				return myType.Assembly.GetName().Version.ToString();
			}
		}

		public string FileVersion 
		{
			get 
			{
				System.Type myType1 = typeof(System.Reflection.AssemblyFileVersionAttribute);
				object[] objustom =myType.Assembly.GetCustomAttributes(myType1,false);
				System.Reflection.AssemblyFileVersionAttribute myAttribute = (System.Reflection.AssemblyFileVersionAttribute)objustom[0];
				return myAttribute.Version;
			}
		}
	}
}
