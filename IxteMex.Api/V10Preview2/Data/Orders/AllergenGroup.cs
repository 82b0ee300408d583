/*
 * Carries an allergen group's Code and Name as a serializable value that writes and restores both
 * strings by key name.
 */
extern alias IxteMexApiV10;
using System;
using System.Security.Permissions;
using System.Runtime.Serialization;
using IxteMexApiV10::IxteMex.Api.Data.Orders;


namespace IxteMex.Api.V10Preview2.Data.Orders
{
    using IxteMexApiV10::IxteMex.Api;
  [Serializable]
  internal sealed class AllergenGroup : IAllergenGroup
  {
    public AllergenGroup() { }

    public string Code { get; set; }

    public string Name { get; set; }

    /// <summary>
    /// Reads the same keys GetObjectData writes. A missing key makes GetValue throw, and a null
    /// string round-trips as null.
    /// </summary>
    private AllergenGroup(SerializationInfo info, StreamingContext context)
    {
      Code = (string) info.GetValue("Code", typeof(string));
      Name = (string) info.GetValue("Name", typeof(string));
    }

    /// <summary>
    /// LinkDemand requires the immediate caller to hold SerializationFormatter permission when code
    /// access security is enforced.
    /// </summary>
    [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      if (info == null) throw new ArgumentNullException("info");
      info.AddValue("Code", Code);
      info.AddValue("Name", Name);
    }
  }
}
