/*
 * Wraps a StoreSpecification with an id handled by CachedEntity and a DateTo date. One constructor
 * takes the specification and the other leaves it null, to be assigned later through the property.
 * Neither constructor checks the specification or the date.
 */
using System;
using Brarovo.Framework.Attributes;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("StoreSpecificationEntity")]
    public class StoreSpecificationEntity : CachedEntity
    {
        #region Constructors

        protected StoreSpecificationEntity()
        { }

        public StoreSpecificationEntity(Guid id, StoreSpecification storeSpecification, DateTime dateTo) : base(id)
        {
            this.storeSpecification = storeSpecification;
            this.dateTo = dateTo;
        }

        /// <summary>
        /// StoreSpecification stays null here, so code reading it must handle a missing
        /// specification until one is assigned.
        /// </summary>
        public StoreSpecificationEntity(Guid id, DateTime dateTo) : base(id)
        {
            this.dateTo = dateTo;
        }

        #endregion

        private StoreSpecification storeSpecification;
        public StoreSpecification StoreSpecification
        {
            get { return storeSpecification; }
            set { storeSpecification = value; }
        }

        private DateTime dateTo;
        public DateTime DateTo
        {
            get { return dateTo; }
            set { dateTo = value; }
        }

    }
}
