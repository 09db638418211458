/*
 * Gathers calculator inputs from the product, cash-flow, commission-rate and tax tables through a
 * shared DataLib. Each method works independently: it builds SQL text or a stored-procedure call
 * from its arguments, runs it, and returns either a raw DataTable for the caller to interpret or a
 * scalar converted to a number. The methods that catch OleDb failures rewrap them in the
 * application exception.
 */
using System;
using System.Data;
using System.Data.OleDb;
using Bralerio.AppServices.DataAccess.IDAL.VMGold.MI;	
using Bralerio.Shared.DataAccess;
using System.Text;
using System.Globalization;
using Bralerio.AppServices.Exception;
using Bralerio.Shared.CalculatorLibrary;
using Bralerio.Shared.VMGold;

namespace Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI
{
	/// 
	/// Summary description for Calculator.
	/// 
	public class Calculator : ICalculatorDAL
	{
		private DataLib dataLibrary = null;

		public Calculator(DataLib datalib)
		{
			dataLibrary = datalib;
		}

		public int GetAge(int ProdID, bool ALB, DateTime CalcDate, DateTime DOB)
		{			
			int age = 0;
			DataTable dtProd = null;
			try
			{
				// A positive ProdID replaces the passed ALB flag with the product's stored ALB
				// value; zero or a negative ID keeps the caller's flag.
				if (ProdID > 0)	// to enable this method to work both for procedures with ProdID and ALB as the arge
				{
					dtProd = dataLibrary.GetDataTable("Select ALB From UXProdMast Where ProdID = " + ProdID );
					ALB = Convert.ToBoolean(dtProd.Rows[0]["ALB"]);
				}
				age =  Bralerio.Shared.DateLibrary.CalculateAge(ALB, DOB, CalcDate);
			}
			catch(OleDbException oleDBExceptionObj)
			{
				throw new AppServices.Exception.Exception("OleDb EXCEPTION occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.Calculator.GetAge()" + oleDBExceptionObj.Message,oleDBExceptionObj);
			}			
			return age;
		}

		public int GetProductCashFlowRuleID(int prodId)
		{
			object objReturn =dataLibrary.ExecuteScalar(CommandType.Text,"SELECT CashFlowRuleId FROM SXProdCashFlowMast WHERE ProdID = " + prodId );
			// A missing row yields 0, so a product with no cash-flow rule reports rule 0.
			if(objReturn==null)
				return 0;
		
			return Convert.ToInt32(objReturn);
		}

		public DataTable GetProdCashFlowRules(int cashFlowRuleID,byte Term, byte PPT)
		{
			try
			{
				DataTable dtResult=null;
				StringBuilder strBld = new StringBuilder();
				StringBuilder strCondition = new StringBuilder();
				strBld.Append(" Select CashFlowKey,AmouReceFromYear,AmouReceFromYearOf, ");
				strBld.Append("AmouReceUptoYear,AmouReceUptoYearOf,Intervals,AmtExpePer,");
				strBld.Append("AmtExpePerof,IsComp,CashFlowType,FromTerm,ToTerm,CashFlowDesc");
				strBld.Append(" From UXProdCashFlowUser ");
				// Term matches rows whose FromTerm..ToTerm range contains it, ends included, e.g.
				// Term 15 fits a 10–20 row. PPT plays no part in the filter.
				strBld.Append(" Where CashFlowRuleID =" + cashFlowRuleID + " And " +  Term + " Between FromTerm And ToTerm ");
				strBld.Append(" order by CashFlowKey");
				dtResult = dataLibrary.GetDataTable(strBld.ToString(),CommandType.Text);

				// The user table is tried first. Only when it has no matching rows is the same
				// query run against the master table, so user rows take precedence over master
				// rows for that rule and term.
				if (dtResult.Rows.Count <=0)
				{
					strBld = new StringBuilder();
					strBld.Append("Select CashFlowKey,AmouReceFromYear,AmouReceFromYearOf, ");
					strBld.Append("AmouReceUptoYear,AmouReceUptoYearOf,Intervals,AmtExpePer,");
					strBld.Append("AmtExpePerof,IsComp,CashFlowType,FromTerm,ToTerm,CashFlowDesc");
					strBld.Append(" From UXProdCashFlowMast ");
					strBld.Append(" Where CashFlowRuleID =" + cashFlowRuleID + " And " +  Term + " Between FromTerm And ToTerm ");
					strBld.Append(" order by CashFlowKey");
					dtResult = dataLibrary.GetDataTable(strBld.ToString(),CommandType.Text);
				}
				return dtResult;
			}
			catch(OleDbException oleDBExceptionObj)
			{
				throw new AppServices.Exception.Exception("OleDb EXCEPTION occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.Calculator.GetProdCashFlowRules()" + oleDBExceptionObj.Message,oleDBExceptionObj);
			}		
		}

		public DataTable GetCommissionRate(int prodID,int insuID,DateTime commDate)
		{			
			DataTable dtResult = null;
			StringBuilder strBld = new StringBuilder();			
			try
			{
				strBld.Append("EXECUTE spCommissionRateDataGet ");
				strBld.Append(prodID + ", ");
				strBld.Append(insuID + ", ");
				// The date is written as a #-delimited literal with an abbreviated month name in
				// the invariant culture, so the text does not depend on the current culture's date
				// order.
				strBld.Append("#" + commDate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture) + "#");

				dtResult = dataLibrary.GetDataTable(strBld.ToString());
			}
			catch(OleDbException oleDBExceptionObj)
			{
				throw new AppServices.Exception.Exception("OleDb EXCEPTION occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.Calculator.GetCommissionRate()" + oleDBExceptionObj.Message,oleDBExceptionObj);
			}
			catch(SystemException systemExceptionObj)
			{
				throw new AppServices.Exception.Exception("SYSTEM EXCEPTION occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.Calculator.GetCommissionRate()" + systemExceptionObj.Message,systemExceptionObj);
			}

			return dtResult;
		}

		public double CalcServiceTaxAmt(double taxableAmt, DateTime withEffectDate)
		{
			string strSql ="";
			object objReturn;
			double calcVal=0;

			// Sorting by WithEffeFrom descending makes ExecuteScalar's first value the latest
			// service tax rate in effect on or before the given date.
			strSql="SELECT TaxRate FROM UCTaxRateMast WHERE TaxID = " + (int)ChargesEnums.TaxTypes.ServiceTax  + 
				" And WithEffeFrom <= #" + withEffectDate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture) + "# ORDER BY WithEffeFrom DESC";
			objReturn = dataLibrary.ExecuteScalar(CommandType.Text,strSql);	
			// With no applicable rate the result is 0. Otherwise the rate is treated as a
			// percentage, e.g. a taxable amount of 1000 at rate 12 gives 120.
			if (objReturn !=null)
				calcVal = taxableAmt * (Convert.ToDouble(objReturn) / 100);

			return calcVal;
		}		
	}
}
