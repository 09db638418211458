/*
 * Tests that CommissionCalculator saves one UXCommReceivable row per premium of a policy whose
 * bounds fit a UXCommMast rate, and that it rewrites stored amounts. Policy builds a one-row
 * policy table that a single column can push out of a bound, and Receivables reads deposit 9's
 * rows back in due-date order.
 */
using System;
using System.Data;
using Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI;
using Bralerio.AppServices.DataAccess.IDAL.VMGold.MI;
using Xunit;

public class CommissionCalculatorTests : DbTest
{
	/// <summary>
	/// Fixes every bound except the policy-year range and the rate, which the three parameters
	/// fill; a null upper year leaves the range open.
	/// </summary>
	private const string Rate = "INSERT INTO UXCommMast (ProdID, InsuID, wefDate, endDate, TermFrom, TermTo, PPtFrom, PPtTo, SumFrom, SumTo, AnnuPremFrom, AnnuPremTo, PoliYearFrom, PoliYearTo, Rate) "
		+ "VALUES (1, 1, #1/Apr/2020#, #31/Dec/2099#, 5, 30, 5, 30, 50000, 5000000, 1000, 30000, ?, ?, ?)";

	private ICommissionCalculatorDAL Calculator => new CommissionCalculator(Data);

	/// <summary>A yearly policy of product 1 that every rate row's bounds take in.</summary>
	private static DataTable Policy(string column = null, object value = null)
	{
		DataTable policy = new DataTable();
		foreach (string name in new[] { "ProdId", "Term", "PremTerm", "Sum", "AnnuPrem", "PremMode", "NoOfPrem", "CommDate", "PaymMode", "PremDepoKey", "BasiPrem" })
			policy.Columns.Add(name);
		policy.Rows.Add(1, 20, 20, 500000, 24000, "Y", 3, "15/Jan/2024", "Y", 9, 24000);
		if (column != null)
			policy.Rows[0][column] = value;
		return policy;
	}

	private DataTable Receivables() => Data.GetDataTable("SELECT DueDate, Premium, PoliYear, CommReceivable FROM UXCommReceivable WHERE PremDepoKey = 9 ORDER BY DueDate");

	[Fact]
	public void SavesThenUpdatesTheCommissionReceivableOfEachPremium()
	{
		Sql(Rate, 1, 1, 25.0);
		Sql(Rate, 2, 3, 7.5);

		// In policy year 1, 25 percent of the 24000 premium is 6000, and the 7.5 percent row for
		// years 2 to 3 gives 1800 each.
		Calculator.SaveCommissionRecievable(Policy());
		DataTable saved = Receivables();
		Assert.Equal(new object[] { D(2024, 1, 15), 24000.0, 1, 6000.0 }, saved.Rows[0].ItemArray);
		Assert.Equal(new object[] { D(2025, 1, 15), 24000.0, 2, 1800.0 }, saved.Rows[1].ItemArray);
		Assert.Equal(new object[] { D(2026, 1, 15), 24000.0, 3, 1800.0 }, saved.Rows[2].ItemArray);

		// Year 2's row is read back with a constant 2000 as CommReceivable, so the update must
		// change only that premium.
		DataTable changed = Data.GetDataTable("SELECT PremDepoKey, DueDate, Premium, PoliYear, 2000 AS CommReceivable FROM UXCommReceivable WHERE PoliYear = 2");
		Calculator.UpdateCommissionRecievable(changed);
		Assert.Equal(new[] { 6000.0, 2000.0, 1800.0 }, Array.ConvertAll(Receivables().Select(), r => (double)r["CommReceivable"]));
	}

	/// <summary>
	/// By default all three premiums fit: year 1 at 25 and an open-ended row from year 2. Each case
	/// sets one value and counts the rows: PremMode M saves none while S keeps three, and PaymMode
	/// S leaves one.
	/// </summary>
	[Theory]
	[InlineData(null, null, 3)]
	[InlineData("ProdId", 2, 0)]
	[InlineData("CommDate", "15/Jan/2017", 0)]
	[InlineData("Term", 31, 0)]
	[InlineData("PremTerm", 4, 0)]
	[InlineData("Sum", 40000, 0)]
	[InlineData("PremMode", "M", 0)]
	[InlineData("PremMode", "S", 3)]
	[InlineData("AnnuPrem", 12000, 3)]
	[InlineData("PaymMode", "S", 1)]
	public void TakesOnlyTheRatesThatFitThePolicyAndPremium(string column, object value, int receivables)
	{
		Sql(Rate, 1, 1, 25.0);
		Sql(Rate, 2, null, 5.0);

		Calculator.SaveCommissionRecievable(Policy(column, value));
		Assert.Equal(receivables, Receivables().Rows.Count);
	}

	[Fact]
	public void OpenEndedRateRunsToThePremiumTerm()
	{
		// The open-ended row starts at year 2 and PremTerm 5 ends it, so of seven premiums only
		// years 2 to 5 get receivables.
		Sql(Rate, 2, null, 5.0);
		DataTable policy = Policy("NoOfPrem", 7);
		policy.Rows[0]["PremTerm"] = 5;

		Calculator.SaveCommissionRecievable(policy);
		Assert.Equal(new[] { 2, 3, 4, 5 }, Array.ConvertAll(Receivables().Select(), r => (int)r["PoliYear"]));
	}
}
