using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reactive;
using System.Reactive.Subjects;
using System.Security.Cryptography;
using log4net;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Api;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Hardware.TerminalProvider;
using Brarovo.CashServer.Services.Licensing;
using Brarovo.Data;
using IxteMex.Api.Data.View;
using IxteMex.Api.Extensions;
using IxteMex.Api.Ipc;
using IxteMex.Api.UI;
using IxteMex.Api.V8Preview3;
using IxteMex.Api.V8Preview3.Internal;
using IxteMex.Api.V8Preview4.Config;
using IxteMex.Api.V8Preview4.Extensions;
using IxteMex.Api.V8Preview4.Scenarios;
using IxteMex.Common;
using IxteMex.Common.MessageBox;
using IxteMex.Common.MVCFramework;
using IxteMex.Common.MVCFramework.ModelInterfaces;
using IxteMex.Controllers.Core;
using Brarovo.Framework.Common;
using AppearingStyle = IxteMex.Common.MVCFramework.ModelInterfaces.AppearingStyle;
using DateTimeFormat = Brarovo.Data.DateTimeFormat;
using HorizontalAlignment = IxteMex.Common.MVCFramework.ModelInterfaces.HorizontalAlignment;
using IInputResult = Brarovo.CashServer.Services.Api.IInputResult;
using IPayment = IxteMex.Api.Data.Payments.IPayment;
using IRestaurantInfo = Brarovo.Data.IRestaurantInfo;
using IUser = IxteMex.Api.Data.Security.IUser;
using IViewManager = IxteMex.Api.UI.IViewManager;
using LoadMessage = Brarovo.CashServer.Services.Api.LoadMessage;
using NetworkConfig = Brarovo.CashServer.Services.Api.NetworkConfig;
using NetworkConfigEntry = Brarovo.CashServer.Services.Api.NetworkConfigEntry;
using Office = Brarovo.CashServer.Services.Data.Office;
using Product = Brarovo.Data.Product;
using Settings = IxteMex.Api.V8Preview4.Config.Settings;
using UpdateError = Brarovo.CashServer.Services.Api.UpdateError;
using VerticalAlignment = IxteMex.Common.MVCFramework.ModelInterfaces.VerticalAlignment;

namespace IxteMex.Api.V8Preview4
{
#pragma warning disable S101 // Types should be named in camel case
	/// <exclude />
	internal sealed partial class PluginViewManager : DisconnectableMarshalByRefObject, IViewManager
	{
		/// <summary>
		/// Истина, если данный экземпляр вызывается из фоновой операции.
		/// </summary>
		private bool IsBackground { get; }

		/// <summary>
		/// Временное решение. Исправление в RMS-49151 и RMS-49136.
		/// </summary>
		[Obsolete("Оставлено ради API оборудовния. Исправить в RMS-49151 и RMS-49136")]
		public static PluginViewManager CreateInObsoleteWay() => new PluginViewManager();

		/// <summary>
		/// Used only by CreateInObsoleteWay. An instance built here is never a background one, and
		/// changeProgressBarMessage stays unset, so ChangeProgressBarMessage does nothing on it.
		/// </summary>
		private PluginViewManager() => IsBackground = false;

		/// <summary>
		/// Создает новый экземпляр сервиса управление отображаемыми представлениями.
		/// </summary>
		public PluginViewManager(Action<string> changeProgressBarMessage)
		{
			this.changeProgressBarMessage = changeProgressBarMessage;
			// A null callback is how a background instance is marked. Every dialog method then
			// throws InvalidOperationException through CheckNotBackground, while
			// ChangeProgressBarMessage stays callable and does nothing.
			IsBackground = changeProgressBarMessage == null;
		}

		/// <summary>
		/// Проверка, что инстанс не был уничтожен, в случае если был - выбрасывает ObjectDisposedException
		/// </summary>
		void CheckNotDisposed()
		{
			if (Disposed) throw new ObjectDisposedException("PluginViewManager");
		}

