/*
 * Sets up the application database on first run, then calls product, calculator, common and
 * commission data access classes against it, all sharing one DataLib bound to the ApplicationDB
 * connection string. Main works out the database file from that connection string's Data Source
 * and calls CreateDatabase only when no such file exists. CreateDatabase runs Schema.sql and then
 * seeds rows through Insert, all on one connection that it opens and disposes. The seeded values
 * bracket the later requests, for example term 20 against terms 5 to 30 and mode Y against
 * ModeAllo YHQM.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.OleDb;
using System.IO;
using Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI;
using Bralerio.AppServices.DataAccess.IDAL.VMGold.MI;
using Bralerio.Shared.CalculatorLibrary;
using Bralerio.Shared.DataAccess;
using Bralerio.Shared.VMGold;

namespace Example
{
	/// <summary>
	/// Builds the application database from Schema.sql when it is missing, puts in a product, a policy and
	/// rates, and prints what a few methods of the data access layer return.
	/// </summary>
	public class Program
	{
		public static void Main()
		{
			DataLib dataLib = new DataLib(DBSettings.DBSourceKey);
			// The connection is built only to parse the connection string and is never opened. A
			// relative Data Source is joined to the application's base directory, while
			// Path.Combine keeps an absolute one unchanged.
			string dataSource = new OleDbConnection(ConfigurationManager.ConnectionStrings[DBSettings.DBSourceKey].ConnectionString).DataSource;
			if (!File.Exists(Path.Combine(AppContext.BaseDirectory, dataSource)))
				CreateDatabase(dataLib);
			Console.WriteLine("Application database: " + Path.Combine(AppContext.BaseDirectory, dataSource));

			IProductInfoDAL productInfo = new ProductInfo(dataLib);
			int minTerm, maxTerm;
			// minTerm and maxTerm are out arguments, so they hold values on every normal return,
			// and this line prints them whether or not the term passes.
			bool valid = productInfo.ValidProdTerm(1, 20, out minTerm, out maxTerm);
			Console.WriteLine("Term 20 for product 1: " + (valid ? "valid" : "not valid") + " (" + minTerm + " to " + maxTerm + " years)");
			Console.WriteLine("Premium mode Y for product 1: " + (productInfo.ValidPremMode(1, "Y") ? "allowed" : "not allowed"));

			ICalculatorDAL calculator = new Calculator(dataLib);
			// A fixed date is used instead of the clock, so the output does not depend on when the
			// program runs. It falls after both seeded service tax start dates: 1 Apr 2020 at
			// 12.36 and 1 Jun 2025 at 18.0.
			DateTime today = new DateTime(2026, 12, 18);
			// As a check on these dates, DateLibrary.CalculateAge gives 36 completed years (2026 −
			// 1990, with 10 Mar already passed). By nearer birthday it gives 37, since 18 Dec is
			// past 10 Sep 2026. Product 1 is seeded with ALB false.
			Console.WriteLine("Age on 18 Dec 2026 of one born 10 Mar 1990, by product 1's rule: " + calculator.GetAge(1, true, today, new DateTime(1990, 3, 10)));
			Console.WriteLine("Service tax on 10000 on 18 Dec 2026: " + calculator.CalcServiceTaxAmt(10000, today));

			ICommonLibDAL commonLib = new CommonLib(dataLib);
			DataTable letterHead = commonLib.GetLetterHead();
			Console.WriteLine("Letter head: sub-head '" + letterHead.Rows[0]["LHSubHead"] + "', company '" + letterHead.Rows[0]["Letterhead"] + "'");

			// A one-row table built from a SELECT without FROM stands for a policy. Term 20,
			// PremTerm 20, Sum 500000 and AnnuPrem 24000 all lie inside the bounds of the seeded
			// UXCommMast rows for product 1. #15/Jan/2024# is a Jet date literal for the same day
			// as the seeded UXPremDepo DueTo.
			DataTable policy = dataLib.GetDataTable("SELECT 1 AS ProdId, 20 AS Term, 20 AS PremTerm, 500000 AS [Sum], 24000 AS AnnuPrem, 'Y' AS PremMode, 3 AS NoOfPrem, "
				+ "#15/Jan/2024# AS CommDate, 'Y' AS PaymMode, 1 AS PremDepoKey, 24000 AS BasiPrem");
			// Rows of PremDepoKey 1 are deleted first, so the listing below holds no rows left
			// from earlier runs for that key.
			dataLib.ExecuteNonQuery(CommandType.Text, "DELETE FROM UXCommReceivable WHERE PremDepoKey = 1");
			ICommissionCalculatorDAL commissionCalculator = new CommissionCalculator(dataLib);
			commissionCalculator.SaveCommissionRecievable(policy);
			// The cast expects each DueDate to come back as a non-NULL DateTime.
			foreach (DataRow row in dataLib.GetDataTable("SELECT DueDate, PoliYear, CommReceivable FROM UXCommReceivable WHERE PremDepoKey = 1 ORDER BY DueDate").Rows)
				Console.WriteLine("Commission receivable due " + ((DateTime)row["DueDate"]).ToString("dd/MMM/yyyy") + ", policy year " + row["PoliYear"] + ": " + row["CommReceivable"]);
		}

		private static void CreateDatabase(DataLib dataLib)
		{
			using (IDbConnection conn = dataLib.GetConnection())
			{
				// Statements are cut at every semicolon, so no statement in Schema.sql may hold a
				// semicolon inside a literal. Blank pieces, such as the one after the final
				// semicolon, are skipped.
				foreach (string statement in File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Database", "Schema.sql")).Split(';'))
					if (statement.Trim().Length > 0)
						dataLib.ExecuteNonQuery(conn, CommandType.Text, statement);
				// Seeds product 1 for insurer 1 with terms 5 to 30, sums 50000 to 5000000, ages 18
				// to 60, premium ceasing age 70, ALB false, and in force from 1 Apr 2020. Values
				// must follow the column order, because Insert binds them by position.
				Insert(conn, "INSERT INTO UXProdMast (ProdID, InsuID, ALB, MiniTerm, MaxiTerm, MiniSum, MaxiSum, MiniAge, MaxiAge, TermPTSame, PremCeasAge, InForce, EffeDate, ModeAllo, JoinLifeAvai) VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)",
					1, 1, false, 5, 30, 50000.0, 5000000.0, 18, 60, true, 70, true, new DateTime(2020, 4, 1), "YHQM", false);
				// Two service tax rows under TaxID 1, the enum's value: one starts 1 Apr 2020 at
				// 12.36 and the other 1 Jun 2025 at 18.0.
				Insert(conn, "INSERT INTO UCTaxRateMast (TaxID, WithEffeFrom, TaxRate) VALUES (?, ?, ?)", (int)ChargesEnums.TaxTypes.ServiceTax, new DateTime(2020, 4, 1), 12.36);
				Insert(conn, "INSERT INTO UCTaxRateMast (TaxID, WithEffeFrom, TaxRate) VALUES (?, ?, ?)", (int)ChargesEnums.TaxTypes.ServiceTax, new DateTime(2025, 6, 1), 18.0);
				// One policy, P-1001 under insurer 1, and one premium deposit of type P against
				// PoliKey 1, due 15 Jan 2024 and not dishonoured.
				Insert(conn, "INSERT INTO UXPolicy (InsuID, PoliNumb, AgenID, MembID) VALUES (?, ?, ?, ?)", 1, "P-1001", 1, 1);
				Insert(conn, "INSERT INTO UXPremDepo (PoliKey, TranType, Dishonoured, DueTo, CreaOn, ModiOn) VALUES (?, ?, ?, ?, ?, ?)",
					1, "P", false, new DateTime(2024, 1, 15), new DateTime(2024, 1, 15), new DateTime(2024, 1, 15));
				// All three commission rows share product 1, insurer 1, dates 1 Apr 2020 to 31 Dec
				// 2099 and the same term, premium term, sum and premium bounds. They differ only
				// in policy years and rate: year 1 at 25.0, years 2 to 3 at 7.5, and from year 4,
				// with a NULL PoliYearTo, at 5.0.
				string rate = "INSERT INTO UXCommMast (ProdID, InsuID, wefDate, endDate, TermFrom, TermTo, PPtFrom, PPtTo, SumFrom, SumTo, AnnuPremFrom, AnnuPremTo, PoliYearFrom, PoliYearTo, Rate) "
					+ "VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)";
				Insert(conn, rate, 1, 1, new DateTime(2020, 4, 1), new DateTime(2099, 12, 31), 5, 30, 5, 30, 50000.0, 5000000.0, 0.0, 1000000.0, 1, 1, 25.0);
				Insert(conn, rate, 1, 1, new DateTime(2020, 4, 1), new DateTime(2099, 12, 31), 5, 30, 5, 30, 50000.0, 5000000.0, 0.0, 1000000.0, 2, 3, 7.5);
				Insert(conn, rate, 1, 1, new DateTime(2020, 4, 1), new DateTime(2099, 12, 31), 5, 30, 5, 30, 50000.0, 5000000.0, 0.0, 1000000.0, 4, DBNull.Value, 5.0);
			}
		}

		/// <summary>
		/// Adds one parameter per value, in order. OLE DB binds ? markers by position, so the
		/// parameter names play no part and the values must follow the placeholders in the SQL. A
		/// NULL column is passed as DBNull.Value, as the last rate row does.
		/// </summary>
		private static void Insert(IDbConnection conn, string sql, params object[] values)
		{
			OleDbCommand command = new OleDbCommand(sql, (OleDbConnection)conn);
			foreach (object value in values)
				command.Parameters.Add(new OleDbParameter("?", value));
			command.ExecuteNonQuery();
		}
	}
}
