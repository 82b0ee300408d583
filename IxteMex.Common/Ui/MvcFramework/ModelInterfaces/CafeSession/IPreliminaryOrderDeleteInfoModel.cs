/*
 * Preliminary order offered for deletion: its creation time, number, the order itself and a
 * settable delete flag.
 */
using System;
using Brarovo.CashServer.Services.Data.PreliminaryOrders;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CafeSession
{
	public interface IPreliminaryOrderDeleteInfoModel
	{
		DateTime CreateTime { get; }
		string Number { get; }
		IPreliminaryOrder PreliminaryOrder { get; }
		bool IsToDelete { get; set; }
	}
}
