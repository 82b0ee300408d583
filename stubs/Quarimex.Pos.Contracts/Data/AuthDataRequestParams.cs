// Stand-in for Quarimex.Pos.Contracts.Data.AuthDataRequestParams (card/loyalty POS server contract, not served by any registry): the body of a call that carries a guest's credential.
namespace Quarimex.Pos.Contracts.Data
{
    public class AuthDataRequestParams<T>
    {
        public AuthDataRequestParams(T authData)
        {
            AuthData = authData;
        }

        public T AuthData { get; set; }
    }
}
