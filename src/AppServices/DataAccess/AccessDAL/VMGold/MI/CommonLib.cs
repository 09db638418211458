using System;
using System.Data;
using System.Data.OleDb;
using System.ComponentModel;
using System.Text;
using System.Globalization;
using System.Configuration;

using Bralerio.Shared;
using Bralerio.Shared.VMGold;
using Bralerio.Shared.VMGold.MI;
using Bralerio.Shared.DataAccess;
using  Bralerio.AppServices.Exception;
using Bralerio.AppServices.DataAccess.IDAL.VMGold.MI;
using Microsoft.Win32;

namespace Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI
{
	/// <summary>
	/// Class contains Common Lib Functions for Access data Base
	/// </summary>
	public class CommonLib :ICommonLibDAL 
	{
		#region Class Variables
        private string appDBName = "";
		private DataLib dataLibrary = null;
		#endregion Class Variables
		#region Constructor
		public CommonLib (DataLib datalib)
		{
			dataLibrary	=	datalib;
		}
		public CommonLib (string newAppDBName, DataLib datalib)
		{
			try
			{
                appDBName = newAppDBName;
				dataLibrary	=	datalib;
			}
			catch
			{
				throw;
			}
		}
		
		/// <summary>
		/// this function Calculates the NAV using the values passed in the function
		/// </summary>
		///<Param name="fundID"></Param>
		///<Param name="transactionDate"></Param>
		///<Param name="NAV"></Param>
		/// <returns></returns> 
		public double GetNAV(int fundID, DateTime transactionDate, double NAV)
		{
			return 0;
		} // public double GetNAV( int fundID, DateTime transactionDate, double NAV)
	
		/// <summary>
		///this function Gets server Host Name of the PC
		/// </summary>
		/// <returns></returns> 
		public DataTable GetServerHostName()
		{
			DataTable dtGetServerHostName = null;
				return dtGetServerHostName ;
		} // public DataTable GetServerHostName


		/// <summary>
		/// this function to get the current Database Version
		/// </summary>
		/// <returns></returns> 
		public DataTable GetCurrentDBVersion()
		{
			try
			{
				return dataLibrary.GetDataTable("SELECT ApplID, Major, Minor, Build, ReleDate, HotFixNumb FROM SCDBCurrVers", CommandType.Text);
			}
			catch(System.Data.OleDb.OleDbException Ex)
			{
				throw new Bralerio.AppServices.Exception.Exception("OleDb EXCEPTION occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.CommonLib.GetCurrentDBVersion() " + Ex.Message, Ex);
			}
		} // public DataTable GetCurrentDBVersion

		
		/// <summary>
		///this function to get the Minimum Database Version
		/// </summary>
		///<param name="applMajorVer" >application Major Version</param>
		///<param name="applMinorVer" >application Minor Version</param>
		///<param name="applBuildVersion" >application Build version</param>
		/// <returns></returns> 
		public DataTable GetMinDBVersion(byte applMajorVer, byte applMinorVer, byte applBuildVersion )
		{
			DataTable dtDBMinVersion 	= 	null;
			return dtDBMinVersion;
		}// public DataTable GetMinDBVersion(byte applMajorVer, byte applMinorVer, byte applBuildVersion)


		/// <summary>
		///this function used to get the Letter Head information
		/// </summary>
		/// <returns></returns> 
		public DataTable GetLetterHead()
		{
			DataTable dtLetterHead 		= 	null;
			string letterHeadSql		=	"";
			try
			{
				letterHeadSql		=	"SELECT LHSubHead As SubHead,LHSubHead,LHLine1,LHLine2,LHLine3,LHLine4 FROM UXLettHead";
				dtLetterHead = dataLibrary.GetDataTable(letterHeadSql,"LetterHead");	

				dtLetterHead.Columns.Add("Letterhead", typeof(string));
				dtLetterHead.Rows[0]["Letterhead"]	=	GetCompanyName();
			}
			catch(System.Data.OleDb.OleDbException Ex)
			{
				throw new Bralerio.AppServices.Exception.Exception("OleDb EXCEPTION occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.CommonLib.GetLetterHead() " + Ex.Message, Ex);
			}
			return dtLetterHead;
		} // public DataTable GetLetterHead()
		
		
		/// <summary>
		/// this function used to get minimum CheckSum
		/// </summary>
		/// <returns></returns> 
		public string GetCurrentCheckSum()
		{
			string strCurCheckSum		=	"";
			return strCurCheckSum;
		}// public string GetCurCheckSum()


		/// <summary>
		/// this function used to get current CheckSum
		/// </summary>
		public string GetCheckSumData()
		{
			
			return null;
		} 

		public string GetCustomerInfo(string encryptkeyForCustomerInfo, ref string serialCode, ref string licenceKey)
		{
			
			return null ;
		}
		private string CreateTemp(IDbConnection conn, string tableName)
		{
			string createQry				=	null;
			string dropQry					=	null;
			string strTableName				=	tableName;
			
			try
			{
				dropQry	=	"Drop Table " + strTableName.ToString()  + "";
				dataLibrary.ExecuteNonQuery(conn, CommandType.Text, dropQry);
			}
			catch(OleDbException)
			{}
			try
			{
				createQry =  "CREATE TABLE " + strTableName + "( IDFld Integer )";
				dataLibrary.ExecuteNonQuery(conn, CommandType.Text, createQry);
			}
			catch(System.Data.OleDb.OleDbException Ex)
			{
				throw new Bralerio.AppServices.Exception.Exception("SQL EXCEPTION occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.CommonLib.CreateTemp()" + Ex.Message, Ex);
			}
			return  strTableName;
		}

		/// <summary>
		/// create a temporary database and inserts the records in a provided DataTable and returns the temporary database file name
		/// </summary>
		/// <param name="conn">Database Transaction Object</param>
		/// <param name="tableName">table name for which the operation should be done</param>
		/// <param name="tblID">List of records to insert in temporary table</param>
		/// <param name="columnName">Column whose values should be taken from DataView(can be an empty string if 
		/// values needed from only one column)</param>
		/// <returns>temporary table name</returns>
		public string CreateTempTable(IDbConnection conn, string tableName, DataTable tblID, string columnName)
		{
			string strTableName				=	CreateTemp(conn, tableName);
			string strValue					=	null;
			string insertQry				=	null;

			try
			{
				for(int i = 0; i	<	tblID.Rows.Count; i++)
				{
					if (columnName == "" || columnName == null)
					{						
						strValue	=	tblID.Rows[i][1].ToString();						
					}
					else
					{						
						strValue	=	tblID.Rows[i][columnName].ToString();
					}
					insertQry	=	"INSERT INTO "	+	 strTableName	+	" VALUES ("	 + strValue	+")";
					dataLibrary.ExecuteNonQuery(conn, CommandType.Text, insertQry);
				}
			}
			catch(System.Data.OleDb.OleDbException Ex)
			{
				throw new Bralerio.AppServices.Exception.Exception("OleDb EXCEPTION occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.CommonLib.CreateTempTable()" + Ex.Message, Ex);
			}
			catch(SystemException Ex)
			{
				throw new Bralerio.AppServices.Exception.Exception("SYSTEM EXCEPTION Occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.CommonLib.CreateTempTable()" + Ex.Message, Ex);
			}
			return strTableName;
		}

		/// <summary>
		/// create a temporary database and inserts the records in a provided DataView and returns the temporary database file name
		/// </summary>
		/// <param name="conn">Database transaction object</param>
		/// <param name="tableName">table name for which the operation should be done </param>
		/// <param name="viewID">List of records to insert in temporary table</param>
		/// <param name="columnName">Column whose values should be taken from DataView(can be an empty string if 
		/// values needed from only one column)</param>
		/// <returns>tempory table name</returns>
		public string CreateTempTable(IDbConnection conn, string tableName, DataView viewID, string columnName)
		{
			string strTableName				=	CreateTemp(conn, tableName);
			string strValue					=	null;
			string insertQry				=	null;
			int		n						=	0;
			
			n								=	viewID.Count;

			try
			{
				for(int i = 0; i	<	n; i++)
				{
					if (columnName == "" || columnName == null)
					{						
						strValue	=	viewID[i].Row[1].ToString();						
					}
					else
					{						
						strValue	=	viewID[i].Row[columnName].ToString();
					}
					insertQry	=	"Insert Into "	+ strTableName	+	" values  ("	+	strValue	 +	")";
					dataLibrary.ExecuteNonQuery(conn, CommandType.Text, insertQry);
				}
			}
			catch(System.Data.OleDb.OleDbException Ex)
			{
				throw new Bralerio.AppServices.Exception.Exception("OleDb EXCEPTION occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.CommonLib.CreateTempTable()" + Ex.Message, Ex);
			}
			catch(SystemException Ex)
			{
				throw new Bralerio.AppServices.Exception.Exception("SYSTEM EXCEPTION Occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.CommonLib.CreateTempTable()" + Ex.Message, Ex);
			}
			return  strTableName;
		}

