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
    public class ChequeTask
    {
        public Guid? OrderId { get; set; }
        public bool IsRefund { get; set; }
        public bool IsBuy { get; set; }
        public List<ChequePayment> CashPayments { get; set; }
        public List<ChequePayment> CardPayments { get; set; }
        public Guid Id { get; set; }
        public bool IsCancellation { get; set; }
        public decimal CashPayment { get; set; }
        public string SettlementAddress { get; set; }
        public string SettlementPlace { get; set; }
        public int CancellingSaleNumber { get; set; }
        public decimal DiscountPercent { get; set; }
        public decimal IncreasePercent { get; set; }
        public decimal ResultSum { get; set; }
        public decimal DiscountSum { get; set; }
        public decimal IncreaseSum { get; set; }
        public string OrderNumber { get; set; }
        public string TableNumber { get; set; }
        public bool PrintArticle { get; set; }
        public string TextAfterCheque { get; set; }
        public string TextBeforeCheque { get; set; }
        public string CashierName { get; set; }
        public Guid CashierId { get; set; }
        public Guid CashierTaxpayerId { get; set; }
        public IReadOnlyList<Guid> PrepaymentIds { get; set; }
        public decimal PrepaymentSum { get; set; }
        public decimal? RoundSum { get; set; }
        public int BillNumber { get; set; }
        public DateTime OperationTime { get; set; }
        public bool IsOfdElectronicChequeOnly { get; set; }
        public string OfdPhoneNumber { get; set; }
        public string OfdEmail { get; set; }
        public bool IsInternetPayment { get; set; }
        public decimal CreditSum { get; set; }
        public decimal ConsiderationSum { get; set; }
        public DateTime OpenTime { get; set; }
        public bool IsProductRefund { get; set; }
        public bool IsPaymentTypeFastReplacement { get; set; }
        public string EInvoiceNumber { get; set; }
    }
}
