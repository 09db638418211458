/*
 * Tests Calculator's queries against rows each test inserts: age under the two age rules, a
 * product's cash-flow rule id and rules, commission rates by date, and service tax by effective
 * date. The property builds a new Calculator over Data on each use. One call is repeated inside
 * InCulture with de-DE and must give the same rate.
 */
using System;
using System.Data;
using Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI;
using Bralerio.AppServices.DataAccess.IDAL.VMGold.MI;
using Xunit;

public class CalculatorTests : DbTest
{
	private ICalculatorDAL Calculator => new Calculator(Data);

	/// <summary>
	/// The expected age rises by one on 15 June when alb is true and on 15 December when it is
	/// false, with the same birth date in every case.
	/// </summary>
	[Theory]
	[InlineData(true, "2026-06-14", 35)]
	[InlineData(true, "2026-06-15", 36)]
	[InlineData(false, "2026-12-14", 36)]
	[InlineData(false, "2026-12-15", 37)]
	public void GetAgeWithoutProductTakesTheGivenRule(bool alb, string calcDate, int age)
	{
		Assert.Equal(age, Calculator.GetAge(0, alb, DateTime.Parse(calcDate), D(1990, 6, 15)));
	}

	[Theory]
	[InlineData(true, false, 36)]
	[InlineData(false, true, 37)]
	public void GetAgeWithProductTakesTheProductsAlbFlag(bool productAlb, bool givenAlb, int age)
	{
		// The product's ALB flag outweighs the argument: on 15 December, ALB true gives 36, as
		// under the June rule, and ALB false gives 37.
		Sql("INSERT INTO UXProdMast (ProdID, ALB) VALUES (1, ?)", productAlb);
		Assert.Equal(age, Calculator.GetAge(1, givenAlb, D(2026, 12, 15), D(1990, 6, 15)));
	}

	[Fact]
	public void GetProductCashFlowRuleIDIsZeroWithoutRule()
	{
		// With no SXProdCashFlowMast row the id is 0, not an error.
		Assert.Equal(0, Calculator.GetProductCashFlowRuleID(1));
		Sql("INSERT INTO SXProdCashFlowMast (ProdID, CashFlowRuleId) VALUES (1, 7)");
		Assert.Equal(7, Calculator.GetProductCashFlowRuleID(1));
	}

	[Theory]
	[InlineData(true, 20, "user")]
	[InlineData(true, 40, "master")]
	[InlineData(false, 20, "master")]
	public void GetProdCashFlowRulesTakesUserRulesOfTheTermBeforeMasterRules(bool withUserRule, byte term, string expected)
	{
		Sql("INSERT INTO UXProdCashFlowMast (CashFlowKey, CashFlowRuleID, ProdID, FromTerm, ToTerm, CashFlowDesc) VALUES (1, 7, 1, 10, 50, 'master')");
		Sql("INSERT INTO UXProdCashFlowMast (CashFlowKey, CashFlowRuleID, ProdID, FromTerm, ToTerm, CashFlowDesc) VALUES (2, 8, 1, 10, 50, 'other rule')");
		// Rule 7's master row spans terms 10 to 50 and the user row for the same key spans 10 to
		// 30, so term 20 takes the user row and term 40 falls back to the master row; rule 8's row
		// never shows.
		if (withUserRule)
			Sql("INSERT INTO UXProdCashFlowUser (CashFlowKey, CashFlowRuleID, FromTerm, ToTerm, CashFlowDesc) VALUES (1, 7, 10, 30, 'user')");

		DataTable rules = Calculator.GetProdCashFlowRules(7, term, term);
		Assert.Equal(expected, One(rules)["CashFlowDesc"]);
	}

	[Fact]
	public void GetCommissionRateGivesTheProductsRatesInForceAtTheDate()
	{
		string rate = "INSERT INTO UXCommMast (ProdID, InsuID, wefDate, endDate, Rate) VALUES (?, ?, ?, ?, ?)";
		Sql(rate, 1, 1, D(2020, 4, 1), D(2024, 3, 31), 20.0);
		Sql(rate, 1, 1, D(2024, 4, 1), D(2099, 12, 31), 25.0);
		Sql(rate, 2, 1, D(2024, 4, 1), D(2099, 12, 31), 30.0);

		// The second call asks on the older row's endDate, so a rate is still in force on its last
		// day; product 2's 30 never shows.
		Assert.Equal(25.0, One(Calculator.GetCommissionRate(1, 1, D(2026, 12, 18)))["Rate"]);
		Assert.Equal(20.0, One(Calculator.GetCommissionRate(1, 1, D(2024, 3, 31)))["Rate"]);
		Assert.Equal(25.0, One(InCulture("de-DE", () => Calculator.GetCommissionRate(1, 1, D(2026, 12, 18))))["Rate"]);
	}

	[Theory]
	[InlineData("2026-12-18", 1800)]
	[InlineData("2025-06-01", 1800)]
	[InlineData("2025-05-31", 1236)]
	[InlineData("2020-03-31", 0)]
	public void CalcServiceTaxAmtTakesTheRateInEffectOnTheDate(string date, double tax)
	{
		// On 10000, the 18 percent rate from 1 June 2025 gives 1800, the day before takes 12.36
		// for 1236, and a date before 1 April 2020 finds no rate and gives 0; the TaxID 2 row is
		// never used.
		Sql("INSERT INTO UCTaxRateMast (TaxID, WithEffeFrom, TaxRate) VALUES (1, #1/Apr/2020#, 12.36)");
		Sql("INSERT INTO UCTaxRateMast (TaxID, WithEffeFrom, TaxRate) VALUES (1, #1/Jun/2025#, 18)");
		Sql("INSERT INTO UCTaxRateMast (TaxID, WithEffeFrom, TaxRate) VALUES (2, #1/Jan/2026#, 50)");
		// Compared to six decimal places because the tax is a computed double.
		Assert.Equal(tax, Calculator.CalcServiceTaxAmt(10000, DateTime.Parse(date)), 6);
	}
}
