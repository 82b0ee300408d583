using System;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Город
    /// </summary>
    public interface ICity : IServerEntity
    {
        /// <summary>
        /// Имя
        /// </summary>
        String Name { get; }

        /// <summary>
        /// Код для телефонных номеров
        /// </summary>
        String PhoneCodes { get; }

        /// <summary>
        /// Внешний Id
        /// </summary>
        String ExternalId { get; }
    }
}
