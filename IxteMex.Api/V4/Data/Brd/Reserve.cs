extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using IxteMexApiV4::IxteMex.Api.V4.Data.Brd;
namespace IxteMex.Api.V4.Data.Brd
{
  using System;
  using System.Collections.Generic;
  using System.Runtime.Serialization;
  using System.Security.Permissions;

  using IxteMex.Api.V4.Data.Organization;
  using IxteMexApiV4::IxteMex.Api.V4.Data.Organization;
  using IxteMex.Api.V4.Data.Orders;
  using IxteMexApiV4::IxteMex.Api.V4.Data.Orders;
  using IxteMex.Api.Data;
  using IxteMex.Api.V4.Data.Organization.Sections;
  using IxteMexApiV4::IxteMex.Api.V4.Data.Organization.Sections;

  /// <summary>
  /// <para>Бронь столов</para>
  /// <para>Добавлен в 4.1.0.915</para>
  /// </summary>
  [Serializable]
  internal sealed class Reserve : Entity, IReserve, ISerializable
  {
    /// <summary>
    /// Tables starts as an empty list, never null, so callers can add tables right away.
    /// </summary>
    public Reserve(Guid id)
      : base(id)
    {
      Tables = new List<ITable>();
    }


    /// <summary>
    /// <para>Заказ, связанный с бронью</para>
    /// <para>Добавлен в 4.1.0.915</para>
    /// </summary>
    public IOrder Order { get; set; }

    /// <summary>
    /// <para>О клиенте</para>
    /// <para>Добавлен в 4.1.0.915</para>
    /// </summary>
    public IClient Client { get; set; }

    /// <summary>
    /// <para>Время фактического прихода гостей</para>
    /// <para>Добавлен в 4.1.0.915</para>
    /// </summary>
    public Nullable<DateTime> GuestsComingTime { get; set; }

    /// <summary>
    /// <para>Расчетное время начала посадки</para>
    /// <para>Добавлен в 4.1.0.915</para>
    /// </summary>
    public DateTime EstimatedStartTime { get; set; }

    /// <summary>
    /// <para>Комментарий к брони</para>
    /// <para>Добавлен в 4.1.0.915</para>
    /// </summary>
    public String Comment { get; set; }

    /// <summary>
    /// <para>Статус брони</para>
    /// <para>Добавлен в 4.1.0.915</para>
    /// </summary>
    public ReserveStatus Status { get; set; }

    /// <summary>
    /// <para>Столы, связанные с этой бронью</para>
    /// <para>Добавлен в 4.1.0.915</para>
    /// </summary>
    public List<ITable> Tables { get; private set; }

    /// <summary>
    /// <para>Количество гостей</para>
    /// <para>Добавлен в 5.0.x.y</para>
    /// </summary>
    public Int32 GuestsCount { get; set; }

    /// <summary>
    /// <para>Ожидаемое время пребывания гостей, для которых была сделана бронь</para>
    /// <para>Добавлен в 5.0.x.y</para>
    /// </summary>
    public TimeSpan Duration { get; set; }

    /// <summary>
    /// <para>Будет ли отправляться какие-либо пуш уведомления клиенту</para>
    /// <para>Добавлен в 5.4.0.1020</para>
    /// </summary>
    public Boolean ShouldRemind { get; set; }


    #region ISerializable

    /// <summary>
    /// Deserialization constructor called by the formatter. Tables is replaced with the list stored
    /// in the stream, so the empty list from the public constructor is not used here.
    /// </summary>
    private Reserve(SerializationInfo info, StreamingContext context)
      : base((Guid) info.GetValue("Id", typeof(Guid)))
    {
      Order = (IOrder)info.GetValue("Order", typeof(IOrder));
      Client = (IClient)info.GetValue("Client", typeof(IClient));
      GuestsComingTime = (Nullable<DateTime>)info.GetValue("GuestsComingTime", typeof(Nullable<DateTime>));
      EstimatedStartTime = (DateTime)info.GetValue("EstimatedStartTime", typeof(DateTime));
      Comment = (String)info.GetValue("Comment", typeof(String));
      Status = (ReserveStatus) info.GetValue("Status", typeof (ReserveStatus));
      // Tables is saved as a List<ITable>, so every table's runtime type must be serializable. A
      // null list saved would come back as null, which breaks the empty-list rule from the public
      // constructor.
      Tables = (List<ITable>)info.GetValue("Tables", typeof(List<ITable>));
      GuestsCount = (Int32) info.GetValue("GuestsCount", typeof (Int32));
      // Duration is not nullable, so an unset duration round-trips as TimeSpan.Zero.
      Duration = (TimeSpan) info.GetValue("Duration", typeof (TimeSpan));
      ShouldRemind = (Boolean) info.GetValue("ShouldRemind", typeof (Boolean));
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
      info.AddValue("Order", Order);
      info.AddValue("Client", Client);
      info.AddValue("GuestsComingTime", GuestsComingTime);
      info.AddValue("EstimatedStartTime", EstimatedStartTime);
      info.AddValue("Comment", Comment);
      info.AddValue("Status", Status);
      // The list object itself is stored, so element order and duplicate tables are kept as they
      // are.
      info.AddValue("Tables", Tables);
      info.AddValue("GuestsCount", GuestsCount);
      info.AddValue("Duration", Duration);
      info.AddValue("ShouldRemind", ShouldRemind);
    }
    #endregion
  }
}
