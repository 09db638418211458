/*
 * Declares the data operations shared across the application: database version, checksum and
 * backup settings, temporary tables and new IDs, NAV dates and tickers, and policy, member, group
 * and insurer lookups. It also covers scheme and licence data, XIRR figures, and menu, theme and
 * form settings. Most members return a DataTable, a DataRow or a single value. A few take an
 * IDbConnection or IDbTransaction from the caller instead.
 */
using System;
using System.Data;
using Bralerio.Shared.VMGold;
using Bralerio.Shared.VMGold.MI;

namespace Bralerio.AppServices.DataAccess.IDAL.VMGold.MI
{
	/// <summary>
	/// Data access of CommonLib.
	/// </summary>
	public interface ICommonLibDAL
	{
		double GetNAV(int fundID, DateTime transactionDate, double NAV);
		DataTable GetServerHostName();
		DataTable GetCurrentDBVersion();
		DataTable GetMinDBVersion(byte applMajorVer, byte applMinorVer, byte applBuildVersion);
		/// <summary>
		/// Main reads the LHSubHead and Letterhead columns from the first row of this table.
		/// </summary>
		DataTable GetLetterHead();
		string GetCurrentCheckSum();
		string GetCheckSumData();
		/// <summary>
		/// serialCode and licenceKey are ref arguments, so the caller's values go in and may come
		/// back changed.
		/// </summary>
		string GetCustomerInfo(string encryptkeyForCustomerInfo, ref string serialCode, ref string licenceKey);
		/// <summary>
		/// The CreateTempTable overloads take their rows from a DataTable with one column name, a
		/// DataView with one, or a DataView with several. Like DropTempTable, each works on a
		/// connection the caller supplies.
		/// </summary>
		string CreateTempTable(IDbConnection conn, string tableName, DataTable tblID, string columnName);
		string CreateTempTable(IDbConnection conn, string tableName, DataView viewID, string columnName);
		void DropTempTable(IDbConnection conn, string tableName);
		int GetNewID(IDbTransaction transaction);
		int GetMasterNewID(string tableName, string columName, IDbTransaction transaction);
		bool IsVmproInstalled();
		DateTime GetLastNAVDate();
		DateTime GetLastUpdatedNAVDate();
		int TakeDataBackup();
		string GetBackupPath();
		byte GetBackupNoOfDays();
		int GetPolicyKey(int insurerID, string policyNo);
		bool IsJointLifeAvailable(int productID);
		DataTable GetNAVTicker(object userID);
		DataTable GetNAVTickerData(object userID);
		bool IsCommissionRateExist(DataRow masterRow);
		/// <summary>
		/// LicenseType has one member, SimpleDE = 1. The two GetSchemeData overloads find one
		/// DataRow by an int ID or by scheInfo.
		/// </summary>
		void SaveSchemeData(string scheInfo, string otheInfo, LicenseType licenseType);
		DataRow GetSchemeData(int schemeId);
		DataRow GetSchemeData(string scheInfo);
		string GetCompanyName();
		DataTable GetFilteredInsurer(object userID);
		bool IsPoliExistForInsu(int InsuID);
		bool IsPoliExistForInsu(string poliNo, int insuID);
		DataTable GetLICSurvivalBenefits(DateTime startDate, DateTime endDate, string strVMProAgency, string poliStatCode, DataTable dtMembers, DataTable dtMatuBeneMemb);
		DataTable GetLICMaturityBeneficiaryMembers(DateTime startDate, DateTime endDate, string strVMProAgency, string poliStatCode, DataTable dtMembers);
		DataTable GetMembLICPolicies(DataTable dtMembers);
		DataTable GetGroupMembersTable(DataView dvGroups, DataView dvMembers);
		string CreateTempTable(IDbConnection conn, string tableName, DataView viewID, string[] columnName);
		int GetHeadMembId(string groupCode);
		int GetCommBillId(string billCode, int agenID);
		string GetGroupName(string groupCode);
		bool IsDemoOverFlow();
		DataTable GetProductCategory(int productId);
		bool IsReportScheduleIntimation(int scheduleConfID);
		/// <summary>
		/// There are four GetXIRR overloads: by insurer, policy and fund, or by a group member ID
		/// with XIRRType choosing XIRRGroup or XIRRMember. Each shape has a second form that ends
		/// in tillDate.
		/// </summary>
		DataTable GetXIRR(int insuID, int poliKey, int fundID, double marketValue, bool showVMProData);
		DataTable GetXIRR(int insuID, int poliKey, int fundID, double marketValue, bool showVMProData, DateTime tillDate);
		DataTable GetXIRR(int groupMemberID, double marketValue, XIRRType isGroupMemeberXIRR, bool showVMProData);
		DataTable GetXIRR(int groupMemberID, double marketValue, XIRRType isGroupMemeberXIRR, bool showVMProData, DateTime tillDate);
		void SetAppDBName(string newAppDBName);
		DataTable GetCashOutTillDate(long poliKey, bool isVMProPolicy, DateTime tillDate);
		bool SaveTempScheduleConfig(string tempScheduleConfig, int scheduleId);
		bool HideSMSAndPortfolioMenu(bool hide);
		bool HideSMSMenu(bool hide);
		void HidePortFolioMenu(bool hide);
		bool IsPremDepoOrRecordUpdated(int poliKey);
		object GetPolicyLastPremDepoDueDate(int poliKey);
		bool ClearDEForm();
		int IsPremDepoEntryExist(DataRow premiumData);
		DataTable GetAgencyData();
		DataSet GetTheme();
		void ShowHideCustomerLoginMenu(bool showCustomerLogin);
		DataRow GetCustomerAddressing(int membID);
		DataTable GetFlashFilesTable(int miApplTypeID);
		bool UpdateLastImportDate(int structureID, DateTime lastImportDate);
	}
}
