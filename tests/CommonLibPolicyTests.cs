/*
 * Tests CommonLib's policy, member, group, schedule, menu, deposit and file queries against rows
 * each test inserts, including the add-on's Policies and ULPoliSurvBeneDeta tables. Member filters
 * are passed as DataTables with a MembID column. Column sorts a column's values, so results
 * compare without regard to row order. Several calls are repeated inside InCulture with de-DE and
 * must give the same result.
 */
using System;
using System.Data;
using System.Linq;
using Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI;
using Bralerio.AppServices.DataAccess.IDAL.VMGold.MI;
using Bralerio.Shared.VMGold.MI;
using Xunit;

public class CommonLibPolicyTests : DbTest
{
	private ICommonLibDAL Lib => new CommonLib(Data);

	private static object[] Column(DataTable table, string name) => table.Select().Select(r => r[name]).OrderBy(v => v).ToArray();

	private static DataTable Members(int[] ids)
	{
		// Null gives a null table, which the first theory case passes as no member filter.
		if (ids == null)
			return null;
		DataTable members = new DataTable();
		members.Columns.Add("MembID", typeof(int));
		foreach (int id in ids)
			members.Rows.Add(id);
		return members;
	}

	/// <summary>Policies 101, 102, 103 of members 1, 2, 3 in the add-on's tables, each with a survival benefit in 2026.</summary>
	private void AddLICPolicies()
	{
		// Policy 101 is the only one with agency A1 and status IF, and the maturity test expects
		// members 1 and 3 to mature in 2026. Payment Y, H and O give the cash-out theory its 3, 6
		// and 1 dues.
		string policy = "INSERT INTO Policies (PolicyNo, MembId, GrouId, AgencyCd, Status, ComDate, MatDate, Payment, Premium) VALUES (?, ?, 10, ?, ?, #15/Jan/2024#, ?, ?, 1200)";
		Sql(policy, 101, 1, "A1", "IF", D(2026, 6, 1), "Y");
		Sql(policy, 102, 2, "A2", "IF", D(2030, 6, 1), "H");
		Sql(policy, 103, 3, "A1", "LA", D(2026, 7, 1), "O");
		foreach (int policyNo in new[] { 101, 102, 103 })
			Sql("INSERT INTO ULPoliSurvBeneDeta (PolicyNo, InflowType, InflowDate, InflowAmount) VALUES (?, 'S', #1/Mar/2026#, 5000)", policyNo);
		// Neither the M inflow nor the 2027 inflow may appear, so each policy returned brings
		// exactly one 5000 row.
		Sql("INSERT INTO ULPoliSurvBeneDeta (PolicyNo, InflowType, InflowDate, InflowAmount) VALUES (101, 'M', #1/Mar/2026#, 9000)");
		Sql("INSERT INTO ULPoliSurvBeneDeta (PolicyNo, InflowType, InflowDate, InflowAmount) VALUES (101, 'S', #1/Mar/2027#, 5000)");
	}

	/// <summary>
	/// Members narrows the result to the listed members, maturities removes the members it lists,
	/// and agencies and statuses are quoted lists in which an empty string means no filter. A1 with
	/// IF leaves only 101, and member 2 minus maturity member 2 leaves nothing.
	/// </summary>
	[Theory]
	[InlineData(null, null, "", "", new[] { 101, 102, 103 })]
	[InlineData(new[] { 1, 2 }, null, "", "", new[] { 101, 102 })]
	[InlineData(new[] { 1, 2 }, new[] { 2 }, "", "", new[] { 101 })]
	[InlineData(new[] { 2 }, new[] { 2 }, "", "", new int[0])]
	[InlineData(null, new[] { 2 }, "", "", new[] { 101, 103 })]
	[InlineData(null, null, "'A1'", "'IF'", new[] { 101 })]
	public void GetLICSurvivalBenefitsOfTheChosenMembersLessThoseWithMaturities(int[] members, int[] maturities, string agencies, string statuses, int[] policies)
	{
		AddLICPolicies();
		DataTable benefits = Lib.GetLICSurvivalBenefits(D(2026, 1, 1), D(2026, 12, 31), agencies, statuses, Members(members), Members(maturities));
		Assert.Equal(policies.Cast<object>(), Column(benefits, "PolicyNo"));
		Assert.All(benefits.Select(), b => Assert.Equal(5000.0, b["Amount"]));
	}

