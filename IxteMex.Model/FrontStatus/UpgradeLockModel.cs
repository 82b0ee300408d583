using System;
using System.Linq;
using System.Reactive.Linq;
using System.Windows;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Upgrade;
using Brarovo.Data;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.FrontStatus;
using Brarovo.Framework.Common;

namespace IxteMex.Model.FrontStatus
{
    internal sealed class UpgradeLockModel: DisposableModelBase<UpgradeLockModel>, IUpgradeLockModel
    {
        // значение таймаута по-умолчанию должно совпадать с UpgradeSettingsProvider.UpgradeSettingsFakeDefault.DefaultExpectedRmsUpgradeDuration на сервере
        private static readonly TimeSpan DefaultExpectedRmsUpgradeDuration = TimeSpan.FromHours(4);

        private static readonly DependencyPropertyKey ShowRmsUpgradeTimeoutWarningPropertyKey =
            RegisterReadOnly((UpgradeLockModel o) => o.ShowRmsUpgradeTimeoutWarning);

        public static readonly DependencyProperty ShowRmsUpgradeTimeoutWarningProperty =
            ShowRmsUpgradeTimeoutWarningPropertyKey.DependencyProperty;

        public bool ShowRmsUpgradeTimeoutWarning
        {
            get { return (bool)GetValue(ShowRmsUpgradeTimeoutWarningProperty); }
            private set { SetValue(ShowRmsUpgradeTimeoutWarningPropertyKey, value); }
        }

        public UpgradeLockModel()
        {
            // A null server setting falls back to the four-hour default.
            var timeout = Services.ServerEntities.GetSingleton<IServerUpgradeSettings>().ExpectedRmsUpgradeDuration ?? DefaultExpectedRmsUpgradeDuration;

            // Each distinct connection state change gets a running index, so later and earlier
            // changes can be compared; Publish/RefCount shares one upstream subscription between
            // both branches.
            var connectionChanged = Services.RmsConnection.CurrentState
                .Select(x => x.Item1 == ConnectionStatus.Connected)
                .DistinctUntilChanged()
                .Select((hasConnection, index) => new { HasConnection = hasConnection, Index = index })
                .Publish()
                .RefCount();

            // A disconnect index is emitted only after the timeout has elapsed.
            var showWarningCounting = connectionChanged
                //сигналы об установлении соединения игнорируются
                .Where(x => !x.HasConnection)
                .Select(x => x.Index)
                //после обрыва соединения отсчет переносится на заданное время
                .Delay(timeout)
                //-1 - при запуске у нас нет соединения
                .StartWith(-1);

            // A reconnect index is emitted at once.
            var hideWarningTriggered = connectionChanged
                //сигналы об обрыве соединения игнорируются
                .Where(x => x.HasConnection)
                .Select(x => x.Index)
                //-1 - при запуске у нас есть соединение
                .StartWith(-1);

            // показ предупреждения, если, начиная с последнего появления нашей формы, отсчет 
            // последнего показа предыдущего предупреждения завершился позже, чем начался отсчет последнего
            // появления формы
            AddDisposable(showWarningCounting.CombineLatest(hideWarningTriggered, (showIndex, hideIndex) => showIndex > hideIndex)
                .ObserveOn(UiDispatcher.DispatcherScheduler)
                .Subscribe(showWarning => ShowRmsUpgradeTimeoutWarning = showWarning));
        }
    }
}
