using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// RMS class that defines columns in reports concerned to employee.
	/// </summary>
	/// <includeInCommunications />
	[DataClass("EmployeeReportColumn")]
	public class EmployeeReportColumn : ReportColumn
	{
		/// <summary>
		/// Left at its default value by the short constructor.
		/// </summary>
		private EmployeeReportColumnGroup group;

		/// <summary>
		/// Access modifier: protected so RPC API can construct an instance directly.
		/// </summary>
		/// <remarks>
		/// Construct a new empty <see cref="EmployeeReportColumn"/> instance.
		/// </remarks>
		protected EmployeeReportColumn()
		{
		}

		/// <include file='EmployeeReportColumn.xml' path='doc/constructor[@name="full"]/*' />
		public EmployeeReportColumn(
			Guid id,
			string name,
			ColumnType type,
			bool displayable,
			bool resizable,
			bool moveable,
			bool sortable,
			TextAligment aligment,
			string code,
			bool autoWidth,
			ReportColumnOrder sortOrder,
			int sortIndex,
			bool showHeader,
			EmployeeReportColumnGroup group)
			: base(id, name, type, displayable, resizable, moveable, sortable, aligment, code, autoWidth, sortOrder, sortIndex, showHeader)
		{
			this.group = group;
		}

		/// <include file='EmployeeReportColumn.xml' path='doc/constructor[@name="short"]/*' />
		public EmployeeReportColumn(Guid id) : base(id)
		{
		}

		/// <summary>
		/// Gets: Group of column.
		/// Sets: This value specifies group of column.
		/// </summary>
		public EmployeeReportColumnGroup Group
		{
			get { return group; }
			set { group = value; }
		}
	}
}
