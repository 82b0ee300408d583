using System;
using System.Xml.Linq;
using Brarovo.Common;
using Brarovo.Data;
using Brarovo.Framework.Common.Print.VirtualTape.Encoders;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data.AgentTasks
{
    /// <summary>
    /// Задача для печати текста.
    /// </summary>
    public sealed class PrintTextTask : CashRegisterTask
    {
        private string text;
        private XElement document;

        /// <summary>
        /// .ctor
        /// </summary>
        /// <param name="id">ID задачи</param>
        /// <param name="deviceId">ID ККТ</param>
        /// <param name="cashier">Кассир, выполнивший операцию</param>
        /// <param name="document">XML-представление для печати</param>
        public PrintTextTask(Guid? id, Guid? deviceId, IUser cashier, XElement document)
            : base(
                true,
                id,
                deviceId)
        {
            // The document reference is kept as given, and Text is computed only once, from its
            // state at construction.
            CashierName = cashier?.Name ?? string.Empty;
            this.document = document;
            CashierId = cashier?.Id ?? Guid.Empty;
            CashierTaxpayerId = cashier?.TaxpayerIdNumber ?? string.Empty;

            // Агент должен уметь работать с кассами, которые умеют печатать только строки в юникоде
            text = MarkupEncoderFactory.XmlToAgentStringEncoder.Encode(document, true);
        }

        private PrintTextTask()
        {
        }

        public string Text
        {
            get
            {
                return text;
            }
        }

        public XElement Document
        {
            get
            {
                return document;
            }
        }
    }
}
