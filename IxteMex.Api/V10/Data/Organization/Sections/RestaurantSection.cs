/*
 * Holds a restaurant section's settings, keyed by a Guid, and serializes them by hand through
 * ISerializable. The section refers to other objects: a terminals group, a default order type and
 * a default price category. These are stored as object references, so the formatter serializes
 * those objects along with the section. GetObjectData and the private constructor must use the
 * same key names and types. A key that is written but never read is silently dropped, and a key
 * that is read but never written makes deserialization throw.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.View;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Common;

namespace IxteMex.Api.V10.Data.Organization.Sections
{
	/// <summary>Секция ресторана</summary>
	[Serializable]
	internal sealed class RestaurantSection : Api.Data.Entity, IRestaurantSection, ISerializable
	{
		public RestaurantSection(Guid id) : base(id) {}

		/// <summary>Название</summary>
		public string Name { get; set; }
		/// <summary>Группа терминалов</summary>
		public ITerminalsGroup TerminalsGroup { get; set; }
		/// <summary>Цвет для кухни</summary>
		public Color? KitchenColor { get; set; }
		/// <summary>Разрешены комментарии для блюд</summary>
		public bool OrderItemCommentsEnabled { get; set; }
		/// <summary>Группировать совпадающие блюда в одной строке</summary>
		public bool OrderItemsGroupingEnabled { get; set; }
		/// <summary>Делить блюда по курсам</summary>
		public bool KitchenCoursesEnabled { get; set; }
		/// <summary>При оплате робить фискальный чек перед оплатой</summary>
		public bool FiscalChequeBeforePaymentEnabled { get; set; }
		/// <summary>При оплате при фискализации перед оплатой распечатать счет</summary>
		public bool PrintBillWithFiscalChequeBeforePaymentEnabled { get; set; }
		/// <summary>Тип заказов по умолчанию</summary>
		public IOrderType DefaultOrderType { get; set; }
		/// <summary>Категория цен по умолчанию</summary>
		public IPriceCategory DefaultPriceCategory { get; set; }

		/// <summary>
		/// Rebuilds the section from the keys that GetObjectData wrote. Lookups go by name, so the
		/// order of reads does not have to match the order of writes.
		/// </summary>
		private RestaurantSection(SerializationInfo info, StreamingContext context) : base( (Guid) info.GetValue("Id", typeof(Guid))
			) {
			Name = (string) info.GetValue("Name", typeof(string));
			TerminalsGroup = (ITerminalsGroup) info.GetValue("TerminalsGroup", typeof(ITerminalsGroup));
			// A section with no kitchen colour was written as null, and the cast to Color? turns
			// that null back into an empty value instead of throwing.
			KitchenColor = (Color?) info.GetValue("KitchenColor", typeof(Color?));
			OrderItemCommentsEnabled = (bool) info.GetValue("OrderItemCommentsEnabled", typeof(bool));
			OrderItemsGroupingEnabled = (bool) info.GetValue("OrderItemsGroupingEnabled", typeof(bool));
			KitchenCoursesEnabled = (bool) info.GetValue("KitchenCoursesEnabled", typeof(bool));
			FiscalChequeBeforePaymentEnabled = (bool) info.GetValue("FiscalChequeBeforePaymentEnabled", typeof(bool));
			PrintBillWithFiscalChequeBeforePaymentEnabled = (bool) info.GetValue("PrintBillWithFiscalChequeBeforePaymentEnabled", typeof(bool));
			DefaultOrderType = (IOrderType) info.GetValue("DefaultOrderType", typeof(IOrderType));
			DefaultPriceCategory = (IPriceCategory) info.GetValue("DefaultPriceCategory", typeof(IPriceCategory));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Rejects a null info before any value is written.
			if (info == null) {
				throw new ArgumentNullException("info");
			}
            info.AddValue("Id", Id);
			info.AddValue("Name", Name);
			// Each referenced object added here must itself be serializable at run time, or
			// serializing the whole section fails.
			info.AddValue("TerminalsGroup", TerminalsGroup);
			info.AddValue("KitchenColor", KitchenColor);
			info.AddValue("OrderItemCommentsEnabled", OrderItemCommentsEnabled);
			info.AddValue("OrderItemsGroupingEnabled", OrderItemsGroupingEnabled);
			info.AddValue("KitchenCoursesEnabled", KitchenCoursesEnabled);
			info.AddValue("FiscalChequeBeforePaymentEnabled", FiscalChequeBeforePaymentEnabled);
			info.AddValue("PrintBillWithFiscalChequeBeforePaymentEnabled", PrintBillWithFiscalChequeBeforePaymentEnabled);
			info.AddValue("DefaultOrderType", DefaultOrderType);
			info.AddValue("DefaultPriceCategory", DefaultPriceCategory);
		}

		/// <summary>
		/// IEntity Implementation
		/// </summary>
		Guid IEntity.Id => Id;
	}
}
