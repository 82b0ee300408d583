/*
 * Holds a restaurant's two salary check flags, which ConvertFrom reads from the RMS salary
 * settings together with the common persisted fields.
 */
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities
{
    /// <summary>
    /// Настройки зарплаты ресторана.
    /// </summary>
    [ServerRootEntity]
    public sealed class SalarySettings : ServerEntity, IRmsAssignable<Brarovo.Data.SalarySettings>, ISalarySettings
    {
        /// <summary>
        /// Both flags stay false until ConvertFrom runs; the getters below only expose them.
        /// </summary>
        private Boolean strictDepartmentCheck;
        private Boolean strictScheduleCheck;

        public bool StrictDepartmentCheck
        {
            get { return strictDepartmentCheck; }
        }

        public bool StrictScheduleCheck
        {
            get { return strictScheduleCheck; }
        }

        /// <summary>
        /// Overwrites both flags on every call, so a repeated conversion reflects the latest
        /// source.
        /// </summary>
        public void ConvertFrom(Brarovo.Data.SalarySettings source, IDeserializationContext cache)
        {
            this.ReadPersistedEntityFields(source);
            this.strictDepartmentCheck = source.StrictDepartmentCheck;
            this.strictScheduleCheck = source.StrictScheduleCheck;
        }
    }
}
