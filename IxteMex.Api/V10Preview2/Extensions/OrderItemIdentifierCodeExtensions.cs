/*
 * Converts the identifier codes attached to order items, together with their flags and
 * verification results, between the cash server types and the API types. Flags are cast by numeric
 * value, while codes and verification results are copied field by field into new objects. An
 * API-side Ffd12FiscalVerificationResult becomes the matching server subtype. Conversion toward
 * the server leaves Handlers null, so verification results travel from server to API only.
 */
extern alias IxteMexApiV10;
using System;
using System.Linq;
using IxteMexApiV10::IxteMex.Api.Data.Orders;
using CodeVerificationResult = IxteMexApiV10::IxteMex.Api.Data.Orders.CodeVerificationResult;
using CommonCodeVerificationResult = Brarovo.CashServer.Services.Data.Orders.CodeVerificationResult;
using CommonIdentifierCode = Brarovo.CashServer.Services.Data.Orders.IdentifierCode;
using CommonIdentifierCodeFlags = Brarovo.CashServer.Services.Data.Orders.IdentifierCodeFlags;
using CommonOrderItemCodeHandler = Brarovo.CashServer.Services.Data.Orders.OrderItemCodeHandler;
using CommonOrderItemIdentifierCode = Brarovo.CashServer.Services.Data.Orders.OrderItemIdentifierCode;
using Ffd12FiscalVerificationResult = IxteMexApiV10::IxteMex.Api.Data.Orders.Ffd12FiscalVerificationResult;
using CommonFfd12FiscalVerificationResult = Brarovo.CashServer.Services.Data.Orders.Ffd12FiscalVerificationResult;

namespace IxteMex.Api.V10Preview2.Extensions
{
    using IxteMexApiV10::IxteMex.Api;
    internal static class OrderItemIdentifierCodeExtensions
    {
        public static IdentifierCodeFlags ConvertToApi(this CommonIdentifierCodeFlags source)
        {
            // A plain cast keeps every bit, so both flag enums must use the same bit values; a bit
            // with no name in the source still passes through unchanged.
            return (IdentifierCodeFlags)source;
        }

        public static CommonIdentifierCodeFlags ConvertToBrarovo(this IdentifierCodeFlags source)
        {
            return (CommonIdentifierCodeFlags)source;
        }

        public static CommonIdentifierCode ConvertToBrarovo(this IdentifierCode source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }
            return new CommonIdentifierCode
            {
                Value = source.Value,
            };
        }

        public static CommonCodeVerificationResult ConvertToBrarovo(this CodeVerificationResult codeVerificationResult)
        {
            if (codeVerificationResult == null)
            {
                throw new ArgumentNullException(nameof(codeVerificationResult));
            }
            CommonCodeVerificationResult result;
            // The derived type is tested first so that its local and online validation results are
            // kept; any other result type becomes a base server object.
            if (codeVerificationResult is Ffd12FiscalVerificationResult source)
            {
                result = new CommonFfd12FiscalVerificationResult
                {
                    LocalValidationResult = source.LocalValidationResult,
                    OnlineValidationResult = source.OnlineValidationResult,
                };
            }
            else
            {
                result = new CommonCodeVerificationResult();
            }

            // These fields are set after the branch, so both the derived and the base result
            // receive them.
            result.IsAllowed = codeVerificationResult.IsAllowed;
            result.Parameters = codeVerificationResult.Parameters;
            result.UserMessage = codeVerificationResult.UserMessage;
            return result;
        }

        public static CommonOrderItemIdentifierCode ConvertToBrarovo(this OrderItemIdentifierCode identifierCode)
        {
            // There is no null check here, unlike the neighbouring converters, so a null argument
            // throws NullReferenceException. A null Code stays null through the ?. call, and
            // Handlers is set to null, so the API's VerificationResults are not carried over.
            return new CommonOrderItemIdentifierCode
            {
                Id = identifierCode.Id,
                Flags = identifierCode.Flags.ConvertToBrarovo(),
                Code = identifierCode.Code?.ConvertToBrarovo(),
                Handlers = null
            };
        }

        public static OrderItemIdentifierCode ConvertToApi(this CommonOrderItemIdentifierCode task)
        {
            if (task == null)
            {
                throw new ArgumentNullException(nameof(task));
            }
            // VerificationResults is keyed by each handler's SourceKey. Null Handlers gives a null
            // dictionary, a handler without a result gives a null entry, and two handlers sharing
            // a SourceKey make ToDictionary throw ArgumentException.
            return new OrderItemIdentifierCode
            {
                Id = task.Id,
                Flags = task.Flags.ConvertToApi(),
                Code = task.Code?.ConvertToApi(),
                VerificationResults = task.Handlers?.ToDictionary(
                    handler => handler.SourceKey,
                    handler => handler.VerificationResult?.ConvertToApi())
            };
        }
    }
}
