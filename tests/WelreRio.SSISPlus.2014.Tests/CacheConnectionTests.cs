using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Security;
using Microsoft.SqlServer.Dts.Runtime;
using WelreRio.SqlServer.SSIS;
using Xunit;

namespace WelreRio.SSISPlus.Tests
{
    /// <summary>The AppFabric cache connection manager over the in-memory cache stand-in (stubs/AppFabric).</summary>
    public class CacheConnectionTests
    {
        static ICacheConnection Load(string region)
        {
            var package = new Package();
            package.LoadFromXML("<Package Name='p'><Connection Name='c' Type='" + SecurityElement.Escape(typeof(CacheConnectionManager).AssemblyQualifiedName) + "' " +
                "ConnectionString='Configuration=cluster-tests;Cache=orders;Region=" + region + ";RetainSameConnection=False;'/></Package>", null);
            var manager = (CacheConnectionManager)package.Connections["c"].InnerObject;
            // The manager checks the licence before it hands out the connection.
            Assert.Throws<LicenseException>(() => package.Connections["c"].AcquireConnection(null));
            // Behind the check: the connection it holds.
            return (ICacheConnection)typeof(CacheConnectionManager).GetField("m_connection", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(manager);
        }

        [Fact]
        public void CacheConnection_SharesItsRegionsItemsThroughTheCluster_AndClearsOnlyItsRegion()
        {
            ICacheConnection writer = Load("east"), reader = Load("east"), other = Load("west");
            var east = (IDictionary)writer.Connect();
            var west = (IDictionary)other.Connect();
            east.Add(7, "seven");
            east["8"] = "eight";
            west["7"] = "sept";

            // Another connection of the same cluster, cache and region sees the items, keyed by their text.
            var read = (IDictionary)reader.Connect();
            Assert.Equal("seven", read["7"]);
            Assert.True(read.Contains(8));
            var items = new SortedDictionary<string, object>();
            foreach (DictionaryEntry e in read)
                items.Add((string)e.Key, e.Value);
            Assert.Equal(new[] { "7", "8" }, new List<string>(items.Keys).ToArray());

            read.Remove("7");
            Assert.False(east.Contains("7"));
            east.Clear();
            Assert.False(read.Contains("8"));
            Assert.Equal("sept", west["7"]);

            // Not retained: closing drops the connection, and the next Connect builds a new one.
            writer.Close();
            Assert.False(writer.IsConnected());
            Assert.NotSame(east, writer.Connect());

            // Retained: Close keeps the connection, and Dispose drops it.
            writer.RetainSameConnection = true;
            writer.Close();
            Assert.True(writer.IsConnected());
            ((System.IDisposable)writer).Dispose();
            Assert.False(writer.IsConnected());
        }

        [Fact]
        public void CacheConnection_WithNoRegion_ListsItsItems()
        {
            var cache = (IDictionary)Load("").Connect();
            cache["k"] = "v";
            var keys = new List<object>();
            foreach (DictionaryEntry e in cache)
                keys.Add(e.Key);
            Assert.Equal(new object[] { "k" }, keys.ToArray());
        }
    }
}
