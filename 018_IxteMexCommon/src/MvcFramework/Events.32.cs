/*
 * Declares six application-wide events on the static Events class, each built to the same
 * three-part pattern. A pair of On... methods raises the event through RaiseEvent, passing the
 * event's key, its name as a string and the sender. The second overload of each pair substitutes
 * RoutedEventArgsEmpty for callers that have no arguments. The public event's add and remove
 * accessors store subscribers under that same key with AddHandler and RemoveHandler. An internal
 * Preview... event stores a second set of subscribers under the key with AddPreviewHandler and
 * RemovePreviewHandler, so raising and subscribing meet only through the shared key.
 */
using System;
using System.Windows;

namespace IxteMex.Common.MVCFramework
{
	public static partial class Events
	{
		#region HardwareEditEnumCustomSetting

		/// <summary>
		/// Объявляет, что произошло событие.
		/// Вызывает все обработчики, подписанные на событие
		/// </summary>
		public static void OnHardwareEditEnumCustomSetting(object sender, RoutedEventArgs e)
		{
			// The string literal matches the event's name in every region of this file; adding an
			// event by copying a region means changing the key, this literal and all accessors
			// together.
			RaiseEvent(HardwareEditEnumCustomSettingKey, "HardwareEditEnumCustomSetting", sender, e);
		}
		public static void OnHardwareEditEnumCustomSetting(object sender)
		{
			// Overload for raisers with no arguments; it passes RoutedEventArgsEmpty in place of
			// e, so every such raise hands handlers that one shared value.
			RaiseEvent(HardwareEditEnumCustomSettingKey, "HardwareEditEnumCustomSetting", sender, RoutedEventArgsEmpty);
		}
		/// <summary>
		/// Подписка/отписка на событие
		/// </summary>
		public static event EventHandler<RoutedEventArgs> HardwareEditEnumCustomSetting
		{
			// Custom accessors mean this class keeps no delegate field for the event; subscribers
			// are stored against HardwareEditEnumCustomSettingKey, the key RaiseEvent receives
			// above.
			add
			{
				AddHandler(HardwareEditEnumCustomSettingKey, value);
			}
			remove
			{
				RemoveHandler(HardwareEditEnumCustomSettingKey, value);
			}
		}
		/// <summary>
		/// Подписка/отписка на событие PreviewHandler
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewHardwareEditEnumCustomSetting
		{
			// Internal, so only code in this assembly can subscribe; it uses the public event's
			// key but registers through the separate preview path.
			add
			{
				AddPreviewHandler(HardwareEditEnumCustomSettingKey, value);
			}
			remove
			{
				RemovePreviewHandler(HardwareEditEnumCustomSettingKey, value);
			}
		}

		#endregion

		#region HardwareEditNumberCustomSetting

		/// <summary>
		/// Объявляет, что произошло событие.
		/// Вызывает все обработчики, подписанные на событие
		/// </summary>
		public static void OnHardwareEditNumberCustomSetting(object sender, RoutedEventArgs e)
		{
			// Same pattern as the region above, with HardwareEditNumberCustomSettingKey used in
			// every raise and accessor of this region.
			RaiseEvent(HardwareEditNumberCustomSettingKey, "HardwareEditNumberCustomSetting", sender, e);
		}
		public static void OnHardwareEditNumberCustomSetting(object sender)
		{
			RaiseEvent(HardwareEditNumberCustomSettingKey, "HardwareEditNumberCustomSetting", sender, RoutedEventArgsEmpty);
		}
		/// <summary>
		/// Подписка/отписка на событие
		/// </summary>
		public static event EventHandler<RoutedEventArgs> HardwareEditNumberCustomSetting
		{
			add
			{
				AddHandler(HardwareEditNumberCustomSettingKey, value);
			}
			remove
			{
				RemoveHandler(HardwareEditNumberCustomSettingKey, value);
			}
		}
		/// <summary>
		/// Подписка/отписка на событие PreviewHandler
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewHardwareEditNumberCustomSetting
		{
			add
			{
				AddPreviewHandler(HardwareEditNumberCustomSettingKey, value);
			}
			remove
			{
				RemovePreviewHandler(HardwareEditNumberCustomSettingKey, value);
			}
		}

		#endregion

		#region StartExternalCompanySearch

		/// <summary>
		/// Объявляет, что произошло событие.
		/// Вызывает все обработчики, подписанные на событие
		/// </summary>
		public static void OnStartExternalCompanySearch(object sender, RoutedEventArgs e)
		{
			// Raised with StartExternalCompanySearchKey; subscribers attached through the public
			// or preview event below are stored under this key.
			RaiseEvent(StartExternalCompanySearchKey, "StartExternalCompanySearch", sender, e);
		}

