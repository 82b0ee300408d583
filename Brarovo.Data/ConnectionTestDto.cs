/*
 * Groups a list of ConnectionTest results under a CRM id string.
 */
using System.Collections.Generic;

using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
  [DataClass("ConnectionTestDto")]
  public class ConnectionTestDto
  {
    private string crmId;
    /// <summary>
    /// Readonly and created with the object, with no setter on ConnectionTests, so callers add to
    /// this list instead of replacing it; a new instance starts empty.
    /// </summary>
    [NotNullField, NotNull, HasDefaultValue] private readonly List<ConnectionTest> connectionTests = new List<ConnectionTest>();

    public ConnectionTestDto()
    {
    }

    public ConnectionTestDto(string crmId)
    {
      this.crmId = crmId;
    }

    public List<ConnectionTest> ConnectionTests {
      get { return connectionTests; }
    }

    public string CrmId {
      get { return crmId; }
      set { crmId = value; }
    }
  }
}
