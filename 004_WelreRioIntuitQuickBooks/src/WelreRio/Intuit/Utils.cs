/*
 * Decides if a type is supported for an app and version, using an embedded comma-separated
 * resource read into a static table on the first call. A listed type passes only if its entry
 * contains the app text and one of the pipe-separated versions.
 */
using System;
using System.IO;
using System.Reflection;
using System.Collections;

namespace WelreRio.Intuit
{
	public class Utils
	{
        private static Hashtable g_qbReference = null;

        public static bool IsQbTypeSupported(string type, string app, string version)
        {
            bool b = false;

            if ( g_qbReference == null )
            {
                g_qbReference = new Hashtable();

                Assembly assembly = Assembly.GetExecutingAssembly();
                Stream stream = assembly.GetManifestResourceStream("WelreRio.Intuit.Reference.txt");

                using (StreamReader qbReference = new StreamReader(stream))
                {
                    while (!qbReference.EndOfStream)
                    {
                        string record = qbReference.ReadLine();
                        int i = record.IndexOf(",");
                        // Each line must hold a comma; the key is the text before the first one,
                        // and a repeated key keeps the last line's value.
                        g_qbReference[record.Substring(0,i)] = record.Substring(i+1);
                    }
                }
            }

            string value = (string)g_qbReference[type];

            if (!String.IsNullOrEmpty(value))
            {
                //Check apps.
                if (value.Contains(app))
                {
                    // Matching is by substring, so for version "2|3" the type passes if its entry
                    // contains "2" or "3".
                    foreach (String vi in version.Split(new string[] { "|" }, StringSplitOptions.None))
                    {
                        if (value.Contains(vi))
                        {
                            b = true;
                            break;
                        }
                    }
                }
            }
            else 
            { 
                // Types with no entry or empty entry text count as supported.
                b = true; 
            }
            
            return b;
        }
	}
}
