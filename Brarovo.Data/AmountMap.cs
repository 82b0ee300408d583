namespace Brarovo.Data
{
    using System.Collections.Generic;

    /// <summary>
    /// Карта сумм. Представляет из себя отображение объект->сумма этого объекта. Удобна для всяческих вычислений
    /// с суммами вида "по заказу посчитать суммы по товарам".
    /// </summary>
    public sealed class AmountMap<T> 
    {
        /// <summary>
        /// Keys compare by the dictionary's default equality for T. Values are totals and start at
        /// zero.
        /// </summary>
        private readonly Dictionary<T, decimal> amounts = new Dictionary<T, decimal>();

        /// <summary>
        /// Добавление к сумме для объекта. 
        /// </summary>
        /// <param name="t">Объект, сумму для которого нужно изменить.</param>
        /// <param name="amount">Нормальная сумма (с плюсом каждая сумма).</param>
        public void Add(T t, decimal amount)
        {
            // A missing key starts from the given amount. Add(x, 5) then Add(x, 3) stores 8.
            // Nothing checks the sign, so a negative amount subtracts.
            var item = amounts.ContainsKey(t) ? amounts[t] + amount : amount;
            amounts[t] = item;
        }

        /// <summary>
        /// Добавить все данные из другой карты сумм к себе.
        /// </summary>
        /// <param name="source">Карта сумм, из которой копировать значения.</param>
        public void AddAll(AmountMap<T> source)
        {
            // Goes through Add, so a key in both maps is summed, not replaced. Merging {a:3} into
            // {a:2} gives a:5.
            foreach (var amountItem in source.amounts)
            {
                Add(amountItem.Key, amountItem.Value);
            }
        }

        /// <summary>
        /// Список ключей, для которых собрана карта сумм.
        /// </summary>
        public Dictionary<T, decimal>.KeyCollection GetKeys()
        {
            // This is the live key view, not a copy. Adding a new key while enumerating it throws.
            return amounts.Keys;
        }

        /// <summary>
        /// Сумма для объекта.
        /// </summary>
        /// <param name="t">Объект.</param>
        /// <returns>Нормальная сумма. Если объекта нет в карте сумм, то возвращается ноль.</returns>
        public decimal GetAmount(T t)
        {
            // An unknown key reads as zero, so an absent key and a zero total look the same.
            var result = amounts.ContainsKey(t) ? amounts[t] : 0;
            return result;
        }

        /// <summary>
        /// Установить сумму для объекта. Если объекта в картев не было, то ничего не делает.
        /// </summary>
        /// <param name="t">Объект.</param>
        /// <param name="value">Нормальная сумма.</param>
        public void SetAmount(T t, decimal value)
        {
            // Only keys already present are changed. Use Add to create an entry.
            if (amounts.ContainsKey(t))
                amounts[t] = value;
        }      
    }
}