		/// <summary>
		/// deletes the temporary table created based on the table name provided
		/// </summary>
		/// <param name="conn">Database transaction object</param>
		/// <param name="tableName">Temporary table name that should be deleted</param>
		public void DropTempTable(IDbConnection conn, string tableName)
		{
			string	dropQry				=	"";
			
			try
			{
				dropQry	=	"DROP TABLE "	+ tableName.ToString();
				dataLibrary.ExecuteNonQuery(conn, CommandType.Text, dropQry);
			}
			catch(System.Data.OleDb.OleDbException Ex)
			{
				throw new Bralerio.AppServices.Exception.Exception("OleDb EXCEPTION occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.CommonLib.DropTempTable()" + Ex.Message, Ex);
			}
		}

		/// <summary>
		/// gets new auto-generate Id for the last record inserted
		/// </summary>
		/// <param name="transaction"></param>
		/// <returns></returns>
		public int GetNewID(IDbTransaction transaction)
		{
			string sqlQuery					=	"";
			int idVal						=	1;
			DataTable dtIDVal				=	null;
			
			try
			{
				sqlQuery	= " Select @@identity ";
				dtIDVal = dataLibrary.GetDataTable(transaction, sqlQuery);
				idVal	= System.Convert.ToInt32(dtIDVal.Rows[0][0]);
			}
			catch(System.Data.OleDb.OleDbException  Ex)
			{
				throw new Bralerio.AppServices.Exception.Exception("OleDb EXCEPTION occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.CommonLib.GetNewID()" + Ex.Message, Ex);
			}
			return idVal;
		}

		/// <summary>
		/// gets the next Id for a table as the maximum value of the column plus one
		/// </summary>
		/// <param name="tableName"></param>
		/// <param name="columName"></param>
		/// <param name="transaction"></param>
		/// <returns></returns>
		public int GetMasterNewID(string tableName, string columName, IDbTransaction transaction)
		{
			string sqlQuery					=	"";
			int idVal						=	1;
			object objIDVal					=	null;
			
			try
			{
				if (transaction == null)
				{
					sqlQuery	= " Select Max(" + columName +") as NewID From " + tableName;
					objIDVal = dataLibrary.ExecuteScalar(CommandType.Text, sqlQuery);

					if(objIDVal != System.DBNull.Value)
					{
						idVal	= System.Convert.ToInt32(objIDVal) + 1 ;
					}
				}
				else
				{
					sqlQuery	= " Select Max(" + columName +") as NewID From " + tableName;
					objIDVal = dataLibrary.ExecuteScalar(transaction, CommandType.Text, sqlQuery);

                    if (objIDVal != System.DBNull.Value)
					{
						idVal	= System.Convert.ToInt32(objIDVal) + 1 ;
					}
				}
			}
			catch(System.Data.OleDb.OleDbException Ex)
			{
				throw new Bralerio.AppServices.Exception.Exception("OleDb EXCEPTION occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.CommonLib.GetMasterNewID()" + Ex.Message, Ex);
			}
			return idVal;
		}
		/// <summary>
		///This function checks whether triton is installed or not by checking in plan ids.
		/// </summary>
		/// <returns>true if triton is installed, else false</returns>
		public bool IsVmproInstalled()
		{
			string sqlQuery					=	"";
			object objIsTritonAvailable;
			bool tritonAvailable			=	false;
			string retVal					=	"";

			try
			{
				VMProProtect vmProProtect	=	new VMProProtect(); 

				sqlQuery					=	"Select settings from planids Where plan = 14 And (settings <> null or not isnull(settings))";
				objIsTritonAvailable		=	dataLibrary.ExecuteScalar(CommandType.Text, sqlQuery);	
		
				if (objIsTritonAvailable != System.DBNull.Value)
				{
					retVal		=	vmProProtect.Decrypt("<decryption-key>", Convert.ToString(objIsTritonAvailable));

					if ((retVal  != "99997")  && (retVal != "99998")  && (retVal != "99999" ))
					{
						tritonAvailable = true;
					}
				}
			}
			catch(OleDbException) 
			{
				tritonAvailable	=	false;
			}	// end try-catch
			return tritonAvailable;
		} // public bool IsVmproInstalled()

		/// <summary>
		/// this function Gets  latest NAV date 
		/// </summary>
		/// <returns></returns>
		public DateTime GetLastNAVDate()
		{
			string	sqlQuery				=	null;
			object	objMAXNAVDate			=	null;
			
			try
			{
				DateTime minimumDate		=	new DateTime(1900,1,1);
				sqlQuery					=	"Execute spLastNAVDateGet";
				objMAXNAVDate				=	dataLibrary.ExecuteScalar(CommandType.Text, sqlQuery);
				
				if(objMAXNAVDate != System.DBNull.Value)
				{
					return Convert.ToDateTime(objMAXNAVDate);

				}
				else
				{
					return minimumDate;
				}
			}
			catch(System.Data.OleDb.OleDbException Ex)
			{
				throw new Bralerio.AppServices.Exception.Exception("SQL EXCEPTION occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.CommonLib.GetLastNAVDate()" + Ex.Message, Ex);
			}
			catch(SystemException Ex)
			{
				throw new Bralerio.AppServices.Exception.Exception("SYSTEM EXCEPTION Occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.CommonLib.GetLastNAVDate()" + Ex.Message, Ex);
			}
		}

		/// <summary>
		///this function gets Max of last updated NAVDate
		/// </summary>
		/// <returns></returns>
		public DateTime GetLastUpdatedNAVDate()
		{
			string sqlQuery				=	null;
			object objMAXNAVDate		=	null;
			
			try
			{
				DateTime minimumDate	=	new DateTime(1900,1,1);

				sqlQuery				=	"Select Max(ActiDateTime) from UXFundRetu";
				objMAXNAVDate			=	dataLibrary.ExecuteScalar(CommandType.Text, sqlQuery);
				
				if(objMAXNAVDate != System.DBNull.Value)
				{
					return Convert.ToDateTime(objMAXNAVDate);

				}
				else
				{
					return minimumDate;
				}
			}
			catch(OleDbException Ex)
			{
				throw new Bralerio.AppServices.Exception.Exception("SQL EXCEPTION occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.CommonLib.GetLastUpdatedNAVDate()" + Ex.Message, Ex);
			}
			catch(SystemException Ex)
			{
				throw new Bralerio.AppServices.Exception.Exception("SYSTEM EXCEPTION Occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.CommonLib.GetLastUpdatedNAVDate()" + Ex.Message, Ex);
			}
		}
		
		/// <summary>
		/// Finds whether taking data back up required or not 
		/// </summary>
		/// <returns >Yes or No</returns> 
		public int TakeDataBackup()
		{
			try
			{
				int iTakeDataBackUp					=	0;


				DataTable dtTakeDataBackUp	    	=	dataLibrary.GetDataTable("Select SettValue From UCApplDefaSett WHERE SettMastID = 16");
				iTakeDataBackUp						=	Convert.ToInt16(dtTakeDataBackUp.Rows[0]["SettValue"]);
			
				return iTakeDataBackUp;
			}
			catch(OleDbException Ex)
			{
				throw new Bralerio.AppServices.Exception.Exception("SQL EXCEPTION occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.CommonLib.TakeDataBackup()" + Ex.Message, Ex);
			}	
		}

		/// <summary>
		///this function Gets the Path name where backup should be done
		/// </summary>
		/// <returns ></returns>
		public string GetBackupPath()
		{
			string backupPath													=	null ;

			DataTable dtBackupPath												=	dataLibrary.GetDataTable("Select SettValue From UCApplDefaSett WHERE SettMastID = 14");
			backupPath															=	Convert.ToString(dtBackupPath.Rows[0]["SettValue"]);
			return backupPath;
		}

		/// <summary>
		/// Gets the Number of back up Days
		/// </summary>
		/// <returns ></returns>
		public byte GetBackupNoOfDays()
		{
			byte noOfDays;
			DataTable dtBackupDays = dataLibrary.GetDataTable("Select IIF(Isnull(settValue) ,1,settValue) as settValu  From UCApplDefaSett WHERE SettMastID = 13");
			noOfDays							=	Convert.ToByte(dtBackupDays.Rows[0]["SettValu"]);
			return noOfDays;
		}

