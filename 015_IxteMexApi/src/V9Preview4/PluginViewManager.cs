using System;
using System.Collections.Generic;
using System.Linq;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Data.View;
using IxteMex.Api.UI;
using IxteMex.Api.V9Preview4.Data;
using IxteMex.Api.V9Preview4.Editors;
using IxteMex.Api.V9Preview4.Extensions;
using IxteMex.Common;
using IxteMex.Common.MessageBox;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Api;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.DependencyInjection;
using Brarovo.Data;
using IxteMex.Controllers.Core;
using IUser = IxteMex.Api.Data.Security.IUser;

namespace IxteMex.Api.V9Preview4
{
	/// <summary>
	/// Операции с графическим интерфейсом.
	/// </summary>
	internal sealed partial class PluginViewManager : DisconnectableMarshalByRefObject, IViewManager
	{
		/// <summary>
		/// Resolved from the container on every access rather than cached, so each dialog call
		/// reaches whatever dispatcher is registered at that moment.
		/// </summary>
		private static IMainThreadDispatcher MainThreadDispatcher
		{
			get { return DiHelper.Container.Resolve<IMainThreadDispatcher>(); }
		}

		/// <summary>
		/// Является ли операция фоновой.
		/// </summary>
		private bool IsBackground { get; }

		/// <summary>
		/// Можно ли перейти на открытый заказ по завершении операции.
		/// </summary>
		private bool CanNavigateAfterOperation { get; }

		/// <summary>
		/// Экран для перехода по завершении операции.
		/// </summary>
		internal IScreenToNavigate ScreenToNavigateAfterOperation { get; private set; }

		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="changeProgressBarMessage"> Функция для изменения сообщения о прогрессе операции. </param>
		/// <param name="canNavigateAfterOperation"> Можно ли перейти на открытый заказ по завершении операции. </param>
		public PluginViewManager(Action<string> changeProgressBarMessage, bool canNavigateAfterOperation = false)
		{
			// The callback doubles as the mode flag: a null callback marks the operation as
			// background, and every dialog method then refuses to run.
			this.changeProgressBarMessage = changeProgressBarMessage;
			IsBackground = changeProgressBarMessage == null;
			// Navigation after the operation is only possible for a foreground operation; a
			// background one always gets false here, whatever the caller passed.
			CanNavigateAfterOperation = !IsBackground && canNavigateAfterOperation;
		}

		/// <summary>
		/// Бросает исключение, если объект уже освобожден.
		/// </summary>
		private void CheckNotDisposed()
		{
			// Disposed is checked before any UI work so a manager that outlived its operation
			// cannot open dialogs on the cashier screen.
			if (Disposed)
			{
				throw new ObjectDisposedException(nameof(PluginViewManager));
			}
		}

		/// <summary>
		/// Бросает исключение, если операция является фоновой.
		/// </summary>
		private void CheckNotBackground()
		{
			// A background operation has no cashier waiting on a dialog, so any attempt to show
			// one fails immediately instead of blocking.
			if (IsBackground)
			{
				throw new InvalidOperationException("It is background operation.");
			}
		}

		#region IViewManager members

		/// <summary>
		/// Показать диалоговое окно ввода номера или карты.
		/// </summary>
		/// <param name="title">Заголовок окна. Отображается жирным шрифтом.</param>
		/// <param name="type">Тип вводимых данных: <see cref="InputDialogTypes.Card"/> или <see cref="InputDialogTypes.Number"/>.</param>
		/// <param name="initialValue">Начальное значение поля ввода. Может быть равным null (поле будет пустым).</param>
		/// <param name="okBtnText">Текст на OK-кнопке.</param>
		/// <param name="cancelBtnText">Текст на кнопке с Cancel.</param>
		/// <returns>Введенное значение, либо null, если пользователь отказался вводить данные.</returns>
		IInputDialogResult IViewManager.ShowInputDialog(string title, InputDialogTypes type, int? initialValue, string okBtnText, string cancelBtnText)
		{
			CheckNotDisposed();
			CheckNotBackground();

			// The combined flag Card | Number is accepted as a third valid value; any other bit
			// pattern, including zero, is rejected before the UI thread is touched.
			if (type.NotIn(InputDialogTypes.Card, InputDialogTypes.Number, InputDialogTypes.Card | InputDialogTypes.Number))
			{
				throw new ArgumentOutOfRangeException(nameof(type), type, "Type must be InputDialogTypes.Card or InputDialogTypes.Number");
			}

			// All view calls go through the main-thread dispatcher, which runs the delegate on the
			// UI thread and hands its result back to this caller.
			var inputResult = MainThreadDispatcher.Execute(() =>
			{
				try
				{
					var result = Controller.ViewManager.ShowInputDialog(title, initialValue, type.ConvertToBrarovoInputType());
					// A null result from the view means the user closed the dialog; it is passed
					// on as the default (null) input result.
					if (result is null)
					{
						return default;
					}
					// Only the Card input type maps to Card; every other input type the view
					// reports is returned as Number.
					switch (result.InputType)
					{
						case Front.Controllers.Models.ModelOperations.ModelInterfaces.InputTypes.Card:
							return (IInputResult)new InputResult(result.Input, Api.V8.InputTypes.Card);
						default:
							return (IInputResult)new InputResult(result.Input, Api.V8.InputTypes.Number);
					}
				}
				catch (OperationCanceledException)
				{
					return default;
				}
			});
			return inputResult.ConvertToV9Preview4InputResult();
		}

