using System;
using Brarovo.Data;
using Brarovo.Framework.Common.Print.VirtualTape;
using Brarovo.Framework.Data;
using System.Xml.Linq;

namespace Brarovo.CashServer.Services.Data.FrontAgentMessages
{
    /// <summary>
    /// Печать текста документа
    /// </summary>
    public class PrintTextTask : CashRegisterTask
    {
        private readonly string text;
        private readonly XElement document;

        /// <summary>
        /// Текст документа
        /// </summary>
        public string Text
        {
            get { return text; }
        }

        /// <summary>
        /// Документ для печати
        /// </summary>
        public XElement Document
        {
            get { return document; }
        }

        /// <summary>
        /// The id is taken from the caller rather than generated here. Success is always true.
        /// </summary>
        public PrintTextTask(Guid? id, Guid? deviceId, IUser cashier, XElement document)
            : base(true, id, deviceId)
        {
            CashierName = cashier?.Name ?? String.Empty;
            this.document = document;
            CashierId = cashier != null ? cashier.Id : Guid.Empty;
            CashierTaxpayerId = cashier?.TaxpayerIdNumber ?? String.Empty;
            // The text is encoded from the document once, at construction; both fields are
            // readonly, so Text cannot drift from Document later. A null document goes straight to
            // the encoder.
            text = Framework.Common.Print.VirtualTape.Encoders.MarkupEncoderFactory.XmlToAgentStringEncoder.Encode(document, true);
        }

        // используется для сериализации также может быть использован в сервисных провайдерах в друких проектах
        // ReSharper disable once UnusedMember.Local
        private PrintTextTask() {}
    }
}
