using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Serialization;
using IxteMex.Api;
using IxteMex.Api.Data;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Brd.WebDeliveryRestrictions;
using IxteMex.Api.Data.Cheques;
using IxteMex.Api.Data.Combo;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.DataTransferObjects;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Device.Results;
using IxteMex.Api.Data.Device.Settings;
using IxteMex.Api.Data.Discounts;
using IxteMex.Api.Data.Documents;
using IxteMex.Api.Data.Egais;
using IxteMex.Api.Data.JournalEvents;
using IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Data.Menu;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.PreliminaryOrders;
using IxteMex.Api.Data.Print;
using IxteMex.Api.Data.ProductStocks;
using IxteMex.Api.Data.Screens;
using IxteMex.Api.Data.Search;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Data.Settings;
using IxteMex.Api.Data.Taxes;
using IxteMex.Api.Data.Users;
using IxteMex.Api.Data.View;
using IxteMex.Api.Devices;
using IxteMex.Api.Editors;
using IxteMex.Api.Editors.Stubs;
using IxteMex.Api.Exceptions;
using IxteMex.Api.House;
using IxteMex.Api.Management;
using IxteMex.Api.OperationContexts;
using IxteMex.Api.Payment;
using IxteMex.Api.RemotingHelpers;
using IxteMex.Api.UI;
using IxteMex.Api.V10;

namespace IxteMex.Api.Data.Device.Tasks
{
    [Serializable]
    public class CashRegisterStatusField
    {
        public CashRegisterStatusField ErrorCode { get; set; }
        public CashRegisterStatusField RegisterDateTime { get; set; }
        public CashRegisterStatusField IsOfdConnected { get; set; }
        public CashRegisterStatusField SessionStatus { get; set; }
        public CashRegisterStatusField RestaurantMode { get; set; }
        public CashRegisterStatusField OfflineMode { get; set; }
        public CashRegisterStatusField FiscalStorage { get; set; }
        public CashRegisterStatusField ExtendedStatus { get; set; }
        public CashRegisterStatusField OfdResponseCode { get; set; }
        public CashRegisterStatusField FnResponseCode { get; set; }
        public CashRegisterStatusField OfdBufferedDocuments { get; set; }
        public CashRegisterStatusField OfdDocumentNumber { get; set; }
        public CashRegisterStatusField OfdFirstUnsentDocumentNumber { get; set; }
        public CashRegisterStatusField OfdUrl { get; set; }
        public CashRegisterStatusField OfdOrgName { get; set; }
        public CashRegisterStatusField OfdSalesAddress { get; set; }
        public CashRegisterStatusField OfdChequeDateTime { get; set; }
        public CashRegisterStatusField OfdChequeSum { get; set; }
        public CashRegisterStatusField OfdTaxpayerIdNumber { get; set; }
        public CashRegisterStatusField StatusBarInfo { get; set; }
        public CashRegisterStatusField SerialNumber { get; set; }
        public CashRegisterStatusField SessionNumber { get; set; }
        public CashRegisterStatusField SalesSumTotal { get; set; }
        public CashRegisterStatusField SalesSum { get; set; }
        public CashRegisterStatusField RefundsCount { get; set; }
        public CashRegisterStatusField RefundsSum { get; set; }
        public CashRegisterStatusField CancelCount { get; set; }
        public CashRegisterStatusField CancelSum { get; set; }
        public CashRegisterStatusField CashPaymentSum { get; set; }
        public CashRegisterStatusField NonCashPaymentsSum { get; set; }
        public CashRegisterStatusField RegistrationNumber { get; set; }
        public CashRegisterStatusField SalesCount { get; set; }
        public CashRegisterStatusField NearPaperEnd { get; set; }
        public CashRegisterStatusField FiscalModuleSerialNumber { get; set; }
        public CashRegisterStatusField FiscalModuleActivationDate { get; set; }
        public CashRegisterStatusField FiscalModuleExpirationDate { get; set; }
        public CashRegisterStatusField FiscalModuleHealth { get; set; }
    }
}
