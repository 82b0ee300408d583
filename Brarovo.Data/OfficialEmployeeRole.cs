using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Role of an official employee (signer) of a legal person.
    /// </summary>
    [DataClass("OfficialEmployeeRole")]
    public enum OfficialEmployeeRole
    {
    }
}
