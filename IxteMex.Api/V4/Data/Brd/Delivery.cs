extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using IxteMexApiV4::IxteMex.Api.V4.Data.Brd;
namespace IxteMex.Api.V4.Data.Brd
{
  using System;
  using System.Runtime.Serialization;
  using System.Security.Permissions;
  using IxteMex.Api.V4.Data.Organization;
  using IxteMexApiV4::IxteMex.Api.V4.Data.Organization;
  using IxteMex.Api.V4.Data.Orders;
  using IxteMexApiV4::IxteMex.Api.V4.Data.Orders;
  using IxteMex.Api.V4.Data.Security;
  using IxteMexApiV4::IxteMex.Api.V4.Data.Security;
  using IxteMex.Api.Data;
  using IxteMex.Api.V4.Data.Organization.Sections;
  using IxteMexApiV4::IxteMex.Api.V4.Data.Organization.Sections;

  /// <summary>
  /// <para>Доставка</para>
  /// <para>Добавлен в 4.1.0.915</para>
  /// </summary>
  [Serializable]
  internal sealed class Delivery : Entity, IDelivery, ISerializable
  {
    /// <summary>
    /// Creates a delivery with only its identity. Value fields start at their defaults, for example
    /// Number 0 and CreateTime DateTime.MinValue, until they are filled in.
    /// </summary>
    public Delivery(Guid id)
      : base(id)
    {
    }


    /// <summary>
    /// <para>ID в ресторане, сгенерировавшем доставку. Не изменяется при синхронизации доставок между ресторанами</para>
    /// <para>Добавлен в 4.1.0.915</para>
    /// </summary>
    public Nullable<Guid> SourceId { get; set; }

    /// <summary>
    /// <para>Заказ доставки</para>
    /// <para>Добавлен в 4.1.0.915</para>
    /// </summary>
    public IDeliveryOrder Order { get; set; }

    /// <summary>
    /// <para>О клиенте</para>
    /// <para>Добавлен в 4.1.0.915</para>
    /// </summary>
    public IClient Client { get; set; }

    /// <summary>
    /// <para>Номер доставки в ресторане</para>
    /// <para>Добавлен в 4.1.0.915</para>
    /// </summary>
    public Int32 Number { get; set; }

    /// <summary>
    /// <para>Курьер</para>
    /// <para>Добавлен в 4.1.0.915</para>
    /// </summary>
    public IUser Courier { get; set; }

    /// <summary>
    /// <para>Диспетчер доставок</para>
    /// <para>Добавлен в 4.1.0.915</para>
    /// </summary>
    public IUser DeliveryOperator { get; set; }

    /// <summary>
    /// <para>Курьер был назначен вручную из пользовательского интерфейса</para>
    /// <para>Добавлен в 4.1.0.915</para>
    /// </summary>
    public Boolean IsCourierSelectedManually { get; set; }

    /// <summary>
    /// <para>Статус доставки</para>
    /// <para>Добавлен в 4.1.0.915</para>
    /// </summary>
    public DeliveryStatus Status { get; set; }

    /// <summary>
    /// <para>Причина отмены доставки</para>
    /// <para>Добавлен в 4.1.0.915</para>
    /// </summary>
    public IDeliveryCancelCause CancelCause { get; set; }

    /// <summary>
    /// <para>Время отмены</para>
    /// <para>Добавлен в 4.1.0.915</para>
    /// </summary>
    public Nullable<DateTime> CancelTime { get; set; }

    /// <summary>
    /// <para>Номер телефона</para>
    /// <para>Добавлен в 4.1.0.915</para>
    /// </summary>
    public String Phone { get; set; }

    /// <summary>
    /// <para>Адрес электронный почты</para>
    /// <para>Добавлен в 4.1.0.915</para>
    /// </summary>
    public String Email { get; set; }

    /// <summary>
    /// <para>Комментарий к доставке</para>
    /// <para>Добавлен в 4.1.0.915</para>
    /// </summary>
    public String Comment { get; set; }

    /// <summary>
    /// <para>Адрес</para>
    /// <para>Добавлен в 4.1.0.915</para>
    /// </summary>
    public IAddress Address { get; set; }

    /// <summary>
    /// <para>Время создания доставки (время ресторана)</para>
    /// <para>Добавлен в 4.1.0.915</para>
    /// </summary>
    public DateTime CreateTime { get; set; }

