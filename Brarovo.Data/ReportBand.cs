/*
 * A named group of report columns with a text alignment and a visibility flag; the column list
 * starts empty and is filled in place through Columns.
 */
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Колонки отчета.
	/// </summary>
	[DataClass("ReportBand")]
	public class ReportBand
	{
		private TextAligment aligment;
		private string name;
		private bool visible;
		[NotNullField]
		[HasDefaultValue]
		private readonly List<ReportColumn> columns = new List<ReportColumn>();

		protected ReportBand() {}

		public ReportBand(TextAligment aligment, string name, bool visible)
		{
			this.aligment = aligment;
			this.name = name;
			this.visible = visible;
		}

		public TextAligment Aligment
		{
			get { return aligment; }
			set { aligment = value; }
		}

		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		public List<ReportColumn> Columns
		{
			// Returns the owned list itself; the field is readonly, so the band always keeps this
			// same list.
			get { return columns; }
		}

		public bool Visible
		{
			get { return visible; }
			set { visible = value; }
		}
	}
}
