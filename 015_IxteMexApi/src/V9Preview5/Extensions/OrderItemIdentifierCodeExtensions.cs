/*
 * Converts order item identifier codes and their verification results from the cash server's data
 * model into the API model. Flags are mapped by a numeric cast, and the verification result comes
 * from the first handler only.
 */
using Brarovo.CashServer.Services.Data.Orders;
using IxteMex.Api.Data.Orders;
using System;
using System.Linq;

namespace IxteMex.Api.V9Preview5.Extensions
{
    internal static class OrderItemIdentifierCodeExtensions
    {
        public static Data.Orders.IdentifierCodeFlags ConvertToApi(this CashServer.Services.Data.Orders.IdentifierCodeFlags source)
        {
            // A plain cast keeps the numeric value, so each server flag becomes the API flag with
            // the same bit value, not the same name.
            return (Data.Orders.IdentifierCodeFlags)source;
        }

        public static MarkingVerificationResult ConvertToApi(this CodeVerificationResult task)
        {
            if (task == null)
                throw new ArgumentNullException(nameof(task));

            // The single UserMessage goes to one field by outcome. If the code is allowed with
            // message X, InfoMessage is X and ErrorMessage is empty; if it is denied, the reverse.
            // WarningMessage is always empty.
            return new MarkingVerificationResult
            {
                Success = task.IsAllowed,
                Parameters = task.Parameters.ToDictionary(pair => pair.Key, pair => pair.Value),
                InfoMessage = task.IsAllowed ? task.UserMessage : string.Empty,
                WarningMessage = string.Empty,
                ErrorMessage = task.IsAllowed ? string.Empty : task.UserMessage
            };
        }

        public static Data.Orders.OrderItemIdentifierCode ConvertToApi(this CashServer.Services.Data.Orders.OrderItemIdentifierCode task)
        {
            if (task == null)
                throw new ArgumentNullException(nameof(task));

            // Only the first handler is consulted. A null or empty Handlers collection leaves
            // VerificationResult null instead of throwing.
            var handler = task.Handlers?.FirstOrDefault();

            return new Data.Orders.OrderItemIdentifierCode()
            {
                Id = task.Id,
                Code = task.Code.ConvertToApi(),
                VerificationResult = handler?.VerificationResult?.ConvertToApi(),
                Flags = task.Flags.ConvertToApi()
            };
        }
    }
}