		/// <summary>
		/// Показать диалоговое окно с проверкой прав доступа.
		/// </summary>
		/// <param name="permissionCode">Код проверяемого действия.</param>
		/// <param name="showConfirmPopupAnyway">Показать дополнительное окно с подтверждением, даже если выбранный пользователь имеет требуемый доступ.</param>
		/// <param name="cancelBtnText"> Текст на кнопке с Cancel. </param>
		/// <returns>Пользователь, который подтвердил окно проверки доступа.</returns>
		/// <exception cref="T:System.ArgumentNullException">Параметр <paramref name="permissionCode" /> равен <see langword="null" />.</exception>
		/// <exception cref="T:System.ArgumentException">Разрешение с кодом <paramref name="permissionCode" /> не найдено.</exception>
		IUser IViewManager.ShowCheckPermissionPopup(string permissionCode, bool showConfirmPopupAnyway, string cancelBtnText)
		{
			CheckNotDisposed();
			CheckNotBackground();

			if (permissionCode == null)
				throw new ArgumentNullException(nameof(permissionCode));

			// The code must match one of the known permission values exactly; matching is
			// case-sensitive string equality.
			var permission = Permission.VALUES.FirstOrDefault(p => p.Code == permissionCode);
			if (permission == null)
				throw new ArgumentException("Permission \"" + permissionCode + "\" not found.");

			return MainThreadDispatcher.Execute(() =>
			{
				var authData = Controller.ViewManager.MessageBox.ShowCheckPermission(permission, showConfirmPopupAnyway, false, cancelBtnText);
				// A null auth result means the check was cancelled or failed, so the add-on
				// receives a null user.
				return authData == null ? null : new Projector().CreateFrom(authData.User);
			});
		}

		/// <summary>
		/// Показать диалоговое окно с проверкой нескольких прав доступа.
		/// </summary>
		/// <param name="permissionCodes"> Коды проверяемых действий. </param>
		/// <param name="showConfirmPopupAnyway">  Показать дополнительное окно с подтверждением, даже если выбранный пользователь имеет требуемый доступ. </param>
		/// <param name="checkMode"> Режим проверки кодов действий. </param>
		/// <param name="cancelBtnText"> Текст на кнопке с Cancel. </param>
		/// <returns>Пользователь, который подтвердил окно проверки доступа.</returns>
		/// <exception cref="T:System.ArgumentNullException">Параметр <paramref name="permissionCodes"/> равен <see langword="null" />.</exception>
		/// <exception cref="T:System.ArgumentException">
		/// Разрешения <paramref name="permissionCodes"/> не найдены или массив пустой.
		/// </exception>
		IUser IViewManager.ShowCheckPermissionsPopup(string[] permissionCodes, bool showConfirmPopupAnyway, PermissionsCheckMode checkMode, string cancelBtnText)
		{
			CheckNotDisposed();
			CheckNotBackground();

			if (permissionCodes == null)
				throw new ArgumentNullException(nameof(permissionCodes));

			if (permissionCodes.Length == 0)
				throw new ArgumentException("Permission codes array is empty", nameof(permissionCodes));

			// Duplicates are removed first so that the count comparison below is not thrown off;
			// for example ["A", "A"] becomes ["A"] and then needs only one match.
			permissionCodes = permissionCodes.Distinct().ToArray();
			var permissions = Permission.VALUES.Where(p => permissionCodes.Contains(p.Code)).ToArray();

			// Fewer matches than distinct codes means some codes are unknown; the message lists
			// exactly those codes that were not found.
			if (permissions.Length < permissionCodes.Length)
				throw new ArgumentException($"Permissions not found: {permissionCodes.Except(permissions.Select(p => p.Code)).Join(", ")}", nameof(permissionCodes));

			return MainThreadDispatcher.Execute(() =>
			{
				var authData = Controller.ViewManager.MessageBox.ShowCheckPermissions(permissions, showConfirmPopupAnyway, checkMode.ToBrarovoType(), cancelBtnText);
				return authData == null ? null : new Projector().CreateFrom(authData.User);
			});
		}

