/*
 * Checks that saving an add-on's scheme details twice leaves one UXScheDeta row with the later
 * values, including a quote in the text, and that an add-on never saved reads back as null.
 */
using Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI;
using Bralerio.AppServices.DataAccess.IDAL.VMGold.MI;
using Xunit;

public class AddonLicenseTypeDALTests : DbTest
{
	[Fact]
	public void SavesSchemeDetailsThenUpdatesThemAndReadsThemBack()
	{
		IAddonLicenseTypeDAL dal = new AddonLicenseTypeDAL(Data);
		Assert.True(dal.SaveAddonLicenseInfo("SMS", "first", "17/Dec/2026"));
		Assert.True(dal.SaveAddonLicenseInfo("SMS", "it's second", "18/Dec/2026"));

		Assert.Equal("it's second", dal.GetAddonLicenseInfo("SMS")["ExtrInfo"]);
		Assert.Equal("18/Dec/2026", dal.GetAddonLicenseInfo("SMS")["NAVUpto"]);
		Assert.Equal(1, Data.GetDataTable("SELECT * FROM UXScheDeta").Rows.Count);
		Assert.Null(dal.GetAddonLicenseInfo("Portfolio"));
	}
}
