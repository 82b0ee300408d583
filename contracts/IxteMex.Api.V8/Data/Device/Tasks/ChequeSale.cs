using System;

namespace IxteMex.Api.Data.Device.Tasks
{
    /// <summary>
    /// One sale line of a cheque.
    /// </summary>
    [Serializable]
    public class ChequeSale
    {
        public ChequeSale(string name, string code, decimal? price, decimal? amount, string guestName, int section, decimal? vat, decimal? discountSum, decimal? increaseSum, decimal? sum, string taxId, ChequeTransferType transferType)
        {
            Name = name;
            Code = code;
            Price = price;
            Amount = amount;
            GuestName = guestName;
            Section = section;
            Vat = vat;
            DiscountSum = discountSum;
            IncreaseSum = increaseSum;
            Sum = sum;
            TaxId = taxId;
            TransferType = transferType;
        }

        public string Name { get; set; }

        public string Code { get; set; }

        public decimal? Price { get; set; }

        public decimal? Amount { get; set; }

        public string GuestName { get; set; }

        public int Section { get; set; }

        public decimal? Vat { get; set; }

        public decimal? DiscountSum { get; set; }

        public decimal? IncreaseSum { get; set; }

        public decimal? Sum { get; set; }

        public string TaxId { get; set; }

        public ChequeTransferType TransferType { get; set; }

        public bool IsTaxable { get; set; }

        public string Comment { get; set; }

        public string CommodityCode { get; set; }

        public string CommodityMark { get; set; }

        public decimal? Discount { get; set; }

        public decimal? Increase { get; set; }

        public string ItemCategory { get; set; }

        public Contractor Contractor { get; set; }

        public string GtinCode { get; set; }

        public Guid ProductId { get; set; }

        public string TaricCode { get; set; }

        public Ffd12ChequeSaleData Ffd12 { get; set; }

        public KzChequeSaleData KzChequeSaleData { get; set; }

        public UkraineChequeSaleData UkraineChequeSaleData { get; set; }

        public UzChequeSaleData UzChequeSaleData { get; set; }

        public bool IsCalculated { get; set; }

        public bool IsSplitVat { get; set; }
    }
}