		/// <summary>
		/// Показать всплывающее окно выбора из списка.
		/// </summary>
		/// <param name="title">
		/// Заголовок окна. Отображается жирным шрифтом.
		/// </param>
		/// <param name="input">
		/// Список элементов.
		/// </param>
		/// <param name="selectedItemindex">
		/// Если этот параметр не отрицательный, то активным будет элемент в списке, индекс которого равен этому параметру.
		/// </param>
		/// <param name="buttonWidth">
		/// Длина элементов списка.
		/// </param>
		/// <param name="closeBtnText">
		/// Текст на кнопке с Cancel.
		/// </param>
		/// <returns>
		/// Индекс выбранного элемента.
		/// Или -1, если пользователь ничего не выбрал или список пуст.
		/// </returns>
		/// <exception cref="T:System.ArgumentNullException">Параметр <paramref name="input" /> равен <see langword="null" />.</exception>
		int IViewManager.ShowChooserPopup(string title, IList<string> input, int selectedItemindex, ButtonWidth buttonWidth, string closeBtnText)
		{
			CheckNotDisposed();
			CheckNotBackground();

			if (input == null)
				throw new ArgumentNullException(nameof(input));

			// An empty list returns -1 without showing anything, which is the same answer as a
			// user who chose nothing.
			if (input.Count == 0)
				return -1;

			// An out-of-range index, negative or past the end, is not an error; the popup simply
			// opens with nothing preselected.
			var selectedItem = selectedItemindex < 0 || selectedItemindex >= input.Count ? null : input[selectedItemindex];
			var result = MainThreadDispatcher.Execute(() => Controller.ViewManager.ShowPluginChooserPopup(input, title, selectedItem, (int)buttonWidth, closeBtnText));

			// The popup returns the chosen string, not its position, so IndexOf gives the first
			// match; with duplicate names, e.g. ["Tea", "Tea"], picking either returns 0.
			return result != null ? input.IndexOf(result) : -1;
		}

