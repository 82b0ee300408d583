/*
 * Adapts the service-layer FoodValue to the template's IFoodValue, rejecting null at construction
 * and reading each value from the wrapped object on every access.
 */
using System;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels;

namespace IxteMex.Views.Cheques.Xslt
{
    internal sealed class FoodValue : IFoodValue
    {
        #region Constructors
        internal FoodValue(global::Brarovo.CashServer.Services.Data.FoodValue foodValue)
        {
            if (foodValue == null)
            {
                throw new ArgumentNullException("foodValue");
            }

            this.foodValue = foodValue;
        }
        #endregion

        #region IFoodValue members
        public bool IsEmpty => foodValue.IsEmpty;

        /// <summary>
        /// Fat, protein and carbohydrate come from extension methods, while IsEmpty and Caloricity
        /// are read directly from the wrapped object.
        /// </summary>
        public decimal Fat => foodValue.GetFat();

        public decimal Protein => foodValue.GetProtein();

        public decimal Carbohydrate => foodValue.GetCarbohydrate();

        public decimal Caloricity => foodValue.Caloricity;
        #endregion

        #region Fields
        private readonly Brarovo.CashServer.Services.Data.FoodValue foodValue;
        #endregion
    }
}
