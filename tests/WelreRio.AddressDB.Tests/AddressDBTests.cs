using System.Reflection;
using WelreRio.SqlServer.SSIS;
using Xunit;
using DB = WelreRio.AddressDB.AddressDB;

namespace WelreRio.AddressDB.Tests
{
	public class AddressDBTests
	{
		static object Get(object o, string field)
		{
			return o.GetType().GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
		}

		/// <summary>The Address Parse component's reference check (behind its licence check, which Validate runs).</summary>
		[Fact]
		public void AddressParse_ChecksAnAddressAgainstTheReferenceDatabase()
		{
			Assert.True(AddressParse.IsReferenceDatabaseInstalled());
			typeof(AddressParse).GetField("cacheData", BindingFlags.NonPublic | BindingFlags.Static)
				.SetValue(null, Utils.GetCacheManager("address-test"));
			var component = new AddressParse();
			MethodInfo check = typeof(AddressParse).GetMethod("CheckAddress", BindingFlags.NonPublic | BindingFlags.Instance);

			object d = check.Invoke(component, new object[] { "123 north Main Street Apt 4", " Springfield IL 62701" });
			Assert.Equal("High", Get(d, "Quality"));
			Assert.Equal("123 N MAIN ST", Get(d, "AddressStreet"));
			Assert.Equal("APT 4", Get(d, "Suite"));
			Assert.Equal("123 N MAIN ST APT 4, SPRINGFIELD IL 62701", d.GetType().GetMethod("GetStandardized").Invoke(d, null));
			Assert.Equal("62701239", d.GetType().GetMethod("GetBarcode").Invoke(d, null));

			object bad = check.Invoke(component, new object[] { "1 Main St", " Boston IL 62701" });
			Assert.Equal("Low", Get(bad, "Quality"));
			Assert.Equal(AddressParse.ReferenceParseError.InvalidAddress, Get(bad, "ParseError"));
		}

		[Fact]
		public void Parts_ComeBackInTheirFields_AndAWrongCityStateZipIsRefused()
		{
			var db = new DB();
			Assert.Equal(0, db.CheckAddress("", "", "4500 Martin Luther King Boulevard SW Suite 210", "Denver CO 80202"));
			string nbr = "", pre = "", street = "", suffix = "", post = "", secyType = "", secyNbr = "", pob = "", rr = "", hc = "",
				city = "", state = "", zip5 = "", zip4 = "";
			db.GetAddrComp(ref nbr, ref pre, ref street, ref suffix, ref post, ref secyType, ref secyNbr, ref pob, ref rr, ref hc,
				ref city, ref state, ref zip5, ref zip4);
			Assert.Equal(new[] { "4500", "", "MARTIN LUTHER KING", "BLVD", "SW", "STE", "210", "DENVER", "CO", "80202" },
				new[] { nbr, pre, street, suffix, post, secyType, secyNbr, city, state, zip5 });
			string c = "", s = "", z = "";
			db.GetCityStZip(ref c, ref s, ref z);
			Assert.Equal("DENVER CO 80202", c + " " + s + " " + z);

			Assert.Equal(DB.ErrorCodes.XC_BADCSZ, db.CheckAddress("", "", "1 Main St", "Boston CO 80202"));
			Assert.Equal(DB.ErrorCodes.XC_BADNBR, db.CheckAddress("", "", "Main St", "Denver CO 80202"));
			db.Terminate();
		}
	}
}
