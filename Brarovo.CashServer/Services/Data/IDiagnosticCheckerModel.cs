/*
 * Pairs a message type with separate log text and message text.
 */
namespace Brarovo.CashServer.Services.Data
{
    public interface IDiagnosticCheckerModel
    {
        MessageType Type { get; }

        string LogText { get; }

        string MessageText { get; }
    }
}
