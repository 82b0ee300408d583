/*
 * Exposes localized delivery texts as static read-only properties. Each property fetches a fixed
 * key through one shared Localizer created for the DeliveryLocalResources resources. Nothing is
 * cached here: every property access calls GetStringFromResources again, so the text follows
 * whatever the Localizer resolves at that moment. The class holds no other state and needs no call
 * order.
 */
using System.Reflection;
using Brarovo.Framework.Localization;

namespace IxteMex.Localization.Resources
{
	/// <summary>
	/// Every getter looks up a literal key equal to its own property name. The lookup uses the
	/// literal, not the property name, so renaming a property leaves lookup unchanged. Changing a
	/// literal needs a matching resource entry.
	/// </summary>
	public static class DeliveryLocalResources
	{
		public static string DeliveryAlreadyInUseFrontNotificationMessage
		{
			get { return Localizer.GetStringFromResources("DeliveryAlreadyInUseFrontNotificationMessage"); }
		}

		public static string DeliveryCancelledFrontNotificationMessage
		{
			get { return Localizer.GetStringFromResources("DeliveryCancelledFrontNotificationMessage"); }
		}

		/// <summary>
		/// No formatting happens in this class. Properties with Format in their names return the
		/// raw resource text, and the caller fills any placeholders, for example with
		/// string.Format.
		/// </summary>
		public static string DeliveryCreatedFrontNotificationMessageFormat
		{
			get { return Localizer.GetStringFromResources("DeliveryCreatedFrontNotificationMessageFormat"); }
		}

		public static string DeliveryDataChangedFrontNotificationMessage
		{
			get { return Localizer.GetStringFromResources("DeliveryDataChangedFrontNotificationMessage"); }
		}

		public static string DeliveryFrontNotificationMessageHeaderFormat
		{
			get { return Localizer.GetStringFromResources("DeliveryFrontNotificationMessageHeaderFormat"); }
		}

		public static string DeliveryHasProblemFrontNotificationMessageFormat
		{
			get { return Localizer.GetStringFromResources("DeliveryHasProblemFrontNotificationMessageFormat"); }
		}

		public static string DeliveryOrderDataChangedFrontNotificationMessage
		{
			get { return Localizer.GetStringFromResources("DeliveryOrderDataChangedFrontNotificationMessage"); }
		}

		public static string DeliveryWithProblemHasNoProblemCommentFrontNotificationMessage
		{
			get { return Localizer.GetStringFromResources("DeliveryWithProblemHasNoProblemCommentFrontNotificationMessage"); }
		}

		/// <summary>
		/// The error-description texts from here down are returned unchanged. The entity that was
		/// not found or invalid is not known to this class and must be supplied by the caller.
		/// </summary>
		public static string DeliveryCancelCauseNotFoundErrorDescriptionFormat
		{
			get { return Localizer.GetStringFromResources("DeliveryCancelCauseNotFoundErrorDescriptionFormat"); }
		}

		public static string DiscountTypeNotFoundDeletedOrInactiveErrorDescriptionFormat
		{
			get { return Localizer.GetStringFromResources("DiscountTypeNotFoundDeletedOrInactiveErrorDescriptionFormat"); }
		}

		public static string DiscountCardNotFoundDeletedOrInactiveErrorDescriptionFormat
		{
			get { return Localizer.GetStringFromResources("DiscountCardNotFoundDeletedOrInactiveErrorDescriptionFormat"); }
		}

		public static string PaymentTypeNotFoundErrorDescriptionFormat
		{
			get { return Localizer.GetStringFromResources("PaymentTypeNotFoundErrorDescriptionFormat"); }
		}

		public static string ProductGroupNotFoundErrorDescriptionFormat
		{
			get { return Localizer.GetStringFromResources("ProductGroupNotFoundErrorDescriptionFormat"); }
		}

		public static string ProductNotFoundErrorDescriptionFormat
		{
			get { return Localizer.GetStringFromResources("ProductNotFoundErrorDescriptionFormat"); }
		}

		public static string ProductNotActiveErrorDescriptionFormat
		{
			get { return Localizer.GetStringFromResources("ProductNotActiveErrorDescriptionFormat"); }
		}

		public static string ProductNotIncludedInMenuErrorDescriptionFormat
		{
			get { return Localizer.GetStringFromResources("ProductNotIncludedInMenuErrorDescriptionFormat"); }
		}

