/*
 * Adapts the running WPF application to IApplicationHelper. It reports the resource assembly's
 * file path and hands mutex release to SingleInstance and shutdown to Application.Current. The
 * automation-peer flag is fixed at construction and only read back.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.PublicFrameworkGateway;

namespace IxteMex.Common.Ui
{
    /// <summary>
    /// Реализация интерфейса вспомогательных функций запуска wpf-приложения.
    /// </summary>
    public class WpfApplicationHelper : IApplicationHelper
    {
        private readonly bool useUiAutomationPeer;

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="useUiAutomationPeerPeer">Использовать ли конкретную реализацию IUiAutomationPeerMethods.</param>
        public WpfApplicationHelper(bool useUiAutomationPeerPeer)
        {
            useUiAutomationPeer = useUiAutomationPeerPeer;
        }

        /// <summary>
        /// Location of Application.ResourceAssembly, the assembly that holds the application's
        /// resources.
        /// </summary>
        public string FileName => Application.ResourceAssembly.Location;

        public bool UseUiAutomationPeer => useUiAutomationPeer;

        public void CloseSingleInstanceMutex()
        {
            // Delegates to SingleInstance, which owns the single-instance mutex.
            SingleInstance.CloseSingleInstanceMutex();
        }

        public void Shutdown()
        {
            // Shuts down the current Application object.
            Application.Current.Shutdown();
        }
    }
}
