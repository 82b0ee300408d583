/*
 * Result of a date-time edit dialog: a result kind plus a date. Only the constructor that takes a
 * DateTime stores a real date, and it marks the result Ok. The Cancel, Ok and Additional
 * properties build a new instance on every read with Date left as default(DateTime), so Date means
 * something only for results made from a date.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
	public class DateTimeEditDialogResult
	{
		public static DateTimeEditDialogResult Cancel
		{
			get
			{
				return new DateTimeEditDialogResult(DateTimeEditDialogResultType.Cancel);
			}
		}

		public static DateTimeEditDialogResult Ok
		{
			get
			{
				return new DateTimeEditDialogResult(DateTimeEditDialogResultType.Ok);
			}
		}

		public static DateTimeEditDialogResult Additional
		{
			get
			{
				return new DateTimeEditDialogResult(DateTimeEditDialogResultType.AdditionalButton);
			}
		}

		private DateTimeEditDialogResult(DateTimeEditDialogResultType dialogResult, DateTime date)
		{
			this.Date = date;
			this.DialogResult = dialogResult;
		}

		public DateTimeEditDialogResult(DateTime date) : this(DateTimeEditDialogResultType.Ok, date)
		{
		}

		public DateTimeEditDialogResult(DateTimeEditDialogResultType dialogResult) : this(dialogResult, default(DateTime))
		{
		}

		public DateTime Date { get; }

		public DateTimeEditDialogResultType DialogResult { get; }
	}
}
