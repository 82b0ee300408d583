/*
 * Holds a user's Id, name, user type and open-session flag, along with the cell phone, card, code,
 * taxpayer id and insurance number strings. All nine values round-trip through name-keyed runtime
 * serialization: GetObjectData writes them, and the private constructor reads them back, with Id
 * going to the base constructor.
 */
extern alias IxteMexApiV7;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Data.Security;

namespace IxteMex.Api.V7.Data.Security
{
    [Serializable]
    sealed class User : Entity, IUser, ISerializable
    {
        public User(Guid id) : base(id)
        {
        }

        public string Name { get; set; }

        public UserType Type { get; set; }

        public bool IsSessionOpen { get; set; }

        public string CellPhone { get; set; }

        public string Card { get; set; }

        public string Code { get; set; }

        public string TaxpayerId { get; set; }

        public string InsuranceNumber { get; set; }

        private User(SerializationInfo info, StreamingContext context)
            : base((Guid) info.GetValue(nameof(Id), typeof (Guid)))
        {
            Name = (string) info.GetValue(nameof(Name), typeof (string));
            Type = (UserType) info.GetValue(nameof(Type), typeof (UserType));
            // IsSessionOpen comes back exactly as it was written; the constructor only assigns it
            // and does no session work.
            IsSessionOpen = (bool) info.GetValue(nameof(IsSessionOpen), typeof (bool));
            // Any of these strings may be null: AddValue stores null, and GetValue returns null,
            // which casts to string without error.
            CellPhone = (string) info.GetValue(nameof(CellPhone), typeof (string));
            Card = (string) info.GetValue(nameof(Card), typeof (string));
            Code = (string) info.GetValue(nameof(Code), typeof (string));
            TaxpayerId = (string) info.GetValue(nameof(TaxpayerId), typeof (string));
            InsuranceNumber = (string) info.GetValue(nameof(InsuranceNumber), typeof (string));
        }

        [SecurityPermission(SecurityAction.LinkDemand, SerializationFormatter = true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException(nameof(info));
            info.AddValue(nameof(Id), Id);
            info.AddValue(nameof(Name), Name);
            info.AddValue(nameof(Type), Type);
            info.AddValue(nameof(IsSessionOpen), IsSessionOpen);
            info.AddValue(nameof(CellPhone), CellPhone);
            info.AddValue(nameof(Card), Card);
            info.AddValue(nameof(Code), Code);
            info.AddValue(nameof(TaxpayerId), TaxpayerId);
            info.AddValue(nameof(InsuranceNumber), InsuranceNumber);
        }

        Guid IEntity.Id => Id;
    }
}