		public static string ProductHasSizeAndNotScaleErrorDescriptionFormat
		{
			get { return Localizer.GetStringFromResources("ProductHasSizeAndNotScaleErrorDescriptionFormat"); }
		}

		public static string ProductHasScaleAndNotSizeErrorDescriptionFormat
		{
			get { return Localizer.GetStringFromResources("ProductHasScaleAndNotSizeErrorDescriptionFormat"); }
		}

		public static string ProductSizeIsDisabledForProductErrorDescriptionFormat
		{
			get { return Localizer.GetStringFromResources("ProductSizeIsDisabledForProductErrorDescriptionFormat"); }
		}

		public static string ProductSizeNotMatchesProductScaleErrorDescriptionFormat
		{
			get { return Localizer.GetStringFromResources("ProductSizeNotMatchesProductScaleErrorDescriptionFormat"); }
		}

		public static string ProductSizeNotFoundErrorDescriptionFormat
		{
			get { return Localizer.GetStringFromResources("ProductSizeNotFoundErrorDescriptionFormat"); }
		}

		public static string SurveyItemNotFoundErrorDescription
		{
			get { return Localizer.GetStringFromResources("SurveyItemNotFoundErrorDescription"); }
		}

		public static string RegionNotFoundErrorDescriptionFormat
		{
			get { return Localizer.GetStringFromResources("RegionNotFoundErrorDescriptionFormat"); }
		}

		public static string RemovalTypeNotFoundErrorDescriptionFormat
		{
			get { return Localizer.GetStringFromResources("RemovalTypeNotFoundErrorDescriptionFormat"); }
		}

		public static string PaymentTypeNotActiveErrorDescriptionFormat
		{
			get { return Localizer.GetStringFromResources("PaymentTypeNotActiveErrorDescriptionFormat"); }
		}

		/// <summary>
		/// Unlike its neighbours, this name lacks the Format suffix. Whether its text holds
		/// placeholders is decided by the resource entry alone, so check it before passing
		/// arguments.
		/// </summary>
		public static string PaymentTypeExcludedFromCurrentGroup
		{
			get { return Localizer.GetStringFromResources("PaymentTypeExcludedFromCurrentGroup"); }
		}

		public static string DiscountTypeCannotBeAppliedByCardNumberFormat
		{
			get { return Localizer.GetStringFromResources("DiscountTypeCannotBeAppliedByCardNumberFormat"); }
		}

		public static string DiscountTypeIsNotManuallyAndCannotBeAppliedFormat
		{
			get { return Localizer.GetStringFromResources("DiscountTypeIsNotManuallyAndCannotBeAppliedFormat"); }
		}

		public static string PriceOfProductIsNotEqualToCallCenterPriceValueFormat
		{
			get { return Localizer.GetStringFromResources("PriceOfProductIsNotEqualToCallCenterPriceValueFormat"); }
		}

		/// <summary>
		/// This name also lacks the Format suffix. Any range values shown must come from the
		/// resource text or be appended by the caller.
		/// </summary>
		public static string ModifierAmountIsOutOfRange
		{
			get { return Localizer.GetStringFromResources("ModifierAmountIsOutOfRange"); }
		}

		public static string AllModifiersFromOneGroupMustBeCommonOrSplittable
		{
			get { return Localizer.GetStringFromResources("AllModifiersFromOneGroupMustBeCommonOrSplittable"); }
		}

		public static string ModifierIsNotAvailableForOrderItem
		{
			get { return Localizer.GetStringFromResources("ModifierIsNotAvailableForOrderItem"); }
		}

		public static string GroupModifierIsNotAvailableForOrderItem
		{
			get { return Localizer.GetStringFromResources("GroupModifierIsNotAvailableForOrderItem"); }
		}

		public static string GroupModifierPartIsNotAvailableForGroupModifier
		{
			get { return Localizer.GetStringFromResources("GroupModifierPartIsNotAvailableForGroupModifier"); }
		}

		public static string GroupModifierPartsAmountIsOutOfRange
		{
			get { return Localizer.GetStringFromResources("GroupModifierPartsAmountIsOutOfRange"); }
		}

		public static string DeliveryConvertErrorDescriptionFormat
		{
			get { return Localizer.GetStringFromResources("DeliveryConvertErrorDescriptionFormat"); }
		}