		/// <summary>
		/// Метод показывает всплывающее окно выбора количества элементов из списка.
		/// </summary>
		/// <param name="title">
		/// Заголовок окна. Отображается жирным шрифтом.
		/// </param>
		/// <param name="text"> Текст, который будет отображен над списком элементов.</param>
		/// <param name="minimalQuantity">
		/// Минимальное количество элементов, которое разрешено выбрать
		/// </param>
		/// <param name="maximalQuantity">
		/// Максимальное количество элементов, которое разрешено выбрать
		/// </param>
		/// <param name="items">
		/// Список элементов. Каждый элемент содержит название элемента и минимальное количество устанавливаемое по умолчанию.
		/// </param>
		/// <param name="okBtnText">
		/// Текст на OK-кнопке.
		/// </param>
		/// <param name="cancelBtnText">
		/// Текст на кнопке с Cancel.
		/// </param>
		/// <returns>
		/// Каждый элемент содержит информацию по выбранному количеству устанавливаемому для каждого элемента. Или null, если пользователь ничего не выбрал.
		/// </returns>
		IReadOnlyCollection<int> IViewManager.ShowQuantityChangerPopup(string title, string text, int minimalQuantity, int maximalQuantity, IReadOnlyCollection<(string Name, int QuantityDefault, int QuantityMin, int QuantityMax)> items, string okBtnText, string cancelBtnText)
		{
			CheckNotDisposed();
			CheckNotBackground();

			// Title and each item name must be non-blank and no longer than 255 characters; text
			// may be null but is held to the same length limit.
			if (string.IsNullOrWhiteSpace(title))
				throw new ArgumentOutOfRangeException(nameof(title), title, "Title cannot be null or empty.");
			if (title.Length > 255)
				throw new ArgumentOutOfRangeException(nameof(title), title, "Title length must be less or equal to 255.");
			if (text != null && text.Length > 255)
				throw new ArgumentOutOfRangeException(nameof(text), text, "Text length must be less or equal to 255.");
			// Both overall bounds must lie in 0..1000 and min must not exceed max, e.g. 2..5
			// passes and 5..2 throws.
			if (minimalQuantity < 0 || minimalQuantity > 1000)
				throw new ArgumentOutOfRangeException(nameof(minimalQuantity), minimalQuantity, "Minimal quantity value must be >= 0 and <= 1000.");
			if (maximalQuantity < 0 || maximalQuantity > 1000)
				throw new ArgumentOutOfRangeException(nameof(maximalQuantity), maximalQuantity, "Maximal quantity value must be >= 0 and <= 1000.");
			if (minimalQuantity > maximalQuantity)
				throw new ArgumentOutOfRangeException(nameof(minimalQuantity), minimalQuantity, $"Minimal quantity value must be <= {maximalQuantity}.");

			// A null list throws, while an empty list returns null without opening the popup, the
			// same result as a user who selected nothing.
			if (items == null)
				throw new ArgumentNullException(nameof(items));
			if (items.Count == 0)
				return null;
			foreach (var item in items)
			{
				if (string.IsNullOrWhiteSpace(item.Name))
					throw new ArgumentOutOfRangeException(nameof(items), item.Name, "Item name cannot be null or empty.");
				if (item.Name.Length > 255)
					throw new ArgumentOutOfRangeException(nameof(items), item.Name, "Item name length must be less or equal to 255.");
				// Each item's own min and max are checked only against the overall maximum, not
				// against the overall minimum; e.g. with overall 2..5, an item range of 0..1
				// passes.
				if (item.QuantityMin < 0 || item.QuantityMin > maximalQuantity)
					throw new ArgumentOutOfRangeException(nameof(items), item.QuantityMin, $"Minimal quantity value of item '{item.Name}' must be >= 0 and <= {maximalQuantity}.");
				if (item.QuantityMax < 0 || item.QuantityMax > maximalQuantity)
					throw new ArgumentOutOfRangeException(nameof(items), item.QuantityMax, $"Maximal quantity value of item '{item.Name}' must be >= 0 and <= {maximalQuantity}.");
				if (item.QuantityMin > item.QuantityMax)
					throw new ArgumentOutOfRangeException(nameof(items), item.QuantityMin, $"Minimal quantity value of item '{item.Name}' must be <= {item.QuantityMax}.");
			}

			return MainThreadDispatcher.Execute(() => Controller.ViewManager.ShowPluginQuantityChangerPopup(title, text, minimalQuantity, maximalQuantity, items, okBtnText, cancelBtnText));
		}

		/// <summary>
		/// Показать расширенное окно ввода от клиента.
		/// </summary>
		/// <param name="title">Заглавие окна. Отображается жирным шрифтом.</param>
		/// <param name="hint">Подсказка, отображаемая над полем ввода.</param>
		/// <param name="settings">Семейство параметров диалоговых окон ввода. Определяет различные режимы ввода для расширенного окна ввода. Не должен быть равен null. Должен содержать <see cref="NumericInputMode.Decimal"/> или <see cref="NumericInputMode.Integer"/> в <see cref="IxteMex.Api.UI.NumericInputMode"/> или хотя бы единицу ввода в любом случае.</param>
		/// <param name="okBtnText">Текст на OK-кнопке.</param>
		/// <param name="cancelBtnText">Текст на кнопке с Cancel.</param>
		/// <exception cref="T:System.ArgumentNullException">Если <see cref="ExtendedInputDialogSettings"/> равен null.</exception>
		/// <exception cref="T:System.ArgumentOutOfRangeException">
		/// Если <see cref="ExtendedInputDialogSettings"/> не содержит ни <see cref="NumericInputMode.Decimal"/>, ни <see cref="NumericInputMode.Integer"/>, ни одного типа ввода.
		/// </exception>
		IInputDialogResult IViewManager.ShowExtendedInputDialog(string title, string hint, ExtendedInputDialogSettings settings, string okBtnText, string cancelBtnText)
		{
			CheckNotDisposed();
			CheckNotBackground();

			if (settings == null)
				throw new ArgumentNullException(nameof(settings));

			// The dictionary maps each enabled input type to its tab title; its order of insertion
			// is numeric, then barcode, then phone.
			var inputTypeHints = new Dictionary<Front.Common.Ui.MvcFramework.ModelInterfaces.InputTypes, string>();

			// A numeric mode other than Integer or Decimal adds no numeric tab here.
			switch (settings.NumericInputMode)
			{
				case NumericInputMode.Integer:
					inputTypeHints.Add(Front.Common.Ui.MvcFramework.ModelInterfaces.InputTypes.Number, settings.TabTitleNumericString);
					break;
				case NumericInputMode.Decimal:
					inputTypeHints.Add(Front.Common.Ui.MvcFramework.ModelInterfaces.InputTypes.Decimal, settings.TabTitleNumericString);
					break;
			}

			if (settings.EnableBarcode)
				inputTypeHints.Add(Front.Common.Ui.MvcFramework.ModelInterfaces.InputTypes.Barcode, settings.TabTitleBarcode);

			if (settings.EnablePhone)
				inputTypeHints.Add(Front.Common.Ui.MvcFramework.ModelInterfaces.InputTypes.Phone, settings.TabTitlePhone);

			// With no tabs at all, only the card slider can still give input; without it there is
			// nothing to enter and the call throws.
			if (inputTypeHints.Count == 0)
			{
				if (settings.EnableCardSlider)
					// Если выбрано только сканирование, то переходим в режим диалогового окна ввода карты,
					// так как такое окно не имеет вкладок и будет работать только сканирование.
					return ((IViewManager)this).ShowInputDialog(title, InputDialogTypes.Card, null, null, null);

				throw new ArgumentOutOfRangeException(nameof(settings), settings, "Some input types must be selected.");
			}

			return MainThreadDispatcher.Execute(() => Controller.ViewManager.ShowExtendedNumericInputPopup(title, hint, inputTypeHints, settings.EnableCardSlider, settings.FromApi(), okBtnText, cancelBtnText)).ConvertToV9Preview4InputResult();
		}

