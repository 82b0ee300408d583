/*
 * Abstract base for front-side entities. It adds an integer local revision and an overridable
 * FancyFormat flag, which is false by default. It also has a no-op AfterDeserialization hook and
 * gives subclasses the global service factory through Services.
 */
using System;
using Brarovo.CashServer.EntityManager;
using Brarovo.Common;
using Brarovo.Framework.Data;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Data
{
    public abstract class FrontEntity : Brarovo.Framework.Data.Entity, IFrontEntity
    {
        protected FrontEntity()
        {
        }
        
        protected FrontEntity(Guid id) : base(id)
        {
        }

        #region IFrontEntity Members

        /// <summary>
        /// Plain auto-property; nothing in this class changes it.
        /// </summary>
        public int LocalRevision { get; set; }

        /// <summary>
        /// Объект задействует формат вывода сумм который отличается от общего формата
        /// </summary>
        public virtual bool FancyFormat
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Not virtual, so subclasses cannot hook into it through this method.
        /// </summary>
        public void AfterDeserialization()
        {
            //DO NOTHING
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