		public static string CannotChangeOrderItemCommentBecauseItIsDisabledAtDeliverySection
		{
			get { return Localizer.GetStringFromResources("CannotChangeOrderItemCommentBecauseItIsDisabledAtDeliverySection"); }
		}

		public static string CannotFindCity
		{
			get { return Localizer.GetStringFromResources("CannotFindCity"); }
		}

		/// <summary>
		/// These connection-related texts are plain strings with no Format suffix.
		/// </summary>
		public static string DeliveryFrontNoConnectionErrorMessage
		{
			get { return Localizer.GetStringFromResources("DeliveryFrontNoConnectionErrorMessage"); }
		}

		public static string DeliveryFrontExchangeFailedErrorMessage
		{
			get { return Localizer.GetStringFromResources("DeliveryFrontExchangeFailedErrorMessage"); }
		}

		public static string DeliveryFrontErrorMessage
		{
			get { return Localizer.GetStringFromResources("DeliveryFrontErrorMessage"); }
		}

		public static string DeliveryFrontNotificationMessageOnReconnect
		{
			get { return Localizer.GetStringFromResources("DeliveryFrontNotificationMessageOnReconnect"); }
		}

		public static string UserNotFoundErrorDescriptionFormat
		{
			get { return Localizer.GetStringFromResources("UserNotFoundErrorDescriptionFormat"); }
		}

		public static string DeliveryChangedInCallCenterFrontNotificationMessage
		{
			get { return Localizer.GetStringFromResources("DeliveryChangedInCallCenterFrontNotificationMessage"); }
		}

		public static string DeliveryWasNotSentWithUnexpectedPaymentTypesProblemTextFormat
		{
			get { return Localizer.GetStringFromResources("DeliveryWasNotSentWithUnexpectedPaymentTypesProblemTextFormat"); }
		}

		public static string DeliveryTerminalServiceTypeIsCourier
		{
			get { return Localizer.GetStringFromResources("DeliveryTerminalServiceTypeIsCourier"); }
		}

		public static string DeliveryTerminalServiceTypeIsSelfService
		{
			get { return Localizer.GetStringFromResources("DeliveryTerminalServiceTypeIsSelfService"); }
		}

		public static string DeliveryNumberUnsetWrapper
		{
			get { return Localizer.GetStringFromResources("DeliveryNumberUnsetWrapper"); }
		}

		public static string MarketingSourceNotFoundErrorDescriptionFormat
		{
			get { return Localizer.GetStringFromResources("MarketingSourceNotFoundErrorDescriptionFormat"); }
		}

		public static string OrderTypeNotFoundErrorDescriptionFormat
		{
			get { return Localizer.GetStringFromResources("OrderTypeNotFoundErrorDescriptionFormat"); }
		}

		public static string CannotDeleteOrderAllCafeSessionsMustBeOpened
		{
			get { return Localizer.GetStringFromResources("CannotDeleteOrderAllCafeSessionsMustBeOpened"); }
		}

		public static string CannotDeleteOrderSessionIsClosed
		{
			get { return Localizer.GetStringFromResources("CannotDeleteOrderSessionIsClosed"); }
		}

		public static string CannotSplitComboBetweenGuests
		{
			get { return Localizer.GetStringFromResources("CannotSplitComboBetweenGuests"); }
		}

		public static string Delivery
		{
			get { return Localizer.GetStringFromResources("Delivery"); }
		}

		public static string OrderItemCompoundButProductWithoutModifierSchemaFormat
		{
			get { return Localizer.GetStringFromResources("OrderItemCompoundButProductWithoutModifierSchemaFormat"); }
		}

		public static string OrderItemNotCompoundButProductWithModifierSchemaFormat
		{
			get { return Localizer.GetStringFromResources("OrderItemNotCompoundButProductWithModifierSchemaFormat"); }
		}

		public static string CannotChangeOrderItemFromCompoundToProduct
		{
			get { return Localizer.GetStringFromResources("CannotChangeOrderItemFromCompoundToProduct"); }
		}

		public static string CannotChangeOrderItemFromProductToCompound
		{
			get { return Localizer.GetStringFromResources("CannotChangeOrderItemFromProductToCompound"); }
		}

