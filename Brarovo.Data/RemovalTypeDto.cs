/*
 * Represents a removal type by id and name. Only the id can be given at construction.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Класс для представления данных о типе удаления.
    /// </summary>
    [DataClass("RemovalTypeDto")]
    public class RemovalTypeDto
    {
        protected RemovalTypeDto() {
        }
        
        /// <summary>
        /// Takes only the id; name keeps its non-null initializer until the Name setter replaces
        /// it.
        /// </summary>
        public RemovalTypeDto(Guid id) {
            this.id = id;
        }
        
        private Guid id;
        
        /// <summary>
        /// Идентификатор типа удаления.
        /// </summary>
        public Guid Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }

        /// <summary>
        /// Наименование типа удаления.
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private string name = "";
        
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                // Null is rejected with ArgumentNullException, but an empty name is accepted.
                if (value == null)
                {
                    throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                name = value;
            }
        }
    }
}
