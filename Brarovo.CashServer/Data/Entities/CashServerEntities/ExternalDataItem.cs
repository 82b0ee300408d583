namespace Brarovo.CashServer.Data.Entities.CashServerEntities {
    /// <summary>
    /// Элемент свободной структуры заказа
    /// </summary>
    public sealed class ExternalDataItem {
        /// <summary>
        /// Значение
        /// </summary>
        private readonly string data;

        /// <summary>
        /// Признак публичности
        /// </summary>
        private readonly bool isPublic;

        /// <summary>
        /// Значение
        /// </summary>
        public string Data {
            get { return data; }
        }

        /// <summary>
        /// Признак публичности
        /// </summary>
        public bool IsPublic {
            get { return isPublic; }
        }

        /// <summary>
        /// Leaves Data null and IsPublic false; there are no setters, so such an item stays empty.
        /// </summary>
        public ExternalDataItem() {
        }

        /// <summary>
        /// Both values are fixed here and cannot change afterwards.
        /// </summary>
        public ExternalDataItem(bool isPublic, string data) {
            this.isPublic = isPublic;
            this.data = data;
        }
    }
}
