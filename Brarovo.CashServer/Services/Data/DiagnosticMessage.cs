/*
 * Immutable diagnostic message that holds its text, sender, checker identifier and message type.
 * All four are set once by the constructor and are read back through get-only properties.
 */
using System;
using Brarovo.CashServer.Services.DataExchange.Serialization.Wcf;

namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Объект, хранящий диагностическое сообщение
    /// </summary>
    [ValueObject]
    public sealed class DiagnosticMessage
    {
        private readonly string text;
        private readonly string sender;
        private readonly string checkerId;
        private readonly MessageType type;
        
        /// <summary>
        /// Text, sender and checkerId must be non-null, and a null one throws ArgumentNullException
        /// naming that argument. The checks run in that order, so if text and sender are both null
        /// the exception names text. Empty strings pass, and type is stored without any check.
        /// </summary>
        public DiagnosticMessage(string text, string sender, string checkerId, MessageType type)
        {
            if (text == null)
            {
                throw new ArgumentNullException("text");
            }
            if (sender == null)
            {
                throw new ArgumentNullException("sender");
            }
            if (checkerId == null)
            {
                throw new ArgumentNullException("checkerId");
            }
            this.text = text;
            this.sender = sender;
            this.checkerId = checkerId;
            this.type = type;
        }
        
        /// <summary>
        /// Текст сообщения
        /// </summary>
        public string Text
        {
            get { return text; }
        }
        
        /// <summary>
        /// Автор сообщения
        /// </summary>
        public string Sender
        {
            get { return sender; }
        }
        
        /// <summary>
        /// Идентификатор типа сообщения
        /// </summary>
        public string CheckerId
        {
            get { return checkerId; }
        }
        
        /// <summary>
        /// Тип сообщения
        /// </summary>
        public MessageType Type
        {
            get { return type; }
        }
    }
}
