extern alias IxteMexApiV6;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV6::IxteMex.Api.Data.Assortment;
using IxteMexApiV6::IxteMex.Api.Data.Orders;
using IxteMexApiV6::IxteMex.Api.Data.Security;
using IxteMexApiV6::IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.V6.Data.Orders
{
	/// <summary>
	/// A billed service line, such as timed use, with its price and periods, serialized field by
	/// field under matching key names.
	/// </summary>
	[Serializable]
	internal sealed class OrderServiceItem : Api.Data.Entity, IOrderServiceItem, ISerializable
	{
		public OrderServiceItem(Guid id) : base(id)
		{
		}

		public IProduct Service { get; set; }

		public String ServiceCustomName { get; set; }

		public Decimal Price { get; set; }

		public Decimal Cost { get; set; }

		public Decimal RemainingLimitCost { get; set; }

		public Decimal ResultSum { get; set; }
		
		public Decimal? TaxPercent { get; set; }

		/// <summary>
		/// Null means no time limit is set for the service.
		/// </summary>
		public TimeSpan? TimeLimit { get; set; }

		public Boolean IsStarted { get; set; }

		public RateSchedule RateSchedule { get; set; }

		/// <summary>
		/// Periods have an internal setter; the list comes back from the stream as whatever
		/// serializable list type was written.
		/// </summary>
		public IReadOnlyList<IOrderServiceItemPeriod> Periods { get; internal set; }

		public IOrderGuestItem Guest { get; set; }

		public DateTime? PrintTime { get; set; }

		public OrderItemStatus Status { get; set; }

		public Boolean Deleted { get; set; }

		public IDeletionMethod DeletionMethod { get; set; }

		public IUser Waiter { get; set; }

		/// <summary>
		/// Id must be read before the base constructor runs, which is why it is fetched inline in
		/// the initializer.
		/// </summary>
		private OrderServiceItem(SerializationInfo info, StreamingContext context)
			: base((Guid) info.GetValue("Id", typeof(Guid)))
		{
			Service = (IProduct) info.GetValue("Service", typeof(IProduct));
			ServiceCustomName = (String) info.GetValue("ServiceCustomName", typeof(String));
			Price = (Decimal) info.GetValue("Price", typeof(Decimal));
			Cost = (Decimal) info.GetValue("Cost", typeof(Decimal));
			RemainingLimitCost = (Decimal) info.GetValue("RemainingLimitCost", typeof(Decimal));
			ResultSum = (Decimal) info.GetValue("ResultSum", typeof(Decimal));
			TaxPercent = (Decimal?) info.GetValue("TaxPercent", typeof(Decimal?));
			TimeLimit = (TimeSpan?) info.GetValue("TimeLimit", typeof(TimeSpan?));
			IsStarted = (Boolean) info.GetValue("IsStarted", typeof(Boolean));
			// The enum is stored by value; changing the underlying values of RateSchedule alters
			// how old streams read back.
			RateSchedule = (RateSchedule) info.GetValue("RateSchedule", typeof(RateSchedule));
			Periods = (IReadOnlyList<IOrderServiceItemPeriod>) info.GetValue("Periods", typeof(IReadOnlyList<IOrderServiceItemPeriod>));
			Guest = (IOrderGuestItem) info.GetValue("Guest", typeof(IOrderGuestItem));
			PrintTime = (DateTime?) info.GetValue("PrintTime", typeof(DateTime?));
			Status = (OrderItemStatus) info.GetValue("Status", typeof(OrderItemStatus));
			Deleted = (Boolean) info.GetValue("Deleted", typeof(Boolean));
			DeletionMethod = (IDeletionMethod) info.GetValue("DeletionMethod", typeof(IDeletionMethod));
			Waiter = (IUser) info.GetValue("Waiter", typeof(IUser));
		}

		/// <summary>
		/// Keep this key list in step with the constructor above, since the two are matched only by
		/// string name.
		/// </summary>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
			{
				throw new ArgumentNullException(nameof(info));
			}
			info.AddValue("Id", Id);
			info.AddValue("Service", Service);
			info.AddValue("ServiceCustomName", ServiceCustomName);
			info.AddValue("Price", Price);
			info.AddValue("Cost", Cost);
			info.AddValue("RemainingLimitCost", RemainingLimitCost);
			info.AddValue("ResultSum", ResultSum);
			info.AddValue("TaxPercent", TaxPercent);
			info.AddValue("TimeLimit", TimeLimit);
			info.AddValue("IsStarted", IsStarted);
			info.AddValue("RateSchedule", RateSchedule);
			info.AddValue("Periods", Periods);
			info.AddValue("Guest", Guest);
			info.AddValue("PrintTime", PrintTime);
			info.AddValue("Status", Status);
			info.AddValue("Deleted", Deleted);
			info.AddValue("DeletionMethod", DeletionMethod);
			info.AddValue("Waiter", Waiter);
		}
	}
}
