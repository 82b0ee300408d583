namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Информация о состоянии звонка
    /// </summary>
    public interface ICallInfo
    {
        /// <summary>
        /// Id звонка
        /// </summary>
        int CallId { get; }
        /// <summary>
        /// Номер телефона
        /// Если звонок внутренний(три значные цифры), возвращает имя оператора если он есть 
        /// </summary>
        string PhoneNumber { get; }
        /// <summary>
        /// Номер принявшей линии
        /// Необходимо, чтобы в ПС была соответсвующая линия
        /// Всегда не <see langword="NULL"/> ,если <see cref="CallState"/>==<see cref="IncomingCallState.Connected"/>
        /// Может быть <see langword="NULL"/> если <see cref="CallState"/>==<see cref="IncomingCallState.Diverted"/>
        /// </summary>
        string ParentLineName { get; }
        /// <summary>
        /// Состояние звонка
        /// </summary>
        IncomingCallState CallState { get; }
        /// <summary>
        /// Возвращает телефон или внутренний номер оператора, если в <see cref="CallState"/> текущий, или предыдущий оператор.
        /// Если в <see cref="CallState"/> - сторонний оператор или операторов нет - возвращает null
        /// </summary>
        string ConnectedLine { get; }
        /// <summary>
        /// Возвращает id агента, который принял звонок. Если агентов нет - возвращает null
        /// </summary>
        System.Guid? ConnectedAgentId { get; }
    }
}
