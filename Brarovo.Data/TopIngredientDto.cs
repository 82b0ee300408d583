/*
 * Carries one row of a product stock listing: product group name, product id, name and number,
 * store name, and the current and minimum levels. The public constructor sets every value, and
 * setters can replace them. Both levels are nullable, so a row may lack either one. The product id
 * is nullable as well.
 */
using System;
using Brarovo.Framework.Attributes;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("TopIngredientDto")]
    public class TopIngredientDto
    {
        #region Constructors

        protected TopIngredientDto() { }

        public TopIngredientDto(string productGroupName, Guid? productId, string productName, string productNum, string storeName, decimal? currentLevel, decimal? minimumLevel)
        {
            this.productGroupName = productGroupName;
            this.productId = productId;
            this.productName = productName;
            this.productNum = productNum;
            this.storeName = storeName;
            this.currentLevel = currentLevel;
            this.minimumLevel = minimumLevel;
        }

        #endregion

        private string productGroupName;
        public string ProductGroupName
        {
            get { return productGroupName; }
            set { productGroupName = value; }
        }

        private Guid? productId;
        public Guid? ProductId
        {
            get { return productId; }
            set { productId = value; }
        }

        private string productName;
        public string ProductName
        {
            get { return productName; }
            set { productName = value; }
        }

        private string productNum;
        public string ProductNum
        {
            get { return productNum; }
            set { productNum = value; }
        }

        private string storeName;
        public string StoreName
        {
            get { return storeName; }
            set { storeName = value; }
        }

        /// <summary>
        /// Nullable decimal. In C#, comparing it with MinimumLevel yields false when either side is
        /// null; for example, null &lt; 5 is false. Code that compares the levels must handle
        /// missing values on its own.
        /// </summary>
        private decimal? currentLevel;
        public decimal? CurrentLevel
        {
            get { return currentLevel; }
            set { currentLevel = value; }
        }

        private decimal? minimumLevel;
        public decimal? MinimumLevel
        {
            get { return minimumLevel; }
            set { minimumLevel = value; }
        }
    }
}
