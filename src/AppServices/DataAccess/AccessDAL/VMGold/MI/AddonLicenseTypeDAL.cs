/*
 * Reads and saves per-scheme detail rows through a shared DataLib. GetAddonLicenseInfo runs a
 * stored procedure and returns its first row. SaveAddonLicenseInfo counts rows for the scheme type
 * and then either inserts a row or updates the existing ones. Every string placed in SQL text
 * passes through EscapeSql first, and OleDb errors are rewrapped in the application exception with
 * the original kept as the inner exception.
 */
using System;
using System.Data;
using System.Data.OleDb;
using Bralerio.AppServices.DataAccess.IDAL.VMGold.MI;	
using Bralerio.AppServices.Exception;
using Bralerio.Shared.CommonLibrary;
using Bralerio.Shared.DataAccess;
using Bralerio.Shared.VMGold;

namespace Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI
{	
	/// <summary>
	/// Summary description for AddonLicenseTypeDAL.
	/// </summary>
	public class AddonLicenseTypeDAL : IAddonLicenseTypeDAL
	{

		/// <summary>
		/// Supplied by the constructor and used for every query. SaveAddonLicenseInfo changes its
		/// DataSourceKey, and that setting stays in place for later calls on the same DataLib.
		/// </summary>
		private DataLib dataLibrary = null;

		public AddonLicenseTypeDAL(DataLib datalib)
		{
			dataLibrary = datalib;
		}

		/// <summary>
		/// Doubles each single quote so the value can sit inside a quoted SQL literal, e.g. ab'c
		/// becomes ab''c; null stays null.
		/// </summary>
		private static string EscapeSql(string value)
		{
			return value == null ? null : value.Replace("'", "''");
		}

		public DataRow GetAddonLicenseInfo(string addonKey)
		{
			DataTable dtResult = null;
			DataRow drResult = null;
			try
			{
				string strStoreProc="EXECUTE spSchemeDetailsGet '"+ EscapeSql(addonKey) +"'";
				dtResult = dataLibrary.GetDataTable(strStoreProc);

				// Returns null when the procedure gives no table or no rows; if several rows come
				// back, only the first is used.
				if(dtResult != null)
				{
					if(dtResult.Rows.Count != 0)
					{
						drResult = dtResult.Rows[0];
					}				
				}			
			}
			catch(OleDbException oleDBExcep)
			{
				throw new AppServices.Exception.Exception("SQL EXCEPTION occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.AddonLicenseTypeDAL.GetAddonLicenseInfo() " + oleDBExcep.Message,oleDBExcep);
			}
			return drResult;
	}

		/// 
		/// This method saves the scheme details for a scheme type.
		/// 
		public bool SaveAddonLicenseInfo(string scheType, string scheDeta,string nAVUpto)
		{
			try
			{
				// Set before both queries so the count and the write run against the source named
				// by DBSettings.DBSourceKey.
				dataLibrary.DataSourceKey=DBSettings.DBSourceKey;			
				ErrorCollection bdoErrors = new ErrorCollection();
                int CodCount = 0;
			
					CodCount = Convert.ToInt16(dataLibrary.ExecuteScalar(CommandType.Text, "SELECT COUNT(*) FROM UXScheDeta WHERE ScheType Like '" + EscapeSql(scheType) +"'"));
				
				
				// A zero count inserts a new row; any other count updates every row whose ScheType
				// equals the value. The method returns true unless an exception is thrown.
				if ( CodCount == 0 )
					dataLibrary.ExecuteNonQuery(CommandType.Text,  "INSERT INTO UXScheDeta ( ScheType, ExtrInfo, NAVUpto ) VALUES ('" + EscapeSql(scheType) + "','" + EscapeSql(scheDeta) +"','" +EscapeSql(nAVUpto)+"')");
				else
					dataLibrary.ExecuteNonQuery(CommandType.Text,  "UPDATE UXScheDeta SET ExtrInfo ='" + EscapeSql(scheDeta) + "', NAVUpto = '" + EscapeSql(nAVUpto)+ "' WHERE ScheType = '"+ EscapeSql(scheType) +"'");

				return true;
				
			}
			catch(OleDbException oleDBExcep)
			{
				throw new AppServices.Exception.Exception("OLE DB EXCEPTION occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.AddonLicenseTypeDAL.SaveSchemeDetails() " + oleDBExcep.Message,oleDBExcep);
			}
			catch(System.Exception sysExcep)
			{
				throw new AppServices.Exception.Exception("SYSTEMs EXCEPTION occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.AddonLicenseTypeDAL.SaveSchemeDetails() " + sysExcep.Message,sysExcep);
			}

		}		
	}	
}
