using System.Xml;
using Brarovo.CashServer.Data;

namespace Brarovo.CashServer.Plugins
{
    /// <summary>
    /// Интерфейс обработчиков, используемых перед печатью
    /// </summary>
    public interface IExternalPrintProcessor
    {
        /// <summary>
        /// Метод обработки перед печатью
        /// </summary>
        /// <param name="device">Устройство печати</param>
        /// <param name="document">Документ со вставками.</param>
        void BeforePrint(PrintingAgentDevice device, XmlDocument document);
    }
}
