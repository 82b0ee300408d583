namespace IxteMex.Common.Ui.Extensions
{
    /// <summary>
    /// Методы-расширения для bool.
    /// </summary>
    public static class BoolExtensions
    {
        /// <summary>
        /// The two boxes are created once, so every call returns the same instance for the same
        /// value.
        /// </summary>
        private static readonly object TrueValue = true;
        private static readonly object FalseValue = false;

        /// <summary>Возвращает переданную булевскую переменную, запакованную в object, так, чтобы не выделялась лишняя память (у true и false есть свои предвыделенные блоки памяти, которые всегда возвращаются данным методом).</summary>
        public static object ToBoxedBool(this bool value)
        {
            return value ? TrueValue : FalseValue;
        }
    }
}