		/// <summary>
		/// Проверка, что инстанс не используется из кода фоновой операции, если нет - выбрасывает InvalidOperationException
		/// </summary>
		void CheckNotBackground()
		{
			if (IsBackground) throw new InvalidOperationException("It is background operation.");
		}

		/// <summary>
		/// Показывает модальный ввод.
		/// </summary>
		/// <param name="title">Заголовок окна.</param>
		/// <param name="type">Тип вводимого значения (карта или номер). Другие значения не поддерживаются в качестве аргумента.</param>
		/// <param name="initialValue">Начальное значение. При передаче значения null будет указано значение по-умолчанию.</param>
		/// <returns>Результат ввода.</returns>
		/// <exception cref="ObjectDisposedException">Объект был уничтожен.</exception>
		/// <exception cref="InvalidOperationException">Метод был вызван из фоновой операции.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="type"/> is not <see cref="InputDialogTypes.Card"/> and it is not <see cref="InputDialogTypes.Number"/>.</exception>
		IInputDialogResult IViewManager.ShowInputDialog(string title, InputDialogTypes type, int? initialValue)
		{
			CheckNotDisposed();
			CheckNotBackground();
			// Money passes this check as well, so three types are accepted: Card, Number and
			// Money. Any other type is rejected before the popup is dispatched to the UI thread.
			if (type.NotIn(InputDialogTypes.Card, InputDialogTypes.Number, InputDialogTypes.Money)) throw new ArgumentOutOfRangeException(nameof(type), type, "Type must be InputDialogTypes.Card or InputDialogTypes.Number");

			return ConvertToV8Preview4InputResult(UiDispatcher.Execute(() => Controller.ViewManager.ShowPluginInputPopup(title, type, initialValue)));
		}

		/// <summary>
		/// Метод проверяет разрешения (коды разрешений IxteMex.Api.PermissionSystem.Permission.Code) пользователя.
		/// Возвращает пользователя, у которого разрешения присутствуют.
		/// Если отображение окна аутентификации было прервано, то возвращает null.
		/// </summary>
		/// <param name="permissionCode">проверяемое разрешение пользователя</param>
		/// <param name="showConfirmPopupAnyway">Запрашивать подтверждение операции, даже если доступно только одно разрешение из списка.</param>
		/// <returns>Пользователь, который был аутентифицирован в окне либо любым другим образом. Null, если отображение окна аутентификации было прервано.</returns>
		/// <exception cref="ArgumentNullException">Разрешение не задано (равно null).</exception>
		IUser IViewManager.ShowCheckPermissionPopup(string permissionCode, bool showConfirmPopupAnyway)
		{
			CheckNotDisposed();
			CheckNotBackground();
			if (permissionCode == null) throw new ArgumentNullException(nameof(permissionCode));

			// The lookup is an exact, case-sensitive match on Code. An unknown code throws before
			// any window is shown.
			var permission = Permission.VALUES.FirstOrDefault(p => p.Code == permissionCode);
			if (permission == null) throw new ArgumentException($"Permission \"{permissionCode}\" not found.");

			return UiDispatcher.Execute(() =>
			{
				var result = Controller.ViewManager.MessageBox.ShowCheckPermission(permission, showConfirmPopupAnyway, false);
				// A null result means the authentication window was dismissed; this null goes back
				// to the plugin as is.
				if (result == null) return null;
				return new Data.Projector().CreateFrom(result.User);
			});
		}

