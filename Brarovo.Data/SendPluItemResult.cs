/*
 * Reports the outcome for one uploaded PLU item: the same kind of nullable item id that
 * SendPluItem carries, plus an integer status and its text. Its parameterless constructor is
 * public, unlike the other PLU types here, so it can be created empty and then filled through its
 * setters.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
  [DataClass("SendPluItemResult")]
  public class SendPluItemResult
  {
    Guid? pluItemId;
    int pluStatus;
    string pluStatusDescription;

    public SendPluItemResult() { }

    public SendPluItemResult(Guid? pluItemId, int pluStatus, string pluStatusDescription) {
      this.pluItemId = pluItemId;
      this.pluStatus = pluStatus;
      this.pluStatusDescription = pluStatusDescription;
    }

    public Guid? PluItemId
    {
      get
      {
        return pluItemId;
      }
      set
      {
        pluItemId = value;
      }
    }

    public int PluStatus
    {
      get { return pluStatus; }
      set { pluStatus = value; }
    }

    public string PluStatusDescription
    {
      get { return pluStatusDescription; }
      set { pluStatusDescription = value; }
    }
  }
}
