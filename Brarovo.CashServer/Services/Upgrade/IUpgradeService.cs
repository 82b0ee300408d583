namespace Brarovo.CashServer.Services.Upgrade
{
    /// <summary>
    /// Watches the server's upgrade state once initialized.
    /// </summary>
    public interface IUpgradeService
    {
        void Init();

        ServerUpgradeStatus ServerStatus { get; }
    }
}
