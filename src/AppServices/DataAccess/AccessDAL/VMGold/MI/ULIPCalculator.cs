/*
 * Reads the charge tables, calculation rules, fund returns and cash-flow rule IDs that a ULIP
 * calculation needs for one product from an Access database, through the DataLib supplied to the
 * constructor. Each method builds SQL text by concatenating its arguments and then runs it through
 * GetDataTable or ExecuteScalar. String arguments go through EscapeSql, numbers are formatted with
 * the invariant culture, and dates become #dd/MMM/yyyy# literals. The mortality and
 * calculation-rule lookups retry with a generic query when the product-specific one returns no
 * rows. The DataView overload of GetFundManageCharges calls the per-fund overload once per fund
 * and combines the results into one premium-weighted percentage.
 */
#region Using Directives

using System;
using System.Text;
using System.Globalization;
using System.Data;
using System.Data.OleDb; // for DB error handling

using Bralerio.Shared.DataAccess;
using DataLib = Bralerio.Shared.DataAccess.DataLib;
using ConfigReader = Bralerio.Shared.CommonLibrary.ConfigReader;

using Bralerio.AppServices.DataAccess.IDAL.VMGold.MI;

#endregion
namespace Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI
{
    public class ULIPCalculator : IULIPCalculatorDAL
    {
        /// <summary>
        /// Set once by the constructor, and used by every query method; the class opens no
        /// connection of its own.
        /// </summary>
        private DataLib dataLibrary = null;
        public ULIPCalculator(DataLib datalib)
        {
            dataLibrary = datalib;
        }
        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' literal, for example a'b
        /// becomes a''b. A null value is returned as null, and the string concatenation at the call
        /// site then adds nothing.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }
        /// <summary>
        /// Returns every admin-charge row for the product, with no date, mode or band filtering.
        /// The int argument is appended as is, so it needs no escaping.
        /// </summary>
        public DataTable GetPolicyAdminCharges(int prodId)
        {
            DataTable dtPolicyAdminCharges = null;
            StringBuilder strSqlString = new StringBuilder();

            try
            {
                strSqlString.Append("Select * From UXPoliAdmiChar");
                strSqlString.Append(" Where ProdID = " + prodId);
                dtPolicyAdminCharges = dataLibrary.GetDataTable(strSqlString.ToString());
            }
            catch (OleDbException odbe)
            {
                throw new Bralerio.AppServices.Exception.Exception("OleDb EXCEPTION occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.ULIPCalculator.GetPolicyAdminCharges()" + odbe.Message, odbe);
            }
            catch (SystemException se)
            {
                throw new Bralerio.AppServices.Exception.Exception("SYSTEM EXCEPTION occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.ULIPCalculator.GetPolicyAdminCharges()" + se.Message, se);
            }
            return dtPolicyAdminCharges;
        }
        /// <summary>
        /// Narrows the admin-charge rows to those that fit this policy: the charge window contains
        /// calcDate, Mode matches exactly, PaymMode contains payMode, and both sumAssu and premium
        /// fall inside their bands. Between is inclusive at both ends.
        /// </summary>
        public DataTable GetPolicyAdminCharges(int prodID, DateTime calcDate, string mode, string payMode, double premium, double sumAssu)
        {
            DataTable dtPolicyAdminCharges = null;
            StringBuilder strSqlString = new StringBuilder();

            try
            {
                strSqlString.Append("Select * From UXPoliAdmiChar");
                strSqlString.Append(" Where ProdID = " + prodID);
                // The invariant culture makes the month an English three-letter abbreviation, so
                // the #...# literal cannot be read in day/month order by mistake.
                strSqlString.Append(" And #" + calcDate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture) + "# Between CharStarDate And CharEndDate ");
                strSqlString.Append(" And Mode='" + EscapeSql(mode) + "'");
                // Instr returns the 1-based position of payMode within PaymMode, or 0 when it is
                // absent; Access treats any nonzero value as true. A row whose PaymMode lists
                // several modes therefore matches any one of them. The final argument 1 asks for a
                // text comparison.
                strSqlString.Append(" And Instr(1,PaymMode,'" + EscapeSql(payMode) + "', 1)");
                // Invariant formatting keeps '.' as the decimal separator, so 1500.5 is written as
                // 1500.5 and not 1500,5. The second value would otherwise break the SQL.
                strSqlString.Append(" And " + sumAssu.ToString(CultureInfo.InvariantCulture) + " Between SumFrom and SumTo ");
                strSqlString.Append(" And " + premium.ToString(CultureInfo.InvariantCulture) + " Between PremFrom and PremTo ");
                dtPolicyAdminCharges = dataLibrary.GetDataTable(strSqlString.ToString());
            }
            catch (OleDbException odbe)
            {
                throw new Bralerio.AppServices.Exception.Exception("OleDb EXCEPTION occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.ULIPCalculator.GetPolicyAdminCharges()" + odbe.Message, odbe);
            }
            catch (SystemException se)
            {
                throw new Bralerio.AppServices.Exception.Exception("SYSTEM EXCEPTION occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.ULIPCalculator.GetPolicyAdminCharges()" + se.Message, se);
            }
            return dtPolicyAdminCharges;
        }
        /// <summary>
        /// Returns every premium-allocation row for the product, without date filtering.
        /// </summary>
        public DataTable GetPremAllocCharges(int prodID)
        {
            DataTable dtPremAllocCharges = null;
            StringBuilder strSqlString = new StringBuilder();

            try
            {
                strSqlString.Append("Select * From UXPremAllocChar");
                strSqlString.Append(" Where ProdID = " + prodID);
                dtPremAllocCharges = dataLibrary.GetDataTable(strSqlString.ToString());
            }
            catch (OleDbException odbe)
            {
                throw new Bralerio.AppServices.Exception.Exception("OleDb EXCEPTION occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.ULIPCalculator.GetPolicyAdminCharges()" + odbe.Message, odbe);
            }
            catch (SystemException se)
            {
                throw new Bralerio.AppServices.Exception.Exception("SYSTEM EXCEPTION occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.ULIPCalculator.GetPolicyAdminCharges()" + se.Message, se);
            }
            return dtPremAllocCharges;
        }
        /// <summary>
        /// The date filtering is done by the saved query spPremAllocChargesDataGet. It receives the
        /// product ID and the date literal as positional parameters in this order.
        /// </summary>
        public DataTable GetPremAllocCharges(int prodID, DateTime calcDate)
        {
            DataTable dtPremAllocCharges = null;
            StringBuilder strSqlString = new StringBuilder();

            try
            {
                strSqlString.Append("EXECUTE spPremAllocChargesDataGet ");
                strSqlString.Append(prodID + ", ");
                strSqlString.Append("#" + calcDate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture) + "#");
                dtPremAllocCharges = dataLibrary.GetDataTable(strSqlString.ToString());
            }
            catch (OleDbException odbe)
            {
                throw new Bralerio.AppServices.Exception.Exception("OleDb EXCEPTION occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.ULIPCalculator.GetPolicyAdminCharges()" + odbe.Message, odbe);
            }
            catch (SystemException se)
            {
                throw new Bralerio.AppServices.Exception.Exception("SYSTEM EXCEPTION occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.ULIPCalculator.GetPolicyAdminCharges()" + se.Message, se);
            }
            return dtPremAllocCharges;
        }
        /// <summary>
        /// Returns the charge rows for one fund of one product whose charge window contains
        /// calcDate. The DataView overload reads only the Charges column of the first row.
        /// </summary>
        public DataTable GetFundManageCharges(int prodID, int fundID, DateTime calcDate)
        {
            DataTable dtFundManageCharges = null;
            StringBuilder strSqlString = new StringBuilder();

            try
            {
                strSqlString.Append(" Select * from UXFundManaChar Where ");
                strSqlString.Append(" ProdID = " + prodID + " And  FundID = " + fundID);
                strSqlString.Append(" And #" + calcDate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture) + "# Between CharStarDate and CharEndDate ");
                dtFundManageCharges = dataLibrary.GetDataTable(strSqlString.ToString());
            }
            catch (OleDbException odbe)
            {
                throw new Bralerio.AppServices.Exception.Exception("OleDb EXCEPTION occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.ULIPCalculator.GetFundManageCharges()" + odbe.Message, odbe);
            }
            catch (SystemException se)
            {
                throw new Bralerio.AppServices.Exception.Exception("SYSTEM EXCEPTION occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.ULIPCalculator.GetFundManageCharges()" + se.Message, se);
            }
            return dtFundManageCharges;
        }
        /// <summary>
        /// Looks for mortality rows for this product first, matched on payment mode, term band and
        /// premium-paying-term band. If none are found, it repeats the same filters against the
        /// rows stored under ProdID 0. The result can still be empty when the ProdID 0 rows do not
        /// match either.
        /// </summary>
        public DataTable GetMortalityCharges(int prodID, string payMode, int term, int ppt)
        {
            DataTable dtMortalityCharges = null;
            StringBuilder strSqlString = new StringBuilder();

            try
            {

                strSqlString.Append(" Select * from UXMortChar Where ");
                strSqlString.Append(" ProdID = " + prodID);
                strSqlString.Append(" And Instr(1,PaymMode,'" + EscapeSql(payMode) + "', 1)");
                strSqlString.Append(" And " + term + " Between TermFrom And TermTo ");
                strSqlString.Append(" And " + ppt + " Between PPTFrom And PPTTo ");
                dtMortalityCharges = dataLibrary.GetDataTable(strSqlString.ToString());
                // The fallback runs only when the first query returns zero rows. Rows for a
                // matching product therefore always take precedence over the ProdID 0 rows.
                if (dtMortalityCharges.Rows.Count == 0)
                {
                    strSqlString = new StringBuilder();
                    strSqlString.Append(" Select * from UXMortChar Where ");
                    strSqlString.Append(" ProdID = 0 ");
                    strSqlString.Append(" And Instr(1,PaymMode,'" + EscapeSql(payMode) + "', 1)");
                    strSqlString.Append(" And " + term + " Between TermFrom And TermTo ");
                    strSqlString.Append(" And " + ppt + " Between PPTFrom And PPTTo ");
                    dtMortalityCharges = dataLibrary.GetDataTable(strSqlString.ToString());

                }
            }
            catch (OleDbException odbe)
            {
                throw new Bralerio.AppServices.Exception.Exception("OleDb EXCEPTION occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.ULIPCalculator.GetMortalityCharges()" + odbe.Message, odbe);
            }
            catch (SystemException se)
            {
                throw new Bralerio.AppServices.Exception.Exception("SYSTEM EXCEPTION occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.ULIPCalculator.GetMortalityCharges()" + se.Message, se);
            }
            return dtMortalityCharges;

        }

        /// <summary>
        /// Returns the MortCharge column of the product row as text, or "" when the scalar comes
        /// back null. A DBNull column value also becomes "", because Convert.ToString turns DBNull
        /// into an empty string.
        /// </summary>
        public string GetMortalityChargePara(int prodID)
        {
            string strMortCharge = "";
            object objMortCharge = null;
            
            StringBuilder strSqlString = new StringBuilder();

            try
            {
                strSqlString.Append(" Select MortCharge from UXULIPProd Where ");
                strSqlString.Append(" ProdID = " + prodID);
                objMortCharge = dataLibrary.ExecuteScalar(CommandType.Text, strSqlString.ToString());
                if (objMortCharge != null)
                {
                    strMortCharge = Convert.ToString(objMortCharge);
                }
            }
            catch (OleDbException odbe)
            {
                throw new Bralerio.AppServices.Exception.Exception("OleDb EXCEPTION occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.ULIPCalculator.GetMortalityChargePara()" + odbe.Message, odbe);
            }
            catch (SystemException se)
            {
                throw new Bralerio.AppServices.Exception.Exception("SYSTEM EXCEPTION occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.ULIPCalculator.GetMortalityChargePara()" + se.Message, se);
            }
            return strMortCharge;

        }
        /// <summary>
        /// Gets the calculation rules of the product's insurer, reached through UXProdMast.InsuID
        /// and sorted by SequOfCalc, which sets the order the steps are applied in. When the
        /// product has no rules or is not found, the rules stored under InsuID 9 are returned. The
        /// first query adds a leading ProdID column and the fallback does not, so callers should
        /// look up columns by name.
        /// </summary>
        public DataTable GetUlipCalcRule(int ProdID)
        {
            DataTable dtUlipCalcRule = null;
            StringBuilder strSqlString = new StringBuilder();

            try
            {
                strSqlString.Append(" SELECT UXProdMast.ProdID, UXUlipCalcRules.* ");
                strSqlString.Append(" FROM UXProdMast INNER JOIN UXUlipCalcRules ON ");
                strSqlString.Append(" UXProdMast.InsuID = UXUlipCalcRules.InsuID Where UXProdMast.ProdID = " + ProdID);
                strSqlString.Append(" order by SequOfCalc");
                dtUlipCalcRule = dataLibrary.GetDataTable(strSqlString.ToString());
                if (dtUlipCalcRule.Rows.Count == 0)
                {
                    strSqlString = new StringBuilder();
                    strSqlString.Append(" SELECT UXUlipCalcRules.* ");
                    strSqlString.Append(" FROM UXUlipCalcRules Where InsuID = 9 order by SequOfCalc");
                    dtUlipCalcRule = dataLibrary.GetDataTable(strSqlString.ToString());
                }
            }
            catch (OleDbException odbe)
            {
                throw new Bralerio.AppServices.Exception.Exception("OleDb EXCEPTION occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.ULIPCalculator.GetUlipCalcRule()" + odbe.Message, odbe);
            }
            catch (SystemException se)
            {
                throw new Bralerio.AppServices.Exception.Exception("SYSTEM EXCEPTION occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.ULIPCalculator.GetMortalityCharges()" + se.Message, se);
            }
            return dtUlipCalcRule;

        }
        /// <summary>
        /// Returns the raw Anu1Year value for the fund. The value can be null or DBNull when the
        /// fund has no row or no figure, so callers must check before converting.
        /// </summary>
        public object GetFundPerformance(int fundID, int month)
        {
            object objFundPerformance = null;
            string strPerformanceField = "";
            StringBuilder strSqlString = new StringBuilder();
            try
            {
                strPerformanceField = "Anu1Year";
                strSqlString.Append(" SELECT " + strPerformanceField);
                strSqlString.Append(" FROM UXFundRetu Where FundID = " + fundID);
                objFundPerformance = dataLibrary.ExecuteScalar(CommandType.Text, strSqlString.ToString());
            }
            catch (OleDbException odbe)
            {
                throw new Bralerio.AppServices.Exception.Exception("OleDb EXCEPTION occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.ULIPCalculator.GetFundPerformance()" + odbe.Message, odbe);
            }
            catch (SystemException se)
            {
                throw new Bralerio.AppServices.Exception.Exception("SYSTEM EXCEPTION occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.ULIPCalculator.GetFundPerformance()" + se.Message, se);
            }
            return objFundPerformance;
        }
        /// <summary>
        /// Returns the highest CashFlowRuleId among the product's cash-flow rows with one of the
        /// listed descriptions, or 0 when there is none.
        /// </summary>
        public int GetProdCashFlowID(int prodID)
        {
            object objProdCashFlowID = null;
            int intProdCashFlowID = 0;
            StringBuilder strSqlString = new StringBuilder();
            try
            {
                strSqlString.Append(" SELECT Max(SXProdCashFlowMast.CashFlowRuleId)");
                strSqlString.Append(" FROM UXProdCashFlowMast INNER JOIN SXProdCashFlowMast ON UXProdCashFlowMast.CashFlowRuleId = SXProdCashFlowMast.CashFlowRuleId ");
                // Each description in the list is matched as a whole value; the list includes both
                // full names and the short forms GA and LA.
                strSqlString.Append(" WHERE (((UXProdCashFlowMast.ProdID)=" + prodID + ") AND ((UXProdCashFlowMast.CashFlowDesc) In ('Guaranteed Addition','Guaranteed Additions','Survival Benefit','Loyalty Addition','GA','LA')))");
                objProdCashFlowID = dataLibrary.ExecuteScalar(CommandType.Text, strSqlString.ToString());
                // Max over no rows yields NULL, which arrives as DBNull.Value and leaves the
                // result at 0. A null scalar would also give 0, through Convert.ToInt32.
                if ((objProdCashFlowID != "") && (objProdCashFlowID != DBNull.Value) )
                {
                    intProdCashFlowID = Convert.ToInt32(objProdCashFlowID);
                }
            }
            catch (OleDbException odbe)
            {
                throw new Bralerio.AppServices.Exception.Exception("OleDb EXCEPTION occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.ULIPCalculator.GetProdCashFlowID()" + odbe.Message, odbe);
            }
            catch (SystemException se)
            {
                throw new Bralerio.AppServices.Exception.Exception("SYSTEM EXCEPTION occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.ULIPCalculator.GetProdCashFlowID()" + se.Message, se);
            }
            return intProdCashFlowID;
        }
        /// <summary>
        /// Returns all miscellaneous-charge rows for the product. The query filters on ProdID
        /// alone.
        /// </summary>
        public DataTable GetMesceCharges(int prodID, DateTime calcDate)
        {
            DataTable dtMiscCharges = null;
            StringBuilder strSqlString = new StringBuilder();

            try
            {
                strSqlString.Append(" Select * from UXULIPMiscCharges Where ");
                strSqlString.Append(" ProdID = " + prodID);
                dtMiscCharges = dataLibrary.GetDataTable(strSqlString.ToString());
            }
            catch (OleDbException odbe)
            {
                throw new Bralerio.AppServices.Exception.Exception("OleDb EXCEPTION occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.ULIPCalculator.GetMesceCharges()" + odbe.Message, odbe);
            }
            catch (SystemException se)
            {
                throw new Bralerio.AppServices.Exception.Exception("SYSTEM EXCEPTION occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.ULIPCalculator.GetMesceCharges()" + se.Message, se);
            }
            return dtMiscCharges;

        }

        /// <summary>
        /// Works out one fund management charge, as a percentage of the total premium, for a set of
        /// funds. Each fund adds premium × allocation% × charge% to a running total, and the total
        /// is then divided by premium and multiplied by 100. Example: premium 10000, two funds at
        /// allocations 60 and 40 with charges 1.5 and 1.0: 10000×0.6×0.015 = 90 and 10000×0.4×0.01
        /// = 40, so the total is 130, and 130/10000×100 = 1.3. If premium is 0, double division
        /// gives infinity, or NaN when the total is also 0.
        /// </summary>
        public double GetFundManageCharges(int prodID, DataView dvFunds, double premium, DateTime calcDate)
        {
            DataTable dtFundManageCharges = null;
            double dblFundPremium = 0;
            float sinAllocation = 0;
            int intFundID = 0;
            double dblFundManageCharge = 0;
            double dblFinalCharge = 0;

            StringBuilder strSqlString = new StringBuilder();
            try
            {
                for (int iFunds = 0; iFunds < dvFunds.Count; iFunds++)
                {
                    // Convert.ToInt16 limits LookUpID to the short range. A larger value throws
                    // OverflowException, which is a SystemException and is rethrown below.
                    intFundID = Convert.ToInt16(dvFunds[iFunds]["LookUpID"]);
                    try
                    {
                        // If Premium or Allocation is missing or cannot be converted, including a
                        // DBNull value, the fund is treated as taking the whole premium at 100%
                        // allocation.
                        dblFundPremium = Convert.ToDouble(dvFunds[iFunds]["Premium"]);
                        sinAllocation = Convert.ToSingle(dvFunds[iFunds]["Allocation"]);
                    }
                    catch (System.Exception)
                    {
                        dblFundPremium = premium;
                        sinAllocation = 100;
                    }
                    // A fund premium of 0 also falls back to the total premium, but its allocation
                    // percentage is kept.
                    if (dblFundPremium == 0)
                    {
                        dblFundPremium = premium;
                    }
                    dtFundManageCharges = GetFundManageCharges(prodID, intFundID, calcDate);

                    // A fund without a charge row for calcDate adds nothing to the total. Its
                    // share still counts in the premium used as the divisor.
                    if (dtFundManageCharges.Rows.Count > 0)
                    {
                        dblFundManageCharge = Convert.ToDouble(dtFundManageCharges.Rows[0]["Charges"]);
                        dblFinalCharge = dblFinalCharge + (dblFundPremium * (sinAllocation * .01) * (dblFundManageCharge * .01));
                    }
                }
                dblFundManageCharge = (dblFinalCharge / premium) * 100;
            }
            catch (OleDbException ex)
            {
                throw ex;
            }
            catch (SystemException ex)
            {
                throw ex;
            }
            return dblFundManageCharge;
        }
    }
}
