/*
 * Date-time dialog result that also records the self-service choice. Results built from a result
 * kind alone leave IsSelfService null.
 */
using System;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
	public sealed class DeliveryDateTimeEditDialogResult : DateTimeEditDialogResult
	{
		public DeliveryDateTimeEditDialogResult(DateTime date, bool? isSelfService) : base(date)
		{
			this.IsSelfService = isSelfService;
		}

		public DeliveryDateTimeEditDialogResult(DateTimeEditDialogResultType dialogResult) : base(dialogResult)
		{
		}

		public bool? IsSelfService { get; }
	}
}
