namespace Brarovo.Data
{
    /// <summary>
    /// Нужен для исключения зависимоси от фреймворка в классах ChequePrinterNullDriver, PrinterNullDriver и ScaleNullDriver.
    /// </summary>
    public static class AgentDriverExtensions
    {
        public static bool IsNullDriver(this AgentDriver agentDriver)
        {
            // Only these three types count as null drivers. Any other null driver class is treated
            // as a real one unless it is added here.
            return agentDriver is ChequePrinterNullDriver || agentDriver is PrinterNullDriver || agentDriver is ScaleNullDriver;
        }
    }
}
