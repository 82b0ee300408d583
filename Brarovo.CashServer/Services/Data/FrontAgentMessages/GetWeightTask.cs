using System;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data.FrontAgentMessages
{
    /// <summary>
    /// Задача для получения текущего значения веса
    /// </summary>
    public class GetWeightTask : ScaleRegisterTask
    {
        // используется для сериализации также может быть использован в сервисных провайдерах в друких проектах
        // ReSharper disable once UnusedMember.Local
        protected GetWeightTask() {}

        /// <summary>
        /// This adds no fields to the scale base; the request is fully identified by the id and
        /// device id.
        /// </summary>
        public GetWeightTask(bool success, Guid? id, Guid? deviceId) : base(success, id, deviceId) {}
    }
}
