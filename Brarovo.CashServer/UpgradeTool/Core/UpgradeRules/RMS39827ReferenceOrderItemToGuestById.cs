namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules
{
	using System.Linq;
	using System.Xml.Linq;

	using Common;
	using UpgradeEngine;

	/// <summary>
	/// Преобразует ссылку на гостя в блюде из списка гостей в ссылку по 'id'.
	/// </summary>
	internal sealed class RMS39827ReferenceOrderItemToGuestById : IEntityUpdateRule
	{
		private const string GuestsTagName = "guests";
		private const string GuestElementName = "eid";
		private const string OrderItemGuestTagName = "guest";
		private const string OrderItemGuestIdTagName = "guestId";

		private static readonly string[] SourceTypeNames =
			{
				"Brarovo.CashServer.Data.Entities.CashServerEntities.Orders.TableServiceOrder",
				"Brarovo.CashServer.Data.Entities.CashServerEntities.Orders.FastFoodOrder",
				"Brarovo.CashServer.Data.Entities.CashServerEntities.Deliveries.DeliveryOrder",
				"Brarovo.CashServer.Data.Entities.CashServerEntities.Documents.Document"
			};

		/// <inheritdoc cref="IEntityUpgradeRule.Number"/>
		public int Number
		{
			get
			{
				return 21;
			}
		}

		/// <inheritdoc cref="IEntityUpgradeRule.SourceTypes"/>
		public string[] SourceTypes
		{
			get
			{
				return SourceTypeNames;
			}
		}

		/// <inheritdoc cref="IEntityUpgradeRule.Apply"/>
		public string Apply(XElement xml, string sourceType)
		{
			// Entities without a 'guests' element are returned unchanged, and their item guests
			// are not converted either.
			var guestsXml = xml.Element(GuestsTagName);
			if (guestsXml == null)
			{
				return sourceType;
			}

			// Only guests without child elements are keyed by their eid; an entry with child
			// elements is left out, so two such entries with the same eid do not clash. A repeated
			// eid among childless entries still makes ToDictionary throw.
			var allGuests = // Бывают случаи дублирования гостей в списке гостей (видимо под разными ID).
				guestsXml.Elements()
					.Where(guest => !guest.HasElements) // Исключаем дубликаты, это элементы с дочерними элементами.
					.ToDictionary(guest => guest.Attribute(GuestElementName).Value);

			var orderItemGuests =
				xml.GetEntities("items")
					.Select(orderItem => orderItem.Element(OrderItemGuestTagName))
					.Where(guest => guest != null);

			foreach (var orderItemGuest in orderItemGuests)
			{
				var guestId = orderItemGuest.Attribute(GuestElementName).Value;

				// When the guest on an item still has child elements, they are moved onto the
				// listed guest with the same eid. This throws if no childless guest has that eid.
				if (orderItemGuest.HasElements) // Только что добавленные гости еще не имеют ссылки на guestId.
				{
					allGuests[guestId].Add(orderItemGuest.Elements()); // Восстанавливаем гостя.
				}

				// The item keeps only the guest id as a 'guestId' element, so every item guest
				// must carry an eid attribute.
				orderItemGuest.ReplaceWith(new XElement(OrderItemGuestIdTagName, guestId));
			}

			return sourceType;
		}
	}
}