	[Fact]
	public void GivesTheMaturityMembersAndTheMembersPolicies()
	{
		AddLICPolicies();
		// The optional member table narrows the maturity members to those it lists, and A1 with IF
		// narrows them to policy 101's member.
		Assert.Equal(new object[] { 1, 3 }, Column(Lib.GetLICMaturityBeneficiaryMembers(D(2026, 1, 1), D(2026, 12, 31), "", "", null), "MembId"));
		Assert.Equal(new object[] { 3 }, Column(Lib.GetLICMaturityBeneficiaryMembers(D(2026, 1, 1), D(2026, 12, 31), "", "", Members(new[] { 2, 3 })), "MembId"));
		Assert.Equal(new object[] { 1 }, Column(Lib.GetLICMaturityBeneficiaryMembers(D(2026, 1, 1), D(2026, 12, 31), "'A1'", "'IF'", null), "MembId"));
		// PolicyNo comes back as text here, though it was inserted as a number.
		Assert.Equal(new object[] { "101", "102", "103" }, Column(Lib.GetMembLICPolicies(null), "PolicyNo"));
		Assert.Equal(new object[] { "102" }, Column(Lib.GetMembLICPolicies(Members(new[] { 2 })), "PolicyNo"));
	}

	/// <summary>
	/// HowToAddr and Salutation each come before the name only when set, joined by single spaces,
	/// so a null leaves no stray space; a member with no UCGrouDeta row gives null.
	/// </summary>
	[Theory]
	[InlineData(null, null, "Ravi")]
	[InlineData(null, "Mr.", "Mr. Ravi")]
	[InlineData("Dear", null, "Dear Ravi")]
	[InlineData("Dear", "Mr.", "Dear Mr. Ravi")]
	public void GetCustomerAddressingJoinsHowToAddressSalutationAndName(string howToAddr, string salutation, string addressing)
	{
		Sql("INSERT INTO UCGrouDeta (MembID, GrouID, ShorName, Salutation, HowToAddr) VALUES (1, 10, 'Ravi', ?, ?)", salutation, howToAddr);
		Assert.Equal(addressing, Lib.GetCustomerAddressing(1)["IntiHowToAddr"]);
		Assert.Null(Lib.GetCustomerAddressing(2));
	}

	[Fact]
	public void GivesTheGroupsHeadAndNameAndTheCommissionBill()
	{
		// The group code holds a quote, written doubled in the SQL, so the lookups must escape it;
		// an unknown code gives 0 and an empty name.
		Sql("INSERT INTO UCGrouMast (GrouID, GrouCode, GrouName, HeadMembId) VALUES (10, 'G''1', 'Rao family', 4)");
		Sql("INSERT INTO UXCommBillMast (BillCode, AgenID) VALUES ('B1', 1)");
		Sql("INSERT INTO UXCommBillMast (BillCode, AgenID) VALUES ('B1', 2)");
		Assert.Equal(new object[] { 4, "Rao family", 0, "" }, new object[] { Lib.GetHeadMembId("G'1"), Lib.GetGroupName("G'1"), Lib.GetHeadMembId("G2"), Lib.GetGroupName("G2") });
		Assert.Equal(new[] { 2, 0 }, new[] { Lib.GetCommBillId("B1", 2), Lib.GetCommBillId("B2", 2) });
	}

	[Fact]
	public void TellsTheReportScheduleKindAndSavesItsTempConfig()
	{
		// RepoType 1 counts as an intimation schedule and 2 does not. The saved text holds quotes,
		// and only schedule 2's TempEmaiUplo changes.
		Sql("INSERT INTO SXRepoSche (ScheId, RepoType) VALUES (1, 1)");
		Sql("INSERT INTO SXRepoSche (ScheId, RepoType) VALUES (2, 2)");
		Sql("INSERT INTO UCScheConf (ScheId) VALUES (1)");
		Sql("INSERT INTO UCScheConf (ScheId) VALUES (2)");
		Assert.True(Lib.IsReportScheduleIntimation(1));
		Assert.False(Lib.IsReportScheduleIntimation(2));
		Assert.True(Lib.SaveTempScheduleConfig("mail 'weekly'", 2));
		Assert.Equal(new object[] { DBNull.Value, "mail 'weekly'" }, Data.GetDataTable("SELECT TempEmaiUplo FROM UCScheConf ORDER BY ScheId").Select().Select(r => r[0]));
	}

