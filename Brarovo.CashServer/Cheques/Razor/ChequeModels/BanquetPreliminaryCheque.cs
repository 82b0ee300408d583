using System;
using IxteMex.Api.Data.Common;
using IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;
using IReserveModel = IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IReserve;

namespace Brarovo.CashServer.Cheques.Razor.ChequeModels
{
    /// <see cref="IBanquetPreliminaryCheque"/>
    internal sealed class BanquetPreliminaryCheque : ChequeBase, IBanquetPreliminaryCheque
    {
        #region init

        /// <see cref="BanquetPreliminaryCheque"/>
        private BanquetPreliminaryCheque(ConvertContext context, IChequeCommonInfo commonInfo, Services.Data.IReserve banquet)
            : base(commonInfo)
        {
            // Order matters: the base constructor has already run with commonInfo before these
            // checks.
            if (context == null)
                throw new ArgumentNullException(nameof(context));

            if (banquet == null)
                throw new ArgumentNullException(nameof(banquet));

            // Converting through the shared context reuses a model already made for this reserve.
            this.Banquet = context.ConvertOrGetConverted(banquet);
        }

        /// <summary>
        /// Создать кастомную модель из необходимых данных для ПнБ
        /// </summary>
        /// <param name="banquet">Банкет</param>
        /// <exception cref="ArgumentNullException"><paramref name="data"/> or <paramref name="banquet"/> is <see langword="null"/>.</exception>
        /// <remarks>
        /// Хак, так как мы не можем convert data привести к ChequeCommonData,
        /// Так как конвертятся все свойства, а не только привязанные к интерфейсу.
        /// </remarks>
        internal static IBanquetPreliminaryCheque Create(ChequeCommonData data, Services.Data.IReserve banquet)
        {
            if (data == null)
                throw new ArgumentNullException(nameof(data));

            if (banquet == null)
                throw new ArgumentNullException(nameof(banquet));

            // Each model gets a fresh context, so common data and banquet share converted
            // instances only within this one cheque.
            var context = new ConvertContext();
            return new BanquetPreliminaryCheque(context, context.Convert(data), banquet);
        }

        #endregion init

        #region IBanquetPreliminaryCheque implementation

        /// <see cref="IBanquetPreliminaryCheque.Banquet"/>
        public IReserveModel Banquet { get; }

        #endregion IBanquetPreliminaryCheque implementation
    }
}