    /// <summary>
    /// <para>Расчетное время доставки заказа (время ресторана)</para>
    /// <para>Добавлен в 4.1.0.915</para>
    /// </summary>
    public DateTime ExpectedDeliverTime { get; set; }

    /// <summary>
    /// <para>Время получения оператором заказа от клиента (время ресторана)</para>
    /// <para>Добавлен в 4.1.0.915</para>
    /// </summary>
    public Nullable<DateTime> ConfirmTime { get; set; }

    /// <summary>
    /// <para>Время формирования счета, печати чеков доставки, отправки КДС заказа, назначения курьера (время ресторана)</para>
    /// <para>Добавлен в 4.1.0.915</para>
    /// </summary>
    public Nullable<DateTime> BillTime { get; set; }

    /// <summary>
    /// <para>Время контрольного или фискального чека (время ресторана)</para>
    /// <para>Добавлен в 4.1.0.915</para>
    /// </summary>
    public Nullable<DateTime> PrintTime { get; set; }

    /// <summary>
    /// <para>Время отправки курьера на доставку заказа (время ресторана)</para>
    /// <para>Добавлен в 4.1.0.915</para>
    /// </summary>
    public Nullable<DateTime> SendTime { get; set; }

    /// <summary>
    /// <para>Фактическое время доставки (время ресторана)</para>
    /// <para>Добавлен в 4.1.0.915</para>
    /// </summary>
    public Nullable<DateTime> ActualDeliverTime { get; set; }

    /// <summary>
    /// <para>Заказ закрыт (время ресторана)</para>
    /// <para>Добавлен в 4.1.0.915</para>
    /// </summary>
    public Nullable<DateTime> CloseTime { get; set; }

    /// <summary>
    /// <para>Расчетное время окончания готовки блюд, входящих в доставку (время ресторана)</para>
    /// <para>Добавлен в 4.1.0.915</para>
    /// </summary>
    public Nullable<DateTime> PredictedCookingCompleteTime { get; set; }

    /// <summary>
    /// <para>Расчетное время доставки (для карты привязки курьеров)</para>
    /// <para>Добавлен в 4.1.0.915</para>
    /// </summary>
    public Nullable<DateTime> PredictedDeliveryTime { get; set; }

    /// <summary>
    /// <para>Счет аннулирован, требуется повторная печать</para>
    /// <para>Добавлен в 4.1.0.915</para>
    /// </summary>
    public Boolean IsPrintedBillActual { get; set; }

    /// <summary>
    /// <para>Время доставки</para>
    /// <para>Добавлен в 4.1.0.915</para>
    /// </summary>
    public Nullable<TimeSpan> Duration { get; set; }

    /// <summary>
    /// <para>Флаг, обозначающий проблему с доставкой</para>
    /// <para>Добавлен в 4.1.0.915</para>
    /// </summary>
    public Boolean HasProblem { get; set; }

    /// <summary>
    /// <para>Комментарий к проблеме, если она есть у доставки</para>
    /// <para>Добавлен в 4.1.0.915</para>
    /// </summary>
    public String ProblemComment { get; set; }

    /// <summary>
    /// <para>Номер для идентификации во внешних системах.</para>
    /// <para>Добавлен в 5.4.0.1031</para>
    /// </summary>
    public String SourceKey { get; set; }

    /// <summary>
    /// <para>Оплачивается ли доставка каждой персоной</para>
    /// <para>Добавлен в 6.3.x.y</para>
    /// </summary>
    public Boolean SplitBetweenPersons { get; set; }

    /// <summary>
    /// <para>Количество персон, которые оплачивают доставку</para>
    /// <para>Добавлен в 6.3.x.y</para>
    /// </summary>
    public Int32 PersonsCount { get; set; }

    /// <summary>
    /// <para>
    /// Возвращает маркетинговый источник доставки, определяющий,
    /// каким образом клиент нашел ресторан
    /// Возвращает null, если маркетинговый источник не указан.
    /// </para>
    /// <para>Добавлен в 6.4.x.y</para>
    /// </summary>
    public IMarketingSource MarketingSource { get; set; }

    /// <summary>
    /// <para>Широта геопозиции клиента в градусах</para>
    /// <para>Добавлен в 5.7.x.y</para>
    /// </summary>
    public Nullable<Double> Latitude { get; set; }

