/*
 * Declares two writes of commission receivables, one driven by a table of policy details and one
 * by a table of commission rate details.
 */
using System;
using System.Data;

namespace Bralerio.AppServices.DataAccess.IDAL.VMGold.MI
{
	/// <summary>
	/// Data access of CommissionCalculator.
	/// </summary>
	public interface ICommissionCalculatorDAL
	{
		void SaveCommissionRecievable(DataTable dtPolicyDetails);
		void UpdateCommissionRecievable(DataTable dtCommisionRateDetails);
	}
}