		/// <summary>
		/// Метод проверяет разрешения (коды разрешений IxteMex.Api.Data.Security.Permission.Code) пользователя.
		/// Возвращает пользователя, у которого разрешения присутствуют.
		/// Если отображение окна аутентификации было прервано, то возвращает null.
		/// </summary>
		/// <param name="permissionCodes">Проверяемые разрешения пользователя.</param>
		/// <param name="showConfirmPopupAnyway">Запрашивать подтверждение операции, даже если доступно только одно разрешение из списка.</param>
		/// <param name="checkMode">Режим проверки разрешений.</param>
		/// <returns>Пользователь, который был аутентифицирован в окне либо любым другим образом. Null, если отображение окна аутентификации было прервано.</returns>
		/// <exception cref="ArgumentNullException">Не переданы разрешения.</exception>
		/// <exception cref="ArgumentException">Переданы пустой массив с разрешениями или одно из разрешений не найдено.</exception>
		IUser IViewManager.ShowCheckPermissionsPopup(string[] permissionCodes, bool showConfirmPopupAnyway, PermissionsCheckMode checkMode)
		{
			CheckNotDisposed();
			CheckNotBackground();
			if (permissionCodes == null) throw new ArgumentNullException(nameof(permissionCodes));
			if (permissionCodes.Length == 0) throw new ArgumentException("Permission codes array is empty", nameof(permissionCodes));

			// Duplicates are removed first, so the count comparison below measures unknown codes
			// only. For example, ["a","a","b"] becomes ["a","b"]. If only "a" is known, 1 < 2 and
			// the error lists "b".
			permissionCodes = permissionCodes.Distinct().ToArray();
			var permissions = Permission.VALUES.Where(p => permissionCodes.Contains(p.Code)).ToArray();
			// Every requested code has to match a known permission. Unknown codes are joined with
			// ", " into one message instead of being skipped.
			if (permissions.Length < permissionCodes.Length) throw new ArgumentException("Permissions not found: " + permissionCodes.Except(permissions.Select(p => p.Code)).Join(", "), nameof(permissionCodes));

			return UiDispatcher.Execute(() =>
			{
				var result = Controller.ViewManager.MessageBox.ShowCheckPermissions(permissions, showConfirmPopupAnyway, checkMode.ToBrarovoType());
				if (result == null) return null;

				return new Data.Projector().CreateFrom(result.User);
			});
		}

		/// <summary>
		/// Показать окно выбора из набора значений.
		/// </summary>
		/// <param name="title">Заголовок окна.</param>
		/// <param name="input">Перечень значений для выбора.</param>
		/// <param name="selectedItemindex">Индекс выбранного по умолчанию значения.</param>
		/// <param name="buttonWidth">Ширина кнопок.</param>
		/// <returns>Индекс выбранного значения; -1 - если ничего не выбрано.</returns>
		/// <exception cref="ArgumentNullException">Не задан перечень значений <paramref name="input"/>.</exception>
		int IViewManager.ShowChooserPopup(string title, IList<string> input, int selectedItemindex, ButtonWidth buttonWidth)
		{
			CheckNotDisposed();
			CheckNotBackground();
			if (input == null) throw new ArgumentNullException(nameof(input));
			// An empty list returns -1 straight away, with no popup shown.
			if (input.Count == 0) return -1;
			// An out-of-range default index, negative or past the end, just means no item is
			// preselected; it is not an error.
			var selectedItem = selectedItemindex < 0 || selectedItemindex >= input.Count ? null : input[selectedItemindex];
			var res = UiDispatcher.Execute(() => Controller.ViewManager.ShowPluginChooserPopup(input, title, selectedItem, (int) buttonWidth));
			// The popup returns the chosen string, and its index is found with IndexOf. If the
			// list holds equal strings, the first match is returned. For ["x","y","x"], picking
			// the last "x" gives 0.
			return res == null ? -1 : input.IndexOf(res);
		}

