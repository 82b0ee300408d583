/*
 * Adapts a reserve entity for print templates. Scalar properties read from the entity each time
 * they are accessed. The customer, the order and the table list are resolved once in the
 * constructor, with the order and tables wrapped through the report WrapContext and its nested
 * entity context. Status and cancel cause are mapped to the template enums by EnumConverters.
 */
namespace Brarovo.CashServer.Reports.CashServerEntityRazorWrappers
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Brarovo.Framework.Localization.Exceptions;

	using Services;
	using Services.Extensions;

	using WrapServices = Services.RmsEntityRazorWrappers;
	using Rms = IxteMex.PrintTemplates.RmsEntityWrappers;
	using Reports = IxteMex.PrintTemplates.Reports;
    using IxteMex.PrintTemplates.Reports.TemplateModels;

	internal sealed class Reserve : CashServerEntity<Services.Data.IReserveEntity>, Reports.TemplateModels.IReserve
    {
		public Reserve(Services.Data.IReserveEntity entity, WrapContext context) : base(entity)
		{
			if (context == null)
				throw new ArgumentNullException(nameof(context));

		    // The customer is loaded by the entity's CustomerId through the service factory's
		    // common entities.
		    var customerEntity = ServiceFactory.Instance.CommonEntities.Get<Services.Data.ICustomerEntity>(entity.CustomerId);
            Customer = new Customer(customerEntity);
		    // The order is optional: when TryGetOrder yields null, Order is null instead of the
		    // call throwing.
		    Order = context.NullSafeWrapOrGetWrapped(entity.TryGetOrder());
		    // A table without its own section is wrapped with the default table's section. ToList
		    // builds the wrappers now, so templates see the tables as they were at construction.
		    Tables = entity.ReservedTables.Select(table => context.RmsEntityWrapContext.WrapOrGetWrapped(table, table.TryGetSection() ?? ServiceFactory.Instance.Orders.GetDefaultTable().GetSection())).ToList();
		}

		public bool IsBanquet => Entity.IsBanquet;

		public int Number => Entity.Number;

		public DateTime StartTime => Entity.DateTime;

		public TimeSpan Duration => Entity.Duration;

		public DateTime? GuestComingTime => Entity.GuestComing;

		public int GuestsCount => Entity.GuestsCount;

		public string ActivityType => Entity.ActivityType;

		public string Comment => Entity.Comment;

		public Reports.TemplateModels.ICustomer Customer { get; }

		public string Phone => Entity.Phone;

		public IOrder Order { get; }

		public IEnumerable<Rms.ITable> Tables { get; }

		public DateTime LastModifiedTime => Entity.Modified;

		public ReserveStatus Status => EnumConverters.Convert(Entity.Status);

		public ReserveCancelCause CancelCause => EnumConverters.Convert(Entity.CancelCause);
	}
}
