/*
 * Reads product rules from UXProdMast, and per-mode premium limits from UXProdPremLimi, for one
 * ProdID, then checks proposed term, sum, premium, age, premium term, ceasing age, payment mode
 * and in-force state against them. Each Get method runs one scalar query and turns a DBNull column
 * into 0. Each range check calls a min and a max getter and accepts a value that is at least the
 * minimum and, unless the maximum is 0, at most the maximum. OleDb errors are rewrapped as the
 * application's Exception, with the method name in the message. IsPremDepoEntryExist uses
 * CalDueDate to step through each installment's due date and looks for an existing deposit.
 */
using System;
using System.Linq;
using System.Text;
using System.Globalization;
using Bralerio.Shared.DataAccess;
using Bralerio.AppServices.DataAccess.IDAL.VMGold.MI;
using System.Data;
using Bralerio.AppServices.Exception;

namespace Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI
{
    /// <summary>
    /// Holds only the DataLib given at construction and keeps no per-call state, so every method
    /// reads the database afresh.
    /// </summary>
    public class ProductInfo : IProductInfoDAL
    {
        DataLib dataLibrary = null;

        public ProductInfo(DataLib datalib)
        {
            dataLibrary = datalib;
        }

        /// <summary>
        /// Doubles single quotes so text can sit inside a '...' SQL literal; for example a'b
        /// becomes a''b. Null stays null, and concatenating null between quotes gives the empty
        /// literal ''.
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Reads MiniTerm for the product; a DBNull column gives 0.
        /// </summary>
        public int GetProdMinTerm(int ProdId)
        {
            object objectResult;
            int minTerm = 0;
            try
            {
                objectResult = dataLibrary.ExecuteScalar(CommandType.Text, "Select MiniTerm From UXProdMast Where ProdID = " + ProdId);

                if (objectResult != DBNull.Value)
                {
                    // Convert.ToInt16 throws OverflowException for values outside -32768..32767,
                    // and the catch below does not handle it because it takes only OleDbException;
                    // a null result converts to 0.
                    minTerm = Convert.ToInt16(objectResult);
                }
                else
                {
                    minTerm = 0;
                }
            }
            catch (System.Data.OleDb.OleDbException x)
            {
                throw new Bralerio.AppServices.Exception.Exception("OleDb EXCEPTION occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.ProductInfo.GetProdMinSum() " + x.Message, x);
            }
            return minTerm;
        }

        /// <summary>
        /// Same pattern for MaxiTerm; a result of 0, whether stored or from DBNull, is read by
        /// ValidProdTerm as having no upper limit.
        /// </summary>
        public int GetProdMaxTerm(int ProdId)
        {
            object objectResult;
            int maxTerm = 0;
            try
            {
                objectResult = dataLibrary.ExecuteScalar(CommandType.Text, "Select MaxiTerm From UXProdMast Where ProdID = " + ProdId);

                if (objectResult == DBNull.Value)
                {
                    maxTerm = 0;
                }
                else
                {
                    maxTerm = Convert.ToInt16(objectResult);
                }
            }
            catch (System.Data.OleDb.OleDbException x)
            {
                throw new Bralerio.AppServices.Exception.Exception("OleDb EXCEPTION occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.ProductInfo.GetProdMaxTerm() " + x.Message, x);
            }
            return maxTerm;
        }

        /// <summary>
        /// Reads MiniSum as a double; unlike the term and age getters there is no Int16 narrowing,
        /// so fractional amounts are kept.
        /// </summary>
        public double GetProdMinSum(int ProdId)
        {
            object objectResult;
            double minSum = 0;
            try
            {
                objectResult = dataLibrary.ExecuteScalar(CommandType.Text, "Select MiniSum From UXProdMast Where ProdID = " + ProdId);

                if (objectResult != DBNull.Value)
                {
                    minSum = Convert.ToDouble(objectResult);
                }
                else
                {
                    minSum = 0;
                }
            }
            catch (System.Data.OleDb.OleDbException x)
            {
                throw new Bralerio.AppServices.Exception.Exception("OleDb EXCEPTION occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.ProductInfo.GetProdMinSum() " + x.Message, x);
            }
            return minSum;
        }

