using System;
using System.Collections.Generic;
using Brarovo.CashServer.Cheques.Razor.DataModels;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Device;
using Brarovo.CashServer.Services.Data.Orders;
using IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;
using IxteMex.Views.Cheques.Razor.DataModels;
using BillChequeExtensions = Brarovo.CashServer.Cheques.Razor.DataModels.BillChequeExtensions;

namespace Brarovo.CashServer.Cheques.Razor.ChequeModels
{
    /// <see cref="IBillCheque"/>
    internal sealed class BillCheque : ChequeBase, IBillCheque
    {
        #region init

        /// <see cref="BillCheque"/>
        private BillCheque(ConvertContext context, IChequeCommonInfo commonInfo, IBaseOrder order, Lazy<IReadOnlyCollection<ChequeExtensions>> chequeExtensions,
            IEnumerable<ICookingOrderItem> additionalServiceChequeItems, ICashRegisterRuntimeInfo? mainCashRegister)
            : base(commonInfo)
        {
            // Order is converted before the null check on additional items, so a null order fails
            // here or earlier in Create.
            this.Order = context.ConvertOrGetConverted(order);
            this.Extensions = new BillChequeExtensions(chequeExtensions);

            if (additionalServiceChequeItems == null)
            {
                //RepeatBillNumber не используется в чеках сервисных напечатки на разливочных принтерах,
                //чтобы в этих чеках не печаталась строчка с номером пречека
                this.RepeatBillNumber = order.RepeatBillNumber;
            }
            // A null list leaves this null despite the non-null annotation, so templates must
            // check it.
            this.AdditionalServiceChequeInfo = additionalServiceChequeItems == null ? null! : new AdditionalServiceChequeInfo(additionalServiceChequeItems, context);

            // Always created, even without a main register; then every field is null.
            DefaultCashRegister = new CashRegisterInfo(serialNumber: mainCashRegister?.SerialNumber,
                registrationNumber: mainCashRegister?.RegistrationNumber,
                fiscalModuleSerialNumber: mainCashRegister?.FiscalModuleSerialNumber,
                fiscalModuleActivationDate: mainCashRegister?.FiscalModuleActivationDate,
                fiscalModuleExpirationDate: mainCashRegister?.FiscalModuleExpirationDate);
        }

        /// <summary>
        /// Создание модели пречека из необходимых данных
        /// </summary>
        /// <exception cref="ArgumentNullException"><paramref name="data"/> or <paramref name="order"/> or <paramref name="chequeExtensions"/> is <see langword="null"/>.</exception>
        /// <remarks>
        /// Хак, так как мы не можем convert data привести к ChequeCommonData,
        /// Так как конвертятся все свойства, а не только привязанные к интерфейсу.
        /// </remarks>
        internal static IBillCheque Create(ChequeCommonData data, IBaseOrder order, Lazy<IReadOnlyCollection<ChequeExtensions>> chequeExtensions,
            IEnumerable<ICookingOrderItem> additionalServiceChequeItems, ICashRegisterRuntimeInfo? mainCashRegister)
        {
            // additionalServiceChequeItems and mainCashRegister are not checked; null is a valid
            // value for both.
            if (data == null)
                throw new ArgumentNullException(nameof(data));

            if (order == null)
                throw new ArgumentNullException(nameof(order));

            if (chequeExtensions == null)
                throw new ArgumentNullException(nameof(chequeExtensions));

            // One context per cheque keeps repeated entities mapped to single model instances.
            var context = new ConvertContext();
            return new BillCheque(context, context.Convert(data), order, chequeExtensions, additionalServiceChequeItems, mainCashRegister);
        }

        #endregion init

        #region IBillCheque implementation

        /// <see cref="IBillCheque.RepeatBillNumber"/>
        public int RepeatBillNumber { get; }

        /// <see cref="IBillCheque.Order"/>
        public IOrder Order { get; }

        /// <see cref="IBillCheque.Extensions"/>
        public IBillChequeExtensions? Extensions { get; }

        /// <see cref="IBillCheque.AdditionalServiceChequeInfo"/>
        public IAdditionalServiceChequeInfo? AdditionalServiceChequeInfo { get; }

        /// <see cref="IBillCheque.DiscountMarketingCampaigns"/>
        public IDiscountMarketingCampaigns? DiscountMarketingCampaigns => null;

        /// <see cref="IBillCheque.DefaultCashRegister"/>
        public ICashRegisterInfo? DefaultCashRegister { get; }

        #endregion IBillCheque implementation
    }
}
