namespace Brarovo.CashServer.Services.Data.Orders
{
    /// <summary>
    /// Обработчик кода
    /// </summary>
    public class OrderItemCodeHandler
    {
        /// <summary>
        /// Ключ в <see cref="IdentifierCodeSupportResult"/> для доступа ключу и множеству флагов которые необходимы при верификации и обработке кода
        /// </summary>
        public string SourceKey { get; set; }
         
        /// <summary>
        /// Множество флагов которые необходимы при верификации и обработке кода
        /// </summary>
        public IdentifierCodeHandlerFlags Flags { get; set; }
         
        /// <summary>
        /// Результат верификации кода
        /// </summary>
        public CodeVerificationResult VerificationResult { get; set; }
    }
}