		/// <summary>
		/// Открывает окно выбора количество элементов (0..<paramref name="maximalQuantity"/>) по заголовку <paramref name="title"/> и списку <paramref name="items"/>.
		/// 'Value1' - имя элемента, 'Value3' - минимальное количество, 'Value4' - максимально количество.
		/// </summary>
		/// <param name="title">Заголовок.</param>
		/// <param name="text">Текст.</param>
		/// <param name="minimalQuantity">Минимальное значение.</param>
		/// <param name="maximalQuantity">Максимальное значение.</param>
		/// <param name="items">Коллекция элементов.</param>
		/// <exception cref="ArgumentNullException"><paramref name="items"/> не задан (имеет значение null).</exception>
		IReadOnlyCollection<int> IViewManager.ShowQuantityChangerPopup(string title, string text, int minimalQuantity, int maximalQuantity, IReadOnlyCollection<(string, int, int, int)> items)
		{
			CheckNotDisposed();
			CheckNotBackground();
			// All limits below are checked on the calling thread, before the UI dispatch, so an
			// invalid call never opens a window.
			if (string.IsNullOrWhiteSpace(title)) throw new ArgumentOutOfRangeException(nameof(title), title, "Title cannot be null or empty.");
			if (title.Length > 255) throw new ArgumentOutOfRangeException(nameof(title), title, $"Title length must be less or equal to {255}.");
			if (text != null && text.Length > 255) throw new ArgumentOutOfRangeException(nameof(text), text, $"Text length must be less or equal to {255}.");
			if (minimalQuantity < 0 || minimalQuantity > 1000) throw new ArgumentOutOfRangeException(nameof(minimalQuantity), minimalQuantity, $"Minimal quantity value must be >= 0 and <= {1000}.");
			if (maximalQuantity < 0 || maximalQuantity > 1000) throw new ArgumentOutOfRangeException(nameof(maximalQuantity), maximalQuantity, $"Maximal quantity value must be >= 0 and <= {1000}.");
			// The overall range must satisfy 0 <= min <= max <= 1000; min = max is allowed, for
			// example 5..5.
			if (minimalQuantity > maximalQuantity) throw new ArgumentOutOfRangeException(nameof(minimalQuantity), minimalQuantity, $"Minimal quantity value must be <= {maximalQuantity}.");
			if (items == null) throw new ArgumentNullException(nameof(items));
			// This check runs after the null check, so an empty collection returns null, not an
			// empty result, and no popup is shown.
			if (items.Count == 0) return null;
			// The second tuple element is not validated here. Each item's own bounds are checked
			// against the overall maximalQuantity but not against minimalQuantity. For example,
			// with an overall range of 2..10, an item with range 0..3 passes.
			foreach (var (name, _, min, max) in items)
			{
				if (string.IsNullOrWhiteSpace(name)) throw new ArgumentOutOfRangeException(nameof(items), name, "Item name cannot be null or empty.");
				if (name.Length > 255) throw new ArgumentOutOfRangeException(nameof(items), name, $"Item name length must be less or equal to {255}.");
				if (min < 0 || min > maximalQuantity) throw new ArgumentOutOfRangeException(nameof(items), min, $"Minimal quantity value of item '{name}' must be >= 0 and <= {maximalQuantity}.");
				if (max < 0 || max > maximalQuantity) throw new ArgumentOutOfRangeException(nameof(items), max, $"Maximal quantity value of item '{name}' must be >= 0 and <= {maximalQuantity}.");
				if (min > max) throw new ArgumentOutOfRangeException(nameof(items), min, $"Minimal quantity value of item '{name}' must be <= {max}.");
			}
			return UiDispatcher.Execute(() => Controller.ViewManager.ShowPluginQuantityChangerPopup(title, text, minimalQuantity, maximalQuantity, items));
		}

