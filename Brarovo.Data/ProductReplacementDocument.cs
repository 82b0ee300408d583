/*
 * A document listing goods recorded after manufacturing operations, extending AbstractDocument
 * with a set of departments and a list of items. Both collections are created with the object and
 * exposed without setters, so callers change them in place rather than replacing them.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Документ записи товаров после успешных операций изготовления
    /// </summary>
    [DataClass("ProductReplacementDocument")]
    public class ProductReplacementDocument : AbstractDocument
    {
        protected ProductReplacementDocument()
        {
        }

        public ProductReplacementDocument(System.Guid id, System.DateTime dateIncoming, System.String documentNumber, DocumentStatus status) : base(id, dateIncoming, documentNumber, status)
        {
        }


        public ProductReplacementDocument(System.Guid id, System.DateTime dateIncoming, System.String documentNumber) : base(id, dateIncoming, documentNumber)
        {
        }

        
        /// <summary>
        /// A department that is already present is not added again, judged by DepartmentEntity's
        /// equality, and no order is kept.
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private readonly HashSet<DepartmentEntity> departments = new HashSet<DepartmentEntity>();

        public HashSet<DepartmentEntity> Departments
        {
            get { return departments; }
        }
        
        [NotNullField]
        [HasDefaultValue]
        private readonly List<ProductReplacementItem> items = new List<ProductReplacementItem>();

        public List<ProductReplacementItem> Items
        {
            get { return items; }
        }
    }
}
