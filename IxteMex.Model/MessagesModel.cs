/*
 * Mirrors the messages service in one shared, read-only list. Each batch of changes from the
 * service is moved onto the UI dispatcher and handed to the internal collection.
 */
using System;
using System.ComponentModel.Composition;
using System.Reactive.Linq;
using Brarovo.CashServer.Services;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using Brarovo.Framework.Common;

namespace IxteMex.Model
{
    [Export(typeof(IMessagesModel))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    [PartMetadata(ModelInfo.ModelName, typeof(MessagesModel))]
    internal sealed class MessagesModel : DisposableModelBase<MessagesModel>, IMessagesModel
    {
        private readonly ObservableCollectionEx<IMessage> messages = new ObservableCollectionEx<IMessage>();

        public IReadOnlyObservableCollection<IMessage> Messages { get { return messages.ReadOnlyView; } }

        public MessagesModel()
        {
            // The subscription is registered through AddDisposable, so its lifetime is tied to the
            // model.
            AddDisposable(Services.Messages.Changes
                .ObserveOn(UiDispatcher.DispatcherScheduler)
                .Where(_ => !IsDisposed)
                .Subscribe(newMessages => messages.Set(newMessages)));
        }
    }
}
