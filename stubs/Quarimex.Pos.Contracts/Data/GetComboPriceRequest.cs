// Stand-in for Quarimex.Pos.Contracts.Data.GetComboPriceRequest (card/loyalty POS server contract, not served by any registry): asks the price of a filled combo.
using System;

namespace Quarimex.Pos.Contracts.Data
{
    public class GetComboPriceRequest
    {
        public GetComboPriceRequest(Guid sourceActionId, ComboGroupInfo[] comboGroups, string size, Guid? priceCategoryId)
        {
            SourceActionId = sourceActionId;
            ComboGroups = comboGroups;
            Size = size;
            PriceCategoryId = priceCategoryId;
        }

        public GetComboPriceRequest(Guid sourceActionId, Guid orderId, string size)
        {
            SourceActionId = sourceActionId;
            OrderId = orderId;
            Size = size;
        }

        public Guid SourceActionId { get; set; }
        public Guid OrderId { get; set; }
        public string Size { get; set; }
        public ComboGroupInfo[] ComboGroups { get; set; }
        public Guid? PriceCategoryId { get; set; }
    }
}