        public double GetProdMaxSum(int ProdId)
        {
            object objectResult;
            double maxSum = 0;
            try
            {
                objectResult = dataLibrary.ExecuteScalar(CommandType.Text, "Select MaxiSum From UXProdMast Where ProdID = " + ProdId);

                if (objectResult != DBNull.Value)
                {
                    maxSum = Convert.ToDouble(objectResult);
                }
                else
                {
                    maxSum = 0;
                }
            }
            catch (System.Data.OleDb.OleDbException x)
            {
                throw new Bralerio.AppServices.Exception.Exception("OleDb EXCEPTION occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.productInfo.GetProdMaxSum() " + x.Message, x);
            }
            return maxSum;
        }

        /// <summary>
        /// Premium limits are keyed by both ProdID and payment Mode, so the same product can have
        /// different limits per mode; Mode is quote-escaped before it goes into the literal.
        /// </summary>
        public double GetProdMaxPrem(int ProdId, string Mode)
        {
            object objectResult;
            double maxPrem = 0;
            try
            {
                objectResult = dataLibrary.ExecuteScalar(CommandType.Text, "Select MaxiPrem From UXProdPremLimi Where ProdID = " + ProdId + " And [Mode] = '" + EscapeSqlText(Mode) + "'");

                if (objectResult != DBNull.Value)
                {
                    maxPrem = Convert.ToDouble(objectResult);
                }
                else
                {
                    maxPrem = 0;
                }
            }
            catch (System.Data.OleDb.OleDbException x)
            {
                throw new Bralerio.AppServices.Exception.Exception("OleDb EXCEPTION occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.productInfo.GetProdMaxPrem() " + x.Message, x);
            }
            return maxPrem;
        }
        /// <summary>
        /// Lower bound from the same UXProdPremLimi row as GetProdMaxPrem; DBNull gives 0, which
        /// accepts any non-negative premium.
        /// </summary>
        public double GetProdMinPrem(int ProdId, string Mode)
        {
            object objectResult;
            double minPrem = 0;
            try
            {
                objectResult = dataLibrary.ExecuteScalar(CommandType.Text, "Select MiniPrem From UXProdPremLimi Where ProdID = " + ProdId + " And [Mode] = '" + EscapeSqlText(Mode) + "'");

                if (objectResult != DBNull.Value)
                {
                    minPrem = Convert.ToDouble(objectResult);
                }
                else
                {
                    minPrem = 0;
                }
            }
            catch (System.Data.OleDb.OleDbException x)
            {
                throw new Bralerio.AppServices.Exception.Exception("OleDb EXCEPTION occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.productInfo.GetProdMinPrem() " + x.Message, x);
            }
            return minPrem;
        }

        /// <summary>
        /// The out values are preset to 0 so they are assigned on every path, then filled from the
        /// getters so the caller can report the limits behind a failure.
        /// </summary>
        public bool ValidProdTerm(int ProdId, int Term, out int MinTerm, out int MaxTerm)
        {
            MinTerm = 0;
            MaxTerm = 0;
            bool isProductValid = false;
            try
            {
                MinTerm = GetProdMinTerm(ProdId);
                MaxTerm = GetProdMaxTerm(ProdId);
                // Example: MinTerm 5 and MaxTerm 30 reject Term 40 and accept 10, and both ends
                // are inclusive; with MaxTerm 0, Term 40 passes because 0 lifts the upper bound.
                if (Term >= MinTerm && (MaxTerm == 0 || Term <= MaxTerm))
                {
                    isProductValid = true;
                }
            }
            catch (System.Data.OleDb.OleDbException x)
            {
                throw new Bralerio.AppServices.Exception.Exception("OleDb EXCEPTION occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.productInfo.ValidProdTerm() " + x.Message, x);
            }
            return isProductValid;
        }

        /// <summary>
        /// Same inclusive rule on doubles: min 1000 with max 0 accepts any sum from 1000 up, and
        /// with both limits 0 any non-negative sum passes.
        /// </summary>
        public bool ValidProdSum(int ProdId, double SumAssu, out double MinSumAssu, out double MaxSumAssu)
        {
            MinSumAssu = 0;
            MaxSumAssu = 0;
            bool isProductValid = false;
            try
            {
                MinSumAssu = GetProdMinSum(ProdId);
                MaxSumAssu = GetProdMaxSum(ProdId);
                if (SumAssu >= MinSumAssu && (MaxSumAssu == 0 || SumAssu <= MaxSumAssu))
                {
                    isProductValid = true;
                }
            }
            catch (System.Data.OleDb.OleDbException x)
            {
                throw new Bralerio.AppServices.Exception.Exception("OleDb EXCEPTION occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.productInfo.ValidProdSum() " + x.Message, x);
            }
            return isProductValid;
        }

