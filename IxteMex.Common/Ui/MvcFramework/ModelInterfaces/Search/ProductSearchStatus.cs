namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Search
{
    /// <summary>
    /// Cтатус поиска
    /// </summary>
    public enum ProductSearchStatus
    {
        /// <summary>
        /// Ничего не ввели
        /// </summary>
        NothingEntered,

        /// <summary>
        /// Ничего не найдено
        /// </summary>
        NothingFound,

        /// <summary>
        /// Найден один продукт
        /// </summary>
        OneProductFound,

        /// <summary>
        /// Найдено несколько продуктов
        /// </summary>
        FewProductsFound,

        /// <summary>
        /// найдено большое количество продуктов (вывести только первые 50)
        /// </summary>
        ManyProductsFound
    }
}
