using IxteMex.Api.Data.Orders;

namespace IxteMex.Api
{
    public interface IRemotableIdentifierCodeHandler
    {
        string SourceKey { get; }
        string Description { get; }
        IdentifierCodeSupportResult CheckIdentifierCodeSupport(IOrder order, IOrderProductItem orderItem, string code, bool isDeleteMark);
        IdentifierCodeSupportResult CheckIdentifierCodeSupport(IOrder order, IOrderModifierItem modifierItem, IOrderProductItem parentOrderItem, string code, bool isDeleteMark);
        CodeVerificationResult VerifyIdentifierCode(IOrder order, IOrderProductItem orderItem, OrderItemIdentifierCode code);
        CodeVerificationResult VerifyIdentifierCode(IOrder order, IOrderModifierItem modifierItem, IOrderProductItem parentOrderItem, OrderItemIdentifierCode code);
    }
}
