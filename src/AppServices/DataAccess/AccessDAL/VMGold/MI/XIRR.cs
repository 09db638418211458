/*
 * Builds EXECUTE statements for saved Access queries that return the transaction rows used in an
 * XIRR calculation, and runs them through the DataLib supplied to the constructor. One overload
 * selects rows by insurer, policy and fund; the other selects by group or member ID, according to
 * an XIRRType value. In both overloads a flag chooses the WithVMPro variant of the query, and the
 * cut-off date is passed as a #dd/MMM/yyyy# literal. Exceptions are rethrown with throw;, which
 * keeps the original stack trace.
 */
#region Using Directives

#region Using System Directives

////Import System Namespaces
using System;
using System.Data;
using System.Globalization;
#endregion

#region Bralerio.AppServices.DataAccess Using Directives
using Bralerio.Shared.DataAccess;

//Import AppEnvironment namespaces
using Bralerio.Shared.VMGold.MI;
#endregion

#region Bralerio.AppServices.Exception Using Directives
using Bralerio.AppServices.Exception;
#endregion
#endregion

namespace Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI
{
    internal class XIRR
    {
        #region Declare Variables

        //To hold the Application db name instance
        private string appDBName = "";
        /// <summary>
        /// Every query in this class runs through this DataLib.
        /// </summary>
        private DataLib dataLibrary = null;

        #endregion

        #region Constructor and Destructor

        /// <summary>
        /// Constructor to instantiate the DB name
        /// </summary>
        /// <param Name="newAppDBName">Name of The DB</param>
        internal XIRR(string newAppDBName,DataLib datalib)
        {
            appDBName = newAppDBName;
            dataLibrary = datalib;
        }
        #endregion

        #region Get from Access DB
        /// <summary>
        /// The WithVMPro query is used only when showVMProData is true and insuId is 0. That query
        /// takes no insurer argument. In every other case the standard query is called with insuId
        /// as its first parameter.
        /// </summary>
        internal DataTable GetXIRR(int insuId, int poliKey, int fundID, double marketValue,bool showVMProData, DateTime tillDate)
        {
            string strQuery = "";
            string strTillDate = "";
            DataTable dtXIR = null;
            try
            {
                // The invariant culture gives an English month abbreviation, so the date literal
                // does not depend on the server's regional settings.
                strTillDate = tillDate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture);
                if (showVMProData && insuId==0)
                {
                    strQuery = "EXECUTE spXIRRInsuPoliFundTranWithVMProGet " + poliKey + @","  + fundID + @" ,#"+ strTillDate + @"#";
                }
                else
                {
                    strQuery = "EXECUTE spXIRRInsuPoliFundTranGet " + insuId + @"," + poliKey + @"," + fundID  + @" ,#"+ strTillDate + @"#";
                }

                dtXIR = dataLibrary.GetDataTable(strQuery);
            }
            catch (System.Data.OleDb.OleDbException)
            {
                throw;
            }
            catch
            {
                throw;
            }
            return dtXIR;
        }
        /// <summary>
        /// groupMemberID is read as a group ID or a member ID, depending on isGroupMemeberXIRR. For
        /// any XIRRType other than XIRRGroup and XIRRMember, neither branch sets strQuery, and it
        /// reaches GetDataTable as an empty string.
        /// </summary>
        internal DataTable GetXIRR(int groupMemberID, double marketValue,XIRRType isGroupMemeberXIRR, bool showVMProData, DateTime tillDate)
        {
            DataTable dtXIR = null;
            string strQuery = "";
            try
            {
                string strTillDate = tillDate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture);

                if (isGroupMemeberXIRR == XIRRType.XIRRGroup)
                {
                    if (showVMProData)
                    {
                        strQuery = "EXECUTE spXIRRGroupTransactionWithVMProGet " + groupMemberID  + @", #" + strTillDate + @"#";
                    }
                    else
                    {
                        strQuery = "EXECUTE spXIRRGroupTransactionGet " + groupMemberID  + @", #" + strTillDate + @"#";
                    }
                }
                else if (isGroupMemeberXIRR == XIRRType.XIRRMember)
                {
                    if (showVMProData)
                    {
                        strQuery = "EXECUTE spXIRRMemberTransactionWithVMProGet " + groupMemberID + @", #" + strTillDate + @"#";
                    }
                    else
                    {                        
                        strQuery = "EXECUTE spXIRRMemberTransactionGet " + groupMemberID + @", #" + strTillDate + @"#";
                    }
                }

                dtXIR = dataLibrary.GetDataTable(strQuery);
            }
            catch (System.Data.OleDb.OleDbException)
            {
                throw;
            }
            catch
            {
                throw;
            }
            return dtXIR;
        }


        #endregion
    }
}