        /// <summary>
        /// Both limits are looked up for the given Mode, so one premium can pass for one mode and
        /// fail for another.
        /// </summary>
        public bool ValidProdPrem(int ProdId, double Premium, string Mode, out double MinPremium, out double MaxPremium)
        {
            MinPremium = 0;
            MaxPremium = 0;
            bool isProductValid = false;
            try
            {
                MinPremium = GetProdMinPrem(ProdId, Mode);
                MaxPremium = GetProdMaxPrem(ProdId, Mode);
                if (Premium >= MinPremium && (MaxPremium == 0 || Premium <= MaxPremium))
                {
                    isProductValid = true;
                }
            }
            catch (System.Data.OleDb.OleDbException x)
            {
                throw new Bralerio.AppServices.Exception.Exception("OleDb EXCEPTION occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.productInfo.ValidProdPrem() " + x.Message, x);
            }
            return isProductValid;
        }

        /// <summary>
        /// Reads MiniAge, narrowed through Int16 as in GetProdMinTerm.
        /// </summary>
        public int GetProdMinAge(int ProdId)
        {

            object objectResult;
            int minAge = 0;
            try
            {
                objectResult = dataLibrary.ExecuteScalar(CommandType.Text, "Select MiniAge From UXProdMast Where ProdID = " + ProdId);

                if (objectResult != DBNull.Value)
                {
                    minAge = Convert.ToInt16(objectResult);
                }
                else
                {
                    minAge = 0;
                }
            }
            catch (System.Data.OleDb.OleDbException x)
            {
                throw new Bralerio.AppServices.Exception.Exception("OleDb EXCEPTION occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.ProductInfo.GetProdMinAge() " + x.Message, x);
            }
            return minAge;
        }

        /// <summary>
        /// Reads MaxiAge; 0, whether stored or from DBNull, is read by ValidProdAge as no upper
        /// limit.
        /// </summary>
        public int GetprodMaxAge(int ProdId)
        {
            object objectResult;
            int maxAge = 0;
            try
            {
                objectResult = dataLibrary.ExecuteScalar(CommandType.Text, "Select MaxiAge From UXProdMast Where ProdID = " + ProdId);

                if (objectResult != DBNull.Value)
                {
                    maxAge = Convert.ToInt16(objectResult);
                }
                else
                {
                    maxAge = 0;
                }
            }
            catch (System.Data.OleDb.OleDbException x)
            {
                throw new Bralerio.AppServices.Exception.Exception("OleDb EXCEPTION occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.ProductInfo.GetprodMaxAge() " + x.Message, x);
            }
            return maxAge;
        }

        /// <summary>
        /// Returns true unless the product's TermPTSame flag is set and PremTerm differs from Term;
        /// for example, flag set, Term 20 and PremTerm 15 gives false. A DBNull flag makes
        /// Convert.ToBoolean throw InvalidCastException, which escapes because only OleDbException
        /// is caught.
        /// </summary>
        public bool ValidPremTerm(int ProdId, int Term, int PremTerm)
        {
            bool isValid = true;
            try
            {
                if (Convert.ToBoolean(dataLibrary.ExecuteScalar(CommandType.Text, "Select TermPTSame  From UXProdMast Where ProdID = " + ProdId)))
                {
                    if (PremTerm != Term)
                        isValid = false;
                }
            }
            catch (System.Data.OleDb.OleDbException x)
            {
                throw new Bralerio.AppServices.Exception.Exception("OleDb EXCEPTION occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.productInfo.ValidPremTerm() " + x.Message, x);
            }
            return isValid;
        }


        /// <summary>
        /// MinAge 18 with MaxAge 60 accepts 18 and 60 and rejects 61; MaxAge 0 lifts the upper
        /// limit.
        /// </summary>
        public bool ValidProdAge(int ProdId, int Age, out int MinAge, out int MaxAge)
        {
            bool isProductValid = false;
            MinAge = 0;
            MaxAge = 0;
            try
            {
                MinAge = GetProdMinAge(ProdId);
                MaxAge = GetprodMaxAge(ProdId);
                if (Age >= MinAge && (MaxAge == 0 || Age <= MaxAge))
                {
                    isProductValid = true;
                }
            }
            catch (System.Data.OleDb.OleDbException x)
            {
                throw new Bralerio.AppServices.Exception.Exception("OleDb EXCEPTION occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.productInfo.ValidProdAge() " + x.Message, x);
            }
            return isProductValid;
        }


