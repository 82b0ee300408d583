extern alias IxteMexApiV6;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMexApiV6::IxteMex.Api.Data.Common;
using IxteMexApiV6::IxteMex.Api.Data.Device;
using IxteMexApiV6::IxteMex.Api.Data.Orders;
using IxteMexApiV6::IxteMex.Api.Data.Organization;
using IxteMexApiV6::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV6::IxteMex.Api.Data.Security;

namespace IxteMex.Api.V6.Data.Orders
{
    /// <summary>
    /// Record of a closed order. It uses the same named-key serialization scheme as Order, with its
    /// own independent key set.
    /// </summary>
    [Serializable]
    internal sealed class PastOrder : Entity, IPastOrder, System.Runtime.Serialization.ISerializable
	{
		/// <summary>
		/// Items, Payments and CardTransactions are left null here and set through internal
		/// setters.
		/// </summary>
		public PastOrder(Guid id) : base(id)
		{
		}

		public Int32 Number
		{
			get; set;
		}

		public DateTime OpenTime
		{
			get; set;
		}

		public DateTime? CloseTime
		{
			get; set;
		}

		public IUser Waiter
		{
			get; set;
		}

		public IUser Cashier
		{
			get; set;
		}

		public ICashRegisterInfo CashRegister
		{
			get; set;
		}

		/// <summary>
		/// CafeSessionNumber and CafeSessionOpenTime are plain value types, so they always
		/// round-trip as values, never null. FiscalChequeNumber is the only nullable number here.
		/// </summary>
		public Int32 CafeSessionNumber
		{
			get; set;
		}

		public DateTime CafeSessionOpenTime
		{
			get; set;
		}

		public Int32? FiscalChequeNumber
		{
			get; set;
		}

		public Int32 TableNumber
		{
			get; set;
		}

		public IRestaurantSection RestaurantSection
		{
			get; set;
		}

		public IOrderType OrderType
		{
			get; set;
		}

		public IReadOnlyList<IPastOrderItem> Items
		{
			get; internal set;
		}

		public IReadOnlyList<IPastOrderPayment> Payments
		{
			get; internal set;
		}

		public IReadOnlyList<IPastOrderHrsTransaction> CardTransactions
		{
			get; internal set;
		}

		#region Serialization/Deserialization stuff

		/// <summary>
		/// Deserialization constructor. Each key read here must have been written by GetObjectData,
		/// or GetValue throws and the whole object fails to load.
		/// </summary>
		private PastOrder(SerializationInfo info, StreamingContext context)
			: base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			this.Number = (int)info.GetValue("Number", typeof(int));
			this.OpenTime = (DateTime)info.GetValue("OpenTime", typeof(DateTime));
			this.CloseTime = (DateTime?)info.GetValue("CloseTime", typeof(DateTime?));
			this.Waiter = (IUser)info.GetValue("Waiter", typeof(IUser));
			this.Cashier = (IUser)info.GetValue("Cashier", typeof(IUser));
			this.CashRegister = (ICashRegisterInfo)info.GetValue("CashRegister", typeof(ICashRegisterInfo));
			this.CafeSessionNumber = (int)info.GetValue("CafeSessionNumber", typeof(int));
			this.CafeSessionOpenTime = (DateTime)info.GetValue("CafeSessionOpenTime", typeof(DateTime));
			this.FiscalChequeNumber = (int?)info.GetValue("FiscalChequeNumber", typeof(int?));
			this.TableNumber = (int)info.GetValue("TableNumber", typeof(int));
			this.RestaurantSection = (IRestaurantSection)info.GetValue("RestaurantSection", typeof(IRestaurantSection));
			this.OrderType = (IOrderType)info.GetValue("OrderType", typeof(IOrderType));
			// Lists come back as whatever concrete collection was serialized, and their element
			// objects must be serializable too.
			this.Items = (IReadOnlyList<IPastOrderItem>)info.GetValue("Items", typeof(IReadOnlyList<IPastOrderItem>));
			this.Payments = (IReadOnlyList<IPastOrderPayment>)info.GetValue("Payments", typeof(IReadOnlyList<IPastOrderPayment>));
			this.CardTransactions = (IReadOnlyList<IPastOrderHrsTransaction>)info.GetValue("CardTransactions", typeof(IReadOnlyList<IPastOrderHrsTransaction>));
		}

		/// <summary>
		/// Callers need the SerializationFormatter permission. Key names must stay identical to
		/// those read in the private constructor.
		/// </summary>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// The formatter never passes null. The check only covers direct calls.
			if (info == null)
				throw new ArgumentNullException("info");

			info.AddValue("Id", Id);
			info.AddValue("Number", this.Number);
			info.AddValue("OpenTime", this.OpenTime);
			info.AddValue("CloseTime", this.CloseTime);
			info.AddValue("Waiter", this.Waiter);
			info.AddValue("Cashier", this.Cashier);
			info.AddValue("CashRegister", this.CashRegister);
			info.AddValue("CafeSessionNumber", this.CafeSessionNumber);
			info.AddValue("CafeSessionOpenTime", this.CafeSessionOpenTime);
			info.AddValue("FiscalChequeNumber", this.FiscalChequeNumber);
			info.AddValue("TableNumber", this.TableNumber);
			info.AddValue("RestaurantSection", this.RestaurantSection);
			info.AddValue("OrderType", this.OrderType);
			info.AddValue("Items", this.Items);
			info.AddValue("Payments", this.Payments);
			info.AddValue("CardTransactions", this.CardTransactions);
		}

		#endregion
	}
}
