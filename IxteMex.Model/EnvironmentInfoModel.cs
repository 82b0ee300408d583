using System.Windows;
using Brarovo.CashServer.Services.Core;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

namespace IxteMex.Model
{
    /// <summary>
    /// What the front knows of its environment when the models are built: whether the server
    /// (the RMS connection) is available. It is read once here; controllers that need the live
    /// state read the connection status themselves.
    /// </summary>
    internal sealed class EnvironmentInfoModel : DisposableModelBase<EnvironmentInfoModel>, IEnvironmentInfoModel
    {
        private static readonly DependencyPropertyKey IsServerAvailablePropertyKey = RegisterReadOnly(o => o.IsServerAvailable);
        public static readonly DependencyProperty IsServerAvailableProperty = IsServerAvailablePropertyKey.DependencyProperty;

        public EnvironmentInfoModel()
        {
            SetValue(IsServerAvailablePropertyKey, Services.RmsConnection.ConnectionStatus == ConnectionStatus.Connected);
        }

        public bool IsServerAvailable => (bool)GetValue(IsServerAvailableProperty);
    }
}