		/// <summary>
		/// Показывает расширенное модальное окно ввода на основе настроек <paramref name="settings"/>
		/// с заголовком <paramref name="title"/> и подсказкой <paramref name="hint"/>.
		/// </summary>
		/// <param name="title">Заголовок окна.</param>
		/// <param name="hint">Подсказка для текущего ввода.</param>
		/// <param name="settings">Настройки окна.</param>
		/// <returns>Результат ввода.</returns>
		/// <exception cref="ObjectDisposedException">Объект был уничтожен.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="settings"/> равен null (не задан).</exception>
		/// <exception cref="InvalidOperationException">Метод был вызван из фоновой операции.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><see cref="ExtendedInputDialogSettings"/> has not any input type.</exception>
		IInputDialogResult IViewManager.ShowExtendedInputDialog(string title, string hint, ExtendedInputDialogSettings settings)
		{
			CheckNotDisposed();
			CheckNotBackground();

			if (settings == null) throw new ArgumentNullException(nameof(settings));

			// Each enabled input type becomes one tab, keyed by type, with the tab title from the
			// settings. Each key is added at most once, so Add cannot hit a duplicate.
			var inputTypeHints = new Dictionary<IxteMex.Common.MVCFramework.ModelInterfaces.InputTypes, string>();

			if (settings.EnableNumericString) inputTypeHints.Add(IxteMex.Common.MVCFramework.ModelInterfaces.InputTypes.NumericString, settings.TabTitleNumericString);
			if (settings.EnableBarcode) inputTypeHints.Add(IxteMex.Common.MVCFramework.ModelInterfaces.InputTypes.Barcode, settings.TabTitleBarcode);
			if (settings.EnablePhone) inputTypeHints.Add(IxteMex.Common.MVCFramework.ModelInterfaces.InputTypes.Phone, settings.TabTitlePhone);

			// If no tabbed input type is enabled, a card-slider-only setup falls back to the plain
			// card input dialog, where the hint is not used. With nothing enabled at all, the call
			// throws.
			if (inputTypeHints.Count == 0)
			{
				if(settings.EnableCardSlider)
					return ((IViewManager) this).ShowInputDialog(title, InputDialogTypes.Card, null);
				throw new ArgumentOutOfRangeException(nameof(settings), settings, "Some input types must be selected.");
			}

			// The card slider flag is passed on so it can be combined with the tabs, unlike the
			// fallback above.
			return ConvertToV8Preview4InputResult(UiDispatcher.Execute(() => Controller.ViewManager.ShowExtendedNumericInputPopup(title, hint, inputTypeHints, settings.EnableCardSlider)));
		}

		/// <summary>
		/// Показывает окно информации с одной кнопкой.
		/// </summary>
		/// <param name="title">Заголовок окна.</param>
		/// <param name="message">Текст сообщения.</param>
		/// <exception cref="ObjectDisposedException">Объект был уничтожен.</exception>
		public void ShowOkPopup(string title, string message)
		{
			Show(mb => mb.ShowOk(message, title, false, null));
		}

		/// <summary>
		/// Показывает окно закрытия.
		/// </summary>
		/// <param name="title">Заголовок окна.</param>
		/// <param name="message">Текст сообщения.</param>
		/// <exception cref="ObjectDisposedException">Объект был уничтожен.</exception>
		public void ShowClosePopup(string title, string message)
		{
			Show(mb => mb.Show(message, title, MessageBoxButtons.Close));
		}

		/// <summary>
		/// Показывает окно ошибки.
		/// </summary>
		/// <param name="message">Текст ошибки.</param>
		/// <exception cref="ObjectDisposedException">Объект был уничтожен.</exception>
		public void ShowErrorPopup(string message)
		{
			Show(mb => mb.ShowError(message));
		}

		/// <summary>
		/// Показывает окно "Да/Нет".
		/// </summary>
		/// <param name="title">Заголовок сообщения.</param>
		/// <param name="message">Текст сообщения.</param>
		/// <returns>true если была нажата кнопка "Да" и false в противном случае.</returns>
		/// <exception cref="ObjectDisposedException">Объект был уничтожен.</exception>
		public bool ShowYesNoPopup(string title, string message)
		{
			return Show(mb => mb.ShowYesNo(message, title));
		}

