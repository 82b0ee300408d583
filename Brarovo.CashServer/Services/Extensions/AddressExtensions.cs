using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Address;
using Brarovo.Framework.Properties;
using IxteMex.Localization.Resources;

namespace Brarovo.CashServer.Services.Extensions
{
    public static class AddressExtensions
    {
        public static string StringView(this Address address, bool showAdditionalInfo = false)
        {
            if (address == null)
            {
                throw new ArgumentNullException(nameof(address));
            }

            return FormatAddressStringView(address, showAdditionalInfo);
        }

        private static string FormatAddressStringView(Address address, bool showAdditionalInfo)
        {
            if (address == null)
                throw new ArgumentNullException(nameof(address));

            // значения линий уже нормализованы на этот момент

            var partList = new List<Pair<string, string>>
            {
                Tuples.Pair(BrdLocalResources.ShortAddressLine1Format, GetOrCalculateLine1(address)),
                Tuples.Pair(BrdLocalResources.ShortAddressLine2Format, CalculateLine2(address)),
                showAdditionalInfo ?
                Tuples.Pair<string, string>(null, Environment.NewLine + address.AdditionalInfo) :
                Tuples.Pair<string, string>(null, null),
            };
            // An entry with a null format keeps its value as given, and the additional info
            // carries its own leading line break.
            return BrdLocalResources
                .AddressLine1Line2AdditionalInfoFormat
                .FormatPairs(partList, Resources.AddressPartsDelimiter);
        }

        /// <summary>Установить флаг "основной адрес"</summary>
        /// <param name="address">Адрес</param>
        /// <param name="isMain">Значение флага</param>
        /// <returns>Адрес с установленным флагом <see cref="Address.IsMain" /></returns>
        /// <exception cref="System.ArgumentNullException">При <paramref name="address"/> == null</exception>
        public static Address SetIsMainFlag(this Address address, bool isMain)
        {
            if (address == null)
            {
                throw new ArgumentNullException(nameof(address));
            }

            if (address.IsMain == isMain)
            {
                return address;
            }
            // Returns a new Address and does not change the input. A no-op call returns the same
            // instance.
            return new Address(address.Line1, address.Line2, address.House, address.Building, address.Flat, address.Entrance, address.Floor,
                address.Doorphone, address.Index, address.ExternalCartographyId, address.AdditionalInfo, address.StreetId, address.Region, isMain,
                address.Title, address.Subtitle, address.Distance);
        }

        /// <summary>Set ExternalCartographyId flag</summary>
        /// <param name="address">Адрес</param>
        /// <param name="externalCartographyId">Значение флага</param>
        /// <returns>Адрес с установленным флагом <see cref="Address.ExternalCartographyId" /></returns>
        /// <exception cref="System.ArgumentNullException">При <paramref name="address"/> == null</exception>
        public static Address SetExternalCartographyId(this Address address, string externalCartographyId)
        {
            if (address == null)
            {
                throw new ArgumentNullException(nameof(address));
            }

            if (address.ExternalCartographyId == externalCartographyId)
            {
                return address;
            }
            
            // This constructor call passes no Title, Subtitle or Distance, so a copy made here
            // does not carry them over from the source address.
            return new Address(address.Line1, address.Line2, address.House, address.Building, address.Flat, address.Entrance, address.Floor,
                address.Doorphone, address.Index, externalCartographyId, address.AdditionalInfo, address.StreetId, address.Region, address.IsMain);
        }

        /// <summary>Применение нормализации ко всем адресам.
        /// 
        ///    RMS может сгенерировать множество адресов среди которых нужно определить структурную единицу по которой в сообщении о доставке будет указана улица
        ///    Нормализация должна выполнятся одним набором действий для всех адресов которые присылает рмс.
        /// 
        /// Действия по нормализации:
        ///    1. Определить IsMain
        ///    2. Проставить IsMain
        /// </summary>
        /// <param name="addresses">Адреса</param>
        /// <returns>Нормализованные адреса</returns>
        /// <exception cref="System.ArgumentNullException">При <paramref name="addresses"/> == null</exception>
        public static IReadOnlyList<Address> Normalize(this IEnumerable<Address> addresses)
        {
            if (addresses == null)
            {
                throw new ArgumentNullException(nameof(addresses));
            }

            // The sort is stable, so main addresses keep their relative order. Only the first one
            // stays main, and the others are turned off.
            var result = addresses.OrderByDescending(p => p.IsMain).ToList();
            for (var i = 0; i < result.Count; i++)
            {
                // An empty input gives an empty list. A list with no main address has its first
                // one set as main.
                result[i] = SetIsMainFlag(result[i], i == 0);
            }
            return result;
        }

        /// <summary>Получить или сформировать 1ую линию адреса</summary>
        /// <param name="address">Адрес</param>
        /// <returns>1ую линию адреса</returns>
        /// <exception cref="System.ArgumentNullException">При <paramref name="address"/> == null</exception>
        public static string GetOrCalculateLine1(this Address address)
        {
            if (address == null)
                throw new ArgumentNullException(nameof(address));

            var isAddressSettingsCity = DeliveryAddressHelper.IsAddressSettingsCity();
            var hasStreetId = !DeliveryAddressHelper.IsEmptyOrDefaultStreetId(address.StreetId);
            // Если настройка не "город" и есть идентификатор улицы, то вычисляем первую строку адреса всегда.
            // Если совсем нет идентификатора улицы, и мы не вычислили первую строку адреса, необходимо ее взять напрямую из адреса (т.е редактирование адреса).
            if (!isAddressSettingsCity && hasStreetId ||
                address.Line1.IsNullOrEmpty())
            {
                return CalculateLine1(address);
            }
            return address.Line1;
        }

        /// <summary>Вычислить 1ую линию адреса</summary>
        /// <param name="address">Адрес</param>
        /// <returns>1ую линию адреса</returns>
        /// <exception cref="System.ArgumentNullException">При <paramref name="address"/> == null</exception>
        public static string CalculateLine1(this Address address)
        {
            if (address == null)
                throw new ArgumentNullException(nameof(address));

            // The street's city name is read without a null check, so the street must resolve.
            var street = address.GetStreet();
            var isUaeAddressingSystem = DeliveryAddressHelper.IsUaeAddressingSystem();
            return AddressExtentions.CalculateLine1FromAddressParts(street.City.Name, address.Index, street.Name, address.House, address.Building, isUaeAddressingSystem);
        }

        /// <summary>Вычислить 2ую линию адреса</summary>
        /// <param name="address">Адрес</param>
        /// <returns>2ую линию адреса</returns>
        public static string CalculateLine2(this Address address)
        {
            return AddressExtentions.CalculateLine2FromAddressParts(address.Entrance, address.Floor, address.Flat, address.Doorphone);
        }
    }
}
