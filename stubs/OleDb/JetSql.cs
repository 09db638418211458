// Stand-in for the Jet/ACE OLE DB provider, which cannot be had on Linux: translates the Jet SQL dialect for SQLite
// and types the values as Jet gives them (whole numbers Int32, dates DateTime, Yes/No Boolean).
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace System.Data.OleDb
{
	internal static class JetSql
	{
		private const string Canonical = "yyyy-MM-dd HH:mm:ss";
		/// <summary>
		/// Date literals parse only in these four exact forms under the invariant culture. So
		/// #2024-01-15#, without a time, raises a syntax error here, whereas Jet accepts it.
		/// </summary>
		private static readonly string[] DateFormats = { Canonical, "d/MMM/yyyy", "M/d/yyyy", "M-d-yyyy" };
		private static readonly Regex Token = new Regex(@"'(?:[^']|'')*'|#[^#]*#|\[[^\]]*\]|@@\w+|\w+|\s+|<>|<=|>=|.", RegexOptions.Singleline);
		private static readonly string[] Keywords = { "AND", "OR", "NOT", "IN", "WHERE", "ON", "SELECT", "BETWEEN", "WHEN", "THEN", "ELSE", "FROM", "AS", "IS", "LIKE", "EXISTS", "HAVING", "BY", "VALUES", "SET" };

		/// <summary>Jet SQL to SQLite SQL; names maps a saved query's parameters to what stands in for them.</summary>
		internal static string Translate(string sql, OleDbConnection connection, IDictionary<string, string> names)
		{
			List<string> tokens = Token.Matches(sql).Select(m => m.Value).ToList();
			bool createTable = Regex.IsMatch(sql, @"^\s*CREATE\s+TABLE\b", RegexOptions.IgnoreCase);
			int placeholder = 0;
			for (int i = 0; i < tokens.Count; i++)
			{
				string token = tokens[i], upper = token.ToUpperInvariant();
				if (token.Length > 1 && token[0] == '#')
					tokens[i] = TryParseDate(token.Trim('#'), out DateTime date) ? "'" + date.ToString(Canonical, CultureInfo.InvariantCulture) + "'"
						: throw new OleDbException("Syntax error in date in query expression '" + token + "'.", null);
				else if (token == "?")
					tokens[i] = "@p" + placeholder++;
				else if (upper == "@@IDENTITY")
					tokens[i] = "last_insert_rowid()";
				else if (token[0] == '[' && Peek(tokens, i, 1) == "." && token.IndexOfAny(new[] { '.', '/', '\\' }) > 0)
					tokens[i] = connection.Attach(token.Substring(1, token.Length - 2));
				else if (names.TryGetValue(token, out string value))
					tokens[i] = value;
				else if (upper == "ISNULL" && Peek(tokens, i, 1) == "(")
					tokens[i] = "jet_isnull";
				else if (createTable && upper == "COUNTER")
					tokens[i] = "INTEGER PRIMARY KEY AUTOINCREMENT";
				else if (createTable && upper == "MEMO")
					tokens[i] = "TEXT";
				else if (createTable && upper == "DATETIME")
					tokens[i] = "DATETIME COLLATE JETDATE";
			}
			return Plus(tokens);
		}

		/// <summary>Jet's + adds numbers and joins text: a + b becomes jet_add(a, b), in its operands too.</summary>
		private static string Plus(List<string> tokens)
		{
			for (int i = 0; i < tokens.Count; i++)
			{
				if (tokens[i] != "+")
					continue;
				int start = Operand(tokens, i, -1), end = Operand(tokens, i, 1);
				string sum = "jet_add(" + Plus(tokens.GetRange(start, i - start)).Trim() + ", " + Plus(tokens.GetRange(i + 1, end - i)).Trim() + ")";
				tokens.RemoveRange(start, end - start + 1);
				tokens.Insert(start, sum);
				i = start;
			}
			return string.Concat(tokens);
		}

		/// <summary>The index of the far end of the operand of the + at 'at', in the direction dir (-1 or 1).</summary>
		private static int Operand(List<string> tokens, int at, int dir)
		{
			int i = at;
			while (true)
			{
				i = Skip(tokens, i + dir, dir);
				if (dir > 0 && IsName(tokens[i]) && Peek(tokens, i, 1) == "(")
					i = Skip(tokens, i + 1, 1);
				if (tokens[i] == (dir > 0 ? "(" : ")"))
				{
					for (int depth = 0; ; i += dir)
					{
						if (tokens[i] == "(" || tokens[i] == ")")
							depth += (tokens[i] == "(") == (dir > 0) ? 1 : -1;
						if (depth == 0)
							break;
					}
					if (dir < 0 && IsName(Peek(tokens, i, -1)))
						i = Skip(tokens, i - 1, -1);
				}
				string next = Peek(tokens, i, dir);
				if (next != "*" && next != "/" && next != "." && (dir > 0 || next != "-"))
					return i;
				i = Skip(tokens, i + dir, dir);
			}
		}

		private static bool IsName(string token) => Regex.IsMatch(token, @"^\w") && !Keywords.Contains(token.ToUpperInvariant());

		private static int Skip(List<string> tokens, int i, int dir)
		{
			while (i >= 0 && i < tokens.Count && tokens[i].Trim().Length == 0)
				i += dir;
			return i;
		}

		private static string Peek(List<string> tokens, int i, int dir)
		{
			int next = Skip(tokens, i + dir, dir);
			return next >= 0 && next < tokens.Count ? tokens[next] : "";
		}

		/// <summary>Splits a list at the commas that lie outside quotes, dates, brackets and parentheses.</summary>
		internal static IEnumerable<string> Split(string list)
		{
			StringBuilder part = new StringBuilder();
			int depth = 0;
			foreach (Match m in Token.Matches(list))
			{
				if (m.Value == "," && depth == 0)
				{
					yield return part.ToString();
					part.Clear();
					continue;
				}
				depth += m.Value == "(" ? 1 : m.Value == ")" ? -1 : 0;
				part.Append(m.Value);
			}
			yield return part.ToString();
		}

		internal static bool TryParseDate(string text, out DateTime date)
		{
			return DateTime.TryParseExact(text?.Trim(), DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out date);
		}

		/// <summary>A value read from SQLite, typed as Jet gives it.</summary>
		internal static object ToJet(SqliteDataReader reader, int i)
		{
			if (reader.IsDBNull(i))
				return DBNull.Value;
			object value = reader.GetValue(i);
			string type = reader.GetDataTypeName(i).ToUpperInvariant();
			if ((type.Contains("DATE") || type.Contains("TIME") || value is string text && Regex.IsMatch(text, @"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d$"))
				&& TryParseDate(Convert.ToString(value, CultureInfo.InvariantCulture), out DateTime date))
				return date;
			if (type.Contains("YESNO") || type.Contains("BIT"))
				return Convert.ToBoolean(value);
			// CURRENCY values come back as Double in this stub, whereas Jet's OLE DB provider
			// gives them as Decimal.
			if (type.Contains("DOUB") || type.Contains("REAL") || type.Contains("CURR") || type.Contains("FLOA"))
				return Convert.ToDouble(value, CultureInfo.InvariantCulture);
			// Every whole number within Int32 range becomes Int32, also from Byte and 16-bit
			// columns, which Jet gives as Byte and Int16.
			if (value is long whole && whole >= int.MinValue && whole <= int.MaxValue)
				return (int)whole;
			return value;
		}

		/// <summary>A parameter's value as SQLite stores it.</summary>
		internal static object ToSqlite(object value)
		{
			if (value is DateTime date)
				return date.ToString(Canonical, CultureInfo.InvariantCulture);
			if (value is bool flag)
				return flag ? 1L : 0L;
			if (value is Enum)
				return Convert.ToInt64(value);
			return value ?? DBNull.Value;
		}
	}
}
