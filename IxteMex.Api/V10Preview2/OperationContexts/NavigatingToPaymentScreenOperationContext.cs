/*
 * Lets a plugin read and set the cheque additional info of a payment screen context while the
 * payment screen is being opened. Each read and each write converts between the API type and the
 * internal type. Warning 612 (use of obsolete members) is disabled for the file.
 */
extern alias IxteMexApiV10;
#pragma warning disable 612

namespace IxteMex.Api.V10Preview2.OperationContexts
{
    using IxteMexApiV10::IxteMex.Api;
    using System;
    using Extensions;

    internal sealed partial class NavigatingToPaymentScreenOperationContext : IxteMex.Api.Extensions.DisconnectableMarshalByRefObject, IxteMexApiV10::IxteMex.Api.OperationContexts.INavigatingToPaymentScreenOperationContext
    {
        private readonly Brarovo.CashServer.Services.Api.PaymentScreenContext context;

        #region Constructors

        public NavigatingToPaymentScreenOperationContext(Brarovo.CashServer.Services.Api.PaymentScreenContext context)
        {
            // A null context is rejected here because every property access reads it.
            if (context == null)
                throw new ArgumentNullException(nameof(context));

            this.context = context;
        }

        #endregion

        #region IOperationContext members

        IxteMexApiV10::IxteMex.Api.Data.Payments.ChequeAdditionalInfo IxteMexApiV10::IxteMex.Api.OperationContexts.INavigatingToPaymentScreenOperationContext.ChequeAdditionalInfo
        {
            get => context.ChequeAdditionalInfo.ConvertToApi();
            set
            {
                // Validation against the context's cash register runs before conversion, so a
                // rejected value leaves the stored info unchanged.
                Editors.EditSessionWriter.CheckChequeAdditionalInfo(context.CashRegister, value);
                context.ChequeAdditionalInfo = value.ConvertFromApi();
            }
        }
        #endregion
    }
}