	[Fact]
	public void GetXIRRGivesTheDatedAmountsOfAPolicyGroupOrMember()
	{
		Sql("INSERT INTO UXPolicy (InsuID, MembID) VALUES (5, 1)");
		Sql("INSERT INTO UXPolicy (InsuID, MembID) VALUES (5, 2)");
		Sql("INSERT INTO UCGrouDeta (MembID, GrouID) VALUES (1, 10)");
		Sql("INSERT INTO UCGrouDeta (MembID, GrouID) VALUES (2, 10)");
		string tran = "INSERT INTO UXFundTran (PoliKey, FundID, TranDate, Amount) VALUES (?, ?, ?, ?)";
		Sql(tran, 1, 1, D(2024, 1, 1), -1000.0);
		Sql(tran, 1, 1, D(2025, 1, 1), -2000.0);
		Sql(tran, 1, 2, D(2025, 1, 1), -400.0);
		Sql(tran, 2, 1, D(2025, 6, 1), -700.0);
		Sql(tran, 1, 1, D(2099, 1, 1), -9000.0);
		// The add-on policy's premium of -30 is what the last bool adds: -3000 becomes -3030 for
		// the policy, -4100 becomes -4130 for group 10, and -3400 becomes -3430 for member 1.
		Sql("INSERT INTO Policies (PolicyNo, MembId, GrouId, ComDate, Premium) VALUES (1, 1, 10, #1/Feb/2024#, -30)");
		CommonLib lib = new CommonLib("Application.mdb", Data);
		lib.SetAppDBName(null);
		Func<DataTable, double> sum = t => t.Select().Sum(r => (double)r["Amount"]);

		// Policy 1's fund 1 sums -1000 and -2000, and the -9000 row is never counted, with or
		// without a date. The earlier cut-off leaves only -1000, and insurer 6 gives nothing.
		// Group 10 adds fund 2's -400 and policy 2's -700 for -4100, and member 1 alone gives
		// -3400.
		Assert.Equal(-3000.0, sum(lib.GetXIRR(5, 1, 1, 0, false)));
		Assert.Equal(-1000.0, sum(lib.GetXIRR(5, 1, 1, 0, false, D(2024, 12, 31))));
		Assert.Equal(-1000.0, sum(InCulture("de-DE", () => lib.GetXIRR(5, 1, 1, 0, false, D(2024, 12, 31)))));
		Assert.Equal(0.0, sum(lib.GetXIRR(6, 1, 1, 0, false, D(2026, 12, 18))));
		Assert.Equal(-3030.0, sum(lib.GetXIRR(0, 1, 1, 0, true, D(2026, 12, 18))));
		Assert.Equal(-4100.0, sum(lib.GetXIRR(10, 0, XIRRType.XIRRGroup, false)));
		Assert.Equal(-4130.0, sum(lib.GetXIRR(10, 0, XIRRType.XIRRGroup, true, D(2026, 12, 18))));
		Assert.Equal(-3400.0, sum(lib.GetXIRR(1, 0, XIRRType.XIRRMember, false, D(2026, 12, 18))));
		Assert.Equal(-3400.0, sum(InCulture("de-DE", () => lib.GetXIRR(1, 0, XIRRType.XIRRMember, false, D(2026, 12, 18)))));
		Assert.Equal(-3430.0, sum(lib.GetXIRR(1, 0, XIRRType.XIRRMember, true)));
		// TranDate must come back typed as DateTime, not as text.
		Assert.IsType<DateTime>(lib.GetXIRR(2, 0, XIRRType.XIRRMember, false).Rows[0]["TranDate"]);
	}

	/// <summary>
	/// From the 15 January 2024 start up to the date, payment Y gives three dues, H six, and O and
	/// S only the first; every due carries the 1200 premium.
	/// </summary>
	[Theory]
	[InlineData(101, 3)]
	[InlineData(102, 6)]
	[InlineData(103, 1)]
	[InlineData(101, 1, "S")]
	public void GetCashOutTillDateWorksOutTheAddOnPoliciesDueDates(long policyNo, int dues, string payment = null)
	{
		AddLICPolicies();
		if (payment != null)
			Sql("UPDATE Policies SET Payment = ? WHERE PolicyNo = ?", payment, policyNo);
		DataTable cashOut = Lib.GetCashOutTillDate(policyNo, true, D(2026, 12, 18));
		Assert.Equal(dues, cashOut.Rows.Count);
		Assert.Equal(D(2024, 1, 15), cashOut.Rows[0]["DueDate"]);
		Assert.All(cashOut.Select(), due => Assert.Equal(1200.0, due["InstPrem"]));
	}

	[Fact]
	public void GetCashOutTillDateReadsTheStoredScheduleUpToTheDate()
	{
		// With the flag false, the dues come from UXPoliPremSche for PoliKey 7, and the 2027 due
		// lies past the date, so two remain.
		foreach (int year in new[] { 2025, 2026, 2027 })
			Sql("INSERT INTO UXPoliPremSche (PoliKey, DueDate, PaymMode, InstPrem) VALUES (7, ?, 'Y', 1200)", D(year, 1, 15));
		Assert.Equal(new object[] { D(2025, 1, 15), D(2026, 1, 15) }, Column(Lib.GetCashOutTillDate(7, false, D(2026, 12, 18)), "DueDate"));
	}

