/*
 * Describes a payment-sum entry screen: a money input state, an upper limit, an optional bonus sum
 * with its own visibility flag, an exact-sum flag and OK-button availability.
 */
using System;

using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.BraratroCard51
{
    public interface IBraratroCard51PaymentModel : IDisposable
    {
        decimal MaxPaymentSum { get; }
        /// <summary>
        /// Nullable, so having no bonus sum is kept apart from a bonus sum of zero; ShowBonusesSum
        /// controls display on its own.
        /// </summary>
        decimal? BonusesSum { get; }
        bool ShowBonusesSum { get; }
        IMoneyValueInputModel SumNumpadState { get; }
        bool SetExactSum { get; }
        bool IsOkButtonEnabled { get; }
    }
}
