namespace IxteMex.Common.ValueConverters
{
    /// <summary>
    /// Определяет различные виды проверок строк, приводящих её к Bool типу.
    /// </summary>
    public enum StringToBoolValidationType
    {
        /// <summary>
        /// Определяет не равна ли строка пустоте или состоит ли она из пустых символов только.
        /// </summary>
        IsNotNullOrWhiteSpace,
    }
}