		/// <summary>
		/// to get UXPolicy.PoliKey based on UXPolicy.InsuID and its UXPolicy.PoliNum
		/// </summary>
		/// <param name="insurerID"> </param>
		/// <param name="policyNo"> </param>
		/// <returns></returns>
		public int GetPolicyKey(int insurerID, string policyNo)
		{
			int retVal						=	Convert.ToInt32(dataLibrary.ExecuteScalar(CommandType.Text, "Select PoliKey From UXPolicy WHERE InsuID  = " + insurerID +  " and PoliNumb = '" + EscapeSqlText(policyNo) + "'" ));
			return retVal;
		}


		/// <summary>
		/// Checks whether joint life is available or not for the product
		/// </summary>
		/// <param name="productID"> </param>
		/// <returns></returns>
		public bool IsJointLifeAvailable(int productID)
		{
					DataTable dt					=	dataLibrary.GetDataTable("Select JoinLifeAvai from UXProdMast Where ProdID =" + productID);
					if (dt.Rows.Count>0)
						return Convert.ToBoolean(dt.Rows[0]["JoinLifeAvai"]);
					else
						return false;	


		} // public bool IsJointLifeAvailable(int productID)

		/// <summary>
		///This function is used to Get data for NAVTicker from db.
		/// </summary>
		/// <returns></returns>
		public DataTable GetNAVTicker(object userID)
		{
			StringBuilder sqlQuery			=	new StringBuilder();
			DataTable dtNAVTicker			=	null;
			try
			{
				sqlQuery.Append("EXECUTE spGetNAVTicker " + userID);
				dtNAVTicker					=	dataLibrary.GetDataTable(sqlQuery.ToString());
				return dtNAVTicker;
			}
			catch(OleDbException Ex)
			{
				throw new Bralerio.AppServices.Exception.Exception("SQL EXCEPTION occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.CommonLib.GetNAVTicker()" + Ex.Message, Ex);
			}
		}

		/// <summary>
		/// This function gets ticker data for nav.
		/// </summary>
		/// <returns></returns>
		public DataTable GetNAVTickerData(object userID)
		{
			DataTable dtGetNAVTickerData			=	null;
			try
			{
				string sqlQuery						=	"EXECUTE spGetNavTickerData " + userID;

				dtGetNAVTickerData						=	dataLibrary.GetDataTable(sqlQuery);
			}
			catch(OleDbException Ex)
			{
				throw new Bralerio.AppServices.Exception.Exception("SQL EXCEPTION occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.CommonLib.GetNavTickerData " + Ex.Message, Ex);
			}
			catch(SystemException Ex)
			{
				throw new Bralerio.AppServices.Exception.Exception("SYSTEM EXCEPTION occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.CommonLib.GetNavTickerData " + Ex.Message, Ex);
			}
			return dtGetNAVTickerData;
		}

		/// <summary>
		///this functionchecks where the commission rate exists or not for the wefDate
		/// </summary>
		///<param name="masterRow"></param>
		/// <returns>returns true or false</returns>
		public bool IsCommissionRateExist(DataRow masterRow)
		{
			DateTime minWefDate				=	DateTime.Now;
			DateTime maxWefDate				=	DateTime.Now;
			int commissionCount				=	0;
			string prodID					=	"";
			string wefDate					=	"";
			bool isCommExist				=	false;

			prodID	=	Convert.ToString(masterRow["ProdID"]);
			wefDate = Convert.ToDateTime(masterRow["wefDate"]).ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture);
		
			commissionCount	=	(int)dataLibrary.ExecuteScalar(CommandType.Text,"Select Count(CommID) From UXCommMast Where ProdID ="  + prodID + " And wefDate =Format(#"+wefDate+"#,'mm-dd-yyyy')");
			if(commissionCount == 0)
			{
				commissionCount		=	(int)dataLibrary.ExecuteScalar(CommandType.Text,"Select Count(*) from UXCommMast Where ProdID =" + prodID);
				if(commissionCount >1)
				{
					minWefDate		=	(DateTime)dataLibrary.ExecuteScalar(CommandType.Text,"Select (Min(wefDate)) from UXCommMast Where ProdID =" + prodID);
					maxWefDate		=	(DateTime)dataLibrary.ExecuteScalar(CommandType.Text,"Select (Max(wefDate)) from UXCommMast Where ProdID ="+ prodID);
					if(DateTime.Compare(Convert.ToDateTime(masterRow["wefDate"]),maxWefDate)== -1 && DateTime.Compare(Convert.ToDateTime(masterRow["wefDate"]),minWefDate) == 1 )
					{
						isCommExist	=	true;
					}
				}
			}
			else
			{
				isCommExist		=  true;
			}
			return isCommExist;
		}

			/// <summary>
		/// Save Scheme Information to database
		/// </summary>
		/// <param name="scheInfo">Scheme Information to be saved</param>
		/// <param name="otheInfo">Scheme Information to be saved</param>
		/// <param name="licenseType">License Information to be registered</param>
		public	void SaveSchemeData(string scheInfo, string otheInfo,LicenseType licenseType)
		{
			try
			{
				IDbDataParameter[] param	=	new IDbDataParameter[3];
				param[0]					=	new OleDbParameter("@scheInfo", OleDbType.VarChar, 500);
				param[0].Value				=	scheInfo;
				param[1]					=	new OleDbParameter("@otherInfo", OleDbType.VarChar, 100); 
				param[1].Value				=	otheInfo;
				param[2]					=	new OleDbParameter("@licenseType", OleDbType.TinyInt, 1);
				param[2].Value				=	licenseType;
				if (licenseType != LicenseType.SimpleDE)
				{
					dataLibrary.ExecuteNonQuery(CommandType.Text, "INSERT INTO UXScheme(ScheInfo,OtheInfo) values ('" + EscapeSqlText(scheInfo) + "','" + EscapeSqlText(otheInfo) + "')");
				}
				else
				{
					int count					=	0;
					count						=	Convert.ToInt16(dataLibrary.ExecuteScalar(CommandType.Text, "Select count(ScheID) From UXScheme Where ScheID=1" ));
					if (count != 0)
					{
						if (otheInfo != "")
						{
							dataLibrary.ExecuteNonQuery(CommandType.Text, "UPDATE UXScheme SET Scheinfo ='" + EscapeSqlText(scheInfo) + "',OtheInfo ='" + EscapeSqlText(otheInfo) + "' WHERE ScheID = 1");
						}
						else
						{
							dataLibrary.ExecuteNonQuery(CommandType.Text, "UPDATE UXScheme SET Scheinfo ='" + EscapeSqlText(scheInfo) + "' WHERE ScheID = 1");
						}
					}
					else
					{
						dataLibrary.ExecuteNonQuery(CommandType.Text, "INSERT INTO UXScheme(ScheID,ScheInfo,OtheInfo) values (1,'" + EscapeSqlText(scheInfo) + "','" + EscapeSqlText(otheInfo) + "')");
					}
				}
			}
			catch(OleDbException Ex)
			{
				throw new Bralerio.AppServices.Exception.Exception("SQL EXCEPTION occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.CommonLib.SaveSchemeData()" + Ex.Message, Ex);
			}
		} // public void SaveSchemeData()

		/// <summary>
		/// Get Scheme  Information to database based on ScheInfo id
		/// </summary>
		/// <param name="schemeId">Scheme Id </param>
		/// <returns>data row</returns>
		public DataRow GetSchemeData(int schemeId)
		{
			StringBuilder sqlQuery			=	new StringBuilder();
			DataTable dtSchemeInfo			=	null;
			DataRow drSchemeData			=	null;

			try
			{
				sqlQuery.Append("SELECT  *  FROM  UXScheme WHERE ScheID = "+schemeId);
				dtSchemeInfo				= dataLibrary.GetDataTable(sqlQuery.ToString());	

				if(dtSchemeInfo.Rows.Count > 0)
				{
					drSchemeData = 	dtSchemeInfo.Rows[0];	
				}
				return drSchemeData ;
			}
			catch(System.Data.OleDb.OleDbException Ex)
			{
				throw new Bralerio.AppServices.Exception.Exception("SQL EXCEPTION occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.CommonLib.GetSchemeData()" + Ex.Message, Ex);
			}
		}

		/// <summary>
		/// Get Scheme  Information to database based on ScheInfo id
		/// </summary>
		/// <param name="scheInfo">Scheme Info</param>
		/// <returns></returns>
		public DataRow GetSchemeData(string scheInfo)
		{
			StringBuilder sqlQuery			=	new StringBuilder();
			DataTable dtSchemeInfo			=	null;
			DataRow drSchemeData			=	null;

			try
			{
				sqlQuery.Append("SELECT  *  FROM  UXScheme WHERE ScheInfo ='"+EscapeSqlText(scheInfo)+"'");
				dtSchemeInfo				= dataLibrary.GetDataTable(sqlQuery.ToString());	

				if(dtSchemeInfo.Rows.Count > 0)
				{
					drSchemeData = 	dtSchemeInfo.Rows[0];	
				}
				return drSchemeData ;
			}
			catch(System.Data.OleDb.OleDbException Ex)
			{
				throw new Bralerio.AppServices.Exception.Exception("SQL EXCEPTION occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.CommonLib.GetSchemeData()" + Ex.Message, Ex);
			}
		}


