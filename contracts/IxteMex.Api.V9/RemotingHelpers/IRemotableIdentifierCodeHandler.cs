using IxteMex.Api.Data.Orders;

namespace IxteMex.Api.RemotingHelpers
{
    public interface IRemotableIdentifierCodeHandler
    {
        string SourceKey { get; }
        string Description { get; }
        // V9's wrapper checks a modifier's code against its parent product item: one overload each.
        IdentifierCodeSupportResult CheckIdentifierCodeSupport(IOrder order, IOrderProductItem orderItem, string code, bool isDeleteMark);
        CodeVerificationResult VerifyIdentifierCode(IOrder order, IOrderProductItem orderItem, OrderItemIdentifierCode code);
    }
}
