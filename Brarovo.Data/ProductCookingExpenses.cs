using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

// ReSharper disable once CheckNamespace

namespace Brarovo.Data
{
    /// <summary>
    /// Данные для расчета причислимых расходов для пищевой ценности в зависимости от вида приготовления и типа продукта.
    /// </summary>
    [RootEntity]
    [DataClass("ProductCookingExpenses")]
    public class ProductCookingExpenses: PersistedEntity
    {
        /// <summary>
        /// Тип продукта для пищевой ценности.
        /// </summary>
        private ProductTypeForCooking productType;

        /// <summary>
        /// Тип готовки для пищевой ценности.
        /// </summary>
        private CookingType cookingType;

        /// <summary>
        /// Калорийность продукта в данном типе готовки.
        /// </summary>
        private decimal? energy;

        /// <summary>
        /// Выбросы веществ в данном типе готовки.
        /// Value of the dictionary is expenses of nutrition component.
        /// </summary>
        private Dictionary<NutritionComponent, decimal> nutritionComponents;

        /// <summary>
        /// This constructor is protected and leaves every field unset, including the dictionary.
        /// </summary>
        protected ProductCookingExpenses( )
        {
        }

        /// <summary>
        /// Nutrition components are not set by this constructor, so NutritionComponents stays null
        /// until it is assigned.
        /// </summary>
        public ProductCookingExpenses(Guid id, ProductTypeForCooking productType, CookingType cookingType, decimal? energy) : base(id)
        {
            this.productType = productType;
            this.cookingType = cookingType;
            this.energy = energy;
        }

        /// <summary>
        /// Only the id is set. The type, the cooking type and the energy keep their default values.
        /// </summary>
        public ProductCookingExpenses( Guid id ) : base( id )
        {
        }

        public ProductTypeForCooking ProductType
        {
            get
            {
                return this.productType;
            }
            set
            {
                this.productType = value;
            }
        }

        public CookingType CookingType
        {
            get
            {
                return this.cookingType;
            }
            set
            {
                this.cookingType = value;
            }
        }

        /// <summary>
        /// Null energy means no calorie value is known for this combination of product type and
        /// cooking type.
        /// </summary>
        public decimal? Energy
        {
            get
            {
                return this.energy;
            }
            set
            {
                this.energy = value;
            }
        }

        /// <summary>
        /// The dictionary maps each component to its loss value. It may be null when nothing has
        /// been assigned.
        /// </summary>
        public Dictionary<NutritionComponent, decimal> NutritionComponents
        {
            get
            {
                return this.nutritionComponents;
            }
            set
            {
                this.nutritionComponents = value;
            }
        }
    }
}
