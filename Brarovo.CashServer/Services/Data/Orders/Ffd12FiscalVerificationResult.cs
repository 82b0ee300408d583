namespace Brarovo.CashServer.Services.Data.Orders
{
    /// <summary>
    /// Результат верификации кода фискалилизации ФФД 1.2
    /// </summary>
    public class Ffd12FiscalVerificationResult: CodeVerificationResult
    {
        /// <summary>
        /// Локальная верификация (<see cref="FiscalCode.CodeVerificationResult"/>)
        /// </summary>
        public int? LocalValidationResult { get; set; }

        /// <summary>
        /// Верификация на сервере фискального оператора (<see cref="FiscalCode.CodeVerificationResult"/>)
        /// </summary>
        public int? OnlineValidationResult { get; set; }
    }
}
