/*
 * Input contract exposing a read-only TimeSpan value, a settable default, a reset flag and numpad
 * state.
 */
using IxteMex.Common.CustomControls.Numpad;
using System;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.ValueInput {
    public interface ITimeSpanValueInputModel : IBaseValueInputModel, INumpadStateProvider {
        TimeSpan TimeSpanValue { get; }
        TimeSpan DefaultValue { get; set; }
        bool IsReset { get; }
    }
}
