/*
 * Contract for a diagnostic check that returns its result model.
 */
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Services.Diagnostics
{
    internal interface IDiagnosticChecker
    {
        IDiagnosticCheckerModel Execute();
    }
}
