/*
 * Task asking a cash register to print free text, optionally with an XML document attached. The
 * document overload chains to the text-only constructor and then sets Document, which can be
 * assigned only during construction.
 */
using System;
using System.Xml.Linq;

namespace Brarovo.CashServer.Services.Data.FrontAgentMessages.Extended
{
    public class PrintTextTask : CashRegisterTask
    {
        private string text;

        /// <summary>
        /// The protected empty constructor leaves both the text and Document null.
        /// </summary>
        protected PrintTextTask()
        {
        }

        public PrintTextTask(bool success, Guid? id, Guid? deviceId, string text) : base(success, id, deviceId)
        {
            this.text = text;
        }

        public PrintTextTask(bool success, Guid? id, Guid? deviceId, XElement document, string text) : this(success, id, deviceId, text)
        {
            this.Document = document;
        }

        public string Text
        {
            get
            {
                return this.text;
            }
            set
            {
                this.text = value;
            }
        }

        public XElement Document { get; private init; }
    }
}
