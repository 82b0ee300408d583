/*
 * Lists the locks each terminal holds and lets an operator clear one terminal's locks. Update
 * reads the locks grouped by terminal from the lock service and builds one model per terminal,
 * with the local main cash terminal marked available at once. It stores these models, then checks
 * each other terminal's availability on a background task. Resetting needs a confirmation and a
 * permission check, is logged with the authorizing user, and is followed by a refresh. Disposing
 * the controller cancels the token shared by the availability checks, so checks that have not yet
 * started are not run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using log4net;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common;
using Brarovo.Data;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Maintenance;
using IxteMex.Controllers.Core;
using IxteMex.Localization.Resources;

namespace IxteMex.Controllers.Maintenance {
    internal sealed class ManualResetLocksController : Controller {
        private readonly IManualResetLocksModel model;
        private readonly ILockServiceDebugInfoProvider lockServiceInfo;

        /// <summary>
        /// One token is shared by every availability check and is cancelled only when the
        /// controller is disposed.
        /// </summary>
        private readonly CancellationTokenSource cts = new CancellationTokenSource();

        public ManualResetLocksController(IManualResetLocksModel model, ILockServiceDebugInfoProvider lockServiceInfo) {
            if (model == null) throw new ArgumentNullException("model");
            if (lockServiceInfo == null) throw new ArgumentNullException("lockServiceInfo");

            this.model = model;
            this.lockServiceInfo = lockServiceInfo;

            Events.RefreshManualLocksResetTerminalsList += (s, e) => Update();
            Events.ResetTerminalLocks += Events_ResetTerminalLocks;

            AddDisposable(Disposable.Create(() => {
                this.cts.Cancel();
            }));

            Update();
        }

        private void Events_ResetTerminalLocks(object sender, ModelEventArgs<ITerminalLocksModel> e) {
            string message = string.Format(EmergencyOperationsLocalResources.ManualResetLocksConfirmation,
                e.Model.Terminal.FriendlyName);
            // Declining here ends the reset before any permission prompt.
            if (!MessageBox.ShowOkCancel(message, CommonUILocalResources.Confirm))
                return;

            var result = MessageBox.ShowCheckPermission(Permission.CAN_AUTHORIZE_EMERGENCY_CANCEL, true, false);
            // A null result ends the reset, so nothing is logged or changed.
            if (result == null)
                return;

            Log.WarnFormat("Resetting locks of terminal {0} ({1}), authorized by {2}",
                e.Model.Terminal.FriendlyName, e.Model.Terminal.Id, result.User.Name);

            lockServiceInfo.ResetLocksAndRollbackEntities(e.Model.Terminal.Id, e.Model.LockedEntityIds);
            // Rebuilds the list from the lock service, so the reset terminal shows its state after
            // the reset.
            Update();
        }

        void Update() {
            // Sorting on a bool puts false before true, so the main cash entry comes last.
            var items = lockServiceInfo
                .GetLocksByTerminals()
                .Select(x => CreateTerminalLocksModel(x.Key, x.Value))
                .OrderBy(x => x.IsMainCash);

            model.Items.Set(items);
            // The main cash entry was already set available when it was created, so only other
            // terminals with agent addresses are checked.
            model.Items.Where(item => !item.IsMainCash && item.AgentAddresses != null).ForEach(UpdateTerminalAvailability);
        }

        ITerminalLocksModel CreateTerminalLocksModel(Guid terminalId, IReadOnlyCollection<Guid> lockedEntityIds) {
            if (terminalId == Guid.Empty) throw new ArgumentOutOfRangeException("terminalId");
            if (lockedEntityIds == null) throw new ArgumentNullException("lockedEntityIds");

            var terminal = Services.ServerEntities.Get<ITerminal>(terminalId);
            var agent = Services.ServerEntities.TryGet<IAgent>(terminal.AgentId);
            // The main cash entry is the terminal that equals the model's local terminal.
            bool isMainCash = terminal == model.LocalTerminal;

            var result = ModelFactory.GetTerminalLocks(terminal, agent, lockedEntityIds, isMainCash);
            if (isMainCash) {
                result.IsAvailable = true;
            }

            return result;
        }

        void UpdateTerminalAvailability(ITerminalLocksModel item) {
            // The check runs on the thread pool. The continuation sets the result on the
            // synchronization context captured when this method is called.
            Task.Run(() => Services.MainCash.IsTerminalAvailable(item.Agent), this.cts.Token)
                .ContinueWith(task => item.IsAvailable = task.Result, TaskScheduler.FromCurrentSynchronizationContext());
        }
    }
}
