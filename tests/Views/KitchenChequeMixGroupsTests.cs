using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using NSubstitute;
using Xunit;

namespace Brarovo.Tests.Views
{
    public class KitchenChequeMixGroupsTests
    {
        /// <summary>
        /// A product never sent to the kitchen (no print time) is deleted; its modifier is cooked at
        /// another place (the bar). The delete ticket prints only products already printed, so it
        /// gets no block at all, neither the product's nor its modifier's.
        /// </summary>
        [Fact]
        public void DeleteTicketOfAProductNeverPrintedHasNoBlockForItsModifierCookedElsewhere()
        {
            var kitchen = Substitute.For<IRestaurantSection>();
            var bar = Substitute.For<IRestaurantSection>();
            var guestId = Guid.NewGuid();
            var guest = Substitute.For<IBaseOrderGuest>();
            guest.Id.Returns(guestId);

            var binding = Substitute.For<IFixedSimpleChoiceBinding>();
            binding.CookWithMainDish.Returns(false);
            binding.CookingPlace.Returns(bar);
            binding.AmountIndependentOfParentAmount.Returns(true);
            var modifier = Substitute.For<IChoiceBindingEntry>();
            modifier.DeletionMethod.Returns((IOrderDeletionMethod)null);
            modifier.ParentGroupModifer.Returns((IProductGroup)null);
            modifier.SimpleChoiceBinding.Returns(binding);
            modifier.Amount.Returns(1m);

            var item = Substitute.For<IProductOrderItem>();
            var root = (IRootOrderItem)item;
            root.Id.Returns(Guid.NewGuid());
            root.GuestId.Returns(guestId);
            root.CookingPlace.Returns(kitchen);
            root.AdditionalCookingPlaces.Returns(new List<IRestaurantSection>());
            root.DeletionMethod.Returns((IOrderDeletionMethod)null);
            root.PrintTime.Returns((DateTime?)null);
            ((ICookingOrderItem)item).Comment.Returns((IProductOrderItemComment)null);
            item.ChoiceBindingEntries.Returns(new List<IChoiceBindingEntry> { modifier });
            item.FixedGroupModifiers.Returns(new List<IFixedGroupChoiceBinding>());
            item.Amount.Returns(1m);

            var order = Substitute.For<IBaseOrder>();
            order.Items.Returns(new List<IRootOrderItem> { item });
            order.Guests.Returns(new List<IBaseOrderGuest> { guest });

            // The ticket builder and the product adapter are internal; they are reached through
            // their types.
            var assembly = typeof(IBaseOrder).Assembly;
            var productType = assembly.GetType("IxteMex.Views.Cheques.Adapters.Product", true);
            var products = (IEnumerable)productType.GetMethod("GenerateForCookingPlaces", new[] { typeof(ICookingOrderItem), typeof(IBaseOrderGuest) })
                .Invoke(null, new object[] { item, guest });
            var adapterType = assembly.GetType("Brarovo.CashServer.Cheques.Adapters.IProductAdapter", true);
            var given = typeof(Enumerable).GetMethod("Cast").MakeGenericMethod(adapterType).Invoke(null, new object[] { products });
            var groups = (IEnumerable)assembly.GetType("IxteMex.Views.Cheques.Xslt.KitchenChequeMixGroups", true)
                .GetMethod("ToDeleteProductsChequeMixGroups", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic)
                .Invoke(null, new[] { given, order });

            Assert.Empty(groups.Cast<object>());
        }
    }
}
