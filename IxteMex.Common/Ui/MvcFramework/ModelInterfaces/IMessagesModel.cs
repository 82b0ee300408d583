/*
 * Exposes a read-only observable collection of messages, and is disposable.
 */
using Brarovo.CashServer.Services;
using IxteMex.Common.Ui.Core.Collections;
using System;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces {
    public interface IMessagesModel: IDisposable {
        IReadOnlyObservableCollection<IMessage> Messages { get; }
    }
}
