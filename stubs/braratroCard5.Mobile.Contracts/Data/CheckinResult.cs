// Stand-in for the braratroCard5.Mobile.Contracts.Data check-in answer types (mobile card channel contract, not served by any registry): what the app is told about an order's loyalty programs and payments.
using System;
using System.Collections.Generic;

namespace braratroCard5.Mobile.Contracts.Data
{
    public enum ProgramType
    {
        Money,
        Bonus,
        Product,
        Discount
    }

    public class CheckinResult
    {
        public CheckinResult(Guid orderId, AvailablePayment[] availablePayments, ProgramResult[] programResults, FutureRefill[] futureRefills, Discount[] discounts)
        {
            OrderId = orderId;
            AvailablePayments = availablePayments;
            ProgramResults = programResults;
            FutureRefills = futureRefills;
            Discounts = discounts;
        }

        public Guid OrderId { get; set; }
        public AvailablePayment[] AvailablePayments { get; set; }
        public ProgramResult[] ProgramResults { get; set; }
        public FutureRefill[] FutureRefills { get; set; }
        public Discount[] Discounts { get; set; }
    }

    public class ProgramResult
    {
        public ProgramResult(Guid programId, string name, Upsale[] upsales, FreeProduct[] freeProducts, ManualCondition[] manualConditions)
        {
            ProgramId = programId;
            Name = name;
            Upsales = upsales;
            FreeProducts = freeProducts;
            ManualConditions = manualConditions;
        }

        public Guid ProgramId { get; set; }
        public string Name { get; set; }
        public Upsale[] Upsales { get; set; }
        public FreeProduct[] FreeProducts { get; set; }
        public ManualCondition[] ManualConditions { get; set; }
    }

    public class Product
    {
        public Product(string name, string num, List<string> sizes = null)
        {
            Name = name;
            Num = num;
            Sizes = sizes;
        }

        public string Name { get; set; }
        public string Num { get; set; }
        public List<string> Sizes { get; set; }
    }

    public class Upsale
    {
        public Upsale(string suggestionText, Product[] products)
        {
            SuggestionText = suggestionText;
            Products = products;
        }

        public string SuggestionText { get; set; }
        public Product[] Products { get; set; }
    }

    public class FreeProduct
    {
        public FreeProduct(Product product)
        {
            Product = product;
        }

        public Product Product { get; set; }
    }

    public class ManualCondition
    {
        public ManualCondition(Guid id, string name)
        {
            Id = id;
            Name = name;
        }

        public Guid Id { get; set; }
        public string Name { get; set; }
    }

    public class AvailablePayment
    {
        public AvailablePayment(Guid walletId, string name, decimal paymentLimit, ProgramType programType, Guid marketingCampaignId)
        {
            WalletId = walletId;
            Name = name;
            PaymentLimit = paymentLimit;
            ProgramType = programType;
            MarketingCampaignId = marketingCampaignId;
        }

        public Guid WalletId { get; set; }
        public string Name { get; set; }
        public decimal PaymentLimit { get; set; }
        public ProgramType ProgramType { get; set; }
        public Guid MarketingCampaignId { get; set; }
    }

    public class FutureRefill
    {
        public FutureRefill(Guid walletId, string name, decimal sum, ProgramType programType)
        {
            WalletId = walletId;
            Name = name;
            Sum = sum;
            ProgramType = programType;
        }

        public Guid WalletId { get; set; }
        public string Name { get; set; }
        public decimal Sum { get; set; }
        public ProgramType ProgramType { get; set; }
    }

    public class Discount
    {
        public Discount(Guid orderItemId, decimal sum, string name)
        {
            OrderItemId = orderItemId;
            Sum = sum;
            Name = name;
        }

        public Guid OrderItemId { get; set; }
        public decimal Sum { get; set; }
        public string Name { get; set; }
    }
}
