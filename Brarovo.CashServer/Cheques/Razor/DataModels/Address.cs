using System;

using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.PastOrders;
using Brarovo.CashServer.Services.Helpers;
using IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;

namespace Brarovo.CashServer.Cheques.Razor.DataModels
{
	/// <summary>
	/// Адрес.
	/// </summary>
	internal sealed class Address : IAddress
	{
		/// <summary>
		/// The source address is required. The street lookup result is dereferenced with no null
		/// check, so an address must resolve to a street that has a city.
		/// </summary>
		internal Address(Brarovo.CashServer.Services.Data.Address address)
		{
			if(address == null)
			{
				throw new ArgumentNullException("address");
			}
			// Region is optional and becomes null when it is missing; City and Street are taken
			// from the resolved street entity.
			Region = address.Region?.Name;
			var streetEntity = address.GetStreet();
			City = streetEntity.City.Name;
			Street = streetEntity.Name;
			House = address.House;
			Building = address.Building;
			Entrance = address.Entrance;
			Floor = address.Floor;
			Flat = address.Flat;
			Doorphone = address.Doorphone;
			Index = address.Index;
			AdditionalInfo = address.AdditionalInfo;
			// This flag comes from a global helper, not from this address, so every address
			// printed at the same time gets the same value.
			UaeAddressingSystem = DeliveryAddressHelper.IsUaeAddressingSystem();
			// Line1 and Line2 are copied as they are, whatever addressing system is in use; the
			// template decides which fields to show.
			Line1 = address.Line1;
			Line2 = address.Line2;
		}

		/// <summary>
		/// Первая строчка адреса.
		/// </summary>
		public string Line1 { get; }

		/// <summary>
		/// Вторая строчка адреса.
		/// </summary>
		public string Line2 { get; }

		/// <summary>
		/// Регион.
		/// </summary>
		public string Region { get; }

		/// <summary>
		/// Город.
		/// </summary>
		public string City { get; }

		/// <summary>
		/// Улица.
		/// </summary>
		public string Street { get; }

		/// <summary>
		/// Дом.
		/// </summary>
		public string House { get; }

		/// <summary>
		/// Корпус.
		/// </summary>
		public string Building { get; }

		/// <summary>
		/// Подъезд.
		/// </summary>
		public string Entrance { get; }

		/// <summary>
		/// Этаж.
		/// </summary>
		public string Floor { get; }

		/// <summary>
		/// Квартира.
		/// </summary>
		public string Flat { get; }

		/// <summary>
		/// Код подъезда.
		/// </summary>
		public string Doorphone { get; }

		/// <summary>
		/// Почтовый индекс.
		/// </summary>
		public string Index { get; }
		
		/// <summary>
		/// Дополнительная информация о доставке = комментарий (примечания для курьера).
		/// </summary>
		public string AdditionalInfo { get; }

		/// <summary>
		/// Отображать поля для ОАЭ.
		/// </summary>
		public bool UaeAddressingSystem { get; }
	}
}