		/// <summary>
		/// Показывает окно OK.
		/// </summary>
		/// <param name="title"> Заголовок окна. Отображается жирным шрифтом. </param>
		/// <param name="message"> Сообщение. </param>
		/// <param name="okBtnText">Текст на OK-кнопке.</param>
		public void ShowOkPopup(string title, string message, string okBtnText = null)
			=> Show(mb => mb.ShowOk(message, title, false, null, okBtnText));

		/// <summary>
		/// Показывает окно закрытия.
		/// </summary>
		/// <param name="title"> Заголовок окна. Отображается жирным шрифтом. </param>
		/// <param name="message"> Сообщение. </param>
		/// <param name="closeBtnText">Текст на кнопке закрытия.</param>        
		public void ShowClosePopup(string title, string message, string closeBtnText = null)
			=> Show(mb => mb.Show(message, title, MessageBoxButtons.Close, closeButtonBtnText: closeBtnText));

		/// <summary>
		/// Показывает окно об ошибке.
		/// </summary>
		/// <param name="message"> Сообщение.</param>
		/// <param name="closeBtnText">Текст на кнопке закрытия.</param>
		public void ShowErrorPopup(string message, string closeBtnText = null)
			=> Show(mb => mb.ShowError(message, closeBtnText));

		/// <summary>
		/// Показывает окно да\нет.
		/// </summary>
		/// <param name="title"> Заголовок сообщения. Отображается жирным шрифтом.</param>
		/// <param name="message"> Сообщение.</param>
		/// <param name="yesBtnText">Текст на положительной кнопке.</param>
		/// <param name="noBtnText">Текст на отрицательной кнопке.</param>
		/// <returns>Показывает окно да\нет. Возвращает true, если нажата кнопка "Да", возвращает false, если нажата кнопка "Нет".</returns>
		public bool ShowYesNoPopup(string title, string message, string yesBtnText = null, string noBtnText = null) =>
			Show(mb => mb.ShowYesNo(message, title, yesBtnText, noBtnText));

		/// <summary>
		/// Показать окно "OK Cancel".
		/// </summary>
		/// <param name="title"> Заголовок окна. Отображается жирным шрифтом. </param>
		/// <param name="message"> Сообщение. </param>
		/// <param name="okBtnText">Текст на OK-кнопке.</param>
		/// <param name="cancelBtnText">Текст на кнопке Отмена.</param>
		/// <returns> true, если была нажата кнопка "OK". </returns>
		public bool ShowOkCancelPopup(string title, string message, string okBtnText = null, string cancelBtnText = null) =>
			Show(mb => mb.Show(message, title, MessageBoxButtons.OKCancel, okButtonBtnText: okBtnText, cancelButtonBtnText: cancelBtnText)) == DialogResult.OK;

