/*
 * Serves the V4, V5 and V6 plugin UI contracts from one object by mapping each call onto the
 * front's Controller.ViewManager. Each popup method first rejects calls made after Dispose, then
 * runs the front call through UiDispatcher.Execute and converts the front's answer into that
 * version's types: a chosen string goes back to its index, and an input result goes through a
 * per-version converter. The _disposed flag and the optional progress callback are the only state,
 * and all three versions share them. Dispose also disconnects the object from remoting, so it must
 * be the last call.
 */
extern alias IxteMexApiV4;
extern alias IxteMexApiV5;
extern alias IxteMexApiV6;
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Api;
using Brarovo.Framework.Common;
using IxteMex.Controllers.Core;
using IxteMex.Common.MvcFramework.ModelInterfaces;
using V4Data = IxteMexApiV4::IxteMex.Api.V4.Data.View;
using V4UI = IxteMexApiV4::IxteMex.Api.V4.UI;
using V5Data = IxteMexApiV5::IxteMex.Api.V5.Data.View;
using V5UI = IxteMexApiV5::IxteMex.Api.V5.UI;
using V6Data = IxteMexApiV6::IxteMex.Api.Data.View;
using V6UI = IxteMexApiV6::IxteMex.Api.UI;

namespace IxteMex.Api
{
	internal sealed partial class PluginViewManager : MarshalByRefObject, IDisposable, IxteMexApiV4::IxteMex.Api.V4.UI.IViewManager, IxteMexApiV5::IxteMex.Api.V5.UI.IViewManager, IxteMexApiV5::IxteMex.Api.V5.UI.IProgressBar, IxteMexApiV4::IxteMex.Api.V4.UI.IProgressBar, IxteMexApiV6::IxteMex.Api.UI.IViewManager
	{
		private readonly Action<string> changeProgressBarMessage;

		/// <summary>
		/// The callback changes the host's progress message; without one (a background call)
		/// messages are checked and dropped.
		/// </summary>
		public PluginViewManager(Action<string> changeProgressBarMessage = null)
		{
			this.changeProgressBarMessage = changeProgressBarMessage;
		}

		#region Lifetime Control

		/// <summary>
		/// A null lease means remoting never expires this object on its own; it stays reachable
		/// until Dispose disconnects it.
		/// </summary>
		public override object InitializeLifetimeService()
		{
			return null; // означает "жить вечно"
		}

		/// <summary>
		/// Only Dispose sets this flag and nothing clears it, so every public method called
		/// afterwards throws ObjectDisposedException.
		/// </summary>
		private bool _disposed;

		public void Dispose()
		{
			_disposed = true;
			// From here on remoting clients lose access to this object; local callers are stopped
			// by the flag.
			System.Runtime.Remoting.RemotingServices.Disconnect(this);
		}

		#endregion

		#region V4

		/// <summary>
		/// Shows the front's chooser and maps the picked string back to its position in input; -1
		/// means an empty list or no choice.
		/// </summary>
		public int ShowChooserPopup(string title, IList<string> input, int selectedItemindex, V4UI.ButtonWidth buttonWidth = V4UI.ButtonWidth.Single)
		{
			if (_disposed)
			{
				throw new ObjectDisposedException("PluginViewManager");
			}
			if (input == null)
			{
				throw new ArgumentNullException("input");
			}
			if (input.Count == 0)
			{
				return -1;
			}

			// An out-of-range index preselects nothing rather than throwing: with three items,
			// both 3 and -1 give null.
			var selectedItem = selectedItemindex >= 0 && selectedItemindex < input.Count ? input[selectedItemindex] : null;
			var result = UiDispatcher.Execute(() => Controller.ViewManager.ShowPluginChooserPopup(input, title, selectedItem, (int)buttonWidth));
			// IndexOf finds the first equal string, so for input ["A", "A"] picking either entry
			// returns 0.
			return result == null ? -1 : input.IndexOf(result);
		}

