/*
 * Base class for department-like entities that adds CRM, EGAIS, schedule, business-day and
 * operational-day settings on top of the corporate entity fields. Subclasses call
 * ReadDepartmentEntityFields from their own conversion code. That method reads the corporate
 * fields first and then overwrites the department settings from the RMS source. Until it runs,
 * both day-settings fields hold the initial values built in their field initializers.
 */
using System;
using Brarovo.CashServer.Data.Entities.CashServerEntities;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Localization;
using Brarovo.Data;
using Brarovo.Data.Decimals;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using DayOfWeek = System.DayOfWeek;
using CorporatedEntity = Brarovo.CashServer.Data.Entities.CashServerEntities.CorporatedEntity;

namespace Brarovo.CashServer.Data
{
    public abstract class DepartmentEntity : CorporatedEntity, IDepartmentEntity
    {
        #region Fields

        /// <summary>
        /// Initial values used until ReadDepartmentEntityFields replaces them with the values
        /// carried by the source.
        /// </summary>
        private BusinessDateSettings businessDateSettings = new BusinessDateSettings(new DayTime(360));
        private OperationalDaySettings operationalDaySettings = new OperationalDaySettings(new DayTime(1380), true);

        #endregion

        #region Properties

        /// <summary>
        /// Идентификатор отделения в CRM-подсистеме.
        /// </summary>
        public string CrmId { get; private set; }

        /// <summary>
        /// Настройки ЕГАИС для отделения.
        /// </summary>
        public IEgaisSettings EgaisSettings { get; private set; }

        /// <summary>
        /// Информация о недельном расписании.
        /// </summary>
        public WeekScheduleInfo WeekScheduleInfo { get; private set; }

        /// <summary>
        /// Настройки рабочего дня отделения.
        /// </summary>
        public BusinessDateSettings BusinessDateSettings
        {
            get => businessDateSettings;
            private set => businessDateSettings = value;
        }

        /// <summary>
        /// Настройки операционного дня отделения
        /// </summary>
        public OperationalDaySettings OperationalDaySettings
        {
            get => operationalDaySettings;
            private set => operationalDaySettings = value;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Reads the corporate-entity fields first, then the department-specific ones. Subclasses
        /// such as Department call this as their entire conversion.
        /// </summary>
        protected void ReadDepartmentEntityFields(Brarovo.Data.DepartmentEntity source, IDeserializationContext cache)
        {
            ReadCorporatedEntityFields(source, cache);

            CrmId = source.CrmId;
            // Becomes null when the source has no EGAIS connection settings. Otherwise the source
            // settings are wrapped in a new EgaisSettings.
            EgaisSettings = source.EgaisConnectionsSettings != null ? new EgaisSettings(source.EgaisConnectionsSettings) : null;
            // Becomes null when the source has no internal schedule.
            WeekScheduleInfo = source.ScheduleInternal?.WeekScheduleInfo;
            // Replaces the initial day settings with whatever the source carries for business and
            // operational days.
            BusinessDateSettings = source.BusinessDateSettings;
            OperationalDaySettings = source.OperationalDaySettings;
        }

        #endregion
    }
}