		/// <summary>
		/// Показать окно "Retry Cancel".
		/// </summary>
		/// <param name="title"> Заголовок окна. Отображается жирным шрифтом. </param>
		/// <param name="message"> Сообщение. </param>
		/// <param name="retryBtnText">Текст на кнопке Повторить</param>
		/// <param name="cancelBtnText">Текст на кнопке Отмена</param>
		/// <returns> true, если была нажата кнопка "Повторить". </returns>
		public bool ShowRetryCancelPopup(string title, string message, string retryBtnText = null, string cancelBtnText = null) =>
			Show(mb => mb.Show(message, title, MessageBoxButtons.RetryCancel, retryButtonBtnText: retryBtnText, cancelButtonBtnText: cancelBtnText)) == DialogResult.Retry;

		/// <summary>
		/// Показать окно "Yes No Cancel".
		/// </summary>
		/// <param name="title"> Заголовок окна. Отображается жирным шрифтом. </param>
		/// <param name="message"> Сообщение. </param>
		/// <param name="yesBtnText">Текст на кнопке Да</param>
		/// <param name="noBtnText">Текст на кнопке Нет</param>
		/// <param name="cancelBtnText">Текст на кнопке Отмена</param>
		/// <returns> true, если была нажата кнопка "Yes". </returns>
		public bool? ShowYesNoCancelPopup(string title, string message, string yesBtnText = null, string noBtnText = null, string cancelBtnText = null)
		{
			// Yes maps to true, No to false, and any other result, including Cancel, maps to null.
			switch (Show(mb => mb.Show(message, title, MessageBoxButtons.YesNoCancel, yesButtonBtnText: yesBtnText, noButtonBtnText: noBtnText, cancelButtonBtnText: cancelBtnText)))
			{
				case DialogResult.Yes:
					return true;
				case DialogResult.No:
					return false;
				default:
					return null;
			}
		}

		/// <summary>
		/// Показать окно "Retry Ignore Cancel".
		/// </summary>
		/// <param name="title"> Заголовок окна. Отображается жирным шрифтом. </param>
		/// <param name="message"> Сообщение. </param>
		/// <param name="retryBtnText">Текст на кнопке Повторить</param>
		/// <param name="ignoreBtnText">Текст на кнопке Игнорировать</param>
		/// <param name="cancelBtnText">Текст на кнопке Отмена</param>
		/// <returns> true, если была нажата кнопка "Повторить". </returns>
		public bool? ShowRetryIgnoreCancelPopup(string title, string message, string retryBtnText = null, string ignoreBtnText = null, string cancelBtnText = null)
		{
			// The buttons requested are AbortRetryIgnore, yet only Retry and Ignore get values;
			// any other result, including Abort or Cancel, maps to null.
			switch (Show(mb => mb.Show(message, title, MessageBoxButtons.AbortRetryIgnore, retryButtonBtnText: retryBtnText, ignoreButtonBtnText: ignoreBtnText, cancelButtonBtnText: cancelBtnText)))
			{
				case DialogResult.Retry:
					return true;
				case DialogResult.Ignore:
					return false;
				default:
					return null;
			}
		}

		/// <summary>
		/// Показать клавиатуру.
		/// </summary>
		/// <param name="title">
		/// Заглавие окна. Отображается жирным шрифтом.
		/// </param>
		/// <param name="initialText">
		/// Начальный текст в поле ввода.
		/// </param>
		/// <param name="isMultiline">
		/// Если значение "false", то вводится только одна строка, если <see langword="true" /> - то
		/// несколько строк.
		/// </param>
		/// <param name="maxLength">
		/// Максимальная длина.
		/// </param>
		/// <param name="capitalize">
		/// Если значение "true", то первая буква вводится автоматически заглавной.
		/// </param>
		/// <param name="isPassword">
		///  Показывает можно ли отображать символы, введённые в ввод. В случае если установленно <see langword="true"/> символы введённые в ввод отображаются
		/// 9 знаком ,иначе <see langword="false"/> отображаются как введённые символы.
		/// </param>
		/// <param name="okBtnText">
		///  Текст на OK-кнопке.
		/// </param>
		/// <param name="cancelBtnText">
		///  Текст на кнопке Отмена.
		/// </param>
		/// <returns>
		/// Текст введенный пользователем или <see langword="null" />, если пользователь ничего не ввел.
		/// </returns>
		public string ShowKeyboard(string title, string initialText = "", bool isMultiline = true, int maxLength = int.MaxValue, bool capitalize = false, bool isPassword = false, string okBtnText = null, string cancelBtnText = null) =>
			Show(mb => mb.ShowKeyboard(title, isMultiline, initialText, maxLength, capitalize, isPassword, okBtnText, cancelBtnText));

