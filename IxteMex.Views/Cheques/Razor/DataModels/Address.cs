/*
 * Copies a cash-server delivery address, field by field and once at construction, into the
 * read-only shape the cheque templates use. The city and street names come from the street
 * returned by GetStreet rather than from fields of the address itself. Region is left null when
 * the address has no region.
 */
using System;
using Brarovo.CashServer.Services.Helpers;
using IAddress = IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IAddress;

namespace IxteMex.Views.Cheques.Razor.DataModels
{
    internal sealed class Address : IAddress
    {
        internal Address(Brarovo.CashServer.Services.Data.Address address)
        {
            if (address == null)
                throw new ArgumentNullException("address");

            Region = address.Region?.Name;
            var street = address.GetStreet();
            City = street.City.Name;
            Street = street.Name;
            House = address.House;
            Building = address.Building;
            Entrance = address.Entrance;
            Floor = address.Floor;
            Flat = address.Flat;
            Doorphone = address.Doorphone;
            Index = address.Index;
            AdditionalInfo = address.AdditionalInfo;
            // Comes from a static helper call that takes nothing from this address. The flag
            // therefore does not depend on the address and is fixed when the object is built.
            UaeAddressingSystem = DeliveryAddressHelper.IsUaeAddressingSystem();
            Line1 = address.Line1;
            Line2 = address.Line2;
        }

        public string Line1 { get; }
        public string Line2 { get; }
        public string Region { get; }
        public string City { get; }
        public string Street { get; }
        public string House { get; }
        public string Building { get; }
        public string Entrance { get; }
        public string Floor { get; }
        public string Flat { get; }
        public string Doorphone { get; }
        public string Index { get; }
        public string AdditionalInfo { get; }
        public bool UaeAddressingSystem { get; }
    }
}
