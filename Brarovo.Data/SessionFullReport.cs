/*
 * Event carrying an HTML report text for a department and date, with an optional session id.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
  [DataClass("SessionFullReport")]
  public class SessionFullReport : BrarovoEvent
  {
    // Идентификатор сессии. Может быть null.
    private Guid? sessionId;

    private string htmlText;

    protected SessionFullReport()
    {
    }

    public SessionFullReport(Guid id, DepartmentEntity department, DateTime date, Guid? sessionId, string htmlText) : base(id, department, date)
    {
      this.sessionId = sessionId;
      this.htmlText = htmlText;
    }

    /// <summary>
    /// Passes only id and date to the base; sessionId and htmlText stay null.
    /// </summary>
    public SessionFullReport(Guid id, DateTime date) : base(id, date)
    {
    }

    public Guid? SessionId
    {
      get { return sessionId; }
      set { sessionId = value; }
    }

    public string HtmlText
    {
      get { return htmlText; }
      set { htmlText = value; }
    }
  }
}
