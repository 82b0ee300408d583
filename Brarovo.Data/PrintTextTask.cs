/*
 * A cash register task that carries a text string, passing the success flag, id and device id to
 * CashRegisterTask and storing only the text itself.
 */
using System;

using Brarovo.Framework.Data;

namespace Brarovo.Data {

    [DataClass("PrintTextTask")]
    public partial class PrintTextTask : CashRegisterTask {

        private string text;

        protected PrintTextTask() { }

        public PrintTextTask(bool success, System.Guid? id, System.Guid? deviceId, string text) : base(success, id, deviceId) {

            this.text = text;
        }

        public string Text {
            get { return text; }
            set { text = value; }
        }
    }
}
