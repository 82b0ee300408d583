// Stand-in for Quarimex.Pos.Contracts.Data.RequestParams (card/loyalty POS server contract, not served by any registry): the body of a call.
namespace Quarimex.Pos.Contracts.Data
{
    public class RequestParams<T>
    {
        public RequestParams(T body)
        {
            Body = body;
        }

        public T Body { get; set; }
    }
}
