/*
 * Lists the outcomes of registering a terminal: Ok or one distinct failure reason.
 */
namespace Brarovo.CashServer.Agent {
    public enum RegisterTerminalResult {
        Ok,
        InvalidLicense,
        LoginPasswordIncorrect,
        InvalidToken,
        TerminalLocked,
        UrlIncorrect,
        Error,
    }
}