		/// <summary>
		/// Показывает окно "OK/Отмена".
		/// </summary>
		/// <param name="title">Заголовок сообщения.</param>
		/// <param name="message">Текст сообщения.</param>
		/// <returns>true если была нажата кнопка "OK", либо клавиши Enter, и false в противном случае.</returns>
		/// <exception cref="ObjectDisposedException">Объект был уничтожен.</exception>
		public bool ShowOkCancelPopup(string title, string message)
		{
			// Any result other than OK, including a window closed some other way, counts as false.
			return Show(mb => mb.Show(message, title, MessageBoxButtons.OKCancel)) == DialogResult.OK;
		}

		/// <summary>
		/// Показывает окно "Повторить/Отмена".
		/// </summary>
		/// <param name="title">Заголовок сообщения.</param>
		/// <param name="message">Текст сообщения.</param>
		/// <returns>Если была нажата кнопка "Повторить" — <c>true</c>, иначе — <c>false</c>.</returns>
		/// <exception cref="ObjectDisposedException">Объект был уничтожен.</exception>
		public bool ShowRetryCancelPopup(string title, string message)
		{
			// Any result other than Retry counts as false.
			return Show(mb => mb.Show(message, title, MessageBoxButtons.RetryCancel)) == DialogResult.Retry;
		}

		/// <summary>
		/// Показывает окна "Да/Нет/Отмена".
		/// </summary>
		/// <param name="title">Заголовок сообщения.</param>
		/// <param name="message">Текст сообщения.</param>
		/// <returns>
		/// Если нажата кнопка "Да" - <c>true</c>, кнопка "Нет" - <c>false</c>, кнопка "Отмена" или клавиша Escape - <c>null</c>.
		/// </returns>
		/// <exception cref="ObjectDisposedException">Объект был уничтожен.</exception>
		public bool? ShowYesNoCancelPopup(string title, string message)
		{
			switch (Show(mb => mb.Show(message, title, MessageBoxButtons.YesNoCancel)))
			{
				case DialogResult.Yes:
					return true;
				case DialogResult.No:
					return false;
				// Cancel, and any result other than Yes or No, map to null.
				default:
					return null;
			}
		}

		/// <summary>
		/// Показывает окна "Повторить/Игнорировать/Отмена".
		/// </summary>
		/// <param name="title">Заголовок сообщения.</param>
		/// <param name="message">Текст сообщения.</param>
		/// <returns>
		/// Если нажата кнопка "Повторить" - <c>true</c>, кнопка "Игнорировать" - <c>false</c>, кнопка "Отмена" или клавиша Escape - <c>null</c>.
		/// </returns>
		/// <exception cref="ObjectDisposedException">Объект был уничтожен.</exception>
		public bool? ShowRetryIgnoreCancelPopup(string title, string message)
		{
			switch (Show(mb => mb.Show(message, title, MessageBoxButtons.RetryIgnoreCancel)))
			{
				case DialogResult.Retry:
					return true;
				case DialogResult.Ignore:
					return false;
				// Cancel, and any result other than Retry or Ignore, map to null.
				default:
					return null;
			}
		}

		/// <summary>
		/// Показывает модальное окно с вводом текста.
		/// </summary>
		/// <param name="title">Заголовок окна.</param>
		/// <param name="initialText">Исходный текст, расположенный в окне ввода.</param>
		/// <param name="isMultiline">Истина, если в экране ввода можно перевести каретку на следующую строку.</param>
		/// <param name="maxLength">Максимальная длина строки.</param>
		/// <param name="capitalize">Истина, если первая буква в тексте должна быть заглавной.</param>
		/// <param name="isPassword">Истина, для устновки "режима пароля" ввода текста.</param>
		/// <returns>Введенный текст; <c>null</c> - если ввод был прерван.</returns>
		/// <exception cref="ObjectDisposedException">Объект был уничтожен.</exception>
		public string ShowKeyboard(string title, string initialText = "", bool isMultiline = true, int maxLength = Int32.MaxValue, bool capitalize = false, bool isPassword = false)
		{
			// Note the argument order: isMultiline comes before initialText in the message box
			// call, unlike in this method's parameters.
			return Show(mb => mb.ShowKeyboard(title, isMultiline, initialText, maxLength, capitalize, isPassword));
		}

