using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Nutrition value of product, including energy value and nutrition
    /// ingredients (proteins, fats, etc.).
    /// </summary>
    [DataClass("NutritionValue")]
    public class NutritionValue
    {
        /// <summary>
        /// Departments where the nutrition value is applicable.
        /// </summary>
        private HashSet<DepartmentEntity> departments;

        // Product size.
        private ProductSize productSize;

        /// <summary>
        /// Value of energy.
        /// </summary>
        [HasDefaultValue]
        private Nullable<decimal> energyAmount;

        /// <summary>
        /// Nutrition components.
        /// </summary>
        [NotNullField, HasDefaultValue]
        private readonly Dictionary<NutritionComponent, decimal> nutritionComponents;

        /// <summary>
        /// Weight unit (usually in grams) to which nutrition data found in
        /// nutritionAmount or NutritionComponents correlate.
        /// </summary>
        private Nullable<decimal> nutritionCalculationWeight;

        /// <summary>
        /// Creates an instance of the NutritionValue.
        /// </summary>
        /// <remarks>
        /// Although this constructor is public, it is advisable not to call it in C# code,
        /// because it is intended for RPC purposes only. Please refer to Communicator API documentation for the
        /// list of public constructors that you can use in your C# code.
        /// </remarks>
        [Obsolete(
            "Although this constructor is public, it is advisable not to call it in C# code, " +
            "because it is intended for RPC purposes only.")]
        public NutritionValue()
        {
            // Sets energy to 0, not null, so a new value reads as zero energy until it is set. The
            // setter can still assign null.
            energyAmount = default(decimal);
            // The dictionary is readonly and created in each constructor, so NutritionComponents
            // is never null. Each component key can appear only once.
            nutritionComponents = new Dictionary<NutritionComponent, decimal>();
        }

        /// <summary>
        /// Creates a Nutrition value for specific product size.
        /// </summary>
        /// <param name="productSize">Product size.</param>
        public NutritionValue(ProductSize productSize)
        {
            energyAmount = default(decimal);
            nutritionComponents = new Dictionary<NutritionComponent, decimal>();
            // Departments is not initialized by either constructor and stays null until it is
            // assigned.
            this.productSize = productSize;
        }

        /// <summary>
        /// Departments where the nutrition value is applicable.
        /// </summary>
        public HashSet<DepartmentEntity> Departments
        {
            get { return departments; }
            set
            {
                departments = value;
            }
        }

        /// <summary>
        /// Product size.
        /// </summary>
        public ProductSize ProductSize
        {
            get { return productSize; }
            set
            {
                productSize = value;
            }
        }

        /// <summary>
        /// Value of energy.
        /// </summary>
        public Nullable<decimal> EnergyAmount
        {
            get { return energyAmount; }
            set
            {
                energyAmount = value;
            }
        }

        /// <summary>
        /// Nutrition components.
        /// </summary>
        public Dictionary<NutritionComponent, decimal> NutritionComponents
        {
            // There is no setter. Callers change the contents in place.
            get { return nutritionComponents; }
        }
        
        /// <summary>
        /// Weight unit (usually in grams) to which nutrition data found in
        /// nutritionAmount or NutritionComponents correlate.
        /// </summary>
        public Nullable<decimal> NutritionCalculationWeight
        {
            get { return nutritionCalculationWeight; }
            set
            {
                nutritionCalculationWeight = value;
            }
        }
    }
}