		public V4Data.IInputResult ShowExtendedNumericInputPopup(string title, string hint, V4UI.ExtendedInputSettings settings)
		{
			if (_disposed)
			{
				throw new ObjectDisposedException("PluginViewManager");
			}
			if (settings == null)
			{
				throw new ArgumentNullException("settings");
			}

			// Maps each enabled tab to its title; each key is added at most once, so Add cannot
			// fail on a duplicate.
			var inputTypeHints = new Dictionary<InputTypes, string>();
			if (settings.EnableNumericString)
			{
				inputTypeHints.Add(InputTypes.String, settings.TabTitleNumericString);
			}
			if (settings.EnableBarcode)
			{
				inputTypeHints.Add(InputTypes.Barcode, settings.TabTitleBarcode);
			}
			if (settings.EnablePhone)
			{
				inputTypeHints.Add(InputTypes.Phone, settings.TabTitlePhone);
			}
			// With no tab enabled, the card slider alone still works by switching to the plain
			// card popup; if nothing at all is enabled, the settings are rejected.
			if (inputTypeHints.Count == 0)
			{
				if (settings.EnableCardSlider)
				{
					return ShowInputPopup(title, V4Data.InputTypes.CardTrack);
				}
				throw new ArgumentOutOfRangeException("settings", settings, "Some input types must be selected.");
			}

			// The card slider goes to the front as a flag beside the tabs, not as a tab of its
			// own.
			var inputResult = UiDispatcher.Execute(() => Controller.ViewManager.ShowExtendedNumericInputPopup(title, hint, inputTypeHints, settings.EnableCardSlider));
			return ConvertToV4InputResult(inputResult);
		}

		/// <summary>
		/// The front's plain input popup; CardTrack, the one kind V4 names, is its card input.
		/// </summary>
		public V4Data.IInputResult ShowInputPopup(string title, V4Data.InputTypes type)
		{
			if (_disposed)
			{
				throw new ObjectDisposedException("PluginViewManager");
			}

			return ConvertToV4InputResult(UiDispatcher.Execute(() => Controller.ViewManager.ShowInputPopup(title, "Card", null)));
		}

		/// <summary>
		/// Copies the front's result into V4 types according to its runtime type; a null result, or
		/// any other type, matches no case and gives null.
		/// </summary>
		private static V4Data.IInputResult ConvertToV4InputResult(IInputResult result)
		{
			switch (result)
			{
				case NumberInputResult res:
					return new V4Data.NumberInputResult { Number = res.Number };
				case CardInputResult res:
					return new V4Data.CardInputResult { FullCardTrack = res.Secret, Track1 = res.Track1, Track2 = res.Track2, Track3 = res.Track3 };
				case PhoneInputResult res:
					return new V4Data.PhoneInputResult { PhoneNumber = res.PhoneNumber };
				case NumericStringInputResult res:
					return new V4Data.NumericStringInputResult { NumericString = res.NumericString };
				case BarcodeInputResult res:
					return new V4Data.BarcodeInputResult { Barcode = res.Barcode };
				default:
					return null;
			}
		}

		#endregion

		#region V5

		/// <summary>
		/// Same logic as the V4 overload; only the ButtonWidth enum differs, and the front receives
		/// it as its int value.
		/// </summary>
		public int ShowChooserPopup(string title, IList<string> input, int selectedItemindex, V5UI.ButtonWidth buttonWidth = V5UI.ButtonWidth.Single)
		{
			if (_disposed)
			{
				throw new ObjectDisposedException("PluginViewManager");
			}
			if (input == null)
			{
				throw new ArgumentNullException("input");
			}
			if (input.Count == 0)
			{
				return -1;
			}

			var selectedItem = selectedItemindex >= 0 && selectedItemindex < input.Count ? input[selectedItemindex] : null;
			var result = UiDispatcher.Execute(() => Controller.ViewManager.ShowPluginChooserPopup(input, title, selectedItem, (int)buttonWidth));
			return result == null ? -1 : input.IndexOf(result);
		}

