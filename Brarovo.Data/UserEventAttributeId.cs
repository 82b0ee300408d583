/*
 * A composite identifier made of a date, an optional user event Guid and a name.
 */
using System;

namespace Brarovo.Data {
  [Brarovo.Framework.Data.DataClassAttribute("UserEventAttributeId")]
  public class UserEventAttributeId {
    private DateTime date;
    private Guid? userEvent;
    private string name;
    /// <summary>
    /// Leaves date at its default and the other two fields null.
    /// </summary>
    protected UserEventAttributeId() { }
    public UserEventAttributeId(DateTime date, Guid? userEvent, string name) {
      this.date = date;
      this.userEvent = userEvent;
      this.name = name;
    }
    /// <summary>
    /// Sets only the date; userEvent and name stay null.
    /// </summary>
    public UserEventAttributeId(DateTime date) {
      this.date = date;
    }
    public DateTime Date { get { return date; } set { date = value; } }
    public Guid? UserEvent { get { return userEvent; } set { userEvent = value; } }
    public string Name { get { return name; } set { name = value; } }
  }
}
