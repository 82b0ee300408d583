using System;
using System.Security.Permissions;
using System.Runtime.Serialization;


namespace IxteMex.Api.V10.Data.Orders
{
    /// <summary>
    /// Discount type entity with many independent flags. Each flag is serialized under its own
    /// property name.
    /// </summary>
    [Serializable]
    sealed class DiscountType: IxteMex.Api.Data.Entity, IxteMex.Api.Data.Orders.IDiscountType
    {
        public DiscountType (Guid id):
            base(id)
        {
        }

        /// <summary>
        /// Gets the name of this discount type.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Определяет, помечена ли данная скидка на удаление.
        /// </summary>
        public bool Deleted { get; set; }

        /// <summary>
        /// Определяет, что данный вид скидки является активным.
        /// </summary>
        public bool IsActive { get; set; }

        /// <summary>
        /// Задает, будет ли данный вид скидки применяться автоматически.
        /// </summary>
        public bool IsAutomatic { get; set; }

        /// <summary>
        /// Определяет, разрешено ли применять скидку вручную.
        /// </summary>
        public bool CanApplyManually { get; set; }

        /// <summary>
        /// Определяет, разрешено ли применять скидки данного типа по номеру карты.
        /// </summary>
        public bool CanApplyByCardNumber { get; set; }

        /// <summary>
        /// Определяет, задается ли скидка произвольной суммой.
        /// </summary>
        public bool DiscountByFlexibleSum { get; set; }

        /// <summary>
        /// Определяет, разрешено ли применять скидку по дисконтной карте.
        /// </summary>
        public bool CanApplyByDiscountCard { get; set; }

        /// <summary>
        /// Определяет, применяется ли данная скидка только к выбранным блюдам.
        /// </summary>
        public bool CanApplySelectively { get; set; }

        /// <summary>
        /// Определяет, является ли скидка программой лояльности по карте.
        /// </summary>
        public bool IsCardLoyalty { get; set; }

        #region ISerializable members

        /// <summary>
        /// Runs when the formatter restores the object. Id is read first for the base constructor.
        /// </summary>
        DiscountType( SerializationInfo info, StreamingContext context )
            : base( (Guid)info.GetValue( "Id", typeof( Guid ) ) )
        {
            // Every bool key must be present in the stored data, since unboxing null or a missing
            // key throws.
            Name = (string)info.GetValue( "Name", typeof(string) );
            // These flags do not depend on each other here. Combinations such as IsAutomatic
            // together with CanApplyManually are stored exactly as given.
            Deleted = (bool)info.GetValue( "Deleted", typeof(bool) );
            IsActive = (bool)info.GetValue( "IsActive", typeof(bool) );
            IsAutomatic = (bool)info.GetValue( "IsAutomatic", typeof(bool) );
            CanApplyManually = (bool)info.GetValue( "CanApplyManually", typeof(bool) );
            CanApplyByCardNumber = (bool)info.GetValue( "CanApplyByCardNumber", typeof(bool) );
            DiscountByFlexibleSum = (bool)info.GetValue( "DiscountByFlexibleSum", typeof(bool) );
            CanApplyByDiscountCard = (bool)info.GetValue( "CanApplyByDiscountCard", typeof(bool) );
            CanApplySelectively = (bool)info.GetValue( "CanApplySelectively", typeof(bool) );
            IsCardLoyalty = (bool)info.GetValue( "IsCardLoyalty", typeof(bool) );
        }

        /// <summary>
        /// When adding a flag, add it both here and in the serialization constructor, with the same
        /// name.
        /// </summary>
        [SecurityPermission( SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter )]
        public void GetObjectData( SerializationInfo info, StreamingContext context )
        {
            if( info == null )
            {
                throw new ArgumentNullException( "info" );
            }
            // Id is written too, because the constructor rebuilds the base entity from it.
            info.AddValue( "Id", Id );
            info.AddValue( "Name", Name );
            info.AddValue( "Deleted", Deleted );
            info.AddValue( "IsActive", IsActive );
            info.AddValue( "IsAutomatic", IsAutomatic );
            info.AddValue( "CanApplyManually", CanApplyManually );
            info.AddValue( "CanApplyByCardNumber", CanApplyByCardNumber );
            info.AddValue( "DiscountByFlexibleSum", DiscountByFlexibleSum );
            info.AddValue( "CanApplyByDiscountCard", CanApplyByDiscountCard );
            info.AddValue( "CanApplySelectively", CanApplySelectively );
            info.AddValue( "IsCardLoyalty", IsCardLoyalty );
        }

        #endregion

        #region IEntity Members
        /// <summary>
        /// Explicit IEntity.Id maps to the base entity Id.
        /// </summary>
        Guid IxteMex.Api.Data.Common.IEntity.Id
        {
            get { return Id; }
        }
        #endregion
    }
}
