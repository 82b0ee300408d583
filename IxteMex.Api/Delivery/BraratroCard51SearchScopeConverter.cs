/*
 * Converts the search-scope enum between Dto.BraratroCard51SearchScopeDto and
 * Data.Payments.BraratroCard51SearchScope through two lookup tables. One table is written out and
 * the other is derived from it by DictionaryHelper.Invert, so a pair added to DtoToApi serves both
 * directions.
 */
using System.Collections.Generic;
using Brarovo.Framework.Common;
using Dto = Brarovo.Data;

namespace IxteMex.Api.Delivery
{
    internal static class BraratroCard51SearchScopeConverter
    {
        public static Data.Payments.BraratroCard51SearchScope ToApi(this Dto.BraratroCard51SearchScopeDto braratroCard51SearchScopeDto)
        {
            // The Dictionary indexer throws KeyNotFoundException for a value that has no entry in
            // DtoToApi.
            return DtoToApi[braratroCard51SearchScopeDto];
        }

        public static Dto.BraratroCard51SearchScopeDto ToDto(this Data.Payments.BraratroCard51SearchScope braratroCard51SearchScope)
        {
            return ApiToDto[braratroCard51SearchScope];
        }

        private static readonly Dictionary<Dto.BraratroCard51SearchScopeDto, Data.Payments.BraratroCard51SearchScope> DtoToApi = new Dictionary<Dto.BraratroCard51SearchScopeDto, Data.Payments.BraratroCard51SearchScope>
        {
            {Dto.BraratroCard51SearchScopeDto.PHONE, Data.Payments.BraratroCard51SearchScope.Phone},
            {Dto.BraratroCard51SearchScopeDto.CARD_NUMBER, Data.Payments.BraratroCard51SearchScope.CardNumber},
            {Dto.BraratroCard51SearchScopeDto.CARD_TRACK, Data.Payments.BraratroCard51SearchScope.CardTrack},
            {Dto.BraratroCard51SearchScopeDto.PAYMENT_TOKEN, Data.Payments.BraratroCard51SearchScope.PaymentToken}

        };

        /// <summary>
        /// Must stay declared after DtoToApi, because static fields initialize in text order and
        /// moving it up would pass null to Invert.
        /// </summary>
        private static readonly Dictionary<Data.Payments.BraratroCard51SearchScope, Dto.BraratroCard51SearchScopeDto> ApiToDto =
            DictionaryHelper.Invert(DtoToApi);
    }
}
