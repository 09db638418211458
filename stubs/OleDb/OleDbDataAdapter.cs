// Stand-in for the Jet/ACE OLE DB provider, which cannot be had on Linux: fills a DataTable with values typed as Jet gives them.
using System.Collections.Generic;
using System.Linq;

namespace System.Data.OleDb
{
	public sealed class OleDbDataAdapter
	{
		private readonly OleDbCommand selectCommand;

		public OleDbDataAdapter(OleDbCommand selectCommand)
		{
			this.selectCommand = selectCommand;
		}

		public int Fill(DataTable dataTable)
		{
			List<object[]> rows = new List<object[]>();
			string[] names = selectCommand.Run(reader =>
			{
				while (reader.Read())
				{
					object[] row = new object[reader.FieldCount];
					for (int i = 0; i < row.Length; i++)
						row[i] = JetSql.ToJet(reader, i);
					rows.Add(row);
				}
				return Enumerable.Range(0, reader.FieldCount).Select(reader.GetName).ToArray();
			});
			for (int i = 0; i < names.Length; i++)
			{
				List<Type> types = rows.Where(r => r[i] != DBNull.Value).Select(r => r[i].GetType()).Distinct().ToList();
				// Unlike the real adapter, which types columns from the provider schema, this
				// infers types from values: mixed numbers become double, other mixes object.
				Type type = types.Count == 1 ? types[0] : types.Count > 0 && types.All(t => t == typeof(int) || t == typeof(long) || t == typeof(double)) ? typeof(double) : typeof(object);
				string name = names[i];
				while (dataTable.Columns.Contains(name))
					name += "1";
				dataTable.Columns.Add(name, type);
			}
			foreach (object[] row in rows)
				dataTable.Rows.Add(row);
			return rows.Count;
		}
	}
}