		public static void OnStartExternalCompanySearch(object sender)
		{
			RaiseEvent(StartExternalCompanySearchKey, "StartExternalCompanySearch", sender, RoutedEventArgsEmpty);
		}
		/// <summary>
		/// Подписка/отписка на событие
		/// </summary>
		public static event EventHandler<RoutedEventArgs> StartExternalCompanySearch
		{
			add
			{
				AddHandler(StartExternalCompanySearchKey, value);
			}
			remove
			{
				RemoveHandler(StartExternalCompanySearchKey, value);
			}
		}
		/// <summary>
		/// Подписка/отписка на событие PreviewHandler
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewStartExternalCompanySearch
		{
			add
			{
				AddPreviewHandler(StartExternalCompanySearchKey, value);
			}
			remove
			{
				RemovePreviewHandler(StartExternalCompanySearchKey, value);
			}
		}

		#endregion

		#region OpenOrUpdateExternalCompanySearch

		/// <summary>
		/// Объявляет, что произошло событие.
		/// Вызывает все обработчики, подписанные на событие
		/// </summary>
		public static void OnOpenOrUpdateExternalCompanySearch(object sender, RoutedEventArgs e)
		{
			// Pairs with the event below through OpenOrUpdateExternalCompanySearchKey; the name
			// literal must stay in step with the key.
			RaiseEvent(OpenOrUpdateExternalCompanySearchKey, "OpenOrUpdateExternalCompanySearch", sender, e);
		}

		public static void OnOpenOrUpdateExternalCompanySearch(object sender)
		{
			RaiseEvent(OpenOrUpdateExternalCompanySearchKey, "OpenOrUpdateExternalCompanySearch", sender, RoutedEventArgsEmpty);
		}
		/// <summary>
		/// Подписка/отписка на событие
		/// </summary>
		public static event EventHandler<RoutedEventArgs> OpenOrUpdateExternalCompanySearch
		{
			add
			{
				AddHandler(OpenOrUpdateExternalCompanySearchKey, value);
			}
			remove
			{
				RemoveHandler(OpenOrUpdateExternalCompanySearchKey, value);
			}
		}
		/// <summary>
		/// Подписка/отписка на событие PreviewHandler
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewOpenOrUpdateExternalCompanySearch
		{
			add
			{
				AddPreviewHandler(OpenOrUpdateExternalCompanySearchKey, value);
			}
			remove
			{
				RemovePreviewHandler(OpenOrUpdateExternalCompanySearchKey, value);
			}
		}

		#endregion

        #region ExtendedNumericDefaultValueClicked

        /// <summary>
        /// Unlike the regions above, this raiser has no summary, but it follows the identical
        /// pattern and key usage.
        /// </summary>
        public static void OnExtendedNumericDefaultValueClicked(object sender, RoutedEventArgs e)
		{
			RaiseEvent(ExtendedNumericDefaultValueClickedKey, "ExtendedNumericDefaultValueClicked", sender, e);
		}

		public static void OnExtendedNumericDefaultValueClicked(object sender)
		{
			// Passes RoutedEventArgsEmpty, as the other argument-less overloads do.
			RaiseEvent(ExtendedNumericDefaultValueClickedKey, "ExtendedNumericDefaultValueClicked", sender, RoutedEventArgsEmpty);
		}
		/// <summary>
		/// Подписка/отписка на событие
		/// </summary>
		public static event EventHandler<RoutedEventArgs> ExtendedNumericDefaultValueClicked
		{
			add
			{
				AddHandler(ExtendedNumericDefaultValueClickedKey, value);
			}
			remove
			{
				RemoveHandler(ExtendedNumericDefaultValueClickedKey, value);
			}
		}
		/// <summary>
		/// Подписка/отписка на событие PreviewHandler
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewExtendedNumericDefaultValueClicked
		{
			add
			{
				AddPreviewHandler(ExtendedNumericDefaultValueClickedKey, value);
			}
			remove
			{
				RemovePreviewHandler(ExtendedNumericDefaultValueClickedKey, value);
			}
		}

		#endregion

		/// <summary>
		/// This event sits outside any region but is built the same way, keyed by
		/// PublicAdministrationDocumentTypeSelectedKey.
		/// </summary>
		public static void OnPublicAdministrationDocumentTypeSelected(object sender, RoutedEventArgs e)
		{
			RaiseEvent(PublicAdministrationDocumentTypeSelectedKey, "PublicAdministrationDocumentTypeSelected", sender, e);
		}

		public static void OnPublicAdministrationDocumentTypeSelected(object sender)
		{
			RaiseEvent(PublicAdministrationDocumentTypeSelectedKey, "PublicAdministrationDocumentTypeSelected", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Подписка/отписка на событие
		/// </summary>
		public static event EventHandler<RoutedEventArgs> PublicAdministrationDocumentTypeSelected
		{
			add
			{
				AddHandler(PublicAdministrationDocumentTypeSelectedKey, value);
			}
			remove
			{
				RemoveHandler(PublicAdministrationDocumentTypeSelectedKey, value);
			}
		}

		/// <summary>
		/// Подписка/отписка на событие PreviewHandler
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewPublicAdministrationDocumentTypeSelected
		{
			// Preview subscriptions for this event share the key with the public event above.
			add
			{
				AddPreviewHandler(PublicAdministrationDocumentTypeSelectedKey, value);
			}
			remove
			{
				RemovePreviewHandler(PublicAdministrationDocumentTypeSelectedKey, value);
			}
		}
	}
}
