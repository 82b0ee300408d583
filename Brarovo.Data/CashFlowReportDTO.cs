/*
 * Holds the figures of a cash-flow report in six dictionaries. Two are nested, keyed by
 * CashFlowCategory and then by Account, and four are keyed by Account alone. Each dictionary is
 * created by its field initializer and exposed only through a getter. Callers therefore fill and
 * read the same instances in place, and can never replace them or get null. Key lookups depend on
 * the equality that Account and CashFlowCategory define.
 */
using System.Collections.Generic;
using Brarovo.Framework.Common.Collections;
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Schema;
using Brarovo.Common.Localization;
using Brarovo.ServerAPI;

using LinqDataContext=System.Data.Linq.DataContext;
using Brarovo.Data;


namespace Brarovo.Data {
    /// <summary>
    /// Отчёт о движении средств.
    /// </summary>
    [DataClass("CashFlowReportDTO")]
    public partial class CashFlowReportDTO {
    
        partial void InitFields();

    
        /// <summary>
        /// The outer key is the category and the inner key is the account. An inner dictionary must
        /// be created and added before the first sum for a new category is stored, because nothing
        /// here creates it on demand.
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private readonly Dictionary<CashFlowCategory,Dictionary<Account,decimal>> positiveSums = new Dictionary<CashFlowCategory,Dictionary<Account,decimal>>();


        /// <summary>
        /// Положительные суммы по счетам.
        /// </summary>
        public Dictionary<CashFlowCategory,Dictionary<Account,decimal>> PositiveSums{
            get{
                return this.positiveSums;
            }
        }


        /// <summary>
        /// Same layout as positiveSums. Amounts for one category and account are stored here apart
        /// from positiveSums, so this object does not net the two against each other.
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private readonly Dictionary<CashFlowCategory,Dictionary<Account,decimal>> negativeSums = new Dictionary<CashFlowCategory,Dictionary<Account,decimal>>();


        /// <summary>
        /// Отрицательные суммы по счетам.
        /// </summary>
        public Dictionary<CashFlowCategory,Dictionary<Account,decimal>> NegativeSums{
            get{
                return this.negativeSums;
            }
        }


        /// <summary>
        /// Dictionary rejects a null key, so sums with no category cannot be stored under a
        /// category in positiveSums and are kept here per account instead.
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private readonly Dictionary<Account,decimal> positiveSumsWithoutCategory = new Dictionary<Account,decimal>();


        /// <summary>
        /// Положительные суммы без категории.
        /// </summary>
        public Dictionary<Account,decimal> PositiveSumsWithoutCategory{
            get{
                return this.positiveSumsWithoutCategory;
            }
        }


        /// <summary>
        /// Counterpart of positiveSumsWithoutCategory for negative amounts, also keyed only by
        /// Account.
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private readonly Dictionary<Account,decimal> negativeSumsWithoutCategory = new Dictionary<Account,decimal>();


        /// <summary>
        /// Отрицательные суммы без категории.
        /// </summary>
        public Dictionary<Account,decimal> NegativeSumsWithoutCategory{
            get{
                return this.negativeSumsWithoutCategory;
            }
        }


        /// <summary>
        /// readonly fixes only the reference. Entries can still be added, changed or removed
        /// through StartBalances.
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private readonly Dictionary<Account,decimal> startBalances = new Dictionary<Account,decimal>();


        /// <summary>
        /// Начальные остатки.
        /// </summary>
        public Dictionary<Account,decimal> StartBalances{
            get{
                return this.startBalances;
            }
        }


        /// <summary>
        /// Filled independently of startBalances. Nothing in this class computes one from the other
        /// or from the sums.
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private readonly Dictionary<Account,decimal> endBalances = new Dictionary<Account,decimal>();


        /// <summary>
        /// Конечные остатки.
        /// </summary>
        public Dictionary<Account,decimal> EndBalances{
            get{
                return this.endBalances;
            }
        }
    }
}