		/// <summary>
		/// Метод для отображения расширенной клавиатуры.
		/// </summary>
		/// <param name="title">
		/// Заглавие окна. Отображается жирным шрифтом.
		/// </param>
		/// <param name="initialText">
		/// Начальный текст в поле ввода.
		/// </param>
		/// <param name="isMultiline">
		/// Если значение "false", то вводится только одна строка, если <see langword="true" /> - то
		/// несколько строк.
		/// </param>
		/// <param name="maxLength">
		/// Максимальная длина.
		/// </param>
		/// <param name="capitalize">
		/// Если значение "true", то первая буква вводится автоматически заглавной.
		/// </param>
		/// <param name="isPassword">
		///  Показывает можно ли отображать символы, введённые в ввод. В случае если установленно <see langword="true"/> символы введённые в ввод отображаются
		/// 9 знаком ,иначе <see langword="false"/> отображаются как введённые символы.
		/// </param>
		/// <param name="enableCardSlider">
		/// Включить режим ввода данных с клавиатуры и сканера карт
		/// </param>
		/// <param name="enableBarcode">
		/// Включить режим ввода данных с клавиатуры и сканера штрих-кодов,
		/// если "false" - сканер штрих-кодов не подключен.
		/// </param>
		/// <param name="okBtnText">
		///  Текст на OK-кнопке.
		/// </param>
		/// <param name="cancelBtnText">
		///  Текст на кнопке Отмена.
		/// </param>
		/// <returns>
		/// Возвращает объект <see cref="IInputDialogResult" /> в который записан результат -
		/// строку которую ввёл пользователь с клавиатуры или с корректного сканера.
		/// </returns>
		public IInputDialogResult ShowExtendedKeyboardDialog(string title, string initialText = "", bool isMultiline = true,
			int maxLength = int.MaxValue, bool capitalize = false, bool isPassword = false,
			bool enableCardSlider = false, bool enableBarcode = false,
			string okBtnText = null, string cancelBtnText = null)
			=> Show(mb => mb.ShowExtendedKeyboardDialog(title, isMultiline, initialText, maxLength, capitalize, isPassword, enableCardSlider, enableBarcode, okBtnText, cancelBtnText)).ConvertToV9Preview4InputResult();


		/// <summary>
		/// Метод для отображения клавиатуры, позволяющей выбрать день.
		/// </summary>
		/// <param name="okBtnText">
		///  Текст на OK-кнопке.
		/// </param>
		/// <param name="cancelBtnText">
		///  Текст на кнопке Отмена.
		/// </param>
		/// <param name="title">
		/// Заглавие окна. Отображается жирным шрифтом.
		/// </param>
		/// <param name="selectedDate">
		/// Стартовая отображаемая дата в клавиатуре.
		/// </param>
		/// <returns>
		/// Текст введенный пользователем или <see langword="null" />,
		/// если пользователь ничего не ввел.
		/// </returns>
		public DateTime? ShowDateNumpadPopup(DateTime selectedDate, string title, string okBtnText = null, string cancelBtnText = null) =>
			Show(mb => mb.ShowDateNumpadPopup(selectedDate, title, okBtnText, cancelBtnText));

		/// <summary>
		/// Метод для отображения календаря.
		/// </summary>
		/// <param name="okBtnText">
		///  Текст на OK-кнопке.
		/// </param>
		/// <param name="cancelBtnText">
		///  Текст на кнопке Отмена.
		/// </param>
		/// <param name="title">
		/// Заглавие окна. Отображается жирным шрифтом.
		/// </param>
		/// <param name="selectedDate">
		/// Стартовая отображаемая дата и время в календаре.
		/// </param>
		/// <param name="minDate">
		/// Минимально допустимая для выбора дата и время.
		/// </param>
		/// <param name="maxDate">
		/// Максимально допустимая для выбора дата и время.
		/// </param>
		/// <returns>
		/// Дата, выбранная пользователем, в случае если была нажата кнопка "OK", или null
		/// </returns>
		public DateTime? ShowCalendarPopup(DateTime selectedDate, string title, DateTime minDate, DateTime maxDate, string okBtnText = null, string cancelBtnText = null) =>
			Show(mb => mb.ShowCalendarPopup(selectedDate, title, minDate, maxDate, okBtnText, cancelBtnText));

