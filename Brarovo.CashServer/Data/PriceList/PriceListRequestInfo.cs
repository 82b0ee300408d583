using System;
using Brarovo.CashServer.Services.Data.PriceList;

namespace Brarovo.CashServer.Data.PriceList
{
    /// <summary>
    /// Информация, передаваемая клиентом для получения прайслиста.
    /// </summary>
    public sealed class PriceListRequestInfo : IPriceListRequestInfo
    {
        private readonly DateTime? date;
        /// <summary>
        /// -1 means no price list on the client; the parameterless constructor keeps that value.
        /// </summary>
        private readonly int revision = -1;

        /// <summary>
        /// Создает объект, не содержащий информацию. 
        /// </summary>
        /// <remarks>
        /// Используется для протоколов, когда отсутствует передавать объект <see cref="IPriceListRequestInfo"/>.
        /// </remarks>
        public PriceListRequestInfo()
        {
        }

        /// <summary>
        /// A null date is passed through unchanged.
        /// </summary>
        public PriceListRequestInfo(int revision, DateTime? date)
        {
            this.revision = revision;
            this.date = date;
        }

        /// <summary>
        /// Ревизия прайслистов на клиенте. Если равно -1, значит на клиенте прайслиста не существует.
        /// </summary>
        public int Revision
        {
            get { return revision; }
        }

        /// <summary>
        /// Дата, на которую резолвятся прайслисты.
        /// </summary>
        public DateTime? Date
        {
            get { return date; }
        }
    }
}
