using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.Editors
{
    /// <summary>
    /// The entities 011's delivery plug-in creates in an edit session, with the ids the server gave
    /// them (the implementation's *WithPredefinedId actions).
    /// </summary>
    public partial interface IEditSession
    {
        INewStreetStub CreateStreet(Guid id, string name, ICity city);

        INewClientStub CreateClient(Guid id, string name, List<PhoneDto> phones, string cardNumber, DateTime? dateCreated);

        INewClientStub CreateClientWithOrganizationDetails(Guid id, string name, string counteragentName, string counteragentCode,
            string counteragentAccountingReasonCode, string counteragentAddress, string counteragentRecipientCode,
            string publicOrganizationProjectCode, string publicOrganizationTenderCode, string fullAddressPostCode,
            string fullAddressCountry, string fullAddressRegion, string fullAddressCity, string fullAddressStreet,
            string fullAddressHouse, string financiallyResponsiblePerson, DateTime? dateCreated);

        INewDeliveryOrderStub CreateDeliveryOrder(Guid id, Guid deliveryId, int? number, DateTime creationTime, string phone,
            AddressDto address, DateTime? expectedDeliverTime, IOrderType type, IClientStub client, IUser deliveryOperator,
            TimeSpan? duration, string zone, bool fixedRestrictions, bool hasFixedBraratroCardDiscounts, string phoneExtension);

        INewOrderGuestItemStub AddOrderGuest(string name, IOrderStub order);

        INewOrderGuestItemStub AddOrderGuest(Guid id, string name, IOrderStub order);

        INewOrderProductItemStub AddOrderProductItem(Guid id, decimal amount, IProduct product, IOrderStub order,
            IOrderGuestItemStub guest, IProductSize size, OrderItemCourse course, decimal? predefinedPrice = null);

        INewOrderCompoundItemStub AddOrderCompoundItem(Guid id, IProduct product, IOrderStub order, IOrderGuestItemStub guest,
            IProductSize size, OrderItemCourse course);

        INewOrderCompoundItemComponentStub AddPrimaryComponent(Guid id, IProduct product, IOrderStub order,
            IOrderCompoundItemStub compoundItem, decimal? predefinedPrice = null);

        INewOrderCompoundItemComponentStub AddSecondaryComponent(Guid id, IProduct product, IOrderStub order,
            IOrderCompoundItemStub compoundItem, decimal? predefinedPrice = null);

        INewOrderModifierItemStub AddOrderModifierItem(Guid id, int amount, IProduct modifier, IProductGroup parentGroup,
            IOrderStub order, IOrderProductItemStub productItem, int? payableAmount = null, decimal? predefinedPrice = null);

        INewOrderModifierItemStub AddOrderModifierItem(Guid id, int amount, IProduct modifier, IProductGroup parentGroup,
            IOrderStub order, IOrderCompoundItemStub compoundItem, int? payableAmount = null, decimal? predefinedPrice = null);

        INewOrderModifierItemStub AddOrderModifierItem(Guid id, int amount, IProduct modifier, IProductGroup parentGroup,
            IOrderStub order, IOrderCompoundItemComponentStub compoundItemComponent, int? payableAmount = null,
            decimal? predefinedPrice = null);

        INewOrderComboStub AddOrderCombo(Guid id, string name, int amount, decimal price, Guid sourceActionId, Guid programId,
            IDictionary<ComboGroupIdAndName, IOrderCookingItemStub> items, IOrderStub order, IOrderGuestItemStub guest,
            IProductSize size);

        INewPaymentItemStub AddPreliminaryPaymentItem(Guid id, decimal paymentSum, IPaymentItemAdditionalData additionalData,
            IPaymentType paymentType, IDeliveryOrderStub order, IOrderGuestItemStub guest);

        INewPaymentItemStub AddExternalPaymentItem(Guid id, decimal paymentSum, bool isProcessed,
            IPaymentItemAdditionalData additionalData, OrganizationDetailsInfo organizationDetailsInfo, IPaymentType paymentType,
            IOrderStub order, IOrderGuestItemStub guest, IAdditionalCurrency currency);

        INewPaymentItemStub AddExternalFiscalizedPaymentItem(Guid id, decimal paymentSum, IPaymentItemAdditionalData additionalData,
            IPaymentType paymentType, IOrderStub order, IOrderGuestItemStub guest, IAdditionalCurrency currency);
    }
}
