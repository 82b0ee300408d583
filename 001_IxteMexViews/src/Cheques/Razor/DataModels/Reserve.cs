/*
 * Converts a cash server reserve into the template model in a single pass in the constructor. It
 * copies the plain values and resolves the customer, the tables and any linked order. The reserve
 * registers itself with the ConvertContext before the tables and order are converted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common.Phone;
using IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;
using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.Views.Cheques.Razor.DataModels
{
	internal sealed class Reserve : IReserve
	{
		#region Construction

		internal Reserve(Brarovo.CashServer.Services.Data.IReserve reserve, ConvertContext context)
		{
			if (reserve == null)
				throw new ArgumentNullException("reserve");
			if (context == null)
				throw new ArgumentNullException("context");

			// The customer is fetched by id from the common entity service and later wrapped with
			// null as the second argument.
			var customer = ServiceFactory.Instance.CommonEntities.Get<Brarovo.CashServer.Services.Data.ICustomerEntity>(reserve.CustomerId);
			context.Register(reserve, this);
			IsBanquet = reserve.IsBanquet;
			Number = reserve.Number;
			StartTime = reserve.DateTime;
			Duration = reserve.Duration;
			GuestsCount = reserve.GuestsCount;
			ActivityType = reserve.ActivityType;
			Comment = reserve.Comment;
			Customer = new Customer(customer, null);
			Phone = PhoneUtils.ConvertToInternationalFormat(reserve.Phone);
			// A reserved table without its own section falls back to the section of the orders
			// service's default table.
			Tables = reserve.ReservedTables.Select(table => context.WrapContext.WrapOrGetWrapped(table, table.TryGetSection() 
				?? ServiceFactory.Instance.Orders.GetDefaultTable().GetSection())).ToList();
			// Order is null when the reserve has no order, through the null-safe conversion.
			Order = context.NullSafeConvertOrGetConverted(reserve.TryGetOrder());
			LastModifiedTime = reserve.Modified;
		}

		#endregion Construction

		#region IReserve Members

		public bool IsBanquet { get; }

		public int Number { get; }

		public DateTime StartTime { get; }

		public TimeSpan Duration { get; }

		public int GuestsCount { get; }

		public string ActivityType { get; }

		public string Comment { get; }

		public ICustomer Customer { get; }

		public string Phone { get; }

		public IOrder Order { get; }

		public IEnumerable<ITable> Tables { get; }

		public DateTime LastModifiedTime { get; }

		#endregion IReserve Members
	}
}