        /// <summary>
        /// Checks that Age plus Term does not pass PremCeasAge; a DBNull column leaves
        /// PremCeasingAge at 0 and the result true.
        /// </summary>
        public bool ValidPremCeasingAge(int ProdId, int Age, int Term, out int PremCeasingAge)
        {
            bool isValid = true;
            PremCeasingAge = 0;
            try
            {
                object objectResult = dataLibrary.ExecuteScalar(CommandType.Text, "Select PremCeasAge  From UXProdMast Where ProdID = " + ProdId);
                if (objectResult != DBNull.Value)
                {
                    PremCeasingAge = Convert.ToInt16(objectResult);
                    // Example: Age 50, Term 20 and PremCeasAge 65 give 70 > 65, so false; Age 45
                    // gives exactly 65, which is allowed because the test is strictly greater. A
                    // stored 0 turns the check off.
                    if((Age + Term) > PremCeasingAge && PremCeasingAge != 0)
                    {
                        isValid = false;
                    }
                }
            }
            catch (System.Data.OleDb.OleDbException x)
            {
                throw new Bralerio.AppServices.Exception.Exception("OleDb EXCEPTION occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.productInfo.ValidPremCeasingAge() " + x.Message, x);
            }
            return isValid;
        }


        /// <summary>
        /// False only when InForce is false and EffeDate is on or before CalcDate; InForce true, or
        /// an EffeDate later than CalcDate, gives true.
        /// </summary>
        public bool IsProductInForce(int ProdId, DateTime CalcDate)
        {
            bool isProductValid = false;
            try
            {
                DataTable prodMiInfo = dataLibrary.GetDataTable("Select InForce,EffeDate From UXProdMast Where ProdID = " + ProdId);
                // Rows[0] assumes the ProdID exists: an empty table throws
                // IndexOutOfRangeException, and DBNull in InForce or EffeDate throws
                // InvalidCastException, neither caught here.
                if (Convert.ToBoolean(prodMiInfo.Rows[0]["InForce"]))
                {
                    isProductValid = true;
                }
                else if (Convert.ToDateTime(prodMiInfo.Rows[0]["EffeDate"]) > CalcDate)
                {
                    isProductValid = true;
                }
            }
            catch (System.Data.OleDb.OleDbException x)
            {
                throw new Bralerio.AppServices.Exception.Exception("OleDb EXCEPTION occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.productInfo.IsProductInForce() " + x.Message, x);
            }
            return isProductValid;
        }

        /// <summary>
        /// ModeAllo is searched as text, so the check is a substring match: with ModeAllo "MQY",
        /// "Q" passes and "H" fails. An empty paymMode always passes because IndexOf("") is 0, a
        /// null one throws ArgumentNullException, and a DBNull ModeAllo becomes "" so any non-empty
        /// mode fails. With no try block, OleDb errors reach the caller unwrapped.
        /// </summary>
        public bool ValidPremMode(int ProdId, string paymMode)
        {
            bool isValid = false;
            string paymModes = Convert.ToString(dataLibrary.ExecuteScalar(CommandType.Text, "SELECT ModeAllo FROM UXProdMast WHERE ProdID=" + ProdId));
            if (paymModes.IndexOf(paymMode) >= 0)
                isValid = true;
            return isValid;
        }

