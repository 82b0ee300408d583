using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.DataExchange.Serialization.Wcf;

namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Содержит данные о пищевой ценности продукта для определенного размера
    /// </summary>
    [ValueObject]
    public sealed class FoodValue
    {
        /// <summary>
        /// A negative caloricity throws, while zero is allowed. Components are kept only if they
        /// match Size, compared with ==, and have the same department set. A null department set
        /// matches only components whose department set is also null.
        /// </summary>
        public FoodValue(
            IProductSize size, 
            decimal caloricity, 
            HashSet<Guid>? departmentIds, 
            IReadOnlyCollection<FoodValueComponent> components)
        {
            if (caloricity < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(caloricity), caloricity, "Nonnegative value required");
            }

            Size = size;
            Caloricity = caloricity;
            DepartmentIds = departmentIds;

            // Department sets are compared with SetEquals, so the order in which IDs were added does
            // not matter. A null components argument leaves Components null.
            Components = DepartmentIds == null
                ? components?.Where(x => x.Size == Size && x.DepartmentIds == null).ToList()
                : components?.Where(x => x.Size == Size && x.DepartmentIds != null && DepartmentIds.SetEquals(x.DepartmentIds)).ToList();
        }

        private FoodValue()
        {
        }

        public IProductSize Size { get; init; }

        /// <summary>
        /// Каллорийность (в ккал)
        /// </summary>
        public decimal Caloricity { get; init; }

        public HashSet<Guid>? DepartmentIds { get; init; }

        /// <summary>
        /// Компоненты пищевой ценности
        /// </summary>
        public IReadOnlyCollection<FoodValueComponent> Components { get; init; }

        /// <summary>
        /// A value counts as empty when caloricity is 0 and every component amount is 0. An empty
        /// or null component list also counts as empty when caloricity is 0.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                if (Caloricity == 0)
                {
                    if (Components != null)
                    {
                        return Components.All(x => x.Amount == 0);
                    }

                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// A single shared instance is built by the private constructor, with a null size, zero
        /// caloricity and null components. Its IsEmpty is true.
        /// </summary>
        public static FoodValue Empty { get; } = new();
    }
}