		/// <summary>
		/// Mirrors the V4 version step for step, including the card-slider fallback, but returns V5
		/// result types.
		/// </summary>
		public V5Data.IInputResult ShowExtendedNumericInputPopup(string title, string hint, V5UI.ExtendedInputSettings settings)
		{
			if (_disposed)
			{
				throw new ObjectDisposedException("PluginViewManager");
			}
			if (settings == null)
			{
				throw new ArgumentNullException("settings");
			}

			var inputTypeHints = new Dictionary<InputTypes, string>();
			if (settings.EnableNumericString)
			{
				inputTypeHints.Add(InputTypes.String, settings.TabTitleNumericString);
			}
			if (settings.EnableBarcode)
			{
				inputTypeHints.Add(InputTypes.Barcode, settings.TabTitleBarcode);
			}
			if (settings.EnablePhone)
			{
				inputTypeHints.Add(InputTypes.Phone, settings.TabTitlePhone);
			}
			if (inputTypeHints.Count == 0)
			{
				if (settings.EnableCardSlider)
				{
					return ShowInputPopup(title, V5Data.InputTypes.CardTrack);
				}
				throw new ArgumentOutOfRangeException("settings", settings, "Some input types must be selected.");
			}

			var inputResult = UiDispatcher.Execute(() => Controller.ViewManager.ShowExtendedNumericInputPopup(title, hint, inputTypeHints, settings.EnableCardSlider));
			return ConvertToV5InputResult(inputResult);
		}

		public V5Data.IInputResult ShowInputPopup(string title, V5Data.InputTypes type)
		{
			if (_disposed)
			{
				throw new ObjectDisposedException("PluginViewManager");
			}

			return ConvertToV5InputResult(UiDispatcher.Execute(() => Controller.ViewManager.ShowInputPopup(title, "Card", null)));
		}

		private static V5Data.IInputResult ConvertToV5InputResult(IInputResult result)
		{
			switch (result)
			{
				case NumberInputResult res:
					return new V5Data.NumberInputResult { Number = res.Number };
				case CardInputResult res:
					return new V5Data.CardInputResult { FullCardTrack = res.Secret, Track1 = res.Track1, Track2 = res.Track2, Track3 = res.Track3 };
				case PhoneInputResult res:
					return new V5Data.PhoneInputResult { PhoneNumber = res.PhoneNumber };
				case NumericStringInputResult res:
					return new V5Data.NumericStringInputResult { NumericString = res.NumericString };
				case BarcodeInputResult res:
					return new V5Data.BarcodeInputResult { Barcode = res.Barcode };
				default:
					return null;
			}
		}

		/// <summary>
		/// V5's progress bar: a null message throws before the disposed check, as the host's
		/// PluginProgressBar does.
		/// </summary>
		public void ChangeMessage(string message)
		{
			if (message == null)
			{
				throw new ArgumentNullException("message");
			}
			if (_disposed)
			{
				throw new ObjectDisposedException("PluginViewManager");
			}

			// The callback runs directly on the caller's thread, not through UiDispatcher like the
			// popups.
			changeProgressBarMessage?.Invoke(message);
		}

		#endregion

		#region V6

