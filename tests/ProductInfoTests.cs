/*
 * Tests the product limit lookups and checks against a newly built database. Each test stores
 * product 1 through AddProduct, which writes its rows with the base Sql helper. It then asks an
 * IProductInfoDAL about that product and compares the answers with values worked out from the
 * inserted limits.
 */
using System;
using System.Data;
using Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI;
using Bralerio.AppServices.DataAccess.IDAL.VMGold.MI;
using Xunit;

public class ProductInfoTests : DbTest
{
	/// <summary>
	/// Each read builds a new ProductInfo over the base class's Data.
	/// </summary>
	private IProductInfoDAL Product => new ProductInfo(Data);

	/// <summary>
	/// Stores product 1 with 5 as the minimum term, sum and age, and with maximum as all three
	/// maxima, so one number moves every upper limit at once.
	/// </summary>
	private void AddProduct(int maximum = 60, bool termPTSame = true, int premCeasAge = 70, bool inForce = true)
	{
		// OleDb binds the ? placeholders by position: three copies of maximum, then termPTSame,
		// premCeasAge and inForce. Allowed modes are 'YHQ' and the product takes effect on 1 Apr
		// 2020.
		Sql("INSERT INTO UXProdMast (ProdID, MiniTerm, MaxiTerm, MiniSum, MaxiSum, MiniAge, MaxiAge, TermPTSame, PremCeasAge, InForce, EffeDate, ModeAllo) VALUES (1, 5, ?, 5, ?, 5, ?, ?, ?, ?, #1/Apr/2020#, 'YHQ')",
			maximum, maximum, maximum, termPTSame, premCeasAge, inForce);
		// Premium limits exist only for yearly mode 'Y'.
		Sql("INSERT INTO UXProdPremLimi (ProdID, [Mode], MiniPrem, MaxiPrem) VALUES (1, 'Y', 5, ?)", maximum);
	}

	[Fact]
	public void GivesTheProductsLimits()
	{
		AddProduct();
		// Terms and ages come back as int, sums and premiums as double.
		Assert.Equal(new object[] { 5, 60, 5.0, 60.0, 5.0, 60.0, 5, 60 }, new object[] { Product.GetProdMinTerm(1), Product.GetProdMaxTerm(1), Product.GetProdMinSum(1),
			Product.GetProdMaxSum(1), Product.GetProdMinPrem(1, "Y"), Product.GetProdMaxPrem(1, "Y"), Product.GetProdMinAge(1), Product.GetprodMaxAge(1) });
	}

	/// <summary>
	/// 30 and 60 lie inside 5..60, 61 is above it and 4 is below the minimum. With a maximum of 0,
	/// 99 still passes, so zero is expected to act as no upper limit, while the out value still
	/// reports 0.
	/// </summary>
	[Theory]
	[InlineData(30, 60, true)]
	[InlineData(60, 60, true)]
	[InlineData(61, 60, false)]
	[InlineData(4, 60, false)]
	[InlineData(99, 0, true)]
	public void ChecksTermSumPremiumAndAgeAgainstTheLimits(int value, int maximum, bool valid)
	{
		AddProduct(maximum);
		Assert.Equal(valid, Product.ValidProdTerm(1, value, out int minTerm, out int maxTerm));
		Assert.Equal(valid, Product.ValidProdSum(1, value, out double minSum, out double maxSum));
		Assert.Equal(valid, Product.ValidProdPrem(1, value, "Y", out double minPrem, out double maxPrem));
		Assert.Equal(valid, Product.ValidProdAge(1, value, out int minAge, out int maxAge));
		Assert.Equal(new object[] { 5, maximum, 5.0, (double)maximum, 5.0, (double)maximum, 5, maximum }, new object[] { minTerm, maxTerm, minSum, maxSum, minPrem, maxPrem, minAge, maxAge });
	}

	/// <summary>
	/// When TermPTSame is set, premium term 15 fails against term 20, and when it is not set the
	/// same pair passes.
	/// </summary>
	[Theory]
	[InlineData(true, 20, 20, true)]
	[InlineData(true, 20, 15, false)]
	[InlineData(false, 20, 15, true)]
	public void ValidPremTermWantsTheTermWhenTheProductSaysSo(bool termPTSame, int term, int premTerm, bool valid)
	{
		AddProduct(termPTSame: termPTSame);
		Assert.Equal(valid, Product.ValidPremTerm(1, term, premTerm));
	}

	/// <summary>
	/// At age 40, term 30 ends at 70, within the limit of 70, while term 31 reaches 71. A limit of
	/// 0 lets any term pass, and the stored limit always comes back in ceasingAge.
	/// </summary>
	[Theory]
	[InlineData(70, 30, true)]
	[InlineData(70, 31, false)]
	[InlineData(0, 31, true)]
	public void ValidPremCeasingAgeChecksAgePlusTerm(int premCeasAge, int term, bool valid)
	{
		AddProduct(premCeasAge: premCeasAge);
		Assert.Equal(valid, Product.ValidPremCeasingAge(1, 40, term, out int ceasingAge));
		Assert.Equal(premCeasAge, ceasingAge);
	}

	[Fact]
	public void ValidPremModeTakesTheAllowedModes()
	{
		AddProduct();
		// 'H' is one of the allowed modes in 'YHQ' and 'M' is not.
		Assert.True(Product.ValidPremMode(1, "H"));
		Assert.False(Product.ValidPremMode(1, "M"));
	}

	[Theory]
	[InlineData(true, "2026-12-18", true)]
	[InlineData(false, "2019-12-18", true)]
	[InlineData(false, "2026-12-18", false)]
	public void IsProductInForceWhenInForceOrNotYetEffective(bool inForce, string calcDate, bool expected)
	{
		// A product not in force still counts as in force on 18 Dec 2019, before its effective
		// date of 1 Apr 2020.
		AddProduct(inForce: inForce);
		Assert.Equal(expected, Product.IsProductInForce(1, DateTime.Parse(calcDate)));
	}

	[Theory]
	[InlineData(false, false, 1)]
	[InlineData(true, false, 0)]
	[InlineData(false, true, 0)]
	public void IsPremDepoEntryExistFindsAnotherHonouredDepositOfADueDate(bool ownDeposit, bool dishonoured, int expected)
	{
		// The receivable below links to deposit key 1, which this test takes to be the deposit
		// just inserted for policy 3.
		Sql("INSERT INTO UXPremDepo (PoliKey, TranType, Dishonoured) VALUES (3, 'P', ?)", dishonoured);
		Sql("INSERT INTO UXCommReceivable (PremDepoKey, DueDate) VALUES (1, #15/Jan/2026#)");
		DataTable premium = new DataTable();
		foreach (string name in new[] { "NumbOfPrem", "DueFrom", "PaymMode", "PoliKey", "TranType", "PremDepoKey" })
			premium.Columns.Add(name, typeof(object));
		// The third yearly premium counted from 15 Jan 2024 falls on 15 Jan 2026, the receivable's
		// due date. When PremDepoKey is 1, the row is that deposit itself and the expected count
		// is 0.
		premium.Rows.Add(3, D(2024, 1, 15), "Y", 3, "P", ownDeposit ? 1 : DBNull.Value);

		Assert.Equal(expected, Product.IsPremDepoEntryExist(premium.Rows[0]));
		// CommonLib must give the same count for the same row.
		Assert.Equal(expected, new CommonLib(Data).IsPremDepoEntryExist(premium.Rows[0]));
	}
}
