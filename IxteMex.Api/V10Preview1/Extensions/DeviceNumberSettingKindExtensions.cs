extern alias IxteMexApiV10Preview1;
using System.Collections.Generic;

using Brarovo.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Settings;

namespace IxteMex.Api.V10Preview1.Extensions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	/// <summary>
	/// Расширения класса <see cref="DeviceNumberSettingKind"/>
	/// </summary>
	public static class DeviceNumberSettingKindExtensions
	{
		/// <summary>
		/// Конвертация перечисления <see cref="Brarovo.Data.ExternalDeviceNumberSettingKind"/> в <see cref="DeviceNumberSettingKind"/>
		/// </summary>
		/// <param name="kind">Конвертируемая настройка</param>
		/// <returns>Результирующая настройка <see cref="DeviceNumberSettingKind"/></returns>
		public static DeviceNumberSettingKind ConvertToApi(this Brarovo.Data.ExternalDeviceNumberSettingKind kind)
		{
			// The indexer throws KeyNotFoundException for a kind that is missing from
			// ToApiDictionary.
			return ToApiDictionary[kind];
		}

		/// <summary>
		/// Конвертация перечисления <see cref="DeviceNumberSettingKind"/> в <see cref="Brarovo.Data.ExternalDeviceNumberSettingKind"/>
		/// </summary>
		/// <param name="kind">Конвертируемая настройка</param>
		/// <returns>Результирующая настройка <see cref="Brarovo.Data.ExternalDeviceNumberSettingKind"/></returns>
		public static Brarovo.Data.ExternalDeviceNumberSettingKind ConvertToBrarovo(this DeviceNumberSettingKind kind)
		{
			// Uses the reverse table, so both directions must be kept in step by hand.
			return ToBrarovoDictionary[kind];
		}

		/// <summary>
		/// Словарь соответсвия перечислений "настройки типа данных" ToApi
		/// </summary>
		private static readonly Dictionary<Brarovo.Data.ExternalDeviceNumberSettingKind, DeviceNumberSettingKind> ToApiDictionary;

		/// <summary>
		/// Словарь соответсвия перечислений "настройки типа данных" ToBrarovo
		/// </summary>
		private static readonly Dictionary<DeviceNumberSettingKind, Brarovo.Data.ExternalDeviceNumberSettingKind> ToBrarovoDictionary;

		/// <summary>
		/// Инициализирует статические поля класса <see cref="DeviceNumberSettingKindExtensions"/>
		/// </summary>
		static DeviceNumberSettingKindExtensions()
		{
			// The forward table; every pair here should have its mirror in ToBrarovoDictionary,
			// or a value that goes out cannot come back.
			ToApiDictionary = new Dictionary<Brarovo.Data.ExternalDeviceNumberSettingKind, DeviceNumberSettingKind> {
				{ ExternalDeviceNumberSettingKind.AMOUNT, DeviceNumberSettingKind.Amount },
				{ ExternalDeviceNumberSettingKind.INTEGER, DeviceNumberSettingKind.Integer },
				{ ExternalDeviceNumberSettingKind.DECIMAL, DeviceNumberSettingKind.Decimal },
			};

			// The exact inverse of ToApiDictionary; a kind added to one table and not the other
			// breaks the round trip with KeyNotFoundException.
			ToBrarovoDictionary = new Dictionary<DeviceNumberSettingKind, Brarovo.Data.ExternalDeviceNumberSettingKind> {
				{DeviceNumberSettingKind.Amount , ExternalDeviceNumberSettingKind.AMOUNT},
				{DeviceNumberSettingKind.Integer , ExternalDeviceNumberSettingKind.INTEGER},
				{DeviceNumberSettingKind.Decimal , ExternalDeviceNumberSettingKind.DECIMAL},
			};
		}
	}
}
