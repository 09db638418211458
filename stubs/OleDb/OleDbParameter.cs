// Stand-in for the Jet/ACE OLE DB provider, which cannot be had on Linux: a parameter, bound by position.
using System.Data.Common;

namespace System.Data.OleDb
{
	public sealed class OleDbParameter : DbParameter
	{
		public OleDbParameter(string name, OleDbType dataType) : this(name, dataType, 0)
		{
		}

		public OleDbParameter(string name, object value)
		{
			ParameterName = name;
			Value = value;
		}

		public OleDbParameter(string name, OleDbType dataType, int size)
		{
			ParameterName = name;
			OleDbType = dataType;
			Size = size;
		}

		/// <summary>
		/// Unlike the real class, setting OleDbType here leaves DbType unchanged.
		/// </summary>
		public OleDbType OleDbType { get; set; }
		public override DbType DbType { get; set; }
		public override ParameterDirection Direction { get; set; }
		public override bool IsNullable { get; set; }
		public override string ParameterName { get; set; }
		public override int Size { get; set; }
		public override string SourceColumn { get; set; }
		public override bool SourceColumnNullMapping { get; set; }
		public override object Value { get; set; }
		public override void ResetDbType() { }
	}
}