		/// <summary>
		///This function is used to get company Name.
		/// </summary>
		/// <returns></returns>
		public string GetCompanyName()
		{
			string retVal				=	"";
			string[] retData;
			char[] splitString			={'~'};
			string companyName			=	"";
			object inputHandShake		=	null;
			Security s					=	null;

			inputHandShake				=	SystemFunctions.ReadRegistry(Registry.LocalMachine, @"Software\Microsoft\Windows\CurrentVersion", "MSMP");
			if(inputHandShake != null)
				retVal					=	inputHandShake.ToString();
			s							=	new Security();
			if(retVal.Length > 0)
			{
				retVal					=	s.Decrypt256("<decryption-key>", retVal);
				retData					=	retVal.Split(splitString); 

				if(retData.Length > 2)
				{
					companyName			=	retData[2];
				}
			}
			return companyName;
		}


		/// <summary>
		///This function returns the datatable contains filtered insurer.
		/// </summary>
		///<param name="userID"></param>
		/// <returns></returns>
		public DataTable GetFilteredInsurer(object userID)
		{
			DataTable dtFilteredInsurer			=	null;

			try
			{
				dtFilteredInsurer					=	dataLibrary.GetDataTable("EXECUTE spGetFilteredInsurer " + userID);
				return dtFilteredInsurer;
			}
			catch(OleDbException Ex)
			{
				throw new Bralerio.AppServices.Exception.Exception("SQL EXCEPTION occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.CommonLib.GetFilteredInsurer()" + Ex.Message, Ex);
			}
		}

