namespace Brarovo.CashServer.Services.Data.Orders
{
    /// <summary>
    /// Идентификационный код
    /// </summary>
    public class IdentifierCode
    {
        /// <summary>
        /// The value is stored as given, including null.
        /// </summary>
        public IdentifierCode(string value)
        {
            Value = value;
        }
        
        /// <summary>
        /// Значение кода
        /// </summary>
        public string Value { get; set; }

        public IdentifierCode()
        {
        }
    }
}
