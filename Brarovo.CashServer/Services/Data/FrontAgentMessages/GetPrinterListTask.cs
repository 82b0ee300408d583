using System;
using System.Collections.Generic;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data.FrontAgentMessages
{
    /// <summary>
    /// Задача для запроса списка принтеров
    /// </summary>
    public class GetPrinterListTask : AgentConfigTask
    {
        private List<string> printerNamesFilter;

        /// <summary>
        /// The list is held by reference, so later changes to the caller's list show up in the
        /// task. A null filter is allowed here, and what it means is left to the agent.
        /// </summary>
        public List<string> PrinterNamesFilter
        {
            get { return printerNamesFilter; }
            set { printerNamesFilter = value; }
        }

        /// <summary>
        /// Флаг нужно ли запрашивать у устройств принтера их точные возможности (при queryCapabilities == true).
        /// </summary>
        private bool isRequestDeviceCapabilities;

        /// <summary>
        /// Свойство, возвращающее или устанавливающее флаг нужно ли запрашивать у устройств принтера их точные возможности (при queryCapabilities == true).
        /// </summary>
        public bool IsRequestDeviceCapabilities
        {
            get { return isRequestDeviceCapabilities; }
            set { isRequestDeviceCapabilities = value; }
        }

        // используется для сериализации также может быть использован в сервисных провайдерах в друких проектах
        // ReSharper disable once UnusedMember.Local
        protected GetPrinterListTask() { }

        /// <summary>
        /// This overload leaves the filter null and the capabilities flag false unless they are set
        /// afterwards.
        /// </summary>
        public GetPrinterListTask(bool success, Guid? id, Guid? deviceId) : base(success, id, deviceId)  {}

        /// <summary>
        /// This always builds a new id with success set to true and no device id, so the request is
        /// not bound to any one device.
        /// </summary>
        public GetPrinterListTask(List<string> printerNamesFilter, bool isRequestDeviceCapabilities)
            : base(true, Guid.NewGuid(), null)
        {
            PrinterNamesFilter = printerNamesFilter;
            IsRequestDeviceCapabilities = isRequestDeviceCapabilities;
        }
    }
}
