/*
 * Exposes a delivery order to print templates by reading straight from the wrapped order on every
 * property access, so values are never copied or cached here. Related entities, the courier and
 * the order itself, are not built directly but handed to the shared wrap context supplied by the
 * caller.
 */
using System;

using Brarovo.CashServer.Services.Data.Deliveries;
using IxteMex.PrintTemplates.RmsEntityWrappers;
using IxteMex.PrintTemplates.Reports.TemplateModels;

namespace Brarovo.CashServer.Reports.CashServerEntityRazorWrappers
{
	internal sealed class Delivery : IDelivery
	{
	    /// <summary>
	    /// Shared context used to obtain wrappers for the courier and the order.
	    /// </summary>
	    private readonly WrapContext cashServerEntitiesWrapContext;
	    private readonly IDeliveryOrderEntity order;

	    public Delivery(WrapContext cashServerEntitiesWrapContext, IDeliveryOrderEntity order)
		{
	        this.cashServerEntitiesWrapContext = cashServerEntitiesWrapContext;
	        this.order = order;
        }

		/// <summary>
		/// Throws ArgumentOutOfRangeException for any status the converter does not list.
		/// </summary>
		public DeliveryStatus Status => order.Delivery.Status.Convert();

	    public int Number => order.Number;

	    public string Comment => order.Delivery.Comment;
		
	    /// <summary>
	    /// The courier is passed to the context's nested RMS-entity context instead of being
	    /// wrapped here.
	    /// </summary>
	    public IUser Courier => cashServerEntitiesWrapContext.RmsEntityWrapContext.NullSafeWrapOrGetWrapped(order.Delivery.Courier);

	    public DateTime DeliverTime => order.Delivery.DeliverTime;

	    public DateTime? ActualTime => order.Delivery.ActualTime;

        /// <summary>
        /// The cast passes the delivery order to the context as a base order entity.
        /// </summary>
        public IOrder Order => cashServerEntitiesWrapContext.WrapOrGetWrapped((Services.Data.Orders.IBaseOrderEntity)order);

	    /// <summary>
	    /// Null when the delivery has no cancel cause.
	    /// </summary>
	    public string CancelCause => order.Delivery.CancelCause?.Name;
    }
}
