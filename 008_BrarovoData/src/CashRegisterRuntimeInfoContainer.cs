using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Контейнер для информации о времени жизни состояний касс.
    /// </summary>
    [DataClass("CashRegisterRuntimeInfoContainer")]
    public class CashRegisterRuntimeInfoContainer : CachedEntity
    {
        /// <summary>
        /// Both fields stay null after the id-only constructor, so readers must handle a container
        /// that has neither a device id nor runtime info.
        /// </summary>
        private Guid? deviceId;
        private CashRegisterRuntimeInfo runtimeInfo;

        #region Constructors
        /// <summary>
        /// Служебный конструктор. Не используйте
        /// </summary>
        protected CashRegisterRuntimeInfoContainer() {}

        /// <summary>
        /// Создает экземпляр контейнера для информации о времени жизни состояний касс.
        /// </summary>
        /// <param name="id">Id кассы</param>
        /// <param name="deviceId">Id физической кассы</param>
        /// <param name="runtimeInfo">Информация о времени жизни состояний касс</param>
        public CashRegisterRuntimeInfoContainer(Guid id, Guid? deviceId, CashRegisterRuntimeInfo runtimeInfo)
            : base(id)
        {
            // The base id identifies the cash register, while deviceId identifies the physical
            // register; the two are stored separately and are not checked against each other.
            this.deviceId = deviceId;
            this.runtimeInfo = runtimeInfo;
        }

        /// <summary>
        /// Создает экземпляр контейнера для информации о времени жизни состояний касс.
        /// </summary>
        /// <param name="id">Id кассы</param>
        public CashRegisterRuntimeInfoContainer(Guid id)
            : base(id)
        {
        }
        #endregion

        /// <summary>
        /// Id физической кассы
        /// </summary>
        public Guid? DeviceId
        {
            get { return deviceId; }
            set { deviceId = value; }
        }

        /// <summary>
        /// Информация о времени жизни состояний касс
        /// </summary>
        public CashRegisterRuntimeInfo RuntimeInfo
        {
            get { return runtimeInfo; }
            set { runtimeInfo = value; }
        }

    }
}
