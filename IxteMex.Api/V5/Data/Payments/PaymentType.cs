extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using IxteMexApiV5::IxteMex.Api.V5.Data.Payments;
using System;
using System.Runtime.Serialization;
using IxteMex.Api.Data;
using IxteMexApiV5::IxteMex.Api.V5.Data.Common;
using IxteMex.Api.V5.Data.Orders;
using IxteMexApiV5::IxteMex.Api.V5.Data.Orders;

namespace IxteMex.Api.V5.Data.Payments
{
	/// <summary>
	/// Тип оплаты
	/// </summary>
	[Serializable]
	internal sealed class PaymentType : Entity, IPaymentType, ISerializable, IEntity
	{
		/// <summary>
		/// Конструктор
		/// </summary>
		public PaymentType (Guid id) : base (id)
		{
		}

		/// <summary>
		/// Название
		/// </summary>
		public string Name
		{
			get;
			set;
		}

		/// <summary>
		/// Можно ли комбинироать с другими типами оплаты
		/// </summary>
		public bool IsCombinable
		{
			get;
			set;
		}

		/// <summary>
		/// Является ли оплата наличностью
		/// </summary>
		public bool IsCash
		{
			get;
			set;
		}

		/// <summary>
		/// Доступен ли для выбора
		/// </summary>
		public bool IsEnabled
		{
			get;
			set;
		}

		/// <summary>
		/// Скрыт ли на кассе
		/// </summary>
		public bool IsHidden
		{
			get;
			set;
		}

		/// <summary>
		/// Можно ли показывать сдачу с суммы оплаты
		/// </summary>
		public bool CanDisplayChange
		{
			get;
			set;
		}

		/// <summary>
		/// Тип привязанной скидки
		/// </summary>
		public IDiscountType DiscountType
		{
			get;
			set;
		}

		/// <summary>
		/// Можно ли использовать тип для обработки клиентом внешних плотежей
		/// </summary>
		public bool CanBeExternalProcessed
		{
			get;
			set;
		}

		/// <summary>
		/// Rebuilds the object from the names written in GetObjectData; every key read here must
		/// match a key added there, or GetValue throws SerializationException for a missing name.
		/// The Id goes to the base constructor because the identity is set only there.
		/// </summary>
		private PaymentType (SerializationInfo info, StreamingContext context) : base ((Guid)info.GetValue ("Id", typeof (Guid)))
		{
			Name = (string)info.GetValue ("Name", typeof (string));
			IsCombinable = (bool)info.GetValue ("IsCombinable", typeof (bool));
			IsCash = (bool)info.GetValue ("IsCash", typeof (bool));
			IsEnabled = (bool)info.GetValue ("IsEnabled", typeof (bool));
			IsHidden = (bool)info.GetValue ("IsHidden", typeof (bool));
			CanDisplayChange = (bool)info.GetValue ("CanDisplayChange", typeof (bool));
			DiscountType = (IDiscountType)info.GetValue ("DiscountType", typeof (IDiscountType));
			CanBeExternalProcessed = (bool)info.GetValue ("CanBeExternalProcessed", typeof (bool));
		}

		/// <summary>
		/// LinkDemand for SerializationFormatter limits direct callers to code that holds the
		/// serialization formatter permission.
		/// </summary>
		[System.Security.Permissions.SecurityPermission (System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData (SerializationInfo info, StreamingContext context)
		{
			// A null info is rejected at once rather than failing on the first AddValue.
			if (info == null) throw new ArgumentNullException ("info");
			info.AddValue ("Id", Id);
			info.AddValue ("Name", Name);
			info.AddValue ("IsCombinable", IsCombinable);
			info.AddValue ("IsCash", IsCash);
			info.AddValue ("IsEnabled", IsEnabled);
			info.AddValue ("IsHidden", IsHidden);
			info.AddValue ("CanDisplayChange", CanDisplayChange);
			// DiscountType is written as an object graph, so the formatter must be able to
			// serialize whatever implementation is stored here; null is written and read back as
			// null.
			info.AddValue ("DiscountType", DiscountType);
			info.AddValue ("CanBeExternalProcessed", CanBeExternalProcessed);
		}
	}
}