		/// <summary>
		/// Показывает модальное окно с вводом текста и возможностью ввода числа с эквайрингового терминала.
		/// </summary>
		/// <param name="title">Заголовок окна.</param>
		/// <param name="initialText">Исходный текст, расположенный в окне ввода.</param>
		/// <param name="isMultiline">Истина, если в экране ввода можно перевести каретку на следующую строку.</param>
		/// <param name="maxLength">Максимальная длина строки.</param>
		/// <param name="capitalize">Истина, если первая буква в тексте должна быть заглавной.</param>
		/// <param name="isPassword">Истина, для устновки "режима пароля" ввода текста.</param>
		/// <param name="enableCardSlider">Разрешить ли ввод данных с ридера карт.</param>
		/// <param name="enableBarcode">Разрешить ли сканирование штрихкодов.</param>
		/// <returns>Введенный текст; <c>null</c> - если ввод был прерван.</returns>
		/// <exception cref="ObjectDisposedException">Объект был уничтожен.</exception>
		public IInputDialogResult ShowExtendedKeyboardDialog(string title, string initialText = "", bool isMultiline = true, int maxLength = Int32.MaxValue,
			bool capitalize = false, bool isPassword = false, bool enableCardSlider = false, bool enableBarcode = false)
		{
			return ConvertToV8Preview4InputResult(Show(mb => mb.ShowExtendedKeyboardDialog(title, isMultiline, initialText, maxLength, capitalize, isPassword, enableCardSlider, enableBarcode)));
		}

		/// <summary>
		/// Отображает NumPad с выбранной датой
		/// </summary>
		/// <param name="selectedDate">Выбранное значение даты.</param>
		/// <param name="title">Заголовок</param>
		/// <returns>Null если нажата кнопка отмены, иначе дата</returns>
		/// <exception cref="ObjectDisposedException">Объект был уничтожен.</exception>
		public DateTime? ShowDateNumpadPopup(DateTime selectedDate, string title)
		{
			return Show(mb => mb.ShowDateNumpadPopup(selectedDate, title));
		}

		/// <summary>
		/// Отображает календарь с выбранной датой
		/// </summary>
		/// <param name="selectedDate">Выбранное значение даты.</param>
		/// <param name="title">Заголовок</param>
		/// <param name="minDate">Минимальная выбираемая дата</param>
		/// <param name="maxDate">Максимальная выбираемая дата</param>
		/// <returns>Null если нажата кнопка отмены, иначе дата</returns>
		/// <exception cref="ObjectDisposedException">Объект был уничтожен.</exception>
		public DateTime? ShowCalendarPopup(DateTime selectedDate, string title, DateTime minDate, DateTime maxDate)
		{
			return Show(mb => mb.ShowCalendarPopup(selectedDate, title, minDate, maxDate));
		}

		/// <summary>
		/// Отображает popup вывода даты или времени
		/// </summary>
		/// <param name="selectedDate">Выбранное значение даты.</param>
		/// <param name="title">Заголовок</param>
		/// <param name="minDate">Минимальная выбираемая дата</param>
		/// <param name="maxDate">Максимальная выбираемая дата</param>
		/// <returns>null, если была нажата кнопка отмены.</returns>
		/// <exception cref="ObjectDisposedException">Объект был уничтожен.</exception>
		public DateTime? ShowDateTimePopup(DateTime selectedDate, string title, DateTime minDate, DateTime maxDate)
		{
			return Show(mb => mb.ShowDateTimePopup(selectedDate, title, minDate, maxDate));
		}

