/*
 * The base for stock edit records. It holds the user, the creation time and the last edit time,
 * all set once through the protected constructor and read-only afterwards. The derived classes
 * make a new instance for each edit rather than changing an existing one.
 */
using System;

namespace Brarovo.CashServer.Services.Data.ProductStocks
{
    public abstract class ProductStockEditInfo
    {
        #region Class constructors

        protected ProductStockEditInfo()
        {
        }

        /// <summary>
        /// Checks nothing; each derived constructor checks its own data. The parameterless
        /// constructor leaves Guid.Empty and default DateTime values.
        /// </summary>
        protected ProductStockEditInfo(Guid userId, DateTime createTime, DateTime editTime)
        {
            this.userId = userId;
            this.createTime = createTime;
            this.editTime = editTime;
        }

        #endregion //Class constructors


        #region Public properties

        public DateTime CreateTime => createTime;
        public DateTime EditTime => editTime;
        public Guid UserId => userId;

        #endregion //Public properties

        #region Instance fields

        private readonly Guid userId;
        private readonly DateTime createTime;
        private readonly DateTime editTime;

        #endregion //Instance fields
    }
}
