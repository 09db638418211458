/*
 * Tests the ULIP charge and rule lookups against a newly built database. Each test inserts charge,
 * product or fund rows with the base Sql helper. It then queries an IULIPCalculatorDAL and checks
 * which rows match by date, mode, amount or product, including the fallback rows.
 */
using System;
using System.Data;
using Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI;
using Bralerio.AppServices.DataAccess.IDAL.VMGold.MI;
using Xunit;

public class ULIPCalculatorTests : DbTest
{
	/// <summary>
	/// Each read builds a new ULIPCalculator over the base class's Data.
	/// </summary>
	private IULIPCalculatorDAL Ulip => new ULIPCalculator(Data);

	[Fact]
	public void LooksUpTheProductsCharges()
	{
		// This admin charge applies to payment modes 'YHQ' from 2020 to 2030, for sums up to
		// 1000000 and premiums up to 50000.
		Sql("INSERT INTO UXPoliAdmiChar (ProdID, [Mode], PaymMode, CharStarDate, CharEndDate, SumFrom, SumTo, PremFrom, PremTo, Charges) VALUES (1, 'R', 'YHQ', #1/Apr/2020#, #31/Mar/2030#, 0, 1000000, 0, 50000, 60)");
		Sql("INSERT INTO UXPremAllocChar (ProdID, CharStarDate, CharEndDate, Charges) VALUES (1, #1/Apr/2020#, #31/Mar/2025#, 4)");
		Sql("INSERT INTO UXPremAllocChar (ProdID, CharStarDate, CharEndDate, Charges) VALUES (1, #1/Apr/2025#, #31/Mar/2030#, 3)");
		Sql("INSERT INTO UXFundManaChar (ProdID, FundID, CharStarDate, CharEndDate, Charges) VALUES (1, 2, #1/Apr/2020#, #31/Mar/2030#, 1.35)");
		Sql("INSERT INTO UXULIPMiscCharges (ProdID, Charges) VALUES (1, 100)");
		Sql("INSERT INTO UXULIPProd (ProdID, MortCharge) VALUES (1, 'SumAtRisk')");
		Sql("INSERT INTO UXFundRetu (FundID, Anu1Year) VALUES (2, 12.5)");
		Sql("INSERT INTO SXProdCashFlowMast (ProdID, CashFlowRuleId) VALUES (1, 7)");
		Sql("INSERT INTO UXProdCashFlowMast (CashFlowRuleID, ProdID, CashFlowDesc) VALUES (7, 1, 'Loyalty Addition')");

		Assert.Equal(60.0, One(Ulip.GetPolicyAdminCharges(1))["Charges"]);
		// A lowercase "h" still finds the row.
		Assert.Equal(60.0, One(Ulip.GetPolicyAdminCharges(1, D(2026, 12, 18), "R", "h", 24000, 500000))["Charges"]);
		// "M" is not among the allowed modes.
		Assert.Empty(Ulip.GetPolicyAdminCharges(1, D(2026, 12, 18), "R", "M", 24000, 500000).Rows);
		// A premium of 60000 is above the row's limit of 50000.
		Assert.Empty(Ulip.GetPolicyAdminCharges(1, D(2026, 12, 18), "R", "Y", 60000, 500000).Rows);
		// Without a date, both allocation periods come back.
		Assert.Equal(2, Ulip.GetPremAllocCharges(1).Rows.Count);
		// 18 Dec 2026 falls in the second period, 1 Apr 2025 to 31 Mar 2030, so the charge is 3.
		Assert.Equal(3.0, One(Ulip.GetPremAllocCharges(1, D(2026, 12, 18)))["Charges"]);
		Assert.Equal(1.35, One(Ulip.GetFundManageCharges(1, 2, D(2026, 12, 18)))["Charges"]);
		// 2031 is after the charge's end date.
		Assert.Empty(Ulip.GetFundManageCharges(1, 2, D(2031, 1, 1)).Rows);
		Assert.Equal(100.0, One(Ulip.GetMesceCharges(1, D(2026, 12, 18)))["Charges"]);
		Assert.Equal("SumAtRisk", Ulip.GetMortalityChargePara(1));
		// An unknown product gives an empty string.
		Assert.Equal("", Ulip.GetMortalityChargePara(2));
		Assert.Equal(12.5, Ulip.GetFundPerformance(2, 12));
		Assert.Equal(7, Ulip.GetProdCashFlowID(1));
		// An unknown product gives 0.
		Assert.Equal(0, Ulip.GetProdCashFlowID(2));
	}

