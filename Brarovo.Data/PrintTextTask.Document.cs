using System;
using System.Xml.Linq;

namespace Brarovo.Data
{
    public partial class PrintTextTask
    {
        /// <summary>
        /// The text together with the markup document it was made from.
        /// </summary>
        public PrintTextTask(bool success, Guid? id, Guid? deviceId, XElement document, string text)
            : this(success, id, deviceId, text)
        {
            Document = document;
        }

        /// <summary>
        /// The markup document of the text; null when only the text was given.
        /// </summary>
        public XElement Document { get { return document; } private init { document = value; } }

        // Named as the server's own PrintTextTask, read under this task's exchange name, names it.
        private XElement document;
    }
}
