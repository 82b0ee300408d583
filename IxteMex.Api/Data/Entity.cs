/*
 * Base for objects identified by a Guid: two instances are equal when both are Entity with the
 * same Id, whatever their concrete subclasses, and the hash comes from Id alone to match.
 */
using System;

namespace IxteMex.Api.Data
{
    /// <summary>
    /// Entity
    /// </summary>
    public abstract class Entity
    {
	/// <summary>
	/// Entity
	/// </summary>
        protected Entity(Guid id)
        {
            Id = id;
        }

        /// <summary>
        /// Id entity
        /// </summary>
        public Guid Id { get; }

        ///<inheritdoc/>
        public override bool Equals(object obj)
        {
            var entity = obj as Entity;

            return entity != null && Id == entity.Id;
        }

        ///<inheritdoc/>
        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
    }
}