		/// <summary>
		/// Метод для отображения календаря.
		/// </summary>
		/// <param name="okBtnText">
		///  Текст на кнопке OK.
		/// </param>
		/// <param name="cancelBtnText">
		///  Текст на кнопке Отмена.
		/// </param>
		/// <param name="title">
		/// Заглавие окна. Отображается жирным шрифтом.
		/// </param>
		/// <param name="selectedDate">
		/// Стартовая отображаемая дата и время в календаре.
		/// </param>
		/// <param name="minDate">
		/// Минимально допустимая для выбора дата и время.
		/// </param>
		/// <param name="maxDate">
		/// Максимально допустимая для выбора дата и время.
		/// </param>
		/// <returns>
		/// Дата и время, выбранные пользователем, в случае если была нажата кнопка "OK", или null
		/// </returns>
		public DateTime? ShowDateTimePopup(DateTime selectedDate, string title, DateTime minDate, DateTime maxDate, string okBtnText = null, string cancelBtnText = null) =>
			Show(mb => mb.ShowDateTimePopup(selectedDate, title, minDate, maxDate, okBtnText, cancelBtnText));

		/// <summary>
		/// Изменяет сообщение о прогрессе операции.
		/// Операция должна запускаться методом PluginContext.Operations.PerformLong.
		/// </summary>
		/// <param name="message"> Сообщение. </param>
		public void ChangeProgressBarMessage(string message)
		{
			// Unlike the dialog methods, this one works for background operations too; with no
			// callback registered the message is silently dropped.
			if (message == null)
			{
				throw new ArgumentNullException(nameof(message));
			}

			CheckNotDisposed();

			changeProgressBarMessage?.Invoke(message);
		}

		/// <summary>
		/// Назначает экран для навигации, когда пользователь НФ запустит операцию PluginContext.Operations.PerformLong.
		/// Также перед переходом проверяет состояние заказа и возможность доступа к заказу текущего пользователя.
		/// Операция должна запускаться методом PluginContext.Operations.PerformLong,
		/// т.е. быть не фоновой. Работает только для операции, запущенной в решетке или раздельном режиме.
		/// </summary>
		/// <param name="apiOrder"> Заказ, по которому нужно будет отобразить карточку по завершении операции PluginContext.Operations.PerformLong. </param>
		public void NavigateToOrderAfterOperation(IOrder apiOrder)
		{
			if (apiOrder == null)
			{
				throw new ArgumentNullException(nameof(apiOrder));
			}

			CheckNotDisposed();

			// Only allowed when the manager was created for a foreground operation with navigation
			// enabled; see the constructor.
			if (!CanNavigateAfterOperation)
			{
				throw new InvalidOperationException("Navigation after operation not supported.");
			}

			// There must be an active user session, because access to the order is checked against
			// that user.
			var userData = ServiceFactory.Instance.Users.ActiveSession?.User;

			if (userData == null)
			{
				throw new InvalidOperationException("Current logged user must be not null.");
			}

			// The order is looked up again by id from front entities; an id that is not found
			// there is reported as a missing IOrder.
			var baseOrderEntity = ServiceFactory.Instance.FrontEntities.TryGet<IBaseOrderEntity>(apiOrder.Id);

			if (baseOrderEntity == null)
			{
				throw new EntityNotFoundException(apiOrder.Id, typeof(IOrder));
			}

			// Delivery orders are rejected before the status and access checks run.
			if (baseOrderEntity is IDeliveryOrderEntity)
			{
				throw new ConstraintViolationException("Navigation to delivery order is not supported.");
			}

			// The status check comes before the permission check, and each throws on its own; the
			// screen is only set if both pass.
			EditSessionWriter.CheckOrderStatusIsOpen(baseOrderEntity.Status);
			EditSessionWriter.CheckOrderAccessPermissions(baseOrderEntity, userData);

			// Calling this again replaces the screen set by any earlier call, so the last
			// successful call wins.
			ScreenToNavigateAfterOperation = new ScreenWithOrderToNavigate(baseOrderEntity);
		}
		#endregion

		/// <summary>
		/// Показывает сообщение и ждет ответ от пользователя.
		/// </summary>
		private TResult Show<TResult>(Func<IMessageBox, TResult> func)
		{
			CheckNotDisposed();
			CheckNotBackground();
			// The message box is fetched inside the delegate, so it is read on the UI thread at
			// the moment the dialog is shown.
			return MainThreadDispatcher.Execute(() => func(Controller.ViewManager.MessageBox));
		}

		/// <summary>
		/// Wraps void actions by returning Unit, so they reuse the same checks and dispatch path as
		/// the generic overload.
		/// </summary>
		private void Show(Action<IMessageBox> action) => Show(mb =>
		{
			action(mb);
			return System.Reactive.Unit.Default;
		});
	}
}
