/*
 * Immutable amount of one nutrition component for a product size and an optional set of
 * departments, with an optional display name and a priority. FoodValue picks its components by
 * matching Size and DepartmentIds. A component with null DepartmentIds goes only to a food value
 * with null departments, and a non-null set must hold the same IDs, in any order.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.DataExchange.Serialization.Wcf;
using JetBrains.Annotations;

namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Компонент пищевой ценности
    /// </summary>
    [ValueObject]
    public sealed class FoodValueComponent
    {
        public FoodValueComponent(
            IProductSize size,
            HashSet<Guid>? departmentIds,
            Guid nutritionComponentId,
            decimal amount,
            [CanBeNull] string name,
            int priority = 0)
        {
            // Zero is allowed, and only a negative amount throws, reporting the rejected value.
            if (amount < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(amount), amount, "Nonnegative value required");
            }

            Amount = amount;
            NutritionComponentId = nutritionComponentId;
            Priority = priority;
            Name = name;
            Size = size;
            DepartmentIds = departmentIds;
        }

        private FoodValueComponent()
        {
        }

        public decimal Amount { get; init; }

        //значение MarketingName, либо ShortName, если он не задан в выбранном языке
        [CanBeNull]
        public string Name { get; init; }

        public int Priority { get; init; }

        public Guid NutritionComponentId { get; init; }

        public IProductSize Size { get; init; }

        /// <summary>
        /// Идентификаторы отделений. Содержит только отделения с включенным флагом <see cref="IDepartment.UseDeparmentNutritionSettings"/>
        /// </summary>
        public HashSet<Guid>? DepartmentIds { get; init; }
    }
}
