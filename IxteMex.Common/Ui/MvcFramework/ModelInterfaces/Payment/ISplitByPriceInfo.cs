/*
 * Split variant whose Sum, read-only in ISplitInfoBase, is set through SetSum together with the
 * IsSpecifiedManually flag.
 */
using System;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment
{
    public interface ISplitByPriceInfo : ISplitInfoBase
    {
        Boolean IsSpecifiedManually { get; }
        void SetSum(Decimal manualSum, Boolean isSpecifiedManually);
    }
}
