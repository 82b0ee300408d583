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
  /// <para>Улица</para>
  /// <para>Добавлен в 5.4_00976</para>
  /// </summary>
  [Serializable]
  internal sealed class Street : Entity, IStreet, ISerializable
  {
    /// <summary>
    /// Creates a street with only its identity. City stays null until it is assigned.
    /// </summary>
    public Street(Guid id)
      : base(id)
    {
    }


    /// <summary>
    /// <para>Наименование</para>
    /// <para>Добавлен в 5.4_00976</para>
    /// </summary>
    public String Name { get; set; }

    /// <summary>
    /// <para>Активна ли улица</para>
    /// <para>Добавлен в 5.4_00976</para>
    /// </summary>
    public Boolean IsActive { get; set; }

    ///<summary>
    /// <para>Город, в котором находится улица</para>
    /// <para>Добавлен в 5.4_00976</para>
    ///</summary>
    public ICity City { get; set; }

    /// <summary>
    /// <para>Ревизия записи при синхронизации</para>
    /// <para>Добавлен в 5.7.x.y</para>
    /// </summary>
    public Int32 Revision { get; set; }

    #region ISerializable
    /// <summary>
    /// Deserialization constructor. Entries are read by name, and a key missing from older data
    /// throws SerializationException.
    /// </summary>
    private Street(SerializationInfo info, StreamingContext context)
      : base((Guid)info.GetValue("Id", typeof(Guid)))
    {
      Name = (String)info.GetValue("Name", typeof(String));
      IsActive = (Boolean)info.GetValue("IsActive", typeof(Boolean));
      // City is stored as an object graph. Streets that share one city in the same stream come
      // back sharing one City instance.
      City = (ICity)info.GetValue("City", typeof(ICity));
      Revision = (Int32)info.GetValue("Revision", typeof(Int32));
    }

    /// <summary>
    /// The link demand limits direct callers to code that holds the serialization formatter
    /// permission.
    /// </summary>
    [SecurityPermission(SecurityAction.LinkDemand, SerializationFormatter = true)]
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      // The null check is done before any AddValue, so no partial data is written.
      if (info == null)
      {
        throw new ArgumentNullException("info");
      }
      info.AddValue("Id", Id);
      info.AddValue("Name", Name);
      info.AddValue("IsActive", IsActive);
      info.AddValue("City", City);
      info.AddValue("Revision", Revision);
    }
    #endregion
  }
}
