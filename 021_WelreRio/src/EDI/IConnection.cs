/*
 * Read-only settings of a connection: column length, file path, an edimap configuration with its
 * hash string, and a code page.
 */
using System;
using System.Runtime.InteropServices;
using edicommon;

namespace WelreRio.EDI
{
	[Guid("B00C798D-9B90-49BC-BEEC-BB38A58B1A80"), ComVisible(true)]
	public interface IConnection
	{
        int ColumnLength
        {
            get;
        }

        string FilePath
		{
			get;
		}

		edimap Configuration
		{
			get;
		}

		string ConfigurationHash {
			get;
		}

		int CodePage
		{
			get;
		}
	}
}