		/// <summary>
		/// Меняет сообщение в прогресс баре.
		/// </summary>
		/// <param name="message">Новое сообщение.</param>
		/// <exception cref = "ArgumentNullException"><paramref name = "message" /> не задан (равно null).</exception>
		/// <exception cref="ObjectDisposedException">Объект был уничтожен.</exception>
		public void ChangeProgressBarMessage(string message)
		{
			// The null check comes before the disposal check, so a null message throws
			// ArgumentNullException even on a disposed instance. The disposal check comes before
			// the callback, so a disposed instance never forwards a message.
			if (message == null) throw new ArgumentNullException(nameof(message));
			CheckNotDisposed();
			// There is no background check here: this is the one member that works the same
			// whether or not a callback was given.
			if (changeProgressBarMessage != null) changeProgressBarMessage(message);
		}

		/// <summary>
		/// Показывает модальное окно с результатом вызова метода <paramref name="func"/>.
		/// </summary>
		/// <typeparam name="TResult">Тип результата вызова метода <paramref name="func"/>.</typeparam>
		/// <param name="func">Метод.</param>
		/// <exception cref="ObjectDisposedException">Объект был уничтожен.</exception>
		/// <exception cref="InvalidOperationException">Метод был вызван из фоновой операции.</exception>
		TResult Show<TResult>(Func<IMessageBox, TResult> func)
		{
			CheckNotDisposed();
			CheckNotBackground();
			return UiDispatcher.Execute(() => func(Controller.ViewManager.MessageBox));
		}

		/// <summary>
		/// Показывает модальное окно с результатом вызова метода <paramref name="action"/>.
		/// </summary>
		/// <param name="action">Метод.</param>
		/// <exception cref="ObjectDisposedException">Объект был уничтожен.</exception>
		/// <exception cref="InvalidOperationException">Метод был вызван из фоновой операции.</exception>
		private void Show(Action<IMessageBox> action)
		{
			// The action is wrapped to return Unit.Default, so void dialogs can reuse the generic
			// overload and its checks.
			Show(mb =>
			{
				action(mb);
				return Unit.Default;
			});
		}
	}

	/// <exclude />
	internal sealed partial class LicensingService : MarshalByRefObject, ILicensingService
	{
		/// <summary>
		/// The logger is requested for OperationServiceInternal, not for LicensingService, so log
		/// entries from here appear under that type's name.
		/// </summary>
		static LicensingService()
		{
			Log = LogFactory.Instance.GetLogger<OperationServiceInternal>();
		}

		public LicensingService(IPluginHost plugin)
		{
			if (plugin == null) throw new ArgumentNullException(nameof(plugin));
			this.plugin = plugin;
		}

		/// <summary>
		/// Returning null gives this remoted object an unlimited lease, so the remoting proxy held
		/// by a plugin does not expire while it is idle.
		/// </summary>
		public override object InitializeLifetimeService()
		{
			return null;
		}

		/// <summary>
		/// Занимает слот одновременного подключения опредлённого модуля для заданного клиента.
		/// Слот захватывается, пока полученный объект не будет уничтожен.
		/// </summary>
		public IDisposable AcquireSlot(int moduleId, Guid clientId)
		{
			try
			{
				Log.Debug($"Plugin {plugin.Name} is trying to acquire slot for module {moduleId} and client {clientId}...");
				var result = ServiceFactory.Instance.License.GetPluralConnection(moduleId, clientId);
				// The registration happens before the wrapper is returned, so the host has a
				// reference to the connection as well as the caller.
				plugin.AddResource(result);
				Log.Debug("The slot has been acquired.");
				return new RemotableDisposable(result);
			}
			catch (InsufficientLicenseException e)
			{
				Log.Debug(e.Message);
				throw new Exceptions.InsufficientLicenseException("Cannot acquire slot for module {0} and client {1}: {2}.", moduleId, clientId, e.Reason);
			}
		}

		/// <summary>
		/// Проверяет, активирован ли модуль с указанным идентификатором.
		/// </summary>
		public bool IsEnabled(int moduleId)
		{
			return ServiceFactory.Instance.License.GetModuleExpireDate(moduleId).HasValue;
		}
	}
#pragma warning restore S101 // Types should be named in camel case
}
