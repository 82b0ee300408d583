using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Common.Interfaces;
using Brarovo.Data;

namespace Brarovo.Common.Services
{
    /// <summary>
    /// A product to be in an order automatically, its amount and the guest it goes to.
    /// </summary>
    public sealed class AutoAdditionElement
    {
        public AutoAdditionElement(Guid productId, decimal amount, Guid guestId)
        {
            ProductId = productId;
            Amount = amount;
            GuestId = guestId;
        }

        public Guid ProductId { get; }

        public decimal Amount { get; }

        public Guid GuestId { get; }
    }

    /// <summary>
    /// Auto-addition rules shared by the cash server's services.
    /// </summary>
    public static class AutoAdditionService
    {
        /// <summary>
        /// The amounts of the auto-added products an order should hold. A setting item (not
        /// deleted) applies when the order has one of its initiator products (any product when it
        /// lists none; auto-added products never initiate): PER_PRODUCT adds its quantity for each
        /// unit of the initiators, PER_PERSON for each person, FOR_ORDER once. Split between persons,
        /// each guest gets the additions of their own items (PER_PERSON: each guest its quantity);
        /// otherwise they go to the first guest. The delivery service product, when given, is added
        /// once. isValidAutoAddition (product id, guest id) leaves out products that can't be added.
        /// </summary>
        public static IEnumerable<AutoAdditionElement> CalculateAutoAdditionItems(IDelivery delivery, IAutoAdditionSettings settings,
            Func<Guid, Guid, bool> isValidAutoAddition, Guid? deliveryServiceProductId)
        {
            if (delivery == null)
                throw new ArgumentNullException(nameof(delivery));
            if (settings == null)
                throw new ArgumentNullException(nameof(settings));

            var split = delivery.GetSplitBetweenPersons();
            var guests = delivery.GetGuestsIds().ToList();
            var firstGuest = guests.FirstOrDefault();
            var autoAdditionIds = new HashSet<Guid>(settings.AutoAdditionProductIds ?? Enumerable.Empty<Guid>());
            if (deliveryServiceProductId.HasValue)
                autoAdditionIds.Add(deliveryServiceProductId.Value);
            var orderItems = delivery.GetOrderItems(true).Where(i => !autoAdditionIds.Contains(i.GetProductId())).ToList();

            var elements = new List<AutoAdditionElement>();
            foreach (var setting in (settings.GetItems() ?? Enumerable.Empty<IAutoAdditionSettingsItem>()).Where(s => !s.Deleted))
            {
                var initiators = setting.InitiatorProductsId ?? new List<Guid>();
                var initiatorItems = orderItems.Where(i => initiators.Count == 0 || initiators.Contains(i.GetProductId())).ToList();
                if (initiatorItems.Count == 0)
                    continue;

                IEnumerable<KeyValuePair<Guid, decimal>> amounts;
                if (Equals(setting.AutoAdditionType, AutoAdditionType.PER_PRODUCT))
                {
                    amounts = initiatorItems.GroupBy(i => split ? i.GetGuestId() : firstGuest)
                        .Select(g => new KeyValuePair<Guid, decimal>(g.Key, setting.Quantity * g.Sum(i => i.GetAmount())));
                }
                else if (Equals(setting.AutoAdditionType, AutoAdditionType.PER_PERSON))
                {
                    amounts = split
                        ? guests.Select(g => new KeyValuePair<Guid, decimal>(g, setting.Quantity))
                        : new[] { new KeyValuePair<Guid, decimal>(firstGuest, setting.Quantity * delivery.GetPersonsCount()) };
                }
                else
                {
                    amounts = new[] { new KeyValuePair<Guid, decimal>(firstGuest, setting.Quantity) };
                }

                elements.AddRange(amounts.Where(a => a.Value > 0 && isValidAutoAddition(setting.ProductId, a.Key))
                    .Select(a => new AutoAdditionElement(setting.ProductId, a.Value, a.Key)));
            }

            if (deliveryServiceProductId.HasValue && isValidAutoAddition(deliveryServiceProductId.Value, firstGuest))
                elements.Add(new AutoAdditionElement(deliveryServiceProductId.Value, 1, firstGuest));

            return elements.GroupBy(e => new { e.ProductId, e.GuestId })
                .Select(g => new AutoAdditionElement(g.Key.ProductId, g.Sum(e => e.Amount), g.Key.GuestId))
                .ToList();
        }
    }
}
