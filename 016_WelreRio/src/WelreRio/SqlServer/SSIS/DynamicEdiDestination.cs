#region Using directives

using System;

using System.IO;







using Microsoft.SqlServer.Dts.Runtime.Wrapper;

using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

using WelreRio.SqlServer.SSIS.Res;

#endregion

namespace WelreRio.SqlServer.SSIS
{
	public partial class DataFlowTaskPlus
	{
		internal sealed class DynamicEdiDestination : DynamicCompositeDestination
		{
			#region Constants

			internal static class Consts
			{
				public const string Configuration = "Configuration";
			}

			#endregion

			public const string Clsid = "WelreRio.SqlServer.SSIS.EDIDestination";

			private const int E_SCHEMAPARSEFAILED = unchecked((int)0xC002F304);

			//current custom property
			private string m_curEdiMap = null;

			public DynamicEdiDestination(MainPipe pipe, IDTSConnections100 connections, 
				IDTSVariableDispenser100 dispenser, IDTSComponentEvents100 events,
				IDTSLogging100 log, DynamicComponentProperties properties)
					: base(pipe, connections, dispenser, events, log, properties) { }

			public override void Setup()
			{
				//with new file connection approach the design time destination gets initialized
				//at insert time, which means cozymap is not assigned yet, hence creating the
				//design time file on the fly and have a mapping there

				string edimapConn = (string)GetProperty(Res2.Conf_ConfigurationFile);
				// The file is read again on every Setup, so edits made after design time are
				// picked up.
				string mappingXml = File.ReadAllText(GetFileConnection(edimapConn));

				//make sure the schema gets parsed correctly
				try
				{
					CozyMap.parseMappingModel(new StringReader(mappingXml));
				}
				catch (Exception exc) 
				{
					bool cancel;
					ErrorSupport.FireErrorWithArgs(E_SCHEMAPARSEFAILED, out cancel, exc.Message);
					// The detailed error has already been fired. The empty exception only aborts
					// setup.
					throw new Exception();
				}

				//update CozyMap Custom Property with mapping
				m_curEdiMap = (string)(ComponentMetaData.CustomPropertyCollection[CultureInfos.CozyMapXml].Value);
				ComponentMetaData.CustomPropertyCollection[CultureInfos.CozyMapXml].Value = mappingXml;

				// The property has to hold the new mapping before base setup runs, because base
				// setup configures columns from it.
				base.Setup();
			}

			protected override void Restore()
			{
				ComponentMetaData.CustomPropertyCollection[CultureInfos.CozyMapXml].Value = m_curEdiMap;

				base.Restore();
			}
		}//DynamicEdiDestination
	}

}//namespace