        /// <summary>
        /// For each of the NumbOfPrem installments, works out that installment's due date and
        /// queries for a non-dishonoured UXPremDepo row of the same policy and TranType whose
        /// receivable falls on that date. The result is the scalar the query returns, its
        /// PremDepoKey column, or 0 when nothing matches. With NumbOfPrem 0 the loop does not run
        /// and 0 is returned.
        /// </summary>
        public int IsPremDepoEntryExist(System.Data.DataRow premiumData)
        {
            int noOfDepoExist = 0;
            System.Text.StringBuilder queryBuilder = new System.Text.StringBuilder();
            try
            {
                object objectResult;
                DateTime tempDueDate;
                // NumbOfPrem, DueFrom, PaymMode, PoliKey and TranType must all be present and
                // convertible, since conversion errors are not caught.
                for (int i = 0; i < Convert.ToInt16(premiumData["NumbOfPrem"]); i++)
                {
                    // i counts installments from 0, so the first pass uses DueFrom itself.
                    tempDueDate = CalDueDate(Convert.ToDateTime(premiumData["DueFrom"]), i, premiumData["PaymMode"].ToString());
                    // Clears the builder so each pass builds a fresh query.
                    queryBuilder.Length = 0;
                    queryBuilder.Append("SELECT UXPremDepo.PremDepoKey,UXPremDepo.Dishonoured FROM UXPremDepo ");
                    queryBuilder.Append("INNER JOIN UXCommReceivable ON UXPremDepo.PremDepoKey = UXCommReceivable.PremDepoKey ");
                    queryBuilder.Append("WHERE UXPremDepo.PoliKey = " + Convert.ToInt32(premiumData["PoliKey"]));
                    // An Access date literal between # signs; the invariant culture keeps English
                    // month abbreviations, so the text is the same whatever the machine's culture.
                    queryBuilder.Append(" AND UXCommReceivable.DueDate = #" + tempDueDate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture) + "#");
                    queryBuilder.Append(" AND UXPremDepo.TranType = '" + EscapeSqlText(premiumData["TranType"].ToString()) + "'");
                    queryBuilder.Append(" AND UXPremDepo.Dishonoured = 0");
                    // When premiumData already has a PremDepoKey, that row is excluded so it
                    // cannot match itself; a DBNull key adds no exclusion.
                    if (premiumData["PremDepoKey"] != DBNull.Value)
                    {
                        queryBuilder.Append(" AND UXPremDepo.PremDepoKey <> " + Convert.ToInt32(premiumData["PremDepoKey"]));
                    }
                    objectResult = dataLibrary.ExecuteScalar(CommandType.Text, queryBuilder.ToString());
                    // Only null is tested, not DBNull; a null result leaves the earlier value,
                    // which is 0 because the loop exits on any non-zero one.
                    if (objectResult != null)
                        noOfDepoExist = Convert.ToInt32(objectResult);

                    // Stops at the first installment date that has a matching deposit, so later
                    // dates are not queried.
                    if (noOfDepoExist > 0)
                    {
                        break;
                    }
                }
            }
            catch (System.Data.OleDb.OleDbException x)
            {
                throw new Bralerio.AppServices.Exception.Exception("OleDb EXCEPTION occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.productInfo.IsPremiumExist() " + x.Message, x);
            }
            return noOfDepoExist;
        }

        /// <summary>
        /// Moves dueDate forward by noOfPremiumPaid payment periods of 1, 3, 6 or 12 months for M,
        /// Q, H and Y; for example Q with 2 gives dueDate.AddMonths(6). Every date is computed from
        /// the original dueDate, so the way AddMonths clamps to month end (the 31st plus one month
        /// lands on the 30th or earlier) never carries into later installments.
        /// </summary>
        private DateTime CalDueDate(DateTime dueDate, int noOfPremiumPaid, string paymMode)
        {
            DateTime dueDateTemp = DateTime.Today;
            try
            {
                // Index 0 returns dueDate as given for any mode, even an unknown one.
                if (noOfPremiumPaid == 0)
                {
                    dueDateTemp = dueDate;
                    return dueDateTemp;
                }
                switch (paymMode)
                {
                    case "M":
                        dueDateTemp = dueDate.AddMonths(noOfPremiumPaid);
                        break;
                    case "Q":
                        dueDateTemp = dueDate.AddMonths(3 * noOfPremiumPaid);
                        break;
                    case "H":
                        dueDateTemp = dueDate.AddMonths(6 * noOfPremiumPaid);
                        break;
                    case "Y":
                        dueDateTemp = dueDate.AddMonths(12 * noOfPremiumPaid);
                        break;
                    // An unknown mode leaves dueDateTemp at its starting value, DateTime.Today,
                    // for every index above 0.
                    default:
                        break;
                }
                return dueDateTemp;
            }
            catch (Bralerio.AppServices.Exception.Exception ex)
            {
                throw ex;
            }
            catch (System.Exception ex)
            {
                // Any other exception, such as ArgumentOutOfRangeException from AddMonths when the
                // result leaves the DateTime range, is wrapped with this method named in the
                // message.
                throw new Bralerio.AppServices.Exception.Exception(" SYSTEM EXCEPTION Occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.productInfo.CalDueDate() " + ex.Message, ex);
            }

        }
    }
}
