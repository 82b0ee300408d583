/*
 * Dialog for a time limit on a time-paid order item: Length is nullable so it can hold no value,
 * and Ok records confirmation.
 */
using System;
using Brarovo.CashServer.Services;
using IxteMex.Common.MVCFramework.ModelInterfaces.ValueInput;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    public interface ITimePayServiceTimeLimitEditModel : IDisposable
    {
        bool Ok { get; set; }

        TimeSpan? Length { get; set; }

        bool CanPressOk { get; }

        IOrderItemTimePayServiceModel TimePayService { get; }

        ITimeSpanValueInputModel InputValue { get; }
    }
}