	[Theory]
	[InlineData("SMSAndPortfolio", new[] { "Portfolio", "SMS" })]
	[InlineData("SMS", new[] { "SMS" })]
	[InlineData("Portfolio", new[] { "Portfolio" })]
	[InlineData("CustomerLogin", new[] { "CustomerLogin" })]
	public void MenuSwitchesSetTheHiddenFlagOfTheirEntries(string menu, string[] entries)
	{
		ICommonLibDAL lib = Lib;
		// Each switch hides its own UXMenu entries on true and shows them on false; the
		// customer-login switch works the other way, so it is passed !h.
		Action<bool> hide = menu == "SMSAndPortfolio" ? h => lib.HideSMSAndPortfolioMenu(h) : menu == "SMS" ? h => lib.HideSMSMenu(h)
			: menu == "Portfolio" ? lib.HidePortFolioMenu : h => lib.ShowHideCustomerLoginMenu(!h);
		hide(true);
		Assert.Equal(entries, Column(Data.GetDataTable("SELECT MenuName FROM UXMenu WHERE Hidden = True"), "MenuName"));
		hide(false);
		Assert.Empty(Data.GetDataTable("SELECT MenuName FROM UXMenu WHERE Hidden = True").Rows);
	}

	[Theory]
	[InlineData(0, false, false, false, null)]
	[InlineData(1, false, false, false, null)]
	[InlineData(1, true, false, true, "2025-01-15")]
	[InlineData(1, false, true, true, null)]
	[InlineData(3, false, false, true, "2027-01-15")]
	public void TellsWhetherThePoliciesDepositsWereUpdatedAndTheirLastDueDate(int deposits, bool modified, bool commissionReceived, bool updated, string lastDueDate)
	{
		// PoliKey 5's deposit, modified and due in 2030, must change neither answer. One untouched
		// deposit counts as not updated. A later ModiOn, a received commission on deposit 1, or
		// three deposits count as updated. Only the modified single deposit and the three deposits
		// give a last due date.
		for (int i = 0; i < deposits; i++)
			Sql("INSERT INTO UXPremDepo (PoliKey, DueTo, CreaOn, ModiOn) VALUES (4, ?, #1/Jan/2025#, ?)", D(2025 + i, 1, 15), modified ? D(2025, 2, 1) : D(2025, 1, 1));
		Sql("INSERT INTO UXPremDepo (PoliKey, DueTo, CreaOn, ModiOn) VALUES (5, #15/Jan/2030#, #1/Jan/2025#, #1/Feb/2025#)");
		if (commissionReceived)
		{
			Sql("INSERT INTO UXCommReceivable (PremDepoKey) VALUES (1)");
			Sql("INSERT INTO UXCommReceived (ReceivableID) VALUES (1)");
		}
		Assert.Equal(updated, Lib.IsPremDepoOrRecordUpdated(4));
		Assert.Equal(lastDueDate == null ? DBNull.Value : DateTime.Parse(lastDueDate), Lib.GetPolicyLastPremDepoDueDate(4));
	}

	[Fact]
	public void GetFlashFilesTableGivesTheNamedFilesOfTheApplicationType()
	{
		// Empty and null names are dropped, type 3 is left out, and the rest come back ordered by
		// name, not by FileID.
		Sql("INSERT INTO UXFlashFileMast (FileID, MIApplType, FileName) VALUES (1, 2, 'b.swf')");
		Sql("INSERT INTO UXFlashFileMast (FileID, MIApplType, FileName) VALUES (2, 2, 'a.swf')");
		Sql("INSERT INTO UXFlashFileMast (FileID, MIApplType, FileName) VALUES (3, 2, '')");
		Sql("INSERT INTO UXFlashFileMast (FileID, MIApplType, FileName) VALUES (4, 2, NULL)");
		Sql("INSERT INTO UXFlashFileMast (FileID, MIApplType, FileName) VALUES (5, 3, 'c.swf')");
		DataTable files = Lib.GetFlashFilesTable(2);
		Assert.Equal(new object[] { "a.swf", "b.swf" }, files.Select().Select(f => f["FileName"]).ToArray());
	}

	[Fact]
	public void UpdateLastImportDateStoresTheDate()
	{
		Sql("INSERT INTO UXImpoTranStru (StruID) VALUES (1)");
		Sql("INSERT INTO UXImpoTranStru (StruID) VALUES (2)");
		// The query matches the stored date through a month-first Jet literal, and the scalar read
		// must return a DateTime; struct 1 stays untouched.
		Assert.True(Lib.UpdateLastImportDate(2, D(2026, 12, 18)));
		Assert.Equal(new object[] { 2 }, Column(Data.GetDataTable("SELECT StruID FROM UXImpoTranStru WHERE LastImpoDate = #12/18/2026#"), "StruID"));
		Assert.Equal(D(2026, 12, 18), Data.ExecuteScalar(CommandType.Text, "SELECT LastImpoDate FROM UXImpoTranStru WHERE StruID = 2"));
	}
}
