/*
 * Represents a product size as an id and a name, and the Name setter keeps the name non-null.
 */
using System;
using System.Xml.Serialization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Класс для представления данных о размере товара.
    /// </summary>
    [DataClass("ProductSizeDto")]
    public class ProductSizeDto
    {
        /// <summary>
        /// name starts from its non-null initializer, while id keeps its default.
        /// </summary>
        protected ProductSizeDto() {
        }
        
        /// <summary>
        /// Stores name without the null check that the Name setter applies.
        /// </summary>
        public ProductSizeDto(System.Guid id, string name) {
            this.id = id;
            this.name = name;
        }
        
        private System.Guid id;
        
        /// <summary>
        /// Идентификатор размера.
        /// </summary>
        public System.Guid Id {
            get {
                return id;
            }
            set {
                id = value;
            }
        }
        
        /// <summary>
        /// Наименование размера.
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private string name = "";
        
        public string Name {
            get {
                return name;
            }
            set {
                // The exception is thrown before assignment, so the previous name remains after a
                // rejected null.
                if (value == null) {
                    throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                name = value;
            }
        }
    }
}
