/*
 * Declares the charge tables a ULIP calculator reads, such as policy administration, premium
 * allocation, fund management and mortality, along with its calculation rule, cash flow ID and
 * fund performance.
 */
using System;
using System.Data;

namespace Bralerio.AppServices.DataAccess.IDAL.VMGold.MI
{
	/// <summary>
	/// Data access of ULIPCalculator.
	/// </summary>
	public interface IULIPCalculatorDAL
	{
		/// <summary>
		/// GetPolicyAdminCharges comes in a product-only form and a form narrowed by date, mode,
		/// payMode, premium and sum. GetFundManageCharges returns a table for one fund, or a single
		/// double for a view of funds and a premium.
		/// </summary>
		DataTable GetPolicyAdminCharges(int prodId);
		DataTable GetPolicyAdminCharges(int prodID, DateTime calcDate, string mode, string payMode, double premium, double sumAssu);
		DataTable GetPremAllocCharges(int prodID);
		DataTable GetPremAllocCharges(int prodID, DateTime calcDate);
		DataTable GetFundManageCharges(int prodID, int fundID, DateTime calcDate);
		DataTable GetMortalityCharges(int prodID, string payMode, int term, int ppt);
		string GetMortalityChargePara(int prodID);
		DataTable GetUlipCalcRule(int ProdID);
		object GetFundPerformance(int fundID, int month);
		int GetProdCashFlowID(int prodID);
		DataTable GetMesceCharges(int prodID, DateTime calcDate);
		double GetFundManageCharges(int prodID, DataView dvFunds, double premium, DateTime calcDate);
	}
}
