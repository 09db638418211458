// Stand-in for the Jet/ACE OLE DB provider, which cannot be had on Linux: opens the database file named by
// "Data Source" in SQLite and gives it the Jet functions and date comparison that the Jet SQL needs.
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Linq;
using Microsoft.Data.Sqlite;

namespace System.Data.OleDb
{
	public sealed class OleDbConnection : DbConnection
	{
		internal SqliteConnection Inner;
		internal OleDbTransaction Transaction;
		private readonly Dictionary<string, string> attached = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		public OleDbConnection(string connectionString)
		{
			ConnectionString = connectionString;
		}

		public override string ConnectionString { get; set; }
		public override string Database => "";
		public override string DataSource => Convert.ToString(new DbConnectionStringBuilder { ConnectionString = ConnectionString }["Data Source"]);
		/// <summary>
		/// A fixed string in this stub, whereas the real class reports the provider's version.
		/// </summary>
		public override string ServerVersion => "04.00.0000";
		public override ConnectionState State => Inner == null ? ConnectionState.Closed : ConnectionState.Open;

		public override void Open()
		{
			try
			{
				Inner = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = FullPath(DataSource), Pooling = false }.ToString());
				Inner.Open();
			}
			catch (SqliteException e)
			{
				Inner = null;
				throw new OleDbException(e.Message, e);
			}
			Inner.CreateCollation("JETDATE", (x, y) => JetSql.TryParseDate(x, out DateTime a) && JetSql.TryParseDate(y, out DateTime b) ? a.CompareTo(b) : string.CompareOrdinal(x, y));
			Inner.CreateFunction("jet_isnull", (object x) => x == null || x is DBNull);
			Inner.CreateFunction("jet_add", (object x, object y) => x == null || x is DBNull || y == null || y is DBNull ? null
				: x is string || y is string ? (object)(Convert.ToString(x, CultureInfo.InvariantCulture) + Convert.ToString(y, CultureInfo.InvariantCulture))
				: x is double || y is double ? Convert.ToDouble(x) + Convert.ToDouble(y) : (object)(Convert.ToInt64(x) + Convert.ToInt64(y)));
			Inner.CreateFunction("instr", (long start, string text, string find, long compare) => text == null || find == null ? (long?)null
				: text.IndexOf(find, (int)start - 1, compare == 0 ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase) + 1);
			Inner.CreateFunction("format", (object value, string pattern) => value is string s && JetSql.TryParseDate(s, out DateTime d)
				? d.ToString(new string(pattern.Select(c => c == 'm' ? 'M' : c == 'n' ? 'm' : c).ToArray()), CultureInfo.InvariantCulture)
				: Convert.ToString(value, CultureInfo.InvariantCulture));
		}

		public override void Close()
		{
			Inner?.Dispose();
			Inner = null;
			attached.Clear();
		}

		public override void ChangeDatabase(string databaseName) => throw new NotSupportedException();

		/// <summary>
		/// The isolationLevel argument is ignored here, whereas the real class passes it to the
		/// provider.
		/// </summary>
		protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
		{
			Transaction = new OleDbTransaction(this, Inner.BeginTransaction());
			return Transaction;
		}

		/// <summary>
		/// Throws, whereas the real class returns a new OleDbCommand bound to this connection, so
		/// CreateCommand cannot be used here.
		/// </summary>
		protected override DbCommand CreateDbCommand() => throw new NotSupportedException();

		/// <summary>The alias under which another database file, named [path].Table in Jet SQL, is attached.</summary>
		internal string Attach(string path)
		{
			path = FullPath(path);
			if (!attached.TryGetValue(path, out string alias))
			{
				alias = "jetdb" + (attached.Count + 1);
				using (SqliteCommand command = new SqliteCommand("ATTACH DATABASE $path AS " + alias, Inner))
				{
					command.Parameters.AddWithValue("$path", path);
					command.ExecuteNonQuery();
				}
				attached[path] = alias;
			}
			return alias;
		}

		private static string FullPath(string path) => Path.Combine(AppContext.BaseDirectory, path);
	}
}
