/*
 * A document identifier made of a number string and a date, whose Number setter refuses null.
 */
using System;
using Brarovo.Framework.Data;
using Brarovo.Framework.Attributes;


namespace Brarovo.Data {
  /// <summary>
  /// Идентификатор документа
  /// </summary>
  [DataClass( "EdiDocumentIdentifier" )]
  public class EdiDocumentIdentifier {
    /// <summary>
    /// Starts as an empty string, so an instance from the parameterless constructor never holds
    /// null here. Only the setter checks for null, while the public constructor stores its argument
    /// directly.
    /// </summary>
    [NotNullField, HasDefaultValue] private string number = "";
    private DateTime date;

    /// <summary>
    /// Leaves Number empty and Date at DateTime's default value.
    /// </summary>
    protected EdiDocumentIdentifier() {}

    public EdiDocumentIdentifier(string number, DateTime date) {
      this.number = number;
      this.date = date;
    }

    public string Number {
      get { return number; }
      set {
        if (value == null) {
          throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
        }

        number = value;
      }
    }

    public DateTime Date {
      get { return date; }
      set { date = value; }
    }
  }
}
