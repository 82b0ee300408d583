/*
 * Holds an entity together with its root parent in an immutable struct whose constructor rejects
 * null for either one.
 */
using System;
using Brarovo.Framework.Data;

namespace IxteMex.Api.Data
{
	/// <summary>
	/// A default instance skips this constructor, so Entity and RootParent can still be null there.
	/// </summary>
	internal struct EntitySource<TEntity, TRootParent>
		where TEntity : class, IEntity
		where TRootParent : class, IRootEntity
	{
		readonly TEntity entity;
		readonly TRootParent rootParent;

		public EntitySource(TEntity entity, TRootParent rootParent)
		{
			if(entity == null)
				throw new ArgumentNullException(nameof(entity));
			if(rootParent == null)
				throw new ArgumentNullException(nameof(rootParent));

			this.entity = entity;
			this.rootParent = rootParent;
		}

		public TEntity Entity => entity;
		public TRootParent RootParent => rootParent;
	}
}
