using System;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data.AgentTasks
{
    /// <summary>
    /// Состояние принтера
    /// </summary>
    public sealed class PrinterStateResult : AgentOkDeviceResult
    {
        /// <summary>
        /// Only the deserializer fills these flags, because there is no public constructor.
        /// </summary>
        [Obsolete]
        private PrinterStateResult()
        {
        }

        /// <summary>
        /// Принтер готов к печати
        /// </summary>
        public bool ReadyForPrint { get; private set; }

        /// <summary>
        /// В принтере нет бумаги
        /// </summary>
        public bool NoPaperError { get; private set; }

        /// <summary>
        /// Открыта крышка принтера
        /// </summary>
        public bool CoverOpenError { get; private set; }

        /// <summary>
        /// Принтер не подключен
        /// </summary>
        public bool NotConnectedError { get; private set; }
    }
}
