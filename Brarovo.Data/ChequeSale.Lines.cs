using System;
using System.Collections.Generic;
using Brarovo.Common;

namespace Brarovo.Data
{
    public partial class ChequeSale
    {
        /// <summary>
        /// True for the zero-sum line that prints a sale's comment right after it (the cash register service adds it).
        /// </summary>
        private bool isComment;

        public bool IsComment
        {
            get { return isComment; }
            set { isComment = value; }
        }

        /// <summary>
        /// Whether the line carries a comment (set by the cash register service from Comment).
        /// </summary>
        private bool hasComment;

        public bool HasComment
        {
            get { return hasComment; }
            set { hasComment = value; }
        }

        /// <summary>
        /// What the printed name of a computed line is made of; null for a line with a plain name.
        /// </summary>
        private ChequeSaleNameInfo nameInfo;

        public ChequeSaleNameInfo NameInfo
        {
            get { return nameInfo; }
            set { nameInfo = value; }
        }

        private string guestName;

        public string GuestName
        {
            get { return guestName; }
            set { guestName = value; }
        }

        /// <summary>
        /// The order item's comment; printed as its own comment line.
        /// </summary>
        private string comment;

        public string Comment
        {
            get { return comment; }
            set { comment = value; }
        }

        private Guid productId;

        public Guid ProductId
        {
            get { return productId; }
            set { productId = value; }
        }

        private string commodityCode;

        public string CommodityCode
        {
            get { return commodityCode; }
            set { commodityCode = value; }
        }

        private string gtinCode;

        public string GtinCode
        {
            get { return gtinCode; }
            set { gtinCode = value; }
        }

        private string taricCode;

        public string TaricCode
        {
            get { return taricCode; }
            set { taricCode = value; }
        }

        /// <summary>
        /// The committent and agent of the line; null for the restaurant's own goods.
        /// </summary>
        private Contractor contractor;

        public Contractor Contractor
        {
            get { return contractor; }
            set { contractor = value; }
        }

        private KzChequeSaleData kzChequeSaleData;

        public KzChequeSaleData KzChequeSaleData
        {
            get { return kzChequeSaleData; }
            set { kzChequeSaleData = value; }
        }

        private UkraineChequeSaleData ukraineChequeSaleData;

        public UkraineChequeSaleData UkraineChequeSaleData
        {
            get { return ukraineChequeSaleData; }
            set { ukraineChequeSaleData = value; }
        }

        private UzChequeSaleData uzChequeSaleData;

        public UzChequeSaleData UzChequeSaleData
        {
            get { return uzChequeSaleData; }
            set { uzChequeSaleData = value; }
        }

        private bool isSplitVat;

        public bool IsSplitVat
        {
            get { return isSplitVat; }
            set { isSplitVat = value; }
        }

        private string productCategoryName;

        public string ProductCategoryName
        {
            get { return productCategoryName; }
            set { productCategoryName = value; }
        }

        private MeasuringUnitInfo measuringUnit;

        public MeasuringUnitInfo MeasuringUnit
        {
            get { return measuringUnit; }
            set { measuringUnit = value; }
        }

        private List<FiscalTag> fiscalTags;

        public List<FiscalTag> FiscalTags
        {
            get { return fiscalTags; }
            set { fiscalTags = value; }
        }

        /// <summary>
        /// The order items the line stands for; null for a comment line.
        /// </summary>
        private List<Guid> orderItemIds;

        public List<Guid> OrderItemIds
        {
            get { return orderItemIds; }
            set { orderItemIds = value; }
        }
    }
}