		/// <summary>
		/// Check for policies assigned for specific insurer
		/// </summary>
		///<param name="InsuID">insuID</param>
		/// <returns>Number of policies</returns>
		public bool IsPoliExistForInsu(int InsuID)
		{
			try
			{
				int iIsPoliExist		=	Convert.ToInt32(dataLibrary.ExecuteScalar(CommandType.Text, "Select count(PoliKey) From UXpolicy Where InsuID="+InsuID));
				if (iIsPoliExist > 0) return true;
				return false;
			}
			catch(OleDbException Ex)
			{
				throw new Bralerio.AppServices.Exception.Exception("OleDb EXCEPTION occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.CommonLib.IsPoliExistForInsu()" + Ex.Message, Ex);
			}
		}
		/// <summary>
		/// Check for policies that can be assigned for specific insurer
		/// </summary>
		/// <param name="poliNo">Policy No</param>
		/// <param name="insuID">Insurer ID</param>
		/// <returns>Number of policies</returns>
		public bool IsPoliExistForInsu(string poliNo, int insuID)
		{
			try
			{
				int iIsPoliExist		=	Convert.ToInt32(dataLibrary.ExecuteScalar(CommandType.Text, "SELECT COUNT(PoliKey) FROM UXpolicy WHERE PoliNumb='" + EscapeSqlText(poliNo) + "' AND InsuID=" + insuID));
				if (iIsPoliExist > 0) return true;
				return false;
			}
			catch(OleDbException Ex)
			{
				throw new Bralerio.AppServices.Exception.Exception("OleDb EXCEPTION occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.CommonLib.IsPoliExistForInsu()" + Ex.Message, Ex);
			}
		}
		/// <summary>
		/// Return LIC Policies which got Survival Benefits in the specified date range
		/// </summary>
		/// <param name="startDate">Start Date</param>
		/// <param name="endDate">End Date</param>
		/// <param name="strVMProAgency">List of Agency Codes</param>
		/// <param name="poliStatCode">List of Policy Status</param>
		/// <param name="dtMembers">IDs of selected Policyholders(null for all)</param>
		/// <param name="dtMatuBeneMemb">MembIDs of Policyholders whose Beneficiaries got Maturity Benefits in the specified date range</param>
		/// <returns>DataTable containing LIC Policy details</returns>
		public DataTable GetLICSurvivalBenefits(DateTime startDate, DateTime endDate, string strVMProAgency, string poliStatCode, DataTable dtMembers, DataTable dtMatuBeneMemb)
		{
			StringBuilder strSelect		=	new StringBuilder();
			StringBuilder membVList		=	new StringBuilder();
			DataTable dtSurvBene		=	null;
			DataRow[] dr				=	null;
			bool isIncludeMembers		=	false;

			string startDateStr		=	startDate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture);
			string endDateStr		=	endDate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture);
			try
			{
				if (dtMembers != null && dtMembers.Rows.Count > 0)
				{
					isIncludeMembers	=	true;
					for(int i=0 ;i< dtMembers.Rows.Count;i++)
					{
						if (dtMatuBeneMemb != null && dtMatuBeneMemb.Rows.Count > 0)
						{
							dr = dtMatuBeneMemb.Select("MembId = " + dtMembers.Rows[i][0]);
							if (dr.Length == 0)
							{
								membVList.Append(dtMembers.Rows[i]["MembID"] + ",");
							}
						}
						else
						{
							membVList.Append(dtMembers.Rows[i]["MembID"] + ",");
						}
					}
				}
				else
				{
					isIncludeMembers	=	false;
					if (dtMatuBeneMemb != null && dtMatuBeneMemb.Rows.Count > 0)
					{
						for(int i=0 ;i< dtMatuBeneMemb.Rows.Count;i++)
						{
							membVList.Append(dtMatuBeneMemb.Rows[i]["MembID"] + ",");
						}
					}
				}
				if (membVList.Length > 1) membVList	=	membVList.Remove(membVList.Length - 1, 1);

				strSelect.Append("SELECT P.PoliNumb AS PolicyNo,P.MembId,P.MembInde,P.ProdShorName AS Plan,P.GrouId,P.GrouCode,P.GrouName,P.MembName AS ShorName,");
				strSelect.Append("P.HeadBusiEmai AS BusiEmai,P.HeadDefaMobi AS BusiMobi,P.HeadDefaLandLine AS DefaTele,P.HeadAddr1 AS Addr1,P.HeadAddr2 AS Addr2,");
				strSelect.Append("P.HeadAddr3 AS Addr3,P.HeadAddr4 AS Addr4,P.HeadCity AS City,P.HeadPinCode AS PinCode,P.CommDate AS ComDate,P.AgencyCd,");
				strSelect.Append("P.Term,P.PremTerm,P.SumAssu AS [Sum],SB.InflowDate,SB.InflowAmount AS Amount,SB.BonusOrGAdd AS Bonus,SB.Remarks ");
				strSelect.Append("FROM vwLICPolicyDetails P INNER JOIN ULPoliSurvBeneDeta SB ON P.PoliNumb = SB.PolicyNo ");
				strSelect.Append("WHERE SB.InflowType='S' AND SB.InflowDate>=#" + startDateStr + "# AND SB.InflowDate<=#" + endDateStr + "#");
				if (strVMProAgency != "")
				{
					strSelect.Append(" AND P.AgencyCd IN (" + strVMProAgency + ")"); 
				}

				if (poliStatCode != "")
				{
					strSelect.Append(" AND P.Status IN (" + poliStatCode + ")"); 
				}
				
				if (membVList.ToString() != "")
				{
					if(isIncludeMembers)
					{
						strSelect.Append(" AND P.MembId IN (" + membVList.ToString() + ")");
					}
					else
					{
						strSelect.Append(" AND P.MembId NOT IN (" + membVList.ToString() + ")");
					}
				}
				else
				{
					if(isIncludeMembers)
					{
						// if not maturity members are there in due calc then there should not be any records.
						strSelect.Append(" AND 1=0");
					}
				}
				dtSurvBene	=	dataLibrary.GetDataTable(strSelect.ToString());
			}
			catch(OleDbException Ex)
			{
				throw new Bralerio.AppServices.Exception.Exception("OleDb EXCEPTION occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.CommonLib.GetLICSurvivalBenefits()" + Ex.Message, Ex);
			}

			return dtSurvBene;
		}

		/// <summary>
		/// Returns the policyholders whose policies mature in the specified date range
		/// </summary>
		/// <param name="startDate">Start Date</param>
		/// <param name="endDate">End Date</param>
		/// <param name="strVMProAgency">List of Agency Codes</param>
		/// <param name="poliStatCode">List of Policy Status</param>
		/// <param name="dtMembers">IDs of selected Policyholders(null for all)</param>
		/// <returns>DataTable containing PolicyHolder IDs</returns>
		public DataTable GetLICMaturityBeneficiaryMembers(DateTime startDate, DateTime endDate, string strVMProAgency, string poliStatCode, DataTable dtMembers)
		{
			StringBuilder strSelect		=	new StringBuilder();
			StringBuilder membVList		=	new StringBuilder();
			DataTable dtMembID			=	null;

			string startDateStr		=	startDate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture);
			string endDateStr		=	endDate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture);
			try
			{
				if (dtMembers != null && dtMembers.Rows.Count > 0)
				{
					for(int i=0 ;i< dtMembers.Rows.Count;i++)
					{
						membVList.Append(dtMembers.Rows[i]["MembID"] + ",");
					}
				}
				if (membVList.Length > 1) membVList	=	membVList.Remove(membVList.Length - 1, 1);

				strSelect.Append("SELECT Distinct(P.MembId) FROM policies AS P ");
				strSelect.Append("WHERE P.MatDate>=#" + startDateStr + "# AND P.MatDate<=#" + endDateStr + "#");
				if (strVMProAgency != "")
				{
					strSelect.Append(" AND P.AgencyCd IN (" + strVMProAgency + ")"); 
				}

				if (poliStatCode != "")
				{
					strSelect.Append(" AND P.Status IN (" + poliStatCode + ")"); 
				}
				
				if (membVList.ToString() != "")
				{
						strSelect.Append(" AND P.MembId IN (" + membVList.ToString() + ")");
				}
				dtMembID	=	dataLibrary.GetDataTable(strSelect.ToString());
			}
			catch(OleDbException Ex)
			{
				throw new Bralerio.AppServices.Exception.Exception("OleDb EXCEPTION occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.CommonLib.GetLICMaturityBeneficiaryMembers()" + Ex.Message, Ex);
			}

			return dtMembID;
		}

		/// <summary>
		///This function is used to get LIC polices when user select grouupmember(s)
		/// </summary>
		/// <param name="dtMembers"></param>
		/// <returns></returns>
		public DataTable GetMembLICPolicies(DataTable dtMembers)
		{
			DataTable membDetail			=	null;
			DataTable returnTable			=	new DataTable();	

			returnTable.Columns.Add("PolicyNo", typeof(string));
			returnTable.Columns.Add("InsuId", typeof(Int16));

			if (dtMembers == null || dtMembers.Rows.Count <= 0)
			{
				membDetail					=	dataLibrary.GetDataTable("SELECT PolicyNo FROM Policies");

				foreach (DataRow dr in membDetail.Rows)
				{
					DataRow dr1				=	returnTable.NewRow();
				
					dr1["PolicyNo"]			=	dr["PolicyNo"];
					dr1["InsuId"]			=	0;
				
					returnTable.Rows.Add(dr1);
				} // end foreach
			}
			else
			{
				foreach (DataRow dr in dtMembers.Rows)
				{
					membDetail					=	dataLibrary.GetDataTable("SELECT PolicyNo FROM Policies WHERE MembId=" + Convert.ToInt16(dr["MembId"]));

					foreach (DataRow dr1 in membDetail.Rows)
					{
						DataRow dRow				=	returnTable.NewRow();
				
						dRow["PolicyNo"]			=	dr1["PolicyNo"];
						dRow["InsuId"]				=	0;
				
						returnTable.Rows.Add(dRow);
					} // end inner foreach
				} // end foreach
			} // end if-else
			return returnTable;
		} // end function

		/// <summary>
		///this function is used to execute the spGetMembersFromGroup table 
		/// </summary>
		///<param name="dvGroups"></param>
		///<param name="dvMembers"></param>
		///<returns></returns>
		public DataTable GetGroupMembersTable (DataView dvGroups, DataView dvMembers)
		{
			DataTable dtGroupsMembers		=	null;
			string groupMemberTable			=	"";
			StringBuilder sqlFrom			=	new StringBuilder();
			StringBuilder sqlWhere			=	new StringBuilder();	
		 
			try 
			{
				
					IDbConnection conn					=	dataLibrary.GetConnection();
					string tempDBPath					=	ConfigurationManager.AppSettings["TempDBPath"];
		 
				if ((dvGroups == null || dvGroups.Count==0) && (dvMembers == null || dvMembers.Count==0))
				{
					sqlWhere.Append(" WHERE 1=0 ");
				}
				else
				{
					if (dvGroups!=null && dvGroups.Count>0)
					{
						groupMemberTable		=	CreateTempTable(conn, "[" + tempDBPath + "].TempGrouTable", dvGroups, "GrouId");
						sqlFrom.Append("(");
						sqlWhere.Append(" INNER JOIN [" + tempDBPath + "].TempGrouTable as G ON D.GrouID = G.IDFld)");
					}
					if (dvMembers!=null && dvMembers.Count>0)
					{
						groupMemberTable		=	CreateTempTable(conn, "[" + tempDBPath + "].TempCustomer", dvMembers, "LookupId");
						sqlFrom.Append("(");
						sqlWhere.Append(" INNER JOIN [" + tempDBPath + "].TempCustomer as C ON D.MembId = C.IDFld)");
					}
				}
				dtGroupsMembers		=	dataLibrary.GetDataTable("SELECT DISTINCT D.MembID,D.GrouId FROM " + sqlFrom + "UCGrouDeta D" + sqlWhere);
			}
			catch(OleDbException Ex)
			{
				throw new Bralerio.AppServices.Exception.Exception("OleDb EXCEPTION occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.CommonLib.GetGroupMembersTable()" + Ex.Message, Ex);
			}
			finally
			{
				sqlFrom						=	null;
				sqlWhere					=	null;
			}
			return dtGroupsMembers;
		}

		/// <summary>
		///This function is used to create temporary db file according to data 
		///passed in the view. 
		/// </summary>
		/// <param name="conn"></param>
		/// <param name="tableName"></param>
		/// <param name="viewID"></param>
		/// <param name="columnName"></param>
		/// <returns></returns>
		public string CreateTempTable(IDbConnection conn, string tableName, DataView viewID, string[] columnName)
		{
			
			string strTableName				=	CreateDynamicTable(conn, tableName, viewID, columnName);
			StringBuilder insertQry			=	null;
			int		n						=	0;
			
			n								=	viewID.Count;

			try
			{
				for(int i = 0; i	<	n; i++)
				{
					insertQry				=	new StringBuilder();
					insertQry.Append("Insert Into "	+ strTableName	+	" values (");
					for(int j = 0; j < columnName.Length; j++)
					{
						if (viewID[i].Row[columnName[j]].GetType() == typeof (string))
						{
							insertQry.Append("'" + EscapeSqlText(viewID[i].Row[columnName[j]].ToString()) + "'");
						}
						else
						{
							insertQry.Append(Convert.ToString(viewID[i].Row[columnName[j]], CultureInfo.InvariantCulture));
						}
						if (j+1 < columnName.Length)
						{
							insertQry.Append(",");
						}
					}
					insertQry.Append(")");
					dataLibrary.ExecuteNonQuery(conn, CommandType.Text, insertQry.ToString());
				}
			}
			catch(OleDbException Ex)
			{
				throw new Bralerio.AppServices.Exception.Exception("OleDb EXCEPTION occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.CommonLib.CreateTempTable()" + Ex.Message, Ex);
			}
			catch(SystemException Ex)
			{
				throw new Bralerio.AppServices.Exception.Exception("SYSTEM EXCEPTION Occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.CommonLib.CreateTempTable()" + Ex.Message, Ex);
			}
			return strTableName;

		}

		/// <summary>
		/// this function returns the Head Member Id based on Group
		/// </summary>
		public int GetHeadMembId(string groupCode)
		{
			int retVal						=	0;

			retVal =Convert.ToInt32(dataLibrary.ExecuteScalar(CommandType.Text, "SELECT HeadMembId FROM UCGrouMast WHERE GrouCode = '" + EscapeSqlText(groupCode) + "'" ));
			return retVal;
		}

		/// <summary>
		/// this function returns the CommBillId based on BillCode and AgenId
		/// </summary>
		public int GetCommBillId(string billCode,int agenID)
		{
			object id						=	dataLibrary.ExecuteScalar(CommandType.Text,"SELECT CommBillID FROM UXCommBillMast WHERE BillCode = '" + EscapeSqlText(billCode) + "' AND AgenID = " + agenID );

			if(id != null && id != System.DBNull.Value)
			{
				return Convert.ToInt32(id);
			}
			else
			{
				return 0;
			}
		}
		/// <summary>
		/// this function returns the Group Name based on Code
		/// </summary>
		public string GetGroupName(string groupCode)
		{
			string retVal					=	"";
			
			retVal = Convert.ToString(dataLibrary.ExecuteScalar(CommandType.Text, "SELECT GrouName FROM UCGrouMast WHERE GrouCode = '" + EscapeSqlText(groupCode) + "'" ));
			return retVal;
		}
		/// <summary>
		/// This function tells whether the work is done on Demo version.
		/// </summary>
		/// <returns>boolean</returns>
		public bool IsDemoOverFlow()
		{
			int recCount				=	Convert.ToInt32(dataLibrary.ExecuteScalar(CommandType.Text, "SELECT COUNT(PoliKey) FROM UXPolicy")); 

			if (recCount >= 20) return true; else return false;
		}

		/// <summary>
		/// This function is used to get type of product.
		/// </summary>
		/// <param name="productId">Product is there in UXPolicy table.</param>
		/// <returns>DataTable Containing Product Category Id and Product Category Name.</returns>
		public DataTable GetProductCategory(int productId)
		{
			string strQry					=	"SELECT G.ProdGrouID, G.ProdGrouName FROM UXProdGrouNameMapp M INNER JOIN SXProdGrouMast G ON M.ProdGrouID = G.ProdGrouID WHERE M.ProdID = " + productId;
			return dataLibrary.GetDataTable(strQry);
		}


		/// <summary>
		/// Checks Whether the Report Schedule is Intimation or Scheduler.
		/// </summary>
		/// <param name="scheduleConfID">Schedule Config ID</param>
		/// <returns>True/False, True If Scheduler Else False.</returns>
		public bool IsReportScheduleIntimation(int scheduleConfID)
		{
			string strQuery					=	"SELECT IIf(RepoType = 1, 1, 0) AS IsIntimation FROM SXRepoSche INNER JOIN UCScheConf ON SXRepoSche.ScheId = UCScheConf.ScheId WHERE UCScheConf.ScheConfID = " + scheduleConfID;
			return Convert.ToBoolean(dataLibrary.ExecuteScalar(CommandType.Text, strQuery));
		}

		/// <summary>
		/// Calculates XIRR for a policy up to the current date
		/// </summary>
		/// <returns>XIRR of the policy</returns>
		public DataTable GetXIRR(int insuID, int poliKey, int fundID, double marketValue, bool showVMProData)
		{
			XIRR xirrCalc				=	null;
			
			try 
			{
				xirrCalc				=	new XIRR(appDBName, dataLibrary);
				return xirrCalc.GetXIRR(insuID, poliKey, fundID, marketValue, showVMProData, System.DateTime.Now);
			}
			catch
			{
				throw;
			}
			finally
			{
				xirrCalc				=	null;
			}
			
		}

		/// <summary>
		/// Calculates XIRR for a policy up to the specified date
		/// </summary>
		/// <param name="tillDate">The date till which XIRR has to be calculated</param>
		/// <returns>XIRR of the policy</returns>
		public DataTable GetXIRR(int insuID, int poliKey, int fundID, double marketValue, bool showVMProData, DateTime tillDate)
		{
			XIRR xirrCalc				=	null;
			
			try 
			{
				xirrCalc				=	new XIRR(appDBName, dataLibrary);
				return xirrCalc.GetXIRR(insuID, poliKey, fundID, marketValue, showVMProData, tillDate);
			}
			catch
			{
				throw;
			}
			finally
			{
				xirrCalc				=	null;
			}
			
		}


		/// <summary>
		/// Calculates XIRR for Group Member
		/// </summary>
		/// <param name="groupMemberID">Member ID for which XIRR has to be calculated</param>
		/// <returns>XIRR of Groupmember</returns>
		public DataTable GetXIRR(int groupMemberID, double marketValue, XIRRType isGroupMemeberXIRR, bool showVMProData)
		{
			XIRR xirrCalc				=	null;
			
			try 
			{
				xirrCalc				=	new XIRR(appDBName, dataLibrary);
				return xirrCalc.GetXIRR(groupMemberID, marketValue, isGroupMemeberXIRR, showVMProData, System.DateTime.Now);
			}
			catch
			{
				throw;
			}
			finally
			{
				xirrCalc				=	null;
			}
		}

		/// <summary>
		/// Calculates XIRR for Group Member
		/// </summary>
		/// <param name="groupMemberID">Member ID for which XIRR has to be calculated</param>
		/// <returns>XIRR of Groupmember</returns>
		public DataTable GetXIRR(int groupMemberID, double marketValue, XIRRType isGroupMemeberXIRR, bool showVMProData, DateTime tillDate)
		{
			XIRR xirrCalc				=	null;
			
			try 
			{
				xirrCalc				=	new XIRR(appDBName, dataLibrary);
				return xirrCalc.GetXIRR(groupMemberID, marketValue, isGroupMemeberXIRR, showVMProData, tillDate);
			}
			catch
			{
				throw;
			}
			finally
			{
				xirrCalc				=	null;
			}	
		}

		/// <summary>
		/// Sets the application database name, after validating.
		/// </summary>
		/// <param name="newAppDBName">The application database name selected by the user.</param>
		public void SetAppDBName(string newAppDBName)
		{
			try 
			{
				if((newAppDBName == null) || (newAppDBName == ""))
				{
					appDBName			=	"";
				}
				else
				{
					appDBName			=	newAppDBName;
				}
			}
			catch
			{
				throw;
			}
		}	// public void SetAppDBName( newAppDBName )


		/// <summary>
		/// This function returns a table with the premium details with the dates
		/// till the 'tillDate' reached.
		/// </summary>
		/// <param name="poliKey">
		/// Unique policy identifier to differentiate one policy from another.
		/// </param>
		/// <param name="isVMProPolicy">
		/// Flag to differentiate from a normal policy to a VMPro policy. 
		/// eg: if a VMPro policy has 10 policy years,and the dates are
		/// show only till the current premium paid date.
		/// </param>
		/// <param name="tillDate">
		/// The date till which the premium dates are to be shown.
		/// </param>
		/// <returns>
		/// A DataTable with Due dates and the amounts that has to be paid.
		/// </returns>
		public DataTable GetCashOutTillDate(long poliKey, bool isVMProPolicy, DateTime tillDate)
		{
			DateTime dueDate				=	System.DateTime.Now;
			DataTable dtPremDepoSche		=	null;
			DataTable dtRetTable			=	null;
		
			try
			{
				if(isVMProPolicy)
				{
					dtRetTable					=	new DataTable();
					dtRetTable.Columns.Add("DueDate", typeof(System.DateTime));
					dtRetTable.Columns.Add("PaymMode", typeof(string));
					dtRetTable.Columns.Add("InstPrem", typeof(double));

					dtPremDepoSche				=	dataLibrary.GetDataTable("SELECT ComDate, Payment, Premium FROM Policies WHERE PolicyNo = " + poliKey);
					dueDate						=	Convert.ToDateTime(dtPremDepoSche.Rows[0]["ComDate"]);

					while(dueDate <= tillDate)
					{
						dtRetTable.Rows.Add(new object[]{dueDate, dtPremDepoSche.Rows[0]["Payment"], dtPremDepoSche.Rows[0]["Premium"]});
						switch(Convert.ToString(dtPremDepoSche.Rows[0]["Payment"]))
						{
							case "Y":
								dueDate			=	dueDate.AddYears(1);
								break;
						
							case "H":
								dueDate			=	dueDate.AddMonths(6);
								break;

							case "Q":
								dueDate			=	dueDate.AddMonths(3);
								break;

							case "M":
								dueDate			=	dueDate.AddMonths(1);
								break;

							case "O":										// if pay mode is one time
							default:										// or single, or one not known
								dueDate			=	tillDate.AddDays(1);	// to get out of the 'while' loop
								break;
						}
					} // while(dueDate <= till)
				} // if(isVMProPolicy)
				else
				{
					// to get records from db
					dtRetTable	=	dataLibrary.GetDataTable("SELECT DueDate, PaymMode, InstPrem FROM UXPoliPremSche WHERE PoliKey = " + poliKey 
						+ " AND DueDate <= #" + tillDate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture) + "#");
				} // else
			} // try
			catch
			{
				throw;
			} // catch
			finally
			{
				dtPremDepoSche=null;
			}

			return dtRetTable;
			
		} // public void GetCashOutTillDate(long poliKey, bool isVMProPolicy, DateTime till)


		/// <summary>
		/// Saves the temp schedule Config 
		/// </summary>
		/// <param name="tempScheduleConfig">Temp Schedule Information.</param>
		/// <param name="scheduleId">Schedule ID of the Schedule.</param>
		/// <returns>True or False</returns>
		public bool SaveTempScheduleConfig(string tempScheduleConfig, int scheduleId)
		{
			try
			{
				dataLibrary.ExecuteNonQuery(CommandType.Text, "UPDATE UCScheConf SET TempEmaiUplo = '" + EscapeSqlText(tempScheduleConfig) + "' WHERE ScheID = "+scheduleId);
				return true;
			}
			catch
			{
				throw;
			}
		}


		/// <summary>Returns a DataTable for the SQL statement passed in a DataSet
		/// </summary>
		/// <param name="sqlQuery">string containing the select statement for the table											
		/// </param>
		/// <returns>A DataTable</returns>
		/// <remarks>Private function to return a DataTable for the SQl statement passed in a DataSet</remarks>
		private DataTable GetDataTable(string sqlQuery, IDbCommand	sqlCommand, IDbDataAdapter sqlDataAdapter, DataSet resultDataSet)
		{
			try
			{
				resultDataSet.Tables.Clear();
				sqlCommand.CommandText 			= 	sqlQuery;
				sqlDataAdapter.Fill(resultDataSet);
				return resultDataSet.Tables[0];
			}
			catch(SystemException Ex)
			{
				throw new Bralerio.AppServices.Exception.Exception("SYSTEM EXCEPTION occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.CommonLib.GetDataTable() " + Ex.Message, Ex);
			}
		}
		
		/// <summary>
		/// create a temporary database and inserts the records in a provided DataView and returns the temporary database file
		/// </summary>
		/// <param name="conn">
		/// Database transaction object
		/// </param>
		/// <param name="tableName">
		/// table name for which the operation should be done
		/// </param>
		/// <param name="viewID">
		/// List of records to insert in temporary table
		/// </param>
		/// <param name="columnName">
		/// Column whose values should be taken from DataView(can be an empty string if values needed from only one column)
		/// </param>
		/// <returns>Temporary table name</returns>
		private string CreateDynamicTable(IDbConnection conn, string tableName, DataView viewID, string[] columnName)
		{
			string dropQry						=	null;
			string strTableName					=	tableName;
			StringBuilder strQry				=	new StringBuilder();

			try
			{
				dropQry	=	"Drop Table " + strTableName.ToString()  + "";
				dataLibrary.ExecuteNonQuery(conn, CommandType.Text, dropQry);
			}
			catch(OleDbException)
			{}
			try
			{
				strQry.Append("CREATE TABLE " + strTableName + " ");
				strQry.Append("(");
				for(int i=0; i<columnName.Length; i++)
				{
					strQry.Append(viewID.Table.Columns[columnName[i]] + " " + GetDataType(viewID.Table.Columns[columnName[i]]) + "");
					if (i + 1 < columnName.Length)
					{
						strQry.Append(",");
					}
				}
				strQry.Append(")");
				dataLibrary.ExecuteNonQuery(conn, CommandType.Text, strQry.ToString());
			}
			catch(OleDbException Ex)
			{
				throw new Bralerio.AppServices.Exception.Exception("SQL EXCEPTION occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.CommonLib.CreateDynamicTable()" + Ex.Message, Ex);
			}
			catch(SystemException Ex)
			{
				throw new Bralerio.AppServices.Exception.Exception("SYSTEM EXCEPTION Occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.CommonLib.CreateDynamicTable()" + Ex.Message, Ex);
			}
			return strTableName;
		}
		
		/// <summary>
		///This function returns the Datatype according to the data passed.
		/// </summary>
		/// <param name="data"></param>
		/// <returns></returns>
		private string GetDataType(DataColumn data)
		{
			string retVal					=	"";
			try
			{
				Type dt						=	data.DataType;
			
				if (dt == typeof(string))
				{
					retVal					=	OleDbType.VarChar.ToString();
				}
				else if (dt == typeof(short) || dt == typeof(int) || dt == typeof(long))
				{
					retVal					=	OleDbType.Integer.ToString();
				}
				else if (dt == typeof(double))	
				{
					retVal					=	OleDbType.Double.ToString();
				}
			}
			catch(System.Data.OleDb.OleDbException Ex)
			{
				throw new Bralerio.AppServices.Exception.Exception("OleDb EXCEPTION occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.CommonLib.GetDataType()" + Ex.Message, Ex);
			}
			return retVal;
		}

		/// <summary>
		/// Doubles single quotes so that a text value can be placed inside a quoted SQL literal.
		/// </summary>
		/// <param name="value">text value</param>
		/// <returns>escaped text value</returns>
		private static string EscapeSqlText(string value)
		{
			return value == null ? null : value.Replace("'", "''");
		}
		#endregion Private functions

		#region public methods

		/// <summary>
		/// this function is use to hide and unhide the triton menu
		/// </summary>
		/// <returns></returns>
		public bool HideSMSAndPortfolioMenu(bool hide)
		{
			try
			{
				dataLibrary.ExecuteNonQuery(CommandType.Text, "Execute SPHideSMSAndPortfolio " + hide);
			}
			catch
			{
				throw;
			}
			return false ;
		}
		/// <summary>
		/// this function is use to hide and unhide the triton SMS menu and triton portfolio
		/// </summary>
		/// <returns></returns>
		public bool HideSMSMenu(bool hide)
		{
			try
			{
				dataLibrary.ExecuteNonQuery(CommandType.Text, "Execute SPHideSMS " + hide);
			}
			catch
			{
				throw;
			}
			return false ;
		}
		
		/// <summary>
		/// To Add or delete portfolio
		/// </summary>
		///<param name="hide"></param>
		///<returns></returns>
		public void HidePortFolioMenu(bool hide)
		{
			try
			{
				dataLibrary.ExecuteNonQuery(CommandType.Text, "EXECUTE spHidePortfolio " + hide);
			}
			catch
			{
				throw;
			}
		}

		/// <summary>
		/// Checks when there is no cheque entry in prem deopsit that record can be 
		/// deleted or edited according to ModiOn > CreaOn.
		/// </summary>
		/// <param name="poliKey">policy key</param>
		/// <returns>true or false</returns>
		public bool IsPremDepoOrRecordUpdated(int poliKey)
		{
			bool isModified					=	false;
			int noOfPremDepo				=	0;
			
			noOfPremDepo					=	Convert.ToInt32(dataLibrary.ExecuteScalar(CommandType.Text,"SELECT COUNT(PremDepoKey) FROM UXPremDepo WHERE PoliKey=" + poliKey));

			//when multiple records
			if(noOfPremDepo > 1)
			{
				isModified	=	true;
			}
				//when one record and modified
			else if (noOfPremDepo == 1)
			{
				isModified		=	Convert.ToBoolean(dataLibrary.ExecuteScalar(CommandType.Text,"SELECT IIf(ModiOn>CreaOn,true,false) FROM UXPremDepo WHERE PoliKey=" + poliKey));
				if(!isModified)
				{
					isModified	=	Convert.ToBoolean(dataLibrary.ExecuteScalar(CommandType.Text,"SELECT IIf(COUNT(C.PoliKey)>0,1,0) FROM (UXCommReceived A INNER JOIN UXCommReceivable B ON A.ReceivableID = B.ReceivableID)INNER JOIN UXPremDepo C ON C.PremDepoKey = B.PremDepoKey WHERE C.PoliKey = " + poliKey));
				}
			}			
			else if(noOfPremDepo < 1)
			{
				isModified		=	false;
			}
			return isModified;
		}

		/// <summary>
		/// Get last premium deposit due date
		/// </summary>
		/// <param name="poliKey">policy key</param>
		/// <returns>due date or null</returns>
		public object GetPolicyLastPremDepoDueDate(int poliKey)
		{
			object dueDate					=	null;
			int noOfPremDepo				=	Convert.ToInt32(dataLibrary.ExecuteScalar(CommandType.Text,"SELECT COUNT(PremDepoKey) FROM UXPremDepo WHERE PoliKey=" + poliKey));

			//when multiple records
			if(noOfPremDepo > 1)
			{
				dueDate	=	dataLibrary.ExecuteScalar(CommandType.Text,"SELECT MAX(DueTo) FROM UXPremDepo WHERE PoliKey =" + poliKey);
			}
			//when one record
			else if (noOfPremDepo == 1)
			{
				bool isModified				=	Convert.ToBoolean(dataLibrary.ExecuteScalar(CommandType.Text,"SELECT IIf(ModiOn>CreaOn,true,false) FROM UXPremDepo WHERE PoliKey=" + poliKey));
				if(isModified)
				{
					dueDate						=	dataLibrary.ExecuteScalar(CommandType.Text,"SELECT DueTo FROM UXPremDepo WHERE PoliKey =" + poliKey);
				}
				else
				{
					dueDate		=	DBNull.Value;
				}
			}
				//when no record
			else if(noOfPremDepo < 1)
			{
				// no premium is paid
				dueDate		=	DBNull.Value;
			}
			return dueDate;
		}

		/// <summary>
		/// This function is to check whether the DE form has to cleared after a DE entry
		/// is done and saved. Some users may like the data to be retained even after the
		/// Save button is clicked.
		/// </summary>
		/// <returns> Boolean value to indicate whether to clear or not</returns>
		public bool ClearDEForm()
		{
			bool retVal					=	false;
			DataTable dtClsDeForm		=	dataLibrary.GetDataTable("Select  settValue From UCApplDefaSett WHERE SettMastID = 5");				
			if(dtClsDeForm.Rows[0]["settValue"] == System.DBNull.Value || Convert.ToString(dtClsDeForm.Rows[0]["settValue"]) == "0" )
			{
				retVal					=	false;
			}
			else	
			{
				retVal					=	true;
			}
			return retVal;
		}

		/// <summary>
		///This function check if there is already a Premium deposit for the policy
		/// </summary>
		///<param name="premiumData"></param>
		///<returns></returns>
		public int IsPremDepoEntryExist(DataRow premiumData)
		{
			int retVal						=	0;
            StringBuilder strQuery          =   new StringBuilder();
			
			try
			{
				object id					=	null;
				DateTime dueDate			=	DateTime.Now;
			
				for(int i=0;i<Convert.ToInt16(premiumData["NumbOfPrem"]);i++)
				{
					dueDate					=	CalDueDate(Convert.ToDateTime(premiumData["DueFrom"]),i, premiumData["PaymMode"].ToString());
					strQuery.Length         =   0;
					strQuery.Append("SELECT UXPremDepo.PremDepoKey,UXPremDepo.Dishonoured FROM UXPremDepo ");
					strQuery.Append("INNER JOIN UXCommReceivable ON UXPremDepo.PremDepoKey = UXCommReceivable.PremDepoKey ");
					strQuery.Append("WHERE UXPremDepo.PoliKey = " + Convert.ToInt32(premiumData["PoliKey"]));
					strQuery.Append(" AND UXCommReceivable.DueDate = #" + dueDate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture) + "#");
					strQuery.Append(" AND UXPremDepo.TranType = '" + EscapeSqlText(premiumData["TranType"].ToString()) + "'");
                    strQuery.Append(" AND UXPremDepo.Dishonoured = 0");
					if (premiumData["PremDepoKey"] != System.DBNull.Value)
					{
						strQuery.Append(" AND UXPremDepo.PremDepoKey <> " + Convert.ToInt32(premiumData["PremDepoKey"]));
					}
					id						=	dataLibrary.ExecuteScalar(CommandType.Text, strQuery.ToString());				
					if(id !=null)
						retVal				=	Convert.ToInt32(id);
					
					if(retVal > 0)
					{
						break;
					}
				}
			}
			catch(OleDbException Ex)
			{
				throw new Bralerio.AppServices.Exception.Exception("OleDb EXCEPTION occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.CommonLib.IsPremiumExist() " + Ex.Message, Ex);
			}
			return retVal;
		}

		/// <summary>
		///This function calculates duedate acording to paymode
		/// </summary>
		/// <param name="dueDate"></param>
		/// <param name="noOfPremiumPaid"></param>
		/// <param name="paymMode"></param>
		/// <returns></returns>
		private DateTime CalDueDate(DateTime dueDate, int noOfPremiumPaid,string paymMode)
		{
			DateTime calDueDate				=DateTime.Today;
			try
			{
				if(noOfPremiumPaid == 0)
				{
					calDueDate					=	dueDate;
					return calDueDate;
				}
				switch (paymMode)
				{
					case "M":
						calDueDate				=dueDate.AddMonths(noOfPremiumPaid);
						break;
					case "Q":
						calDueDate				=dueDate.AddMonths(3 * noOfPremiumPaid);
						break;
					case "H":
						calDueDate				=dueDate.AddMonths(6 * noOfPremiumPaid);
						break;
					case "Y":
						calDueDate				=dueDate.AddMonths(12 * noOfPremiumPaid);
						break;
					case "S":
						break;
				}
				return calDueDate;
			}	// end if
			catch(Bralerio.AppServices.Exception.Exception Ex)
			{
				throw Ex;
			}
			catch(System.Exception Ex)
			{
				throw new Bralerio.AppServices.Exception.Exception(" SYSTEM EXCEPTION Occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.CommonLib.CalDueDate() "  + Ex.Message, Ex);
			}
		}	
		/// <summary>
		///This function returns the DataTable which contains the InsuId and the total number
		///of policies belongs to the InsuId
		/// </summary>
		/// <returns></returns>
		public DataTable GetAgencyData()
		{
			DataTable dtGetAgencyDetails		=	null;
			String sqlQuery						=	"";

			try
			{
				sqlQuery				=	"SELECT Max(UXAgenMast.InsuID) AS InsuID, Count(UXPolicy.PoliNumb) AS PolicyCount" + 
											" FROM UXAgenMast LEFT JOIN UXPolicy ON UXAgenMast.AgenID = UXPolicy.AgenID" +
											" GROUP BY UXAgenMast.AgenID";
				dtGetAgencyDetails 			= 	dataLibrary.GetDataTable(sqlQuery);
			}
			catch(OleDbException Ex)
			{
				throw new Bralerio.AppServices.Exception.Exception("OleDb EXCEPTION occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.CommonLib.GetAgencyData() " + Ex.Message, Ex);
			}
			return dtGetAgencyDetails;
		
		}//end function public DataTable GetAgencyData()


		public DataSet GetTheme()
		{
			return null;
		}//end function


		/// <summary>
		/// This function is used to show or hide the customer login menu.
		/// </summary>
		public void ShowHideCustomerLoginMenu(bool showCustomerLogin)
		{
			bool hideMenu			=	!showCustomerLogin;

			try
			{
				dataLibrary.ExecuteNonQuery(CommandType.Text, "EXECUTE spHideCustomerLogin " + hideMenu);
			}
			catch
			{
				throw;
			}
		}

		#region GetCustomerAddressing
		/// <summary>
		///This function is used for getting customer addressing.
		/// </summary>
		/// <param name="membID">group member id.</param>
		/// <returns>datarow</returns>
		public DataRow GetCustomerAddressing(int membID)
		{
			DataTable dtGroupMember				=	null;
			string sqlQry						=	null;
            
			try 
			{
                sqlQry = " SELECT MembID, GrouID, IIF(ISNULL(HowToAddr), IIF(ISNULL(Salutation), ShorName, Salutation + ' ' + ShorName), HowToAddr + IIF(ISNULL(Salutation), ' ', ' ' + Salutation + ' ') + ShorName) As IntiHowToAddr\r\n"
                            + "                            FROM UCGrouDeta \r\n"
                            + "                            WHERE MembID = " + membID;

                dtGroupMember = dataLibrary.GetDataTable(sqlQry);

				if(dtGroupMember != null && dtGroupMember.Rows.Count > 0)
				{
					return dtGroupMember.Rows[0];
				}
				else 
				{
					return null;
				}
			}
			catch (OleDbException)
			{
				throw;
			}
			catch
			{
				throw;
			}
		}
		#endregion GetCustomerAddressing

		#region GetFlashFilesTable
		/// <summary>
		/// This function is used to get flash files table from the policy data.
		/// </summary>
		/// <param name="miApplTypeID">miApplTypeID</param>
		/// <returns>datatable</returns>
		public DataTable GetFlashFilesTable(int miApplTypeID)
		{
			CommonLibData clData				=	null;

			try 
			{
				clData					=	new CommonLibData(dataLibrary);
				return clData.GetFlashFilesTable(miApplTypeID);
			}
			catch 
			{
				throw;
			}
			finally
			{
				clData					=	null;
			}
		}
		#endregion GetFlashFilesTable(int miApplTypeID)
		#region UpdateLastImportDate
		/// <summary>
		///This function is used to update the last import date.
		/// </summary>
		///<param name="structureID"></param>
		///<param name="lastImportDate"></param>
		///<return></return>
		public bool UpdateLastImportDate(int structureID, DateTime lastImportDate)
		{
			string sqlUpdate					=	null;
			try 
			{
				sqlUpdate					=	"Update UXImpoTranStru SET LastImpoDate = '" + lastImportDate.ToString("dd/MMM/yyyy")  + "'" 
					+ "  Where StruID ="
					+ structureID ;

				dataLibrary.ExecuteNonQuery(CommandType.Text, sqlUpdate);
			}
			catch 
			{
				throw;
			}
			return true;
		}
		#endregion UpdateLastImportDate

		#endregion
	} // public class CommonLib
} // namespace Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI
