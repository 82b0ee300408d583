using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// An entity kept in an ordered list by its <see cref="SortWeight"/> (chart items).
    /// </summary>
    [DataClass("OrderedHibernateEntity")]
    public abstract class OrderedHibernateEntity : Entity
    {
        [HasDefaultValue]
        private double sortWeight;

        protected OrderedHibernateEntity()
        {
        }

        protected OrderedHibernateEntity(Guid id)
            : base(id)
        {
        }

        protected OrderedHibernateEntity(Guid id, double sortWeight)
            : base(id)
        {
            this.sortWeight = sortWeight;
        }

        public double SortWeight
        {
            get { return sortWeight; }
            set { sortWeight = value; }
        }
    }
}
