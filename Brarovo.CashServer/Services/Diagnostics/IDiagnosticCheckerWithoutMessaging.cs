/*
 * Contract for a diagnostic check run only for its effects.
 */
namespace Brarovo.CashServer.Services.Diagnostics
{
    internal interface IDiagnosticCheckerWithoutMessaging
    {
        void DoCheck();
    }
}
