using System.Windows;

using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;

using DPAtt = IxteMex.Common.Ui.MvcFramework.Attributes.DependencyPropertyAttribute;

namespace IxteMex.Model.Kitchen
{
    /// <inheritdoc/>
    internal class KitchenProductCounterModel : ModelBase<KitchenProductCounterModel>, IKitchenProductCounterModel
    {
        /// <inheritdoc/>
        public int Index { get; }

        /// <inheritdoc/>
        public int Row { get; }

        /// <inheritdoc/>
        public int Column { get; }

        /// <summary>
        /// Создает экземпляр модели счетчика блюда
        /// </summary>
        /// <param name="index"> Индекс счетчика </param>
        /// <param name="row"> Ряд </param>
        /// <param name="column"> Колонка </param>
        /// <param name="dish"> Блюдо </param>
        /// <param name="name"> Название (группы) </param>
        /// <param name="amount"> Количество </param>
        public KitchenProductCounterModel(int index, int row, int column, IProduct dish, string name, decimal amount)
        {
            // Index, Row and Column are get-only and set once here, so a counter never moves on
            // the grid; a new position needs a new model.
            Index = index;
            Row = row;
            Column = column;
            // Dish, Name and Amount are dependency properties, so these assignments go through
            // SetValue and must come after the base constructor has run.
            Dish = dish;
            Name = name;
            Amount = amount;
        }

        /// <inheritdoc/>
        [DPAtt]
        public string Name
        {
            get => (string)GetValue(NameProperty);
            set => SetValue(NameProperty, value);
        }

        /// <inheritdoc/>
        [DPAtt]
        public decimal Amount
        {
            get => (decimal)GetValue(AmountProperty);
            set => SetValue(AmountProperty, value);
        }

        /// <inheritdoc/>
        [DPAtt]
        public IProduct Dish
        {
            get => (IProduct)GetValue(DishProperty);
            set => SetValue(DishProperty, value);
        }

        /// <summary>
        /// The three Register calls take the property through a lambda, so renaming a property
        /// keeps its registration in step.
        /// </summary>
        public static readonly DependencyProperty NameProperty = Register(o => o.Name);
        public static readonly DependencyProperty AmountProperty = Register(o => o.Amount);
        public static readonly DependencyProperty DishProperty = Register(o => o.Dish);
    }
}
