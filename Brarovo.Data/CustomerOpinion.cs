using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("CustomerOpinion")]
    public class CustomerOpinion : CachedEntity
    {
        /// <summary>
        /// Marks is created once and exposed only through its getter, so it is never null and is
        /// filled in place; the int values are stored without any range check.
        /// </summary>
        [NotNullField, HasDefaultValue] private readonly Dictionary<Guid, int> marks = new Dictionary<Guid, int>();
        /// <summary>
        /// A null deliveryId means the opinion is not tied to any delivery.
        /// </summary>
        private Guid?       deliveryId;
        private string comment;

        protected CustomerOpinion()
        {
        }

        public CustomerOpinion(Guid id, Guid? deliveryId, string comment)
            : base(id)
        {
            this.deliveryId = deliveryId;
            this.comment = comment;
        }
        /// <summary>
        /// A new opinion on a delivery with its marks (survey item id to mark), as the plug-in API
        /// versions give it; the marks are copied in.
        /// </summary>
        public CustomerOpinion(Guid deliveryId, string comment, IDictionary<Guid, int> marks)
            : this(Guid.NewGuid(), deliveryId, comment)
        {
            foreach (var mark in marks)
                this.marks.Add(mark.Key, mark.Value);
        }

        /// <summary>
        /// This overload leaves deliveryId and comment null.
        /// </summary>
        public CustomerOpinion(Guid id)
            : base(id)
        {
        }

        public Guid? DeliveryId
        {
            get { return deliveryId; }
            set { deliveryId = value; }
        }
        public Dictionary<Guid, int> Marks
        {
            get { return marks; }
        }

        public string Comment
        {
            get { return comment; }
            set { comment = value; }
        }
    }
}
