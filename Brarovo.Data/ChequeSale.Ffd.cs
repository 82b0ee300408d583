using System.Collections.Generic;

namespace Brarovo.Data
{
    public partial class ChequeSale
    {
        /// <summary>
        /// The FFD item category code (the product's item category code); null when it has none.
        /// </summary>
        private string itemCategory;

        public string ItemCategory
        {
            get { return itemCategory; }
            set { itemCategory = value; }
        }

        /// <summary>
        /// How the line is settled (FFD payment method tag).
        /// </summary>
        private ChequeTransferType transferType;

        public ChequeTransferType TransferType
        {
            get { return transferType; }
            set { transferType = value; }
        }

        /// <summary>
        /// The scanned commodity mark barcode of the line; null for an unmarked line.
        /// </summary>
        private string commodityMark;

        public string CommodityMark
        {
            get { return commodityMark; }
            set { commodityMark = value; }
        }

        /// <summary>
        /// Identifier codes of the line, one list for each unit; null when the line carries none.
        /// </summary>
        private IReadOnlyList<IReadOnlyList<ChequeSaleIdentifierCode>> codes;

        public IReadOnlyList<IReadOnlyList<ChequeSaleIdentifierCode>> Codes
        {
            get { return codes; }
            set { codes = value; }
        }
    }
}
