using System;

namespace IxteMex.Api.Data.Device.Tasks
{
    /// <summary>
    /// A sale line of a cheque task.
    /// </summary>
    [Serializable]
    public class ChequeSale
    {
        public ChequeSale(string name, string code, decimal? price, decimal? amount, string guestName, int section, decimal? vat, decimal? discountSum, decimal? increaseSum, decimal? sum, string taxId)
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
        }

        public string Name { get; private set; }

        public string Code { get; private set; }

        public decimal? Price { get; private set; }

        public decimal? Amount { get; private set; }

        public string GuestName { get; private set; }

        public int Section { get; private set; }

        public decimal? Vat { get; private set; }

        public decimal? DiscountSum { get; private set; }

        public decimal? IncreaseSum { get; private set; }

        public decimal? Sum { get; private set; }

        public string TaxId { get; private set; }

        public bool IsTaxable { get; set; }

        public string Comment { get; set; }

        public string CommodityCode { get; set; }

        public decimal? Discount { get; set; }

        public decimal? Increase { get; set; }

        public ChequeTransferType TransferType { get; set; }

        public Contractor Contractor { get; set; }

        public string GtinCode { get; set; }

        public Guid ProductId { get; set; }

        public string ItemCategory { get; set; }
    }
}
