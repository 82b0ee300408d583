using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Common.Services.DeliveryServices.Restrictions;
using Brarovo.Data;
using Brarovo.Framework.Common.Phone;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Tests.CashServer;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using IxteMex.Localization.Resources;
using NSubstitute;
using Xunit;
using ServerDeliveryRestrictions = Brarovo.CashServer.Data.Entities.CashServerEntities.DeliveryRestrictions;

namespace Brarovo.Tests.Delivery
{
    /// <summary>
    /// A delivery's address is matched to the zone bindings of the cash server's restrictions (taken
    /// from the office's): by the restrictions service, the zone search's text and the common check;
    /// a pickup with no customer gets a placeholder phone that the delivery's phone check accepts.
    /// </summary>
    public class DeliveryZoneAddressBindingTests
    {
        private static readonly Guid OddStreetId = Guid.NewGuid();
        private static readonly Guid WholeStreetId = Guid.NewGuid();

        /// <summary>Zone "A": houses 1-9 odd of one street, every house (the default range) of another.</summary>
        private static ServerDeliveryRestrictions Restrictions()
        {
            var zone = new DeliveryZone("A")
            {
                Coordinates = new List<DeliveryZonePoint>(),
                Addresses = new List<DeliveryZoneAddressBinding>
                {
                    new DeliveryZoneAddressBinding(OddStreetId, "101000", new HousesRange(HousesRangeType.ODD, 1, 9, false)),
                    new DeliveryZoneAddressBinding(WholeStreetId, "101000", new HousesRange(HousesRangeType.ALL, 0, 0, true)),
                },
            };
            var source = new DeliveryRestrictions(Guid.NewGuid(), DeliveryGeocodeServiceType.YANDEX, null, DeliveryRestrictionsMode.MANUALLY_DEFINED)
            {
                Restrictions = new List<DeliveryRestrictionItem>(),
                DeliveryZones = new List<DeliveryZone> { zone },
            };
            var restrictions = new ServerDeliveryRestrictions();
            restrictions.ConvertFrom(source, new DeserializationContext());
            return restrictions;
        }

        private static IStreet Street(Guid id)
        {
            var street = Substitute.For<IStreet>();
            street.Id.Returns(id);
            street.Name.Returns("Main St");
            return street;
        }

        private static IDeliveryRestrictionsService Service() =>
            (IDeliveryRestrictionsService)ServiceFakes.Create("Brarovo.CashServer.Services.DeliveryRestrictionsService");

        [Fact]
        public void AZonesBindingIsFoundForItsStreetAndHouseAndNotForAnotherStreet()
        {
            var restrictions = Restrictions();
            var service = Service();

            Assert.Equal(2, service.GetAvailableAddressBindings(restrictions).Count());
            var found = service.TryToFindZoneAddressBindingByAddress(restrictions, Street(OddStreetId), "5", "101000");
            Assert.NotNull(found);
            Assert.Equal(OddStreetId, found.StreetId);
            Assert.Null(service.TryToFindZoneAddressBindingByAddress(restrictions, Street(OddStreetId), "6", "101000"));
            Assert.Null(service.TryToFindZoneAddressBindingByAddress(restrictions, Street(Guid.NewGuid()), "5", "101000"));
        }

        [Fact]
        public void AnAllHousesBindingCoversEveryHouseOfItsStreet()
        {
            var restrictions = Restrictions();
            var street = Street(WholeStreetId);

            var found = Service().TryToFindZoneAddressBindingByAddress(restrictions, street, "12", null);
            Assert.NotNull(found);
            Assert.Equal(WholeStreetId, found.StreetId);

            var modelType = ServiceFakes.Library.GetType("IxteMex.Model.Deliveries.DeliveryZoneAddressBindingModel", true);
            var model = (IDeliveryZoneAddressBindingModel)Activator.CreateInstance(modelType, found, street);
            Assert.Equal("101000 Main St", model.StringView);
            Assert.Equal("(" + BrdLocalResources.All + ")", model.AdditionalData);

            var check = CommonDeliveryRestrictionService.CheckIfDeliveryAllowed(new DeliveryCheckRestrictionsRequest
            {
                IsCourierDelivery = true,
                DeliveryRestrictions = restrictions,
                DeliveryDate = new DateTime(2026, 12, 14, 12, 0, 0),
                DeliveryAddress = new AssignationAddress("City", WholeStreetId, "Main St", "12", null, null, null),
            });
            Assert.True(check.Allow);
            Assert.Equal("A", check.Zone);
        }

        [Theory]
        [InlineData("7", "+79001234567")]
        public void ThePlaceholderPhoneOfAPickupWithNoCustomerIsAcceptedAndRealNumbersStillChecked(string countryPhoneCode, string realNumber)
        {
            // The phone check of the delivery (DeliveryModel.CalculateIsValidPhone), with no city code.
            Assert.True(PhoneUtils.Validate(PhoneUtils.GetFakePhoneNumber(countryPhoneCode), "ru-RU", null, countryPhoneCode));
            Assert.True(PhoneUtils.Validate(realNumber, "ru-RU", null, countryPhoneCode));
            Assert.False(PhoneUtils.Validate("+" + countryPhoneCode + "123", "ru-RU", null, countryPhoneCode));
            Assert.False(PhoneUtils.Validate("+" + countryPhoneCode + "00000000000", "ru-RU", null, countryPhoneCode));
        }
    }
}
