/*
 * Maps master front entities to rows of a related table and inserts or deletes those rows through
 * a CashServerDbManager. Subclasses supply the conversion and the delete filter.
 * InsertForMasterEntities converts the whole collection and writes it in one batch.
 * DeleteForMasterEntities issues one delete per master entity, filtered by its Id. Lookups of
 * already deserialized server entities go through the manager's deserialization context, which is
 * fetched on first use and then reused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using BLToolkit.Data.Linq;
using Brarovo.CashServer.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.CashServer.BLToolkit.DataAccessors.FrontEntities
{
	internal abstract class BaseRelatedTableDataAccessor<TMasterEntity, TRelatedEntity> : IRelatedTableDataAccessor<TMasterEntity>
		where TMasterEntity : FrontEntity
		where TRelatedEntity : class
	{
		private readonly CashServerDbManager db;
		private UpdateDeserializationContext cachedContext;

		protected BaseRelatedTableDataAccessor(CashServerDbManager db)
		{
			if (db == null)
			{
				throw new ArgumentNullException("db");
			}
			this.db = db;
		}

		private UpdateDeserializationContext Context 
		{
			// The context is read from db only on first access, so a later change to
			// db.DeserializationContext is not seen by this instance.
			get { return cachedContext ?? (cachedContext = db.DeserializationContext); }
		}
		
		protected T GetExistingServerEntity<T>(Guid id)
			where T : ServerEntity
		{
			var entity = Context.TryGetById<ServerEntity>(id);
			if (entity == null)
			{
				throw new InvalidOperationException(string.Format("Can't get entity with id {0}", id));
			}
			// The lookup is by the base type, so the cast throws InvalidCastException if the
			// entity found has another type.
			return (T) entity;
		}

		protected IEnumerable<TRelatedEntity> LoadCore()
		{
			return db.GetTable<TRelatedEntity>().AsEnumerable();
		}

		public void InsertForMasterEntities(IReadOnlyCollection<TMasterEntity> entities)
		{
			if (entities == null)
			{
				throw new ArgumentNullException("entities");
			}

			if (entities.Count == 0)
			{
				return;
			}

			// ToList runs the conversion once, so the empty check and the batch insert both use
			// the same materialized rows.
			var itemsToInsert = ConvertMasterEntitiesToRelatedEntities(entities).ToList();
			if (itemsToInsert.Count == 0)
			{
				return;
			}

			db.InsertBatch(itemsToInsert);
		}

		public void DeleteForMasterEntities(IReadOnlyCollection<TMasterEntity> entities)
		{
			if (entities == null)
			{
				throw new ArgumentNullException("entities");
			}

			if (entities.Count == 0)
			{
				return;
			}

			// A null item throws inside DeleteForMasterEntity, after the deletes for the earlier
			// items have already run.
			foreach (var entity in entities)
			{
				DeleteForMasterEntity(entity);
			}
		}

		private void DeleteForMasterEntity(TMasterEntity entity)
		{
			if (entity == null)
			{
				throw new ArgumentNullException("entity");
			}

			db.GetTable<TRelatedEntity>().Delete(CreateDeletePredicate(entity.Id));
		}

		protected abstract IEnumerable<TRelatedEntity> ConvertMasterEntitiesToRelatedEntities(IEnumerable<TMasterEntity> entities);
		protected abstract Expression<Func<TRelatedEntity, bool>> CreateDeletePredicate(Guid masterEntityId);
	}
}
