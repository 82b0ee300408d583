using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.SerializationContexts;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Интерфейс, описывающий базовые временные параметры на уровне ресторанной сети (Corporation),
    /// подсети ресторанной сети (CorporateEntity), точек продаж (Department).
    /// </summary>
    public interface IDepartmentEntity : IServerEntity, ICorporatedEntity
    {
        /// <summary>
        /// CrmId
        /// </summary>
        string CrmId { get; }

        /// <summary>
        /// Настройки ЕГАИС.
        /// </summary>
        IEgaisSettings EgaisSettings { get; }

        /// <summary>
        /// Настройки учётного дня.
        /// </summary>
        WeekScheduleInfo WeekScheduleInfo { get; }

        /// <summary>
        /// Временные параметры учётного дня.
        /// </summary>
        BusinessDateSettings BusinessDateSettings { get; }

        /// <summary>
        /// Временные параметры операционного дня.
        /// </summary>
        OperationalDaySettings OperationalDaySettings { get; }
    }
}
