/*
 * Holds a magnetic card as a settable value, and is disposable.
 */
using System;
using Brarovo.CashServer.Services;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces {
    public interface IMagnetCardListenerModel : IDisposable {
        GeneralCard Card { get; set; }
    }
}