	/// <summary>
	/// Term 20 and premium term 20 lie inside 5..30 for both rows. Product 2 has no rows of its
	/// own, so it is expected to use product 0's charge, and mode "M" is not in 'YH', so it gets no
	/// rows.
	/// </summary>
	[Theory]
	[InlineData(1, "Y", 1.5)]
	[InlineData(2, "Y", 0.9)]
	[InlineData(2, "M", null)]
	public void MortalityChargesFallBackToProductZero(int prodID, string payMode, double? charge)
	{
		Sql("INSERT INTO UXMortChar (ProdID, PaymMode, TermFrom, TermTo, PPTFrom, PPTTo, Charges) VALUES (1, 'YH', 5, 30, 5, 30, 1.5)");
		Sql("INSERT INTO UXMortChar (ProdID, PaymMode, TermFrom, TermTo, PPTFrom, PPTTo, Charges) VALUES (0, 'YH', 5, 30, 5, 30, 0.9)");
		DataTable charges = Ulip.GetMortalityCharges(prodID, payMode, 20, 20);
		Assert.Equal(charge == null ? new object[0] : new object[] { charge.Value }, Array.ConvertAll(charges.Select(), r => r["Charges"]));
	}

	/// <summary>
	/// Product 1 belongs to insurerID. Insurer 2 has no rules, so it is expected to use insurer 9's
	/// rules.
	/// </summary>
	[Theory]
	[InlineData(1, "insurer 1")]
	[InlineData(2, "insurer 9")]
	public void UlipCalcRulesFallBackToInsurerNine(int insuID, string rule)
	{
		Sql("INSERT INTO UXProdMast (ProdID, InsuID) VALUES (1, ?)", insuID);
		Sql("INSERT INTO UXUlipCalcRules (InsuID, SequOfCalc, CalcRule) VALUES (1, 1, 'insurer 1')");
		Sql("INSERT INTO UXUlipCalcRules (InsuID, SequOfCalc, CalcRule) VALUES (9, 1, 'insurer 9')");
		Assert.Equal(rule, One(Ulip.GetUlipCalcRule(1))["CalcRule"]);
	}

	[Fact]
	public void GetFundManageChargesWeighsEachFundsChargeByItsAllocation()
	{
		Sql("INSERT INTO UXFundManaChar (ProdID, FundID, CharStarDate, CharEndDate, Charges) VALUES (1, 1, #1/Apr/2020#, #31/Mar/2030#, 1.5)");
		Sql("INSERT INTO UXFundManaChar (ProdID, FundID, CharStarDate, CharEndDate, Charges) VALUES (1, 2, #1/Apr/2020#, #31/Mar/2030#, 1.0)");
		DataTable funds = new DataTable();
		funds.Columns.Add("LookUpID", typeof(int));
		funds.Columns.Add("Premium", typeof(double));
		funds.Columns.Add("Allocation", typeof(float));
		funds.Rows.Add(1, 0, 60);
		funds.Rows.Add(2, 0, 40);

		// Each fund's charge is weighted by its allocation percentage: 1.5 × 60% + 1.0 × 40% = 0.9
		// + 0.4 = 1.3. The result is compared to six decimal places.
		Assert.Equal(1.3, Ulip.GetFundManageCharges(1, funds.DefaultView, 10000, D(2026, 12, 18)), 6);
	}
}
