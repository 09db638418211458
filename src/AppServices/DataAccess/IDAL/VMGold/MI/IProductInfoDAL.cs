/*
 * Declares lookups of a product's limits (term, sum assured, premium by mode and entry age) and
 * Valid checks that test a value against those limits and return a bool.
 */
using System;
using System.Data;

namespace Bralerio.AppServices.DataAccess.IDAL.VMGold.MI
{
	/// <summary>
	/// Data access of ProductInfo.
	/// </summary>
	public interface IProductInfoDAL
	{
		int GetProdMinTerm(int ProdId);
		int GetProdMaxTerm(int ProdId);
		double GetProdMinSum(int ProdId);
		double GetProdMaxSum(int ProdId);
		double GetProdMaxPrem(int ProdId, string Mode);
		double GetProdMinPrem(int ProdId, string Mode);
		/// <summary>
		/// Out arguments are set on every normal return, so a caller such as Main can show MinTerm
		/// and MaxTerm whether or not the term passes.
		/// </summary>
		bool ValidProdTerm(int ProdId, int Term, out int MinTerm, out int MaxTerm);
		bool ValidProdSum(int ProdId, double SumAssu, out double MinSumAssu, out double MaxSumAssu);
		bool ValidProdPrem(int ProdId, double Premium, string Mode, out double MinPremium, out double MaxPremium);
		int GetProdMinAge(int ProdId);
		int GetprodMaxAge(int ProdId);
		bool ValidPremTerm(int ProdId, int Term, int PremTerm);
		bool ValidProdAge(int ProdId, int Age, out int MinAge, out int MaxAge);
		bool ValidPremCeasingAge(int ProdId, int Age, int Term, out int PremCeasingAge);
		bool IsProductInForce(int ProdId, DateTime CalcDate);
		bool ValidPremMode(int ProdId, string paymMode);
		int IsPremDepoEntryExist(System.Data.DataRow premiumData);
	}
}
