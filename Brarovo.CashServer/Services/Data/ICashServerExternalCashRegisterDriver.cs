using JetBrains.Annotations;

namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Интерфейс драйвера внешнего модуля драйвера ККМ
    /// </summary>
    public interface ICashServerExternalCashRegisterDriver
    {
        /// <summary>
        /// Driver parameters must not be null.
        /// </summary>
        void SetDriverParameters([NotNull] CashRegisterDriverParameters driverParameters);
    }
}
