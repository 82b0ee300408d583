using System;
using System.ComponentModel;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    /// <summary>
    /// Editable address model that raises change notifications and must be disposed when no longer
    /// used.
    /// </summary>
    public interface IAddressModel : INotifyPropertyChanged, IDisposable
    {
        // fields equals
        bool FieldsEqualsTo(IAddressModel addressModel);

        // general
        IAddressModel Assign(IAddressModel source);
        /// <summary>
        /// Assign copies another model's values into this one, Update copies in a service Address,
        /// and Clone returns an independent copy.
        /// </summary>
        IAddressModel Update(Address baseAddress);
        IAddressModel Clone();
        void TrimStringProperties();
        Address ToAddress();


        // data
        string Line1 { get; set; }
        /// <summary>
        /// The remaining fields are free-text parts of the address alongside the region and street
        /// references.
        /// </summary>
        string Line2 { get; set; }
        IRegion Region { get; set; }
        IStreet Street { get; set; }
        string Title { get; set; }
        string House { get; set; }
        string Building { get; set; }
        string Flat { get; set; }
        string Entrance { get; set; }
        string Floor { get; set; }
        string Doorphone { get; set; }
        string Index { get; set; }
        string ExternalCartographyId { get; set; }
        string AdditionalInfo { get; set; }

        // computed
        string StringView { get; }
        string StringViewWithRegion { get; }

        // internal
        bool IsMain { get; set; }
        /// <summary>
        /// См. описание <see cref="Address.Region"/>
        /// </summary>
        bool UseAddressCity { get; set; }
        /// <summary>
        /// См. описание всех трёх свойств стран системы >= 01.05.00.0128
        /// </summary>
        bool UseAddressSystemIntUkCloud { get; set; }
        /// <summary>
        /// См. описание всех трёх свойств стран системы >= 01.05.00.0128
        /// </summary>
        bool UseAddressSystemIntUaeCloud { get; set; }        
        /// <summary>
        /// См. описание всех трёх свойств стран системы >= 01.05.00.0128
        /// </summary>
        bool UseAddressSystemLegacy { get; set; }

        // helpers for UI
        bool IsNewAddress { get; set; }
        /// <summary>
        /// These flags feed the UI's validation. IsValidInput reflects overall form validity.
        /// </summary>
        bool IsValidCity { get; }
        bool IsValidLine1 { get; }
        bool IsValidStreet { get; }
        bool IsValidInput { get; }
        /// <summary>
        /// StreetName and CityName hold typed text that may not yet correspond to a Street or
        /// Region object.
        /// </summary>
        string StreetName { get; set; }
        string CityName { get; set; }
    }
}
