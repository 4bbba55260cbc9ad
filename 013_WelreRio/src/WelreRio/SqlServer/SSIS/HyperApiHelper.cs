/*
 * Starts a Tableau Hyper process with usage telemetry turned off and a parameter dictionary that
 * includes a folder under the user's application data, created if missing. ResolveHyperApiDll has
 * the signature of an assembly-resolve handler and loads one Hyper API assembly from an SDK folder
 * below the install folder.
 */
namespace WelreRio.SqlServer.SSIS
{
	internal static class HyperApiHelper
	{
		internal static Tableau.HyperAPI.HyperProcess SpawnProcess()
		{
			return new Tableau.HyperAPI.HyperProcess(Tableau.HyperAPI.Telemetry.DoNotSendUsageDataToTableau, af.S.A.bme(-516176523), HyperApiHelper.GetProcessParameters());
		}

		private static System.Collections.Generic.Dictionary<string, string> GetProcessParameters()
		{
			// Path.Combine with a single argument returns that argument unchanged, so the folder
			// is simply the concatenated string.
			string folder = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + af.S.A.bme(-516247510));
			if (!System.IO.Directory.Exists(folder))
			{
				System.IO.Directory.CreateDirectory(folder);
			}
			return new System.Collections.Generic.Dictionary<string, string>
			{
				{
					af.S.A.bme(-516247338),
					folder
				},
				{
					af.S.A.bme(-516247356),
					af.S.A.bme(-516247314)
				}
			};
		}

		internal static System.Reflection.Assembly ResolveHyperApiDll(object sender, System.ResolveEventArgs args)
		{
			string sdkBaseFolder = HyperApiHelper.GetSdkBaseFolder();
			System.Reflection.Assembly result;
			// Any other assembly name returns null, which leaves resolution to the runtime or to
			// other handlers.
			if (args.Name.StartsWith(af.S.A.bme(-516247399)))
			{
				result = System.Reflection.Assembly.LoadFrom(System.IO.Path.Combine(sdkBaseFolder, af.S.A.bme(-516247422)));
			}
			else
			{
				result = null;
			}
			return result;
		}

		internal static string GetSdkBaseFolder()
		{
			return System.IO.Path.Combine(Utils.GetInstallFolder(), af.S.A.bme(-516247205));
		}
	}
}
