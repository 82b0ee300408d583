/*
 * Holds a named marketing source as an entity with an id, implements IMarketingSource, and
 * serializes the id and name. Client refers to instances of this type through its MarketingSource
 * property.
 */
extern alias IxteMexApiV10;
using System;
using System.Runtime.Serialization;
using IxteMexApiV10::IxteMex.Api.Data.Brd;
using IxteMexApiV10::IxteMex.Api.Data.Common;

namespace IxteMex.Api.V10Preview2.Data.Brd
{
    using IxteMexApiV10::IxteMex.Api;
    [Serializable]
    sealed class MarketingSource : IxteMex.Api.Data.Entity, IMarketingSource
    {
        public MarketingSource(Guid id) : base(id)
        {
        }

        public string Name { get; set; }

        #region Serialization

        /// <summary>
        /// The id is read inside the base call so the entity base receives it before the name is
        /// restored.
        /// </summary>
        private MarketingSource(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Name = (string)info.GetValue("Name", typeof(string));
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
        }
        #endregion

        /// <summary>
        /// Answers IEntity.Id explicitly with the id held by the entity base.
        /// </summary>
        Guid IEntity.Id => Id;
    }
}
