/*
 * Holds the state of a service line of an order. It records price, cost, remaining limit cost,
 * result sum, tax percent, an optional time limit, a started flag, a rate schedule and a list of
 * periods, plus kitchen, guest, print, status, deletion and waiter data. The periods are typed as
 * IOrderServiceItemPeriod, which OrderServiceItemPeriod implements. GetObjectData writes the Id
 * and the 18 properties by name, and the private constructor reads the same names back after
 * handing Id to the Entity base.
 */
extern alias IxteMexApiV8;
using System;

using IxteMexApiV8::IxteMex.Api.Data.Assortment;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV8::IxteMex.Api.Data.Security;
using IxteMexApiV8::IxteMex.Api.Editors.Stubs;

// ReSharper disable once CheckNamespace

namespace IxteMex.Api.V8.Data.Orders
{
	[Serializable]
	internal sealed class OrderServiceItem : IxteMex.Api.Data.Entity, IOrderServiceItem, IOrderServiceItemStub
	{
		/// <summary>
		/// Sets only the identity. The decimals start at zero, IsStarted starts false and the
		/// nullable and reference properties start null.
		/// </summary>
		public OrderServiceItem(Guid id) : base(id)
		{
		}




		public IProduct Service { get; set; }




		public string ServiceCustomName { get; set; }




		public decimal Price { get; set; }




		public decimal Cost { get; set; }




		public decimal RemainingLimitCost { get; set; }




		public decimal ResultSum { get; set; }




		public decimal? TaxPercent { get; set; }




		/// <summary>
		/// TimeLimit is nullable, so an item with no limit keeps null through serialization.
		/// </summary>
		public TimeSpan? TimeLimit { get; set; }




		public bool IsStarted { get; set; }




		public RateSchedule RateSchedule { get; set; }




		/// <summary>
		/// Periods can be replaced only from inside this assembly and is null on a new object until
		/// set. Each element is serialized as its own object in the graph.
		/// </summary>
		public System.Collections.Generic.IReadOnlyList<IOrderServiceItemPeriod> Periods { get;  internal set; }




		public IRestaurantSection Kitchen { get; set; }



		public IOrderGuestItem Guest { get; set; }
		
		public DateTime? PrintTime { get; set; }




		public OrderItemStatus Status { get; set; }




		public bool Deleted { get; set; }




		public IDeletionMethod DeletionMethod { get; set; }




		public IUser Waiter { get; set; }





		// ReSharper disable once UnusedMember.Local
		private OrderServiceItem(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			// The order of reads is free because lookups are by key, but each name must match
			// GetObjectData. A missing key makes GetValue throw a SerializationException.
			Service = (IProduct)info.GetValue("Service", typeof(IProduct));
			ServiceCustomName = (string)info.GetValue("ServiceCustomName", typeof(string));
			Price = (decimal)info.GetValue("Price", typeof(decimal));
			Cost = (decimal)info.GetValue("Cost", typeof(decimal));
			RemainingLimitCost = (decimal)info.GetValue("RemainingLimitCost", typeof(decimal));
			ResultSum = (decimal)info.GetValue("ResultSum", typeof(decimal));
			TaxPercent = (decimal?)info.GetValue("TaxPercent", typeof(decimal?));
			TimeLimit = (TimeSpan?)info.GetValue("TimeLimit", typeof(TimeSpan?));
			IsStarted = (bool)info.GetValue("IsStarted", typeof(bool));
			RateSchedule = (RateSchedule)info.GetValue("RateSchedule", typeof(RateSchedule));
			Periods = (System.Collections.Generic.IReadOnlyList<IOrderServiceItemPeriod>)info.GetValue("Periods", typeof(System.Collections.Generic.IReadOnlyList<IOrderServiceItemPeriod>));
			Kitchen = (IRestaurantSection)info.GetValue("Kitchen", typeof(IRestaurantSection));
			Guest = (IOrderGuestItem)info.GetValue("Guest", typeof(IOrderGuestItem));
			PrintTime = (DateTime?)info.GetValue("PrintTime", typeof(DateTime?));
			Status = (OrderItemStatus)info.GetValue("Status", typeof(OrderItemStatus));
			Deleted = (bool)info.GetValue("Deleted", typeof(bool));
			DeletionMethod = (IDeletionMethod)info.GetValue("DeletionMethod", typeof(IDeletionMethod));
			Waiter = (IUser)info.GetValue("Waiter", typeof(IUser));
		}


		/// <summary>
		/// Where code access security applies, the immediate caller needs the
		/// SerializationFormatter permission.
		/// </summary>
		[System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			// A null info is rejected before any value is added.
			if (info == null)
			{
				throw new System.ArgumentNullException(nameof(info));
			}

			// The keys equal the property names and are the only link to the reads in the private
			// constructor.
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
			info.AddValue("Kitchen", Kitchen);
			info.AddValue("Guest", Guest);
			info.AddValue("PrintTime", PrintTime);
			info.AddValue("Status", Status);
			info.AddValue("Deleted", Deleted);
			info.AddValue("DeletionMethod", DeletionMethod);
			info.AddValue("Waiter", Waiter);
		}

		/// <summary>
		/// Reports the Entity base Id through the V8 IEntity interface.
		/// </summary>
		Guid IxteMexApiV8::IxteMex.Api.Data.Common.IEntity.Id
		{
			get { return base.Id; }
		}
	}
}
