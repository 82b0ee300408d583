/*
 * Abstract base for server-side entities. It carries a revision number and a deleted flag next to
 * the framework Id, and can copy all three from a persisted entity. It also offers empty
 * AfterDeserialization and AfterShallowCopy hooks for subclasses and gives access to the global
 * service factory.
 */
using System;
using LinqToDB.Mapping;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Common;
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.XmlSerialization.Configuration;

namespace Brarovo.CashServer.Data
{
    public abstract class ServerEntity : Brarovo.Framework.Data.Entity, IServerEntity
    {
        #region Public properties

        /// <summary>
        /// Порядок синхронизации
        /// </summary>
        [DefineFieldAccess]
        private int revision;

        public int Revision
        {
            get { return revision; }
            set { revision = value; }
        }

        /// <summary>
        /// Статус синхронизации 
        /// </summary>
        [DefineFieldAccess]
        [DontSerializeIfDefaultValue]
        private bool deleted;

        public bool Deleted
        {
            get { return deleted; }
            set { deleted = value; }
        }

        #endregion

        #region Constructors

        protected ServerEntity()
        {
        }

        protected ServerEntity(Guid id) : base(id)
        {
        }

        #endregion

        #region Constructing

        /// <summary>
        /// Writes the backing fields directly. It does the reverse of
        /// CreatePersistedEntityWithCommonFields, which copies the same three values the other way.
        /// </summary>
        protected void ReadPersistedEntityFields(PersistedEntity persistedEntity)
        {
            Id = persistedEntity.Id;
            revision = persistedEntity.Revision;
            deleted = persistedEntity.Deleted;
        }
        #endregion

        #region IServerEntity Members

        /// <summary>
        /// Empty by default; subclasses override it to add work after loading.
        /// </summary>
        public virtual void AfterDeserialization()
        {

        }

        /// <summary>
        /// Empty by default; subclasses override it to fix up state after a shallow copy.
        /// </summary>
        public virtual void AfterShallowCopy()
        {
        }

        #endregion

        protected static IServiceFactory Services
        {
            get
            {
                return ServiceFactory.Instance;
            }
        }
    }
}
