/*
 * Represents one payment and serializes it through ISerializable. It holds an amount with optional
 * lower and upper bounds, a status, a payment type, flags for preliminary, external, externally
 * processed and prepaid payments, and free-form data. The Guid id is read from "Id" for the Entity
 * base constructor. The remaining eleven entries match the keys in GetObjectData.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using IxteMexApiV5::IxteMex.Api.V5.Data.Payments;
using System;
using System.Runtime.Serialization;
using IxteMex.Api.Data;
using IxteMexApiV5::IxteMex.Api.V5.Data.Common;
using IxteMex.Api.V5.Data.Orders;
using IxteMexApiV5::IxteMex.Api.V5.Data.Orders;
using IxteMexApiV5::IxteMex.Api.V5.Editors.Stubs;

namespace IxteMex.Api.V5.Data.Payments
{
	/// <summary>
	/// Оплата
	/// </summary>
	[Serializable]
	internal sealed class PaymentItem : Entity, IPaymentItem, ISerializable, IEntity, IPaymentItemStub
	{
		/// <summary>
		/// Конструктор
		/// </summary>
		public PaymentItem (Guid id) : base (id)
		{
		}

		/// <summary>
		/// Сумма
		/// </summary>
		public decimal Sum
		{
			get;
			set;
		}

		/// <summary>
		/// Минимальная сумма
		/// </summary>
		public decimal? MinSum
		{
			// Null means no lower bound. Sum is not compared with MinSum or MaxSum here, so
			// keeping it within them is left to callers.
			get;
			set;
		}

		/// <summary>
		/// Максимальная сумма
		/// </summary>
		public decimal? MaxSum
		{
			get;
			set;
		}

		/// <summary>
		/// Статус
		/// </summary>
		public PaymentStatus Status
		{
			get;
			set;
		}

		/// <summary>
		/// Специальные данные для платежа
		/// </summary>
		public object AdditionalData
		{
			// Typed as object, so any value can be held. Its runtime type must be serializable for
			// GetObjectData to succeed.
			get;
			set;
		}

		/// <summary>
		/// Произвольные данные, которые может сохранить плагин.
		/// </summary>
		public string CustomData
		{
			get;
			set;
		}

		/// <summary>
		/// Тип оплаты
		/// </summary>
		public IPaymentType Type
		{
			get;
			set;
		}

		/// <summary>
		/// Предварительный ли платеж
		/// </summary>
		public bool IsPreliminary
		{
			get;
			set;
		}

		/// <summary>
		/// Внешний ли платеж
		/// </summary>
		public bool IsExternal
		{
			get;
			set;
		}

		/// <summary>
		/// Был ли платеж обработан клиентом
		/// </summary>
		public bool IsProcessedExternally
		{
			get;
			set;
		}

		/// <summary>
		/// Является ли предоплатой
		/// </summary>
		public bool IsPrepay
		{
			get;
			set;
		}

		/// <summary>
		/// The formatter uses this constructor to deserialize. It reads the same keys GetObjectData
		/// writes, and each value-type entry must be present or GetValue throws.
		/// </summary>
		private PaymentItem (SerializationInfo info, StreamingContext context) : base ((Guid)info.GetValue ("Id", typeof (Guid)))
		{
			Sum = (decimal)info.GetValue ("Sum", typeof (decimal));
			// decimal? entries come back as null or a boxed decimal, so a MinSum written as null
			// reads back as null.
			MinSum = (decimal?)info.GetValue ("MinSum", typeof (decimal?));
			MaxSum = (decimal?)info.GetValue ("MaxSum", typeof (decimal?));
			Status = (PaymentStatus)info.GetValue ("Status", typeof (PaymentStatus));
			// No cast is needed because the entry is requested as object, and the formatter
			// restores its original runtime type.
			AdditionalData = info.GetValue ("AdditionalData", typeof (object));
			CustomData = (string)info.GetValue ("CustomData", typeof (string));
			Type = (IPaymentType)info.GetValue ("Type", typeof (IPaymentType));
			IsPreliminary = (bool)info.GetValue ("IsPreliminary", typeof (bool));
			IsExternal = (bool)info.GetValue ("IsExternal", typeof (bool));
			IsProcessedExternally = (bool)info.GetValue ("IsProcessedExternally", typeof (bool));
			IsPrepay = (bool)info.GetValue ("IsPrepay", typeof (bool));
		}

		[System.Security.Permissions.SecurityPermission (System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData (SerializationInfo info, StreamingContext context)
		{
			if (info == null) throw new ArgumentNullException ("info");
			info.AddValue ("Id", Id);
			info.AddValue ("Sum", Sum);
			info.AddValue ("MinSum", MinSum);
			info.AddValue ("MaxSum", MaxSum);
			info.AddValue ("Status", Status);
			// AdditionalData is added with its runtime type, which decides how the formatter
			// writes it.
			info.AddValue ("AdditionalData", AdditionalData);
			info.AddValue ("CustomData", CustomData);
			info.AddValue ("Type", Type);
			info.AddValue ("IsPreliminary", IsPreliminary);
			info.AddValue ("IsExternal", IsExternal);
			info.AddValue ("IsProcessedExternally", IsProcessedExternally);
			info.AddValue ("IsPrepay", IsPrepay);
		}
	}
}
