/*
 * Extension methods map card external id types between the DTO enum and the API enum through two
 * static lookup tables; the API-to-DTO table is built from the DTO-to-API table.
 */
using IxteMex.Api.Data.Payments;
using Brarovo.Data;
using System.Collections.Generic;
using Brarovo.Framework.Common;

namespace IxteMex.Api.Delivery
{
	/// <summary>Converts card external id types between server and API representations</summary>
	internal static class BraratroNetCardExternalIdTypeConverter
	{
		private static readonly Dictionary<BraratroNetExternalIdTypeDto, BraratroNetCardExternalIdType> DtoToApi =
			new Dictionary<BraratroNetExternalIdTypeDto, BraratroNetCardExternalIdType>
			{
				{ BraratroNetExternalIdTypeDto.ID, BraratroNetCardExternalIdType.ID },
				{ BraratroNetExternalIdTypeDto.PHONE, BraratroNetCardExternalIdType.PHONE },
				{ BraratroNetExternalIdTypeDto.MAGNET_CARD, BraratroNetCardExternalIdType.MAGNET_CARD },
				{ BraratroNetExternalIdTypeDto.BARCODE, BraratroNetCardExternalIdType.BARCODE }
			};

		/// <summary>
		/// Static field initializers run in textual order, so DtoToApi is already filled when this
		/// line runs; placing it after this field would pass null.
		/// </summary>
		private static readonly Dictionary<BraratroNetCardExternalIdType, BraratroNetExternalIdTypeDto> ApiToDto =
			 DictionaryHelper.Invert(DtoToApi);

		/// <summary>Returns <see cref="BraratroNetCardExternalIdType"/> for <see cref="BraratroNetExternalIdTypeDto"/></summary>
        public static BraratroNetCardExternalIdType ToApi(this BraratroNetExternalIdTypeDto braratroNetExternalIdTypeDto)
        {
			// The indexer throws KeyNotFoundException for any value without an entry, such as an
			// integer cast to the enum.
			return DtoToApi[braratroNetExternalIdTypeDto];
        }

		/// <summary>Returns <see cref="BraratroNetExternalIdTypeDto"/> for <see cref="BraratroNetCardExternalIdType"/></summary>
        public static BraratroNetExternalIdTypeDto ToDto(this BraratroNetCardExternalIdType braratroNetCardExternalIdType)
        {
            // Same lookup rule: a value with no entry throws rather than returning a default.
            return ApiToDto[braratroNetCardExternalIdType];
        }
    }
}
