using System;
using System.Windows.Media;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common.Currency;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.QuickPayment;

namespace IxteMex.Model.QuickPayment
{
    /// <summary>
    /// A button of the quick payment panel: pays the order with its payment type, for the sum the
    /// configuration defines or, without one, for what the order still owes. The button is
    /// titled with the payment type's name and shows the defined sum, if any.
    /// </summary>
    internal sealed class QuickPaymentButtonModel : IQuickPaymentButtonModel
    {
        public QuickPaymentButtonModel(decimal? definedSum, IPaymentType paymentType, Brush background, Brush foreground)
        {
            if (paymentType == null)
                throw new ArgumentNullException(nameof(paymentType));

            DefinedSum = definedSum;
            PaymentType = paymentType;
            Background = background;
            Foreground = foreground;
        }

        public Brush Foreground { get; }

        public Brush Background { get; }

        public string Title => PaymentType.Name;

        public string Sum => DefinedSum.HasValue ? DefinedSum.Value.MoneyToString() : string.Empty;

        public decimal? DefinedSum { get; }

        public IPaymentType PaymentType { get; }
    }
}
