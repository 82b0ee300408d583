/*
 * Ways of authenticating, from card, PIN and key to fingerprint and password.
 */
namespace Brarovo.CashServer.Services.Data
{
    public enum AuthType
    {
        Card,
        Pin,
        Key,
        KDSTerminal,
        FingerPrint,
        Password,
        Office
    }
}
