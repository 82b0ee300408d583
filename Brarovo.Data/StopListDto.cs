using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Класс для передачи списка позиций стоп-листа 
    /// (ситуация, когда продукт отсутствует на складе )
    /// </summary>
    [DataClass("StopListDto")]
    public class StopListDto
    {
        public StopListDto()  
        {
        }

        /// <summary>
        /// Items and ExcludedProducts are not created here and stay null until assigned. Readers
        /// must handle null collections.
        /// </summary>
        public StopListDto(bool isFullUpdate)
        {
            this.isFullUpdate = isFullUpdate;
        }
        
        /// <summary>
        /// Список добавленных позиций стоп-листа
        /// </summary>
        private HashSet<StopListItemDto> items;
        
        /// <summary>
        /// Stored as a HashSet, so duplicates are dropped by the item type's equality. That
        /// equality is defined where StopListItemDto is declared.
        /// </summary>
        public HashSet<StopListItemDto> Items {
            get {
                return items;
            }
            set {
                items = value;
            }
        }
        
        /// <summary>
        /// Список продуктов, исключенных из стоп-листа
        /// </summary>
        private HashSet<ProductDto> excludedProducts;
        
        public HashSet<ProductDto> ExcludedProducts {
            get {
                return excludedProducts;
            }
            set {
                excludedProducts = value;
            }
        }
        
        /// <summary>
        /// Является ли обновление стоп-листа полным: если в списках items и excludedProducts передается полный набор данных на текущий момент времени, то true.
        /// Если же эти списки являются не полными, и содержат лишь добавленные/удаленные товары с предыдущей передачи стоп-листа, то false.
        /// </summary>
        private bool isFullUpdate;
        
        /// <summary>
        /// When true, the two sets replace the whole stop list. When false, they are applied as
        /// changes since the last transmission.
        /// </summary>
        public bool IsFullUpdate {
            get {
                return isFullUpdate;
            }
            set {
                isFullUpdate = value;
            }
        }
    }
}
