using System.ComponentModel;
using Brarovo.CashServer.Services.DataExchange.Serialization.Wcf;
using JetBrains.Annotations;


namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Элемент внешних данных
    /// </summary>
    [ValueObject]
    public sealed class ExternalDataItem
    {       
        /// <summary>
        /// Данные, отображаемые для Касира (пустая строка - удалить данные, null - данные не менялись)
        /// </summary>
        [CanBeNull, DefaultValue(null)]
        public string Data { get; init; } 

        /// <summary>
        /// Данные видны и Гостю
        /// </summary>
        public bool IsPublic { get; init; }

        /// <summary>
        /// Data keeps a three-state meaning: an empty string deletes the data, while null means the
        /// data did not change. Because of this, an empty string must not be normalised to null or
        /// the other way round.
        /// </summary>
        public ExternalDataItem() {}

        public ExternalDataItem(bool isPublic, [CanBeNull] string data)
        {
            this.IsPublic = isPublic;
            this.Data = data;
        }
    }
}
