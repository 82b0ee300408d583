namespace Brarovo.Data {
    using System;

    using Brarovo.Framework.Data;

    /// <summary>
    /// Минимальное описание ценовой категории, используемой в профиле клиента.
    /// </summary>
    [DataClass("ClientPriceCategoryDto")]
    public class ClientPriceCategoryDto {
        Guid id;

        /// <summary>
        /// For subclasses and deserialization only; Id keeps its default until it is assigned.
        /// </summary>
        protected ClientPriceCategoryDto() {
        }

        /// <summary>
        /// Создает экземпляр <see cref="ClientPriceCategoryDto"/>.
        /// </summary>
        /// <param name="id">ID ценовой категории.</param>
        public ClientPriceCategoryDto(Guid id) {
            this.id = id;
        }

        public Guid Id {
            get { return id; }
            // Id can be replaced after construction without any check.
            set { id = value; }
        }
    }
}
