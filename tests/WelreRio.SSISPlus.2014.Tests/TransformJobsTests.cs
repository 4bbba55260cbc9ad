using System;
using System.IO;
using System.Linq;
using WelreRio.SqlServer.SSIS;
using Xunit;

namespace WelreRio.SSISPlus.Tests
{
    /// <summary>The data-flow transforms, driven behind their licence check on rows the tests make.</summary>
    public class TransformJobsTests
    {
        // The reference data (NetAddress.ref, the address database's zipdata.txt) sits beside the assemblies, where the
        // product's setup points AddressFolder.
        [Fact]
        public void AddressParse_StandardizesEachAddressAgainstTheReferenceDatabase()
        {
            Microsoft.Win32.Registry.SetValue(Utils.RegistryBasePath, "AddressFolder", AppDomain.CurrentDomain.BaseDirectory);
            var flow = new Flow<AddressParse>("", "<Property Name='CheckReferenceDatabase' Value='True'/>");
            var rows = flow.Input(new[] { "AddressIn:DT_WSTR:100" }, new object[] { "123 north Main Street Apt 4, Springfield IL 62701" });

            flow.Write(rows);

            rows.CurrentRow = 0;
            Assert.Equal("123 N MAIN ST APT 4, SPRINGFIELD IL 62701", Flow<AddressParse>.Value(rows, "StandardizedAddress"));
            Assert.Equal("62701", Flow<AddressParse>.Value(rows, "Zip"));
        }
    }
}