    /// <summary>
    /// <para>Долгота геопозиции клиента в градусах</para>
    /// <para>Добавлен в 5.7.x.y</para>
    /// </summary>
    public Nullable<Double> Longitude { get; set; }

    /// <summary>
    /// <para>Позиция доставки в маршруте курьера</para>
    /// <para>Добавлен в 6.2.x.y</para>
    /// </summary>
    public Nullable<Int32> IndexInCourierRoute { get; set; }

    /// <summary>
    /// <para>Является ли клиент аутентифицированным в braratroNet</para>
    /// <para>Добавлен в 6.3.x.y</para>
    /// </summary>
    public Boolean IsCustomerAuthorizedInBraratroNet { get; set; }

    /// <summary>
    /// <para>Является ли клиент аутентифицированным в braratroBiz</para>
    /// <para>Добавлен в 6.3.x.y</para>
    /// </summary>
    public Boolean IsCustomerAuthorizedInBraratroBiz { get; set; }

    /// <summary>
    /// <para>Ревизия записи при синхронизации</para>
    /// <para>Добавлен в 5.7.x.y</para>
    /// </summary>
    public Int32 Revision { get; set; }

    #region ISerializable
    /// <summary>
    /// Deserialization constructor called by the formatter. All keys written in GetObjectData must
    /// be read back by the same name. Adding a key makes older streams without it throw
    /// SerializationException on load.
    /// </summary>
    private Delivery(SerializationInfo info, StreamingContext context)
      : base((Guid)info.GetValue("Id", typeof(Guid)))
    {
      // SourceId is nullable, so a stored null comes back as null rather than Guid.Empty.
      SourceId = (Nullable<Guid>)info.GetValue("SourceId", typeof(Nullable<Guid>));
      // Order, Client, Courier, DeliveryOperator, CancelCause, Address and MarketingSource are
      // saved as full object graphs. Each runtime type must be serializable.
      Order = (IDeliveryOrder)info.GetValue("Order", typeof(IDeliveryOrder));
      Client = (IClient)info.GetValue("Client", typeof(IClient));
      Number = (Int32)info.GetValue("Number", typeof(Int32));
      Courier = (IUser)info.GetValue("Courier", typeof(IUser));
      DeliveryOperator = (IUser)info.GetValue("DeliveryOperator", typeof(IUser));
      IsCourierSelectedManually = (Boolean)info.GetValue("IsCourierSelectedManually", typeof(Boolean));
      Status = (DeliveryStatus)info.GetValue("Status", typeof(DeliveryStatus));
      CancelCause = (IDeliveryCancelCause)info.GetValue("CancelCause", typeof(IDeliveryCancelCause));
      // All optional time stamps are read as Nullable<DateTime>, so an unset step stays null
      // instead of becoming DateTime.MinValue.
      CancelTime = (Nullable<DateTime>)info.GetValue("CancelTime", typeof(Nullable<DateTime>));
      Phone = (String)info.GetValue("Phone", typeof(String));
      Email = (String)info.GetValue("Email", typeof(String));
      Comment = (String)info.GetValue("Comment", typeof(String));
      Address = (IAddress)info.GetValue("Address", typeof(IAddress));
      // CreateTime and ExpectedDeliverTime are not nullable. Unset values round-trip as
      // DateTime.MinValue.
      CreateTime = (DateTime)info.GetValue("CreateTime", typeof(DateTime));
      ExpectedDeliverTime = (DateTime)info.GetValue("ExpectedDeliverTime", typeof(DateTime));
      ConfirmTime = (Nullable<DateTime>)info.GetValue("ConfirmTime", typeof(Nullable<DateTime>));
      BillTime = (Nullable<DateTime>)info.GetValue("BillTime", typeof(Nullable<DateTime>));
      PrintTime = (Nullable<DateTime>)info.GetValue("PrintTime", typeof(Nullable<DateTime>));
      SendTime = (Nullable<DateTime>)info.GetValue("SendTime", typeof(Nullable<DateTime>));
      ActualDeliverTime = (Nullable<DateTime>)info.GetValue("ActualDeliverTime", typeof(Nullable<DateTime>));
      CloseTime = (Nullable<DateTime>)info.GetValue("CloseTime", typeof(Nullable<DateTime>));
      PredictedCookingCompleteTime = (Nullable<DateTime>)info.GetValue("PredictedCookingCompleteTime", typeof(Nullable<DateTime>));
      PredictedDeliveryTime = (Nullable<DateTime>)info.GetValue("PredictedDeliveryTime", typeof(Nullable<DateTime>));
      IsPrintedBillActual = (Boolean)info.GetValue("IsPrintedBillActual", typeof(Boolean));
      // Duration is nullable, so a missing duration stays distinct from TimeSpan.Zero.
      Duration = (Nullable<TimeSpan>)info.GetValue("Duration", typeof(Nullable<TimeSpan>));
      HasProblem = (Boolean) info.GetValue("HasProblem", typeof (Boolean));
      ProblemComment = (String) info.GetValue("ProblemComment", typeof (String));
      SourceKey = (String)info.GetValue("SourceKey", typeof(String));
      SplitBetweenPersons = (Boolean)info.GetValue("SplitBetweenPersons", typeof(Boolean));
      PersonsCount = (Int32)info.GetValue("PersonsCount", typeof(Int32));
      MarketingSource = (IMarketingSource)info.GetValue("MarketingSource", typeof(IMarketingSource));
      // Latitude and Longitude are saved separately. Each one may be null on its own.
      Latitude = (Nullable<Double>)info.GetValue("Latitude", typeof(Nullable<Double>));
      Longitude = (Nullable<Double>)info.GetValue("Longitude", typeof(Nullable<Double>));
      // IndexInCourierRoute stays null when the delivery is not placed in a route, so it is never
      // confused with position 0.
      IndexInCourierRoute = (Nullable<Int32>)info.GetValue("IndexInCourierRoute", typeof(Nullable<Int32>));
      IsCustomerAuthorizedInBraratroNet = (Boolean)info.GetValue("IsCustomerAuthorizedInBraratroNet", typeof(Boolean));
      IsCustomerAuthorizedInBraratroBiz = (Boolean)info.GetValue("IsCustomerAuthorizedInBraratroBiz", typeof(Boolean));
      // Revision is read last, but order is irrelevant because entries are looked up by name.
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
      // The Id must be written, because the constructor reads it first to build the base Entity.
      info.AddValue("Id", Id);
      info.AddValue("SourceId", SourceId);
      info.AddValue("Order", Order);
      info.AddValue("Client", Client);
      info.AddValue("Number", Number);
      info.AddValue("Courier", Courier);
      info.AddValue("DeliveryOperator", DeliveryOperator);
      info.AddValue("IsCourierSelectedManually", IsCourierSelectedManually);
      info.AddValue("Status", Status);
      info.AddValue("CancelCause", CancelCause);
      info.AddValue("CancelTime", CancelTime);
      info.AddValue("Phone", Phone);
      info.AddValue("Email", Email);
      info.AddValue("Comment", Comment);
      info.AddValue("Address", Address);
      info.AddValue("CreateTime", CreateTime);
      info.AddValue("ExpectedDeliverTime", ExpectedDeliverTime);
      info.AddValue("ConfirmTime", ConfirmTime);
      info.AddValue("BillTime", BillTime);
      info.AddValue("PrintTime", PrintTime);
      info.AddValue("SendTime", SendTime);
      info.AddValue("ActualDeliverTime", ActualDeliverTime);
      info.AddValue("CloseTime", CloseTime);
      info.AddValue("PredictedCookingCompleteTime", PredictedCookingCompleteTime);
      info.AddValue("PredictedDeliveryTime", PredictedDeliveryTime);
      info.AddValue("IsPrintedBillActual", IsPrintedBillActual);
      info.AddValue("Duration", Duration);
      info.AddValue("HasProblem", HasProblem);
      info.AddValue("ProblemComment", ProblemComment);
      info.AddValue("SourceKey", SourceKey);
      info.AddValue("SplitBetweenPersons", SplitBetweenPersons);
      info.AddValue("PersonsCount", PersonsCount);
      info.AddValue("MarketingSource", MarketingSource);
      info.AddValue("Latitude", Latitude);
      info.AddValue("Longitude", Longitude);
      info.AddValue("IndexInCourierRoute", IndexInCourierRoute);
      info.AddValue("IsCustomerAuthorizedInBraratroNet", IsCustomerAuthorizedInBraratroNet);
      info.AddValue("IsCustomerAuthorizedInBraratroBiz", IsCustomerAuthorizedInBraratroBiz);
      // Every property of the class is written here. A property left out would be lost across the
      // process boundary, and its read in the constructor would throw.
      info.AddValue("Revision", Revision);
    }
    #endregion
  }
}
