/*
 * Cash register task that carries a block of text to print, optionally together with an XML
 * document.
 */
using System;
using System.Xml.Linq;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
  [DataClass("PrintTextTask")]
  public class PrintTextTask : CashRegisterTask {
    private string text;

    protected PrintTextTask() {
    }

    public PrintTextTask(bool success, Guid? id, Guid? deviceId, string text)
      : base(success, id, deviceId) {
      this.text = text;
    }

    public string Text {
      get {
        return text;
      }
      set {
        text = value;
      }
    }

    /// <summary>
    /// Chains to the text-only constructor first, then sets Document. The other public constructor
    /// leaves Document null.
    /// </summary>
    public PrintTextTask(bool success, Guid? id, Guid? deviceId, XElement document, string text)
      : this(success, id, deviceId, text) {
      Document = document;
    }

    /// <summary>
    /// The private init accessor lets only this class set it, during construction.
    /// </summary>
    public XElement Document { get; private init; }
  }
}
