/*
 * Describes a price category (name, code, deletion mark and whether it can be applied manually) as
 * an Entity keyed by a Guid. It round-trips through runtime serialization, with GetObjectData and
 * a private constructor writing and reading the same five keys.
 */
extern alias IxteMexApiV10Preview1;
namespace IxteMex.Api.V10Preview1.Data.Orders
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    using System;
    using System.Runtime.Serialization;
    using System.Security.Permissions;
    using IxteMex.Api.Data;
    using IxteMexApiV10Preview1::IxteMex.Api.Data;
    using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;

    /// <summary>
    /// Ценовая категория  
    /// </summary>
    [Serializable]
    internal sealed class PriceCategory : Entity, IPriceCategory, ISerializable
    {
        /// <summary>
        /// Passes the id to Entity; Name and Code start null and both flags start false.
        /// </summary>
        public PriceCategory(Guid id) : base(id)
        {
        }

        /// <summary>
        /// Название
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Признак что ценовая категория помечена на удаление
        /// </summary>
        public bool Deleted { get; set; }

        /// <summary>
        /// Код ценовой категории 
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Признак того, что ценовая категория может быть применена вручную к позиции заказа
        /// </summary>
        public bool CanApplyManually { get; set; }

        /// <summary>
        /// Reads "Id" inside the base call so the base constructor receives it first. Any missing
        /// key throws SerializationException.
        /// </summary>
        private PriceCategory(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Name = (string)info.GetValue("Name", typeof(string));
            Deleted = (bool)info.GetValue("Deleted", typeof(bool));
            Code = (string)info.GetValue("Code", typeof(string));
            CanApplyManually = (bool)info.GetValue("CanApplyManually", typeof(bool));
        }

        /// <summary>
        /// The immediate caller needs the SerializationFormatter permission; a null info is
        /// rejected before anything is written.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            // The key names and their order here mirror the reads in the private constructor; a
            // key renamed on one side alone breaks deserialization.
            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
            info.AddValue("Deleted", Deleted);
            info.AddValue("Code", Code);
            info.AddValue("CanApplyManually", CanApplyManually);
        }

        #region Implementation of IEntity

        /// <summary>
        /// The explicit IEntity.Id of the aliased interface returns the Id inherited from Entity.
        /// </summary>
        Guid IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity.Id
        {
            get
            {
                return Id;
            }
        }

        #endregion
    }
}
