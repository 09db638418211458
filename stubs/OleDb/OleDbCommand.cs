// Stand-in for the Jet/ACE OLE DB provider, which cannot be had on Linux: runs one Jet statement, a saved query
// (EXECUTE name args, or CommandType.StoredProcedure) or a CREATE PROCEDURE, translated for SQLite.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace System.Data.OleDb
{
	/// <summary>
	/// Unlike the real OleDbCommand, this class derives from no DbCommand, is neither IDbCommand
	/// nor IDisposable, has no ExecuteReader, and keeps parameters in a plain List rather than an
	/// OleDbParameterCollection.
	/// </summary>
	public sealed class OleDbCommand
	{
		public OleDbCommand(string commandText, OleDbConnection connection) : this(commandText, connection, null)
		{
		}

		public OleDbCommand(string commandText, OleDbConnection connection, OleDbTransaction transaction)
		{
			CommandText = commandText;
			Connection = connection;
			Transaction = transaction;
		}

		public string CommandText { get; set; }
		public CommandType CommandType { get; set; } = CommandType.Text;
		public OleDbConnection Connection { get; set; }
		public OleDbTransaction Transaction { get; set; }
		public List<IDataParameter> Parameters { get; } = new List<IDataParameter>();

		public int ExecuteNonQuery() => Run(reader => reader.RecordsAffected);

		/// <summary>The first column of the first row (null when there is none), typed as Jet gives it.</summary>
		public object ExecuteScalar() => Run(reader => reader.Read() ? JetSql.ToJet(reader, 0) : null);

		internal T Run<T>(Func<SqliteDataReader, T> read)
		{
			try
			{
				using (SqliteCommand command = Prepare())
				using (SqliteDataReader reader = command.ExecuteReader())
					return read(reader);
			}
			catch (SqliteException e)
			{
				throw new OleDbException(e.Message, e);
			}
		}

		private SqliteCommand Prepare()
		{
			string sql = CommandText.Trim();
			Dictionary<string, string> names = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			Match create = Regex.Match(sql, @"^CREATE\s+PROC(EDURE)?\s+(?<name>\w+)\s*(\((?<params>.*?)\))?\s*AS\s+(?<body>.*)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
			Match execute = Regex.Match(sql, @"^EXEC(UTE)?\s+(?<name>\w+)\s*(?<args>.*)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
			if (create.Success)
			{
				// a saved query is kept in the database file, as Jet keeps it
				Command("CREATE TABLE IF NOT EXISTS MSysProcedures (Name TEXT PRIMARY KEY COLLATE NOCASE, Params TEXT, Body TEXT)").ExecuteNonQuery();
				SqliteCommand save = Command("INSERT INTO MSysProcedures (Name, Params, Body) VALUES ($name, $params, $body)");
				save.Parameters.AddWithValue("$name", create.Groups["name"].Value);
				save.Parameters.AddWithValue("$params", string.Join(",", Split(create.Groups["params"].Value).Select(p => p.Split(' ')[0])));
				save.Parameters.AddWithValue("$body", create.Groups["body"].Value);
				return save;
			}
			if (CommandType == CommandType.StoredProcedure || execute.Success)
			{
				string name = execute.Success ? execute.Groups["name"].Value : sql;
				string[] args = execute.Success ? Split(execute.Groups["args"].Value).Select(a => JetSql.Translate(a, Connection, names)).ToArray()
					: Parameters.Select((p, i) => "@p" + i).ToArray();
				string[] saved = Procedure(name);
				if (saved == null && execute.Success)
					throw new OleDbException("The saved query '" + name + "' does not exist.", null);
				if (saved == null)
					sql = "SELECT * FROM [" + name + "]";
				else
				{
					string[] declared = saved[0].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
					for (int i = 0; i < declared.Length; i++)
						names[declared[i]] = i < args.Length ? args[i] : "NULL";
					sql = saved[1];
				}
			}
			SqliteCommand command = Command(JetSql.Translate(sql, Connection, names));
			for (int i = 0; i < Parameters.Count; i++)
				command.Parameters.AddWithValue("@p" + i, JetSql.ToSqlite(Parameters[i].Value));
			return command;
		}

		private string[] Procedure(string name)
		{
			try
			{
				SqliteCommand find = Command("SELECT Params, Body FROM MSysProcedures WHERE Name = $name");
				find.Parameters.AddWithValue("$name", name);
				using (SqliteDataReader reader = find.ExecuteReader())
					return reader.Read() ? new[] { reader.GetString(0), reader.GetString(1) } : null;
			}
			catch (SqliteException)
			{
				return null;
			}
		}

		private SqliteCommand Command(string sql)
		{
			// The command's own Transaction property is ignored and the connection's transaction
			// is used. The real class throws when a connection with a pending transaction runs a
			// command whose Transaction is not set to it.
			return new SqliteCommand(sql, Connection.Inner, Connection.Transaction?.Inner);
		}

		/// <summary>Splits a list at the commas that lie outside quotes, dates and brackets.</summary>
		private static IEnumerable<string> Split(string list)
		{
			return JetSql.Split(list).Select(a => a.Trim()).Where(a => a.Length > 0);
		}
	}
}
