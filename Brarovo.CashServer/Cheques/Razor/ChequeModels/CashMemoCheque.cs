using System;
using Brarovo.CashServer.Services.Data.Orders;
using IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;

namespace Brarovo.CashServer.Cheques.Razor.ChequeModels
{
    /// <see cref="ICashMemoCheque"/>
    internal sealed class CashMemoCheque : CashChequeBase, ICashMemoCheque
    {
        #region init

        /// <see cref="CashMemoCheque"/>
        private CashMemoCheque(ConvertContext context, IChequeCommonInfo commonInfo, ICashChequeInfo chequeInfo, IBaseOrder order)
            : base(commonInfo, chequeInfo)
        {
            // Uses the same context as the common and cash data, so shared entities map to single
            // instances.
            this.Order = context.ConvertOrGetConverted(order);
        }

        /// <summary>
        /// Создать кастомную модель из необходимых данных
        /// </summary>
        /// <exception cref="ArgumentNullException"><paramref name="chequeCommonData"/> or <paramref name="cashChequeData"/> or <paramref name="order"/> is <see langword="null"/>.</exception>
        /// <remarks>
        /// Хак, так как мы не можем convert data привести к ChequeCommonData,
        /// Так как конвертятся все свойства, а не только привязанные к интерфейсу.
        /// </remarks>
        internal static ICashMemoCheque Create(ChequeCommonData chequeCommonData, CashChequeData cashChequeData, IBaseOrder order)
        {
            if (chequeCommonData == null)
                throw new ArgumentNullException(nameof(chequeCommonData));

            if (cashChequeData == null)
                throw new ArgumentNullException(nameof(cashChequeData));

            if (order == null)
                throw new ArgumentNullException(nameof(order));

            // Both data objects are converted through this one context before the constructor
            // runs.
            var context = new ConvertContext();
            return new CashMemoCheque(context, context.Convert(chequeCommonData), context.Convert(cashChequeData), order);
        }

        #endregion init

        #region ICashMemoCheque implementation

        /// <see cref="ICashMemoCheque.Order"/>
        public IOrder Order { get; }

        #endregion ICashMemoCheque implementation
    }
}
