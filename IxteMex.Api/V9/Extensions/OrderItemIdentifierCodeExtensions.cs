/*
 * Converts identifier codes attached to order items, together with their flags and verification
 * results, between the cash server types and the API types. Flags cross by numeric cast, codes
 * keep only their value, and verification results keep their fiscal subtype. Going to the API,
 * each handler's verification result is gathered into a dictionary keyed by source. Coming back
 * from the API, handlers are left null, so verification results are not carried over.
 */
extern alias IxteMexApiV9;
using System;
using System.Linq;
using Brarovo.CashServer.Services.Data.Orders;
using Ration = IxteMexApiV9::IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V9.Extensions
{
	internal static class OrderItemIdentifierCodeExtensions
	{
		/// <summary>
		/// Конвертация СП в API.
		/// </summary>
		/// <param name="source">Ссылка на объект источника данных.</param>
		/// <returns>Объект интерфейса API.</returns>
		public static Ration.IdentifierCodeFlags ConvertToApi(this IdentifierCodeFlags source)
		{
			// A plain cast keeps the bits as they are, so both flag enums must give each flag the
			// same numeric value.
			return (Ration.IdentifierCodeFlags)source;
		}

		public static IdentifierCodeFlags ConvertToBrarovo(this Ration.IdentifierCodeFlags source)
		{
			return (IdentifierCodeFlags)source;
		}

		/// <summary>
		/// Конвертация чеккода в ресто объект.
		/// </summary>
		public static IdentifierCode ConvertToBrarovo(this Ration.IdentifierCode source)
		{
			// Only Value is copied; the new IdentifierCode leaves any other properties at their
			// defaults.
			if (source == null) throw new ArgumentNullException(nameof(source));

			IdentifierCode identifierCode = new IdentifierCode
				{
					Value = source.Value
				};

			return identifierCode;
		}

		public static CodeVerificationResult ConvertToBrarovo(this Ration.CodeVerificationResult codeVerificationResult)
		{
			if (codeVerificationResult == null) throw new ArgumentNullException(nameof(codeVerificationResult));

			CodeVerificationResult result;
			// The type pattern keeps the fiscal subtype and its two validation fields; any other
			// result becomes a base CodeVerificationResult.
			switch (codeVerificationResult)
			{
				case Ration.Ffd12FiscalVerificationResult fiscalResult:
					result = new Ffd12FiscalVerificationResult
						{
							LocalValidationResult = fiscalResult.LocalValidationResult,
							OnlineValidationResult = fiscalResult.OnlineValidationResult
						};
					break;

				default:
					result = new CodeVerificationResult();
					break;
			}

			// These three properties are copied for every branch, which is why they are set after
			// the switch.
			result.IsAllowed = codeVerificationResult.IsAllowed;
			result.Parameters = codeVerificationResult.Parameters;
			result.UserMessage = codeVerificationResult.UserMessage;
			return result;
		}

		public static OrderItemIdentifierCode ConvertToBrarovo(this Ration.OrderItemIdentifierCode identifierCode)
		{
			var task = new OrderItemIdentifierCode
				{
					Id = identifierCode.Id,
					Flags = ConvertToBrarovo(identifierCode.Flags),
					Code = identifierCode.Code?.ConvertToBrarovo(),
					Handlers = null
				};

			return task;
		}

		/// <summary>
		/// Конвертация ресто объекта в кодчек.
		/// </summary>
		public static Ration.OrderItemIdentifierCode ConvertToApi(this OrderItemIdentifierCode task)
		{
			if (task == null) throw new ArgumentNullException(nameof(task));

			var identifierCode = new Ration.OrderItemIdentifierCode
				{
					Id = task.Id,
					Flags = ConvertToApi(task.Flags),
					Code = task.Code?.ConvertToApi(),
					VerificationResults = task.Handlers?.ToDictionary(handler => handler.SourceKey, handler => handler.VerificationResult?.ConvertToApi())
				};

			return identifierCode;
		}
	}
}
