/*
 * Outcomes that a terminal registration attempt can report, with Ok listed first.
 */
namespace Brarovo.CashServer.Agent {
	public enum RegisterTerminalResult {
		Ok, InvalidLicense, LoginPasswordIncorrect, InvalidToken, TerminalLocked, UrlIncorrect, Error
	}
}
