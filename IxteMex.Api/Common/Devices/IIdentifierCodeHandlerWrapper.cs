/*
 * Describes a wrapped identifier-code handler, keyed by SourceKey, that checks whether a raw code
 * string is supported and verifies an attached OrderItemIdentifierCode. Each operation has one
 * overload for a product order item and one for a modifier under its parent item.
 */
using Brarovo.CashServer.Services.Data.Orders;

namespace IxteMex.Api.Common.Devices
{
    internal interface IIdentifierCodeHandlerWrapper
    {
        string SourceKey { get; }

        string Description { get; }

        IdentifierCodeSupportResult CheckIdentifierCodeSupport(IBaseOrderEntity order, IProductOrderItem orderItem, string code, bool isDeleteMark);

        IdentifierCodeSupportResult CheckIdentifierCodeSupport(IBaseOrderEntity order, IChoiceBindingEntry modifierItem, IProductOrderItem parentOrderItem, string code, bool isDeleteMark);

        CodeVerificationResult VerifyIdentifierCode(IBaseOrderEntity order, IProductOrderItem orderItem, OrderItemIdentifierCode code);

        CodeVerificationResult VerifyIdentifierCode(IBaseOrderEntity order, IChoiceBindingEntry modifierItem, IProductOrderItem parentOrderItem, OrderItemIdentifierCode code);
    }
}
