/*
 * Converts order item identifier codes and their verification results between the API model and
 * the cash server model. Flag enums cross by plain numeric cast, while codes and verification
 * results are rebuilt as new objects field by field. Toward the server, handlers are dropped.
 * Toward the API, each handler's verification result is stored in a dictionary keyed by that
 * handler's SourceKey.
 */
using System;
using System.Linq;
using Brarovo.CashServer.Services.Data.Orders;
using CodeVerificationResult = Brarovo.CashServer.Services.Data.Orders.CodeVerificationResult;
using Ffd12FiscalVerificationResult = Brarovo.CashServer.Services.Data.Orders.Ffd12FiscalVerificationResult;
using IdentifierCodeFlags = IxteMex.Api.Data.Orders.IdentifierCodeFlags;
using OrderItemCodeHandler = Brarovo.CashServer.Services.Data.Orders.OrderItemCodeHandler;

namespace IxteMex.Api.V10.Extensions
{
    static internal class OrderItemIdentifierCodeExtensions
    {
        public static IxteMex.Api.Data.Orders.IdentifierCodeFlags ConvertToApi(this Brarovo.CashServer.Services.Data.Orders.IdentifierCodeFlags source)
        {
            // A direct enum cast keeps the numeric value, so each bit maps to whichever API member
            // has the same value, and bits undefined in the target enum are carried over
            // unchanged.
            return (IxteMex.Api.Data.Orders.IdentifierCodeFlags)source;
        }

        public static Brarovo.CashServer.Services.Data.Orders.IdentifierCodeFlags ConvertToBrarovo(this IxteMex.Api.Data.Orders.IdentifierCodeFlags source)
        {
            // Reverse cast, with the same bit-for-bit rule.
            return (Brarovo.CashServer.Services.Data.Orders.IdentifierCodeFlags)source;
        }

        /// <summary>
        /// Конвертация кода продукта в серверный
        /// </summary>
        /// <param name="source">Код продукта</param>
        public static Brarovo.CashServer.Services.Data.Orders.IdentifierCode ConvertToBrarovo(this IxteMex.Api.Data.Orders.IdentifierCode source)
        {
            if (source == null)
            {
                // Null is rejected here, but the OrderItemIdentifierCode conversion calls this
                // through ?. so a null Code there becomes null instead of throwing.
                throw new ArgumentNullException(nameof(source));
            }
            // Only Value is carried into the server IdentifierCode.
            return new IdentifierCode {Value = source.Value};
        }

        /// <summary>
        /// Конвертация результата проверки кода продукта в серверный
        /// </summary>
        /// <param name="codeVerificationResult">Результат проверки кода продукта</param>
        public static Brarovo.CashServer.Services.Data.Orders.CodeVerificationResult ConvertToBrarovo(this IxteMex.Api.Data.Orders.CodeVerificationResult codeVerificationResult)
        {
            if (codeVerificationResult == null)
            {
                throw new ArgumentNullException(nameof(codeVerificationResult));
            }
            
            CodeVerificationResult result;

            // The pattern match keeps the subtype. An API Ffd12FiscalVerificationResult becomes
            // the server Ffd12 subtype with its local and online validation results, and any other
            // result becomes a base CodeVerificationResult.
            if (codeVerificationResult is IxteMex.Api.Data.Orders.Ffd12FiscalVerificationResult ffd12FiscalCodeVerificationResult)
            {
                result = new Ffd12FiscalVerificationResult
                {
                    LocalValidationResult = ffd12FiscalCodeVerificationResult.LocalValidationResult,
                    OnlineValidationResult = ffd12FiscalCodeVerificationResult.OnlineValidationResult
                };
            }
            else
            {
                result = new CodeVerificationResult();
            }

            // These shared fields are set after the branch so that both subtypes receive them.
            result.IsAllowed = codeVerificationResult.IsAllowed;
            result.Parameters = codeVerificationResult.Parameters;
            result.UserMessage = codeVerificationResult.UserMessage;

            return result;
        }

        /// <summary>
        /// Конвертация кода продукта в серверный
        /// </summary>
        /// <param name="identifierCode">Код продукта</param>
        public static Brarovo.CashServer.Services.Data.Orders.OrderItemIdentifierCode ConvertToBrarovo(this IxteMex.Api.Data.Orders.OrderItemIdentifierCode identifierCode)
        {
            // Handlers is set to null, so the API VerificationResults are not carried into the
            // server object.
            return new OrderItemIdentifierCode
            {
                Id = identifierCode.Id,
                Flags = identifierCode.Flags.ConvertToBrarovo(),
                Code = identifierCode.Code?.ConvertToBrarovo(),
                Handlers = null
            };
        }

        /// <summary>
        /// Конвертация задачи на печать кода продукта к API-задаче.
        /// </summary>
        /// <param name="task">Задача на печать кода продукта.</param>
        public static IxteMex.Api.Data.Orders.OrderItemIdentifierCode ConvertToApi(this Brarovo.CashServer.Services.Data.Orders.OrderItemIdentifierCode task)
        {
            if (task == null)
            {
                throw new ArgumentNullException(nameof(task));
            }
            // If Handlers is null, VerificationResults is null. A handler without a result gives a
            // null entry, and two handlers with the same SourceKey make ToDictionary throw
            // ArgumentException.
            return new IxteMex.Api.Data.Orders.OrderItemIdentifierCode
            {
                Id = task.Id,
                Flags = task.Flags.ConvertToApi(),
                Code = task.Code?.ConvertToApi(),
                VerificationResults = task.Handlers?
                    .ToDictionary(handler => handler.SourceKey, handler => handler.VerificationResult?.ConvertToApi())
            };
        }
    }
}
