/*
 * Declares lookups for calculations: an age under a product's rule, a cash flow rule ID and its
 * rules, commission rates at a date, and service tax on an amount at a date.
 */
using System;
using System.Data;

namespace Bralerio.AppServices.DataAccess.IDAL.VMGold.MI
{
	/// <summary>
	/// Data access of Calculator.
	/// </summary>
	public interface ICalculatorDAL
	{
		int GetAge(int ProdID, bool ALB, DateTime CalcDate, DateTime DOB);
		int GetProductCashFlowRuleID(int prodId);
		DataTable GetProdCashFlowRules(int cashFlowRuleID, byte Term, byte PPT);
		DataTable GetCommissionRate(int prodID, int insuID, DateTime commDate);
		double CalcServiceTaxAmt(double taxableAmt, DateTime withEffectDate);
	}
}
