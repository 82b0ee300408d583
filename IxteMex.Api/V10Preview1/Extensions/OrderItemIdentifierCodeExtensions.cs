/*
 * Converts identifier codes, their flags and their verification results between server and API
 * types. ConvertToApi on a server OrderItemIdentifierCode builds the API object plus a dictionary
 * of verification results keyed by handler source key. ConvertToBrarovo goes back but sets
 * Handlers to null, so those results do not survive a round trip. Flags are cast directly between
 * the two enums by numeric value.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Linq;
using Brarovo.CashServer.Services.Data.Orders;

namespace IxteMex.Api.V10Preview1.Extensions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    internal static class OrderItemIdentifierCodeExtensions
    {
        /// <summary>
        /// The cast keeps the raw bits, so each flag needs the same numeric value in both enums for
        /// its meaning to carry over.
        /// </summary>
        public static IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IdentifierCodeFlags ConvertToApi(this Brarovo.CashServer.Services.Data.Orders.IdentifierCodeFlags source)
        {
            return (IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IdentifierCodeFlags)source;
        }

        public static Brarovo.CashServer.Services.Data.Orders.IdentifierCodeFlags ConvertToBrarovo(this IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IdentifierCodeFlags source)
        {
            return (Brarovo.CashServer.Services.Data.Orders.IdentifierCodeFlags)source;
        }

        /// <summary>
        /// Only Value is copied into the new server code, and a null source throws
        /// ArgumentNullException.
        /// </summary>
        public static IdentifierCode ConvertToBrarovo(this IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IdentifierCode source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }
            return new IdentifierCode { Value = source.Value };
        }

        public static CodeVerificationResult ConvertToBrarovo(this IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.CodeVerificationResult codeVerificationResult)
        {
            if (codeVerificationResult == null)
            {
                throw new ArgumentNullException(nameof(codeVerificationResult));
            }
            // The fiscal subtype is checked first so its local and online validation results are
            // kept, since the generic branch below would drop them.
            if (codeVerificationResult is IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.Ffd12FiscalVerificationResult fiscalVerificationResult)
            {
                return new Ffd12FiscalVerificationResult
                    {
                        LocalValidationResult = fiscalVerificationResult.LocalValidationResult,
                        OnlineValidationResult = fiscalVerificationResult.OnlineValidationResult,
                        IsAllowed = fiscalVerificationResult.IsAllowed,
                        Parameters = fiscalVerificationResult.Parameters,
                        UserMessage = fiscalVerificationResult.UserMessage
                    };
            }
            return new CodeVerificationResult
                {
                    IsAllowed = codeVerificationResult.IsAllowed,
                    Parameters = codeVerificationResult.Parameters,
                    UserMessage = codeVerificationResult.UserMessage
                };
        }

        public static Brarovo.CashServer.Services.Data.Orders.OrderItemIdentifierCode ConvertToBrarovo(this IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.OrderItemIdentifierCode identifierCode)
        {
            // A null Code stays null through the conditional call, while the flags are cast in
            // every case.
            return new Brarovo.CashServer.Services.Data.Orders.OrderItemIdentifierCode
				{
				    Id = identifierCode.Id,
				    Flags = identifierCode.Flags.ConvertToBrarovo(),
				    Code = identifierCode.Code?.ConvertToBrarovo(),
                    Handlers = null
				};
        }

        public static IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.OrderItemIdentifierCode ConvertToApi(this Brarovo.CashServer.Services.Data.Orders.OrderItemIdentifierCode task)
        {
            if (task == null)
            {
                throw new ArgumentNullException(nameof(task));
            }
            return new IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.OrderItemIdentifierCode
            {
                // A null Handlers gives null VerificationResults. Two handlers with the same
                // SourceKey make ToDictionary throw ArgumentException, and a handler without a
                // result maps to a null value.
                Id = task.Id,
                Flags = task.Flags.ConvertToApi(),
                Code = task.Code?.ConvertToApi(),
                VerificationResults = task.Handlers?.ToDictionary(handler => handler.SourceKey, handler => handler.VerificationResult?.ConvertToApi())
            };
        }
    }
}
