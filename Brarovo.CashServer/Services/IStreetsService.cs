using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders.Common;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// Сервис, позволяющий работать со справочником улиц.
    /// </summary>
    public interface IStreetsService
    {
        /// <summary>
        /// Loads every non-deleted street into memory, so cost grows with the size of the
        /// directory.
        /// </summary>
        [Obsolete("Use db search (fts) instead of loading data into ram")]
        IEnumerable<IStreetEntity> GetAllNotDeleted();    
        /// <summary>
        /// Builds a street entity for the given city.
        /// </summary>
        IStreetEntity GetNewStreet(string name, ICity city);

        /// <summary>
        /// Создает билдер для новой улицы.
        /// </summary>
        /// <param name="id"> Идентификатор новой улицы. </param>
        /// <param name="name"> Название улицы. </param>
        /// <param name="city"> Город, в котором находится улица. </param>
        /// <returns> Билдер для создания новой улицы. </returns>
        IStreetBuilder CreateStreet(Guid id, string name, ICity city);

        /// <summary>
        /// Создает билдер для новой улицы.
        /// </summary>
        /// <param name="id"> Идентификатор новой улицы. </param>
        /// <param name="name"> Название улицы. </param>
        /// <returns> Билдер для создания новой улицы. </returns>
        IStreetBuilder CreateStreet(Guid id, string name);
    }
}
