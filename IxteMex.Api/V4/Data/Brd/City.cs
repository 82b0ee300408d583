/*
 * A city entity with a name and an active flag that survives serialization through ISerializable.
 * GetObjectData writes Id, Name and IsActive under string keys, and the private constructor reads
 * those same keys back, handing Id to the Entity base.
 */
extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using IxteMexApiV4::IxteMex.Api.V4.Data.Brd;
namespace IxteMex.Api.V4.Data.Brd
{
  using System;
  using System.Runtime.Serialization;
  using System.Security.Permissions;
  using IxteMex.Api.Data;

  /// <summary>
  /// <para>Город</para>
  /// <para>Добавлен в 5.4_00976</para>
  /// </summary>
  [Serializable]
  internal sealed class City : Entity, ICity, ISerializable
  {
    public City(Guid id)
      : base(id)
    {
    }


    /// <summary>
    /// <para>Наименование</para>
    /// <para>Добавлен в 5.4_00976</para>
    /// </summary>
    public String Name { get; set; }

    /// <summary>
    /// <para>Активен ли город</para>
    /// <para>Добавлен в 5.4_00976</para>
    /// </summary>
    public Boolean IsActive { get; set; }

    #region ISerializable
    /// <summary>
    /// The formatter calls this during deserialization. Id is read inside the base call because the
    /// base constructor needs it before the other fields are set.
    /// </summary>
    private City(SerializationInfo info, StreamingContext context)
      : base((Guid)info.GetValue("Id", typeof(Guid)))
    {
      Name = (String)info.GetValue("Name", typeof(String));
      IsActive = (Boolean)info.GetValue("IsActive", typeof(Boolean));
    }

    [SecurityPermission(SecurityAction.LinkDemand, SerializationFormatter = true)]
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      if (info == null)
      {
        throw new ArgumentNullException("info");
      }
      // These keys must match the ones read in the deserialization constructor, or restoring the
      // object fails.
      info.AddValue("Id", Id);
      info.AddValue("Name", Name);
      info.AddValue("IsActive", IsActive);
    }
    #endregion
  }
}