		/// <summary>
		/// V6 chooser, identical to the V4 and V5 ones apart from the ButtonWidth type.
		/// </summary>
		public int ShowChooserPopup(string title, IList<string> input, int selectedItemindex, V6UI.ButtonWidth buttonWidth = V6UI.ButtonWidth.Single)
		{
			if (_disposed)
			{
				throw new ObjectDisposedException("PluginViewManager");
			}
			if (input == null)
			{
				throw new ArgumentNullException("input");
			}
			if (input.Count == 0)
			{
				return -1;
			}

			var selectedItem = selectedItemindex >= 0 && selectedItemindex < input.Count ? input[selectedItemindex] : null;
			var result = UiDispatcher.Execute(() => Controller.ViewManager.ShowPluginChooserPopup(input, title, selectedItem, (int)buttonWidth));
			return result == null ? -1 : input.IndexOf(result);
		}
		/// <summary>
		/// V6 form of the extended input: it builds the tabs and falls back to the card slider the
		/// same way, but the fallback goes through ShowInputDialog and the results are V6 dialog
		/// types.
		/// </summary>
		public V6Data.IInputDialogResult ShowExtendedInputDialog(string title, string hint, V6UI.ExtendedInputDialogSettings settings)
		{
			if (_disposed)
			{
				throw new ObjectDisposedException("PluginViewManager");
			}
			if (settings == null)
			{
				throw new ArgumentNullException("settings");
			}

			var inputTypeHints = new Dictionary<InputTypes, string>();
			if (settings.EnableNumericString)
			{
				inputTypeHints.Add(InputTypes.String, settings.TabTitleNumericString);
			}
			if (settings.EnableBarcode)
			{
				inputTypeHints.Add(InputTypes.Barcode, settings.TabTitleBarcode);
			}
			if (settings.EnablePhone)
			{
				inputTypeHints.Add(InputTypes.Phone, settings.TabTitlePhone);
			}
			if (inputTypeHints.Count == 0)
			{
				if (settings.EnableCardSlider)
				{
					return ShowInputDialog(title, V6Data.InputDialogTypes.CardTrack);
				}
				throw new ArgumentOutOfRangeException("settings", settings, "Some input types must be selected.");
			}

			var inputResult = UiDispatcher.Execute(() => Controller.ViewManager.ShowExtendedNumericInputPopup(title, hint, inputTypeHints, settings.EnableCardSlider));
			return ConvertToV6InputResult(inputResult);
		}

		/// <summary>
		/// V6 result types are built through constructors; for a card the three tracks come first
		/// and the secret last, where V4 and V5 copy the secret into FullCardTrack.
		/// </summary>
		private static V6Data.IInputDialogResult ConvertToV6InputResult(IInputResult result)
		{
			switch (result)
			{
				case NumberInputResult res:
					return new V6Data.NumberInputDialogResult(res.Number);
				case CardInputResult res:
					return new V6Data.CardInputDialogResult(res.Track1, res.Track2, res.Track3, res.Secret);
				case PhoneInputResult res:
					return new V6Data.PhoneInputDialogResult(res.PhoneNumber);
				case NumericStringInputResult res:
					return new V6Data.NumericStringInputDialogResult(res.NumericString);
				case BarcodeInputResult res:
					return new V6Data.BarcodeInputDialogResult(res.Barcode);
				default:
					return null;
			}
		}

		/// <summary>
		/// Like its V4 and V5 counterparts, this opens the front's input popup with the fixed
		/// "Card" kind and a null third argument.
		/// </summary>
		public V6Data.IInputDialogResult ShowInputDialog(string title, V6Data.InputDialogTypes type)
		{
			if (_disposed)
			{
				throw new ObjectDisposedException("PluginViewManager");
			}

			return ConvertToV6InputResult(UiDispatcher.Execute(() => Controller.ViewManager.ShowInputPopup(title, "Card", null)));
		}

		public bool ShowYesNoPopup(string title, string message)
		{
			if (_disposed)
			{
				throw new ObjectDisposedException("PluginViewManager");
			}

			// The front takes the message before the title, the reverse of this method's parameter
			// order.
			return UiDispatcher.Execute(() => Controller.ViewManager.MessageBox.ShowYesNo(message, title));
		}

		public string ShowKeyboard(string title, string initialText = "", bool isMultiline = true, int maxLength = int.MaxValue, bool capitalize = false, bool isPassword = false)
		{
			if (_disposed)
			{
				throw new ObjectDisposedException(nameof(PluginViewManager));
			}

			// The front's ShowKeyboard takes isMultiline before initialText, so the arguments are
			// reordered here; maxLength defaults to int.MaxValue, which sets no practical limit.
			return UiDispatcher.Execute(() =>
				Controller.ViewManager.MessageBox.ShowKeyboard(title, isMultiline, initialText, maxLength, capitalize, isPassword));
		}

		#endregion
	}
}
