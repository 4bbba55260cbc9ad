namespace WelreRio.Sas
{
	using System.Security.Cryptography;
	using CookComputing.XmlRpc;
	using System.Xml.Schema;
	using System.Xml.Xsl;
	using System.Xml.XPath;
	using System.Xml.Serialization;
	using Microsoft.Win32;
	using Org.BouncyCastle.Bcpg.OpenPgp;
	using Org.BouncyCastle.Bcpg;
	using Org.BouncyCastle.Security;

}
