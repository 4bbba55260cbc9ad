#!/bin/sh
# The setup step: writes the registry values that the product's setup writes, as it would on Windows, into Mono's
# registry (HKLM lives in the LocalMachine folder of $MONO_REGISTRY_PATH, else Mono's own /etc/mono/registry):
#   HKLM\SOFTWARE\Microsoft\CloudIntegration            DisableTelemetry = 0 (telemetry reads it at each Initialize)
#   HKLM\SOFTWARE\WelreRio\SQL Server 2014 Integration Services+   InstallFolder = the install folder (its js/ holds
#   the scripts the JavaScript task and component Include()); by default the runtime's build folder.
#   ... AddressFolder = the same folder (it holds the address reference data, NetAddress.ref and zipdata.txt).
# Usage: ./setup.sh [install folder]
set -e
cd "$(dirname "$0")"
WELRERIO_INSTALL_FOLDER=$(mkdir -p "${1:-013_WelreRio/bin/Debug/net48}" && cd "${1:-013_WelreRio/bin/Debug/net48}" && pwd)
mkdir -p "$WELRERIO_INSTALL_FOLDER/REST"   # the REST connection's configuration folder, which it watches
export WELRERIO_INSTALL_FOLDER
csharp -e '
Microsoft.Win32.Registry.SetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\CloudIntegration", "DisableTelemetry", 0);
Microsoft.Win32.Registry.SetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\WelreRio\SQL Server 2014 Integration Services+", "InstallFolder", System.Environment.GetEnvironmentVariable("WELRERIO_INSTALL_FOLDER"));
Microsoft.Win32.Registry.SetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\WelreRio\SQL Server 2014 Integration Services+", "AddressFolder", System.Environment.GetEnvironmentVariable("WELRERIO_INSTALL_FOLDER"));'
echo "registry: DisableTelemetry = 0, InstallFolder = AddressFolder = $WELRERIO_INSTALL_FOLDER"
