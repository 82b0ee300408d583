/*
 * Registers each type this client exchanges with the server in the shared EntitiesRegistryBase.
 * The first block pairs BCL and framework types with explicit remote type names. The second block
 * registers DTO classes by type alone through the single-argument AddType overload.
 * RegisterClasses keeps no state of its own: every entry goes into the base registry.
 */
namespace Brarovo.Data
{

using System;
using System.Collections.Generic;
using System.Reflection;
using Brarovo.Framework.Data;

	public class FrontDeliveryEntitiesRegistry : EntitiesRegistryBase
	{
		/// <summary>
		/// Declared with new, so it hides a static RegisterClasses on EntitiesRegistryBase rather
		/// than overriding it. A call made as EntitiesRegistryBase.RegisterClasses() does not reach
		/// this method.
		/// </summary>
		public new static void RegisterClasses()
		{
			EntitiesRegistryBase.AddType(typeof(void), "java.lang.Void");
			EntitiesRegistryBase.AddType(typeof(string), "java.lang.String");
			EntitiesRegistryBase.AddType(typeof(Type), "java.lang.Class");
			EntitiesRegistryBase.AddType(typeof(FieldInfo), "java.lang.reflect.Field");
			// C# primitives are paired with Java wrapper class names. sbyte, not byte, goes with
			// java.lang.Byte, because both are signed 8-bit types.
			EntitiesRegistryBase.AddType(typeof(int), "java.lang.Integer");
			EntitiesRegistryBase.AddType(typeof(long), "java.lang.Long");
			EntitiesRegistryBase.AddType(typeof(short), "java.lang.Short");
			EntitiesRegistryBase.AddType(typeof(sbyte), "java.lang.Byte");
			EntitiesRegistryBase.AddType(typeof(bool), "java.lang.Boolean");
			EntitiesRegistryBase.AddType(typeof(char), "java.lang.Character");
			EntitiesRegistryBase.AddType(typeof(double), "java.lang.Double");
			EntitiesRegistryBase.AddType(typeof(float), "java.lang.Float");
			// java.math.BigDecimal is an arbitrary-precision decimal, while C# decimal holds 28 to
			// 29 significant digits.
			EntitiesRegistryBase.AddType(typeof(decimal), "java.math.BigDecimal");
			EntitiesRegistryBase.AddType(typeof(decimal), "java.math.BigDecimal");
			// DateTime is paired with java.util.Date, and TimeSpan further down with
			// java.sql.Time, a time-of-day type.
			EntitiesRegistryBase.AddType(typeof(DateTime), "java.util.Date");
			EntitiesRegistryBase.AddType(typeof(DateTime), "java.util.Date");
			EntitiesRegistryBase.AddType(typeof(DateTime), "java.util.Date");
			EntitiesRegistryBase.AddType(typeof(DateTime), "java.util.Date");
			EntitiesRegistryBase.AddType(typeof(DateTime), "java.util.Date");
			EntitiesRegistryBase.AddType(typeof(TimeSpan), "java.sql.Time");
			EntitiesRegistryBase.AddType(typeof(TimeSpan), "java.sql.Time");
			EntitiesRegistryBase.AddType(typeof(object), "java.lang.Object");
			// From here on, framework types from Brarovo.Framework get names in the brarovo.*
			// namespaces.
			EntitiesRegistryBase.AddType(typeof(Guid), "brarovo.db.Guid");
			EntitiesRegistryBase.AddType(typeof(PersistedEntity), "brarovo.db.PersistedEntity");
			EntitiesRegistryBase.AddType(typeof(Entity), "brarovo.db.Entity");
			EntitiesRegistryBase.AddType(typeof(CachedEntity), "brarovo.db.CachedEntity");
			// Generic types are registered as open definitions with no type arguments; this holds
			// for EntityList<>, ByValue<> and Pair<,> here, and for HashSet<>, List<> and
			// Dictionary<,> below.
			EntitiesRegistryBase.AddType(typeof(EntityList<>), "brarovo.db.EntityList");
			EntitiesRegistryBase.AddType(typeof(ByValue<>), "brarovo.db.ByValue");
			EntitiesRegistryBase.AddType(typeof(Framework.Common.Pair<,>), "brarovo.utils.Pair");
			EntitiesRegistryBase.AddType(typeof(ByValue<>), "brarovo.db.ByValue");
			EntitiesRegistryBase.AddType(typeof(XmlAsValue), "brarovo.db.XmlAsValue");
			EntitiesRegistryBase.AddType(typeof(EntitiesUpdate), "brarovo.back.cache.EntitiesUpdate");
			EntitiesRegistryBase.AddType(typeof(EntitiesUpdateItem), "brarovo.db.EntitiesUpdateItem");
			EntitiesRegistryBase.AddType(typeof(HashSet<>), "java.util.HashSet");
			EntitiesRegistryBase.AddType(typeof(HashSet<>), "java.util.HashSet");
			EntitiesRegistryBase.AddType(typeof(List<>), "java.util.ArrayList");
			EntitiesRegistryBase.AddType(typeof(List<>), "java.util.ArrayList");
			EntitiesRegistryBase.AddType(typeof(List<>), "java.util.ArrayList");
			EntitiesRegistryBase.AddType(typeof(List<>), "java.util.ArrayList");
			EntitiesRegistryBase.AddType(typeof(List<>), "java.util.ArrayList");
			EntitiesRegistryBase.AddType(typeof(Dictionary<,>), "java.util.HashMap");
			EntitiesRegistryBase.AddType(typeof(Dictionary<,>), "java.util.HashMap");
			EntitiesRegistryBase.AddType(typeof(Dictionary<,>), "java.util.HashMap");
			EntitiesRegistryBase.AddType(typeof(Exception), "java.lang.Exception");
			// From here on, no remote name is passed. Each DTO class shown in this document
			// carries a DataClassAttribute naming it, for example "DeliveryTerminalWorkloadDto".
			EntitiesRegistryBase.AddType(typeof(DeliveryExternalCourierServiceDataDto));
			// FrontDeliveryUpdate is the second argument of LoadDeliveryOrders.
			EntitiesRegistryBase.AddType(typeof(FrontDeliveryUpdate));
			EntitiesRegistryBase.AddType(typeof(ClientPriceCategoryDto));
			EntitiesRegistryBase.AddType(typeof(ConceptionDto));
			EntitiesRegistryBase.AddType(typeof(AddressDto));
			EntitiesRegistryBase.AddType(typeof(BlackListInfoDto));
			EntitiesRegistryBase.AddType(typeof(CustomerDto));
			EntitiesRegistryBase.AddType(typeof(CustomerEmailDto));
			EntitiesRegistryBase.AddType(typeof(CustomerBraratroNetInfoDto));
			EntitiesRegistryBase.AddType(typeof(CustomerPhoneDto));
			EntitiesRegistryBase.AddType(typeof(DiscountCardTypeDto));
			EntitiesRegistryBase.AddType(typeof(DeliveryDiscountDto));
			EntitiesRegistryBase.AddType(typeof(MarketingSourceDto));
			EntitiesRegistryBase.AddType(typeof(DeletionMethodDto));
			EntitiesRegistryBase.AddType(typeof(DeliveryAddressDto));
			EntitiesRegistryBase.AddType(typeof(DeliveryCancelCauseDto));
			EntitiesRegistryBase.AddType(typeof(DeliveryOrderComboDto));
			// DeliveryOrderDto is the element type of the collection that LoadDeliveryOrders
			// returns.
			EntitiesRegistryBase.AddType(typeof(DeliveryOrderDto));
			EntitiesRegistryBase.AddType(typeof(DeliveryOrderGuestDto));
			EntitiesRegistryBase.AddType(typeof(DeliveryOrderItemDto));
			EntitiesRegistryBase.AddType(typeof(DeliveryOrderItemModifierDto));
			EntitiesRegistryBase.AddType(typeof(DeliveryOrderItemStatusDto));
			EntitiesRegistryBase.AddType(typeof(DeliveryProblemDto));
			EntitiesRegistryBase.AddType(typeof(DeliveryStatusDto));
			EntitiesRegistryBase.AddType(typeof(OrderLocationDto));
			EntitiesRegistryBase.AddType(typeof(OrderTypeDto));
			EntitiesRegistryBase.AddType(typeof(PaymentTypeDto));
			EntitiesRegistryBase.AddType(typeof(SurveyItemResponseDto));
			EntitiesRegistryBase.AddType(typeof(CashDeliveryPaymentItemDto));
			EntitiesRegistryBase.AddType(typeof(ChequeAdditionalInfoDto));
			EntitiesRegistryBase.AddType(typeof(DeliveryPaymentItemDto));
			EntitiesRegistryBase.AddType(typeof(OrganizationDetailsInfoDto));
			EntitiesRegistryBase.AddType(typeof(VoucherDeliveryPaymentItemDto));
			EntitiesRegistryBase.AddType(typeof(WriteoffDeliveryPaymentItemDto));
			EntitiesRegistryBase.AddType(typeof(CreditDeliveryPaymentItemDto));
			EntitiesRegistryBase.AddType(typeof(CardDeliveryPaymentItemDto));
			EntitiesRegistryBase.AddType(typeof(ExternalApiDeliveryPaymentItemDto));
			EntitiesRegistryBase.AddType(typeof(NonCashDeliveryPaymentItemDto));
			EntitiesRegistryBase.AddType(typeof(WeldelixDeliveryPaymentItemDto));
			EntitiesRegistryBase.AddType(typeof(SbrfDeliveryPaymentItemDto));
			EntitiesRegistryBase.AddType(typeof(SmartSaleDeliveryPaymentItemDto));
			EntitiesRegistryBase.AddType(typeof(TrposDeliveryPaymentItemDto));
			EntitiesRegistryBase.AddType(typeof(BraratroCard51DeliveryPaymentItemDto));
			EntitiesRegistryBase.AddType(typeof(BraratroCard51SearchScopeDto));
			EntitiesRegistryBase.AddType(typeof(BraratroNetDeliveryPaymentItemDto));
			EntitiesRegistryBase.AddType(typeof(BraratroNetExternalIdTypeDto));
			EntitiesRegistryBase.AddType(typeof(ProductDto));
			EntitiesRegistryBase.AddType(typeof(ProductGroupDto));
			EntitiesRegistryBase.AddType(typeof(ProductSizeDto));
			EntitiesRegistryBase.AddType(typeof(RemovalTypeDto));
			EntitiesRegistryBase.AddType(typeof(StopListDto));
			EntitiesRegistryBase.AddType(typeof(StopListItemDto));
			EntitiesRegistryBase.AddType(typeof(StreetDto));
			// DeliveryTerminalRegistrationResult and DeliveryTerminalSettingsDto appear in the
			// registration operations of IDeliveryOrdersFrontService.
			// DeliveryTerminalTimeZoneCheckInfoDto is the type of the current and future members
			// of DeliveryTerminalTimeZoneInfoDto.
			EntitiesRegistryBase.AddType(typeof(DeliveryTerminalRegistrationResult));
			EntitiesRegistryBase.AddType(typeof(DeliveryTerminalSettingsDto));
			EntitiesRegistryBase.AddType(typeof(DeliveryTerminalTimeZoneCheckInfoDto));
			EntitiesRegistryBase.AddType(typeof(DeliveryTerminalTimeZoneInfoDto));
			EntitiesRegistryBase.AddType(typeof(TerminalDeliveryDurationDto));
			EntitiesRegistryBase.AddType(typeof(CookingPlaceTypeDto));
			// CourierWorkloadDto and KitchenWorkloadDto are the element types of the two lists
			// inside DeliveryTerminalWorkloadDto.
			EntitiesRegistryBase.AddType(typeof(CourierWorkloadDto));
			EntitiesRegistryBase.AddType(typeof(DeliveryTerminalWorkloadDto));
			EntitiesRegistryBase.AddType(typeof(KitchenWorkloadDto));
			EntitiesRegistryBase.AddType(typeof(UserDto));
		}
	}
}
