namespace Brarovo.CashServer.Reports.CashServerEntityRazorWrappers
{
	using System;

	using Services.Data.Orders;

	using WrapServices = Services.RmsEntityRazorWrappers;
	using Reports = IxteMex.PrintTemplates.Reports;

	/// <summary>
	/// Report-template view of an order; the transactions provider finds the order's payments by its id.
	/// </summary>
	internal sealed class Order : CashServerEntity<IBaseOrderEntity>, Reports.TemplateModels.IOrder
	{
		public Order(WrapServices.WrapContext context, IBaseOrderEntity entity) : base(entity)
		{
			if (context == null)
				throw new ArgumentNullException(nameof(context));
		}

		internal Guid Id => Entity.Id;

		public int Number => Entity.Number;

		/// <summary>
		/// The closing data of an order, which leads back to the order.
		/// </summary>
		internal sealed class OrderCloseInfo : Reports.TemplateModels.IOrderCloseInfo
		{
			public OrderCloseInfo(Order order)
			{
				Order = order ?? throw new ArgumentNullException(nameof(order));
			}

			internal Order Order { get; }
		}
	}
}
