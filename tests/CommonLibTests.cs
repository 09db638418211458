/*
 * Tests CommonLib's general queries: version and letterhead, temporary tables filled from
 * DataTables or DataViews on an open connection, group membership filters, new keys inside a
 * transaction, NAV dates and ticker data, settings, policy, product and agency lookups,
 * commission-rate existence, and scheme data. Ids builds a table with a Name column and an int id
 * column under the given name. Column keeps the order the query gives.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI;
using Bralerio.AppServices.DataAccess.IDAL.VMGold.MI;
using Bralerio.Shared.VMGold;
using Xunit;

public class CommonLibTests : DbTest
{
	private ICommonLibDAL Lib => new CommonLib(Data);

	private static object[] Column(DataTable table, string name) => table.Select().Select(r => r[name]).ToArray();

	private static DataTable Ids(string column, params int[] ids)
	{
		DataTable table = new DataTable();
		table.Columns.Add("Name");
		table.Columns.Add(column, typeof(int));
		foreach (int id in ids)
			table.Rows.Add("n" + id, id);
		return table;
	}

	[Fact]
	public void GivesTheDatabaseVersionAndTheLetterHead()
	{
		Sql("UPDATE UXLettHead SET LHSubHead = 'Branch'");
		// LHSubHead comes back as SubHead, and Letterhead and the company name come back as empty
		// strings, not nulls.
		Assert.Equal(new object[] { 1, 1, 0, 0, D(2026, 12, 1), 0 }, One(Lib.GetCurrentDBVersion()).ItemArray);
		DataRow letterHead = One(Lib.GetLetterHead());
		Assert.Equal("Branch", letterHead["SubHead"]);
		Assert.Equal("", letterHead["Letterhead"]);
		Assert.Equal("", Lib.GetCompanyName());
	}

	[Fact]
	public void CreatesFillsAndDropsTempTables()
	{
		using (IDbConnection conn = Data.GetConnection())
		{
			// The name is returned. The ids land in IDFld even with an empty column name, and a
			// second call with the same name leaves only 7, so the table is rebuilt rather than
			// appended to.
			Assert.Equal("TempIDs", Lib.CreateTempTable(conn, "TempIDs", Ids("ID", 3, 5), ""));
			Assert.Equal(new object[] { 3, 5 }, Column(Data.GetDataTable("SELECT IDFld FROM TempIDs"), "IDFld"));
			Lib.CreateTempTable(conn, "TempIDs", Ids("ID", 7).DefaultView, "ID");
			Assert.Equal(new object[] { 7 }, Column(Data.GetDataTable("SELECT IDFld FROM TempIDs"), "IDFld"));
			// The array form copies the named columns under their own names, here into a table in
			// another database file named in brackets.
			Lib.CreateTempTable(conn, "[TestTemp.mdb].TempRows", Ids("ID", 4).DefaultView, new[] { "Name", "ID" });
			Assert.Equal(new object[] { "n4", 4 }, One(Data.GetDataTable("SELECT * FROM [TestTemp.mdb].TempRows")).ItemArray);

			Lib.DropTempTable(conn, "TempIDs");
			// Once dropped, the table is gone, and dropping it again raises the library's own
			// exception rather than OleDbException.
			Assert.Throws<OleDbException>(() => Data.GetDataTable("SELECT IDFld FROM TempIDs"));
			Assert.Throws<Bralerio.AppServices.Exception.Exception>(() => Lib.DropTempTable(conn, "TempIDs"));
		}
	}

	[Theory]
	[InlineData(new[] { 10 }, null, new[] { 1, 2 })]
	[InlineData(null, new[] { 2, 3 }, new[] { 2, 3 })]
	[InlineData(new[] { 10 }, new[] { 2, 3 }, new[] { 2 })]
	[InlineData(null, null, new int[0])]
	public void GetGroupMembersTableJoinsTheChosenGroupsAndMembers(int[] groups, int[] members, int[] expected)
	{
		// Group 10 holds members 1 and 2 and group 20 holds member 3. Either filter applies when
		// given, both together intersect, and neither gives no rows.
		Sql("INSERT INTO UCGrouDeta (MembID, GrouID) VALUES (1, 10)");
		Sql("INSERT INTO UCGrouDeta (MembID, GrouID) VALUES (2, 10)");
		Sql("INSERT INTO UCGrouDeta (MembID, GrouID) VALUES (3, 20)");
		DataTable found = Lib.GetGroupMembersTable(groups == null ? null : Ids("GrouId", groups).DefaultView, members == null ? null : Ids("LookupId", members).DefaultView);
		Assert.Equal(expected.Cast<object>(), Column(found, "MembID").OrderBy(m => m));
	}

	[Fact]
	public void GetNewIDGivesTheKeyJustInsertedAndGetMasterNewIDTheNextOne()
	{
		// GetMasterNewID gives one past the largest key, so 1 on an empty table. GetNewID gives
		// the last key inserted in the transaction, 2, and the master id must see those
		// uncommitted rows through the transaction to give 3, the same as after the commit.
		Assert.Equal(1, Lib.GetMasterNewID("UXPolicy", "PoliKey", null));
		using (IDbConnection conn = Data.GetConnection())
		{
			IDbTransaction transaction = conn.BeginTransaction();
			for (int i = 0; i < 2; i++)
				new OleDbCommand("INSERT INTO UXPolicy (PoliNumb) VALUES ('P')", (OleDbConnection)conn, (OleDbTransaction)transaction).ExecuteNonQuery();
			Assert.Equal(2, Lib.GetNewID(transaction));
			Assert.Equal(3, Lib.GetMasterNewID("UXPolicy", "PoliKey", transaction));
			transaction.Commit();
		}
		Assert.Equal(3, Lib.GetMasterNewID("UXPolicy", "PoliKey", null));
	}

	[Fact]
	public void IsVmproInstalledRefusesWithoutTheAddOnsLicence()
	{
		Assert.False(Lib.IsVmproInstalled());
	}

	[Fact]
	public void GivesTheLastNAVDatesOr1900()
	{
		// With no NAV rows both dates fall back to 1900; after the inserts the later NAVDate wins,
		// and the update date keeps its time of day.
		Assert.Equal(D(1900, 1, 1), Lib.GetLastNAVDate());
		Assert.Equal(D(1900, 1, 1), Lib.GetLastUpdatedNAVDate());
		Sql("INSERT INTO UXFundNAV (FundID, NAVDate, NAV) VALUES (1, ?, 10)", D(2026, 12, 17));
		Sql("INSERT INTO UXFundNAV (FundID, NAVDate, NAV) VALUES (1, ?, 10)", D(2026, 12, 4));
		Sql("INSERT INTO UXFundRetu (FundID, ActiDateTime) VALUES (1, ?)", new DateTime(2026, 12, 18, 9, 30, 0));
		Assert.Equal(D(2026, 12, 17), Lib.GetLastNAVDate());
		Assert.Equal(new DateTime(2026, 12, 18, 9, 30, 0), Lib.GetLastUpdatedNAVDate());
	}

	[Fact]
	public void ReadsTheApplicationSettings()
	{
		// Setting 13 holds the backup day count and setting 5 the clear flag, stored as the text
		// '7' and '1' and read back as a byte and a bool.
		Assert.Equal(new object[] { 1, "Backup", (byte)1, false }, new object[] { Lib.TakeDataBackup(), Lib.GetBackupPath(), Lib.GetBackupNoOfDays(), Lib.ClearDEForm() });
		Sql("UPDATE UCApplDefaSett SET SettValue = '7' WHERE SettMastID = 13");
		Sql("UPDATE UCApplDefaSett SET SettValue = '1' WHERE SettMastID = 5");
		Assert.Equal((byte)7, Lib.GetBackupNoOfDays());
		Assert.True(Lib.ClearDEForm());
	}

	[Fact]
	public void AnswersQuestionsAboutPoliciesProductsAndAgencies()
	{
		Sql("INSERT INTO UXAgenMast (AgenID, InsuID) VALUES (1, 5)");
		Sql("INSERT INTO UXAgenMast (AgenID, InsuID) VALUES (2, 6)");
		Sql("INSERT INTO UXPolicy (InsuID, PoliNumb, AgenID) VALUES (5, 'P-1', 1)");
		Sql("INSERT INTO UXPolicy (InsuID, PoliNumb, AgenID) VALUES (5, 'P''2', 1)");
		Sql("INSERT INTO UXProdMast (ProdID, JoinLifeAvai) VALUES (1, True)");
		Sql("INSERT INTO UXProdMast (ProdID, JoinLifeAvai) VALUES (2, False)");
		Sql("INSERT INTO SXProdGrouMast (ProdGrouID, ProdGrouName) VALUES (3, 'Endowment')");
		Sql("INSERT INTO UXProdGrouNameMapp (ProdID, ProdGrouID) VALUES (1, 3)");

		// P'2 must be escaped, and its key 2 comes from the second insert; the same number under
		// insurer 6 gives 0. Unknown product 9 is not joint-life, and agency 2 counts 0 policies.
		Assert.Equal(new[] { 2, 0 }, new[] { Lib.GetPolicyKey(5, "P'2"), Lib.GetPolicyKey(6, "P'2") });
		Assert.Equal(new[] { true, false, true, false }, new[] { Lib.IsPoliExistForInsu(5), Lib.IsPoliExistForInsu(6), Lib.IsPoliExistForInsu("P-1", 5), Lib.IsPoliExistForInsu("P-1", 6) });
		Assert.Equal(new[] { true, false, false }, new[] { Lib.IsJointLifeAvailable(1), Lib.IsJointLifeAvailable(2), Lib.IsJointLifeAvailable(9) });
		Assert.Equal(new object[] { 3, "Endowment" }, One(Lib.GetProductCategory(1)).ItemArray);
		DataTable agencies = Lib.GetAgencyData();
		Assert.Equal(new object[] { 5, 6 }, Column(agencies, "InsuID"));
		Assert.Equal(new object[] { 2, 0 }, Column(agencies, "PolicyCount"));
	}

	[Theory]
	[InlineData(19, false)]
	[InlineData(20, true)]
	public void IsDemoOverFlowFromTwentyPolicies(int policies, bool overflow)
	{
		// The demo limit is reached at the twentieth policy.
		for (int i = 0; i < policies; i++)
			Sql("INSERT INTO UXPolicy (PoliNumb) VALUES ('P')");
		Assert.Equal(overflow, Lib.IsDemoOverFlow());
	}

	[Fact]
	public void GivesTheNAVTickerAndInsurersOfTheUser()
	{
		Sql("INSERT INTO UXUserInsu (UserID, InsuID) VALUES (1, 5)");
		Sql("INSERT INTO UXFundMast (FundID, InsuID, FundName) VALUES (1, 5, 'Equity')");
		Sql("INSERT INTO UXFundMast (FundID, InsuID, FundName) VALUES (2, 5, 'Bond')");
		Sql("INSERT INTO UXFundMast (FundID, InsuID, FundName) VALUES (3, 6, 'Other')");
		Sql("INSERT INTO UXFundNAV (FundID, NAVDate, NAV) VALUES (1, #17/Dec/2026#, 10.5)");
		Sql("INSERT INTO UXFundNAV (FundID, NAVDate, NAV) VALUES (1, #18/Dec/2026#, 10.7)");
		Sql("INSERT INTO UXFundNAV (FundID, NAVDate, NAV) VALUES (2, #16/Dec/2026#, 20.1)");
		Sql("INSERT INTO UXFundNAV (FundID, NAVDate, NAV) VALUES (3, #18/Dec/2026#, 5)");

		// The ticker lists insurer 5's funds, the ones user 1 is linked to, by name. Each fund
		// gives its latest NAV, so fund 1 shows 10.7, not 10.5, and insurer 6's fund 3 is left
		// out. A user with no UXUserInsu row gets no insurers.
		Assert.Equal(new object[] { "Bond", "Equity" }, Column(Lib.GetNAVTicker(1), "FundName"));
		DataTable ticker = Lib.GetNAVTickerData(1);
		Assert.Equal(new object[] { 20.1, 10.7 }, Column(ticker, "NAV"));
		Assert.Equal(new object[] { D(2026, 12, 16), D(2026, 12, 18) }, Column(ticker, "NAVDate"));
		Assert.Equal(new object[] { 5 }, Column(Lib.GetFilteredInsurer(1), "InsuID"));
		Assert.Empty(Lib.GetFilteredInsurer(2).Rows);
	}

	[Theory]
	[InlineData(1, "2020-04-01", true)]
	[InlineData(1, "2022-01-01", true)]
	[InlineData(1, "2025-01-01", false)]
	[InlineData(2, "2023-01-01", false)]
	public void IsCommissionRateExistOnARatesDateOrBetweenTheFirstAndLast(int prodID, string wefDate, bool exists)
	{
		// Product 1's rates start on 1 April 2020 and 1 April 2024. A date equal to a start, or
		// between the first and last start, exists, and a later one does not. Product 2 has one
		// start, so 2023 does not. The en-GB run must agree.
		Sql("INSERT INTO UXCommMast (ProdID, wefDate) VALUES (1, #1/Apr/2020#)");
		Sql("INSERT INTO UXCommMast (ProdID, wefDate) VALUES (1, #1/Apr/2024#)");
		Sql("INSERT INTO UXCommMast (ProdID, wefDate) VALUES (2, #1/Jan/2022#)");
		DataTable master = new DataTable();
		master.Columns.Add("ProdID", typeof(int));
		master.Columns.Add("wefDate", typeof(DateTime));
		master.Rows.Add(prodID, DateTime.Parse(wefDate));
		Assert.Equal(exists, Lib.IsCommissionRateExist(master.Rows[0]));
		Assert.Equal(exists, InCulture("en-GB", () => Lib.IsCommissionRateExist(master.Rows[0])));
	}

	[Fact]
	public void SaveSchemeDataKeepsSimpleDEInSchemeOneAndAddsTheOthers()
	{
		// SimpleDE always writes scheme 1, and an empty second value keeps the earlier 'other'.
		// Another licence type adds scheme 2, found by id or by name, and an unknown id or name
		// gives null.
		Lib.SaveSchemeData("first", "other", LicenseType.SimpleDE);
		Lib.SaveSchemeData("second", "", LicenseType.SimpleDE);
		Assert.Equal(new object[] { 1, "second", "other" }, Lib.GetSchemeData(1).ItemArray);
		Lib.SaveSchemeData("third", "it's", LicenseType.SimpleDE);
		Lib.SaveSchemeData("extra", "more", (LicenseType)0);

		Assert.Equal(new object[] { 1, "third", "it's" }, Lib.GetSchemeData(1).ItemArray);
		Assert.Equal(new object[] { 2, "extra", "more" }, Lib.GetSchemeData("extra").ItemArray);
		Assert.Null(Lib.GetSchemeData(3));
		Assert.Null(Lib.GetSchemeData("none"));
	}
}