		public static string ProcessExternalPrepayErrorFrontMessage
		{
			get { return Localizer.GetStringFromResources("ProcessExternalPrepayErrorFrontMessage"); }
		}

		public static string ErrorOnDataExchange
		{
			get { return Localizer.GetStringFromResources("ErrorOnDataExchange"); }
		}

		public static string DeliveryErrorMessageFormat
		{
			get { return Localizer.GetStringFromResources("DeliveryErrorMessageFormat"); }
		}

		public static string ProgressBarTextOnCafeSessionClosing
		{
			get { return Localizer.GetStringFromResources("ProgressBarTextOnCafeSessionClosing"); }
		}

		/// <summary>
		/// These texts line up with the fields of RegisterTerminalData: ConnectionCode, UserName,
		/// UserPassword and ServerUrl. Nothing in this class links them to that type, so callers
		/// pair them up themselves.
		/// </summary>
		public static string RegisterDeliveryTerminal
		{
			get { return Localizer.GetStringFromResources("RegisterDeliveryTerminal"); }
		}

		public static string ConnectionCode
		{
			get { return Localizer.GetStringFromResources("ConnectionCode"); }
		}

		public static string UserName
		{
			get { return Localizer.GetStringFromResources("UserName"); }
		}

		public static string UserPassword
		{
			get { return Localizer.GetStringFromResources("UserPassword"); }
		}

		public static string SelectTerminalRegistrationType
		{
			get { return Localizer.GetStringFromResources("SelectTerminalRegistrationType"); }
		}

		public static string CodeNotFound
		{
			get { return Localizer.GetStringFromResources("CodeNotFound"); }
		}

		public static string CodeWasUsed
		{
			get { return Localizer.GetStringFromResources("CodeWasUsed"); }
		}

		/// <summary>
		/// Of the three connection-code service texts, only this one and
		/// InternalConnectionCodeServiceErrorFormat carry the Format suffix.
		/// ConnectionCodeServiceUnexpectedError does not.
		/// </summary>
		public static string ConnectionCodeServiceUnavailableErrorFormat
		{
			get { return Localizer.GetStringFromResources("ConnectionCodeServiceUnavailableErrorFormat"); }
		}

		public static string ConnectionCodeServiceUnexpectedError
		{
			get { return Localizer.GetStringFromResources("ConnectionCodeServiceUnexpectedError"); }
		}

		public static string InternalConnectionCodeServiceErrorFormat
		{
			get { return Localizer.GetStringFromResources("InternalConnectionCodeServiceErrorFormat"); }
		}

		public static string InputConnectionCode
		{
			get { return Localizer.GetStringFromResources("InputConnectionCode"); }
		}

		public static string InputUserName
		{
			get { return Localizer.GetStringFromResources("InputUserName"); }
		}

		public static string InputUserPassword
		{
			get { return Localizer.GetStringFromResources("InputUserPassword"); }
		}

		public static string InputServerUrl
		{
			get { return Localizer.GetStringFromResources("InputServerUrl"); }
		}

		/// <summary>
		/// Matches the RegisterTerminalResult value LoginPasswordIncorrect. ParseResponse returns
		/// that value for any unrecognised result text, not only for bad credentials.
		/// </summary>
		public static string LoginPasswordIncorrectError
		{
			get { return Localizer.GetStringFromResources("LoginPasswordIncorrectError"); }
		}

		/// <summary>
		/// Matches RegisterTerminalResult.UrlIncorrect, which RegisterTerminal returns when the
		/// server URL cannot be parsed.
		/// </summary>
		public static string ServerUrlIncorrectError
		{
			get { return Localizer.GetStringFromResources("ServerUrlIncorrectError"); }
		}

		public static string DeliveryTerminalWasRegistered
		{
			get { return Localizer.GetStringFromResources("DeliveryTerminalWasRegistered"); }
		}

		/// <summary>
		/// A static readonly field initializer, so it is set when the type initializes, before any
		/// getter body runs, even though it is declared last. The base name is a literal
		/// independent of this class's namespace, so moving the class does not change it.
		/// GetExecutingAssembly supplies the assembly holding this class, not the caller's.
		/// </summary>
		private static readonly Localizer Localizer = Localizer.Create(
			"DeliveryLocalResources.resx",
			"IxteMex.Api.Delivery.Resources.DeliveryLocalResources",
			Assembly.GetExecutingAssembly());
	}
}
