using System;
using System.Data;
using System.Data.OleDb;
using System.Globalization;
using System.IO;
using Bralerio.Shared.DataAccess;
using Bralerio.Shared.VMGold;
using Xunit;

// every test rebuilds the one test database that the configuration names
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests that need a database: a new one is built from the shipped Schema.sql for each test.
/// </summary>
public abstract class DbTest
{
	protected readonly DataLib Data = new DataLib(DBSettings.DBSourceKey);

	protected DbTest()
	{
		File.Delete(Path.Combine(AppContext.BaseDirectory, "Test.mdb"));
		using (IDbConnection conn = Data.GetConnection())
		{
			foreach (string statement in File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Database", "Schema.sql")).Split(';'))
				if (statement.Trim().Length > 0)
					Data.ExecuteNonQuery(conn, CommandType.Text, statement);
		}
	}

	/// <summary>Runs sql with values for its ? placeholders.</summary>
	protected void Sql(string sql, params object[] values)
	{
		using (OleDbConnection conn = (OleDbConnection)Data.GetConnection())
		{
			OleDbCommand command = new OleDbCommand(sql, conn);
			foreach (object value in values)
				command.Parameters.Add(new OleDbParameter("?", value));
			command.ExecuteNonQuery();
		}
	}

	/// <summary>The only row of table.</summary>
	protected static DataRow One(DataTable table) => (DataRow)Assert.Single(table.Rows);

	protected static DateTime D(int year, int month, int day) => new DateTime(year, month, day);

	/// <summary>What call gives under the named culture; the culture is put back after.</summary>
	protected static T InCulture<T>(string name, Func<T> call)
	{
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo(name);
		try
		{
			return call();
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
		}
	}
}
