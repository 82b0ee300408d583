using System;
using IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.Data.DataTransferObjects
{
    public class AlcoholMarkingProduct
    {
        public Guid RawProductId { get; set; }

        public string RawProductSku { get; set; }

        public string ProductType { get; set; }

        public string NameOnTap { get; set; }

        public Guid SaleItemId { get; set; }

        public Guid? SaleItemSizeId { get; set; }

        public decimal? LitresInPortion { get; set; }

        public long? ExpirationDate { get; set; }

        public string Comment { get; set; }
    }
}
