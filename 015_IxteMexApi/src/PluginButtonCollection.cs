/*
 * Keeps a live list of buttons supplied by plugins, whose callbacks receive TCallbackArgs, and
 * notifies observers when buttons are added, removed or changed. Add builds a private
 * PluginButton, stores it, raises a Reset collection change and returns the button's Guid plus a
 * disposable whose disposal removes the button again; AddLegacy funnels into Add with a reduced
 * callback. ApplyButtonState finds a button by that Guid and changes its properties, which raise
 * per-button PropertyChanged rather than a collection change. OnClick runs the plugin callback
 * with a snapshot of the button's state and wraps any failure.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Disposables;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Api.Buttons;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.Framework.Common;
using log4net;

#endregion

namespace IxteMex.Api {
	/// <inheritdoc />
	internal sealed class PluginButtonCollection<TCallbackArgs> : IReadOnlyObservableCollectionSlim<IPluginButton<TCallbackArgs>> {
		/// <inheritdoc />
		public event NotifyCollectionChangedEventHandler CollectionChanged;

		private readonly ReadOptimizedConcurrentCollection<PluginButton<TCallbackArgs>> underlyingList =
			new ReadOptimizedConcurrentCollection<PluginButton<TCallbackArgs>>();

		/// <inheritdoc />
		public IEnumerator<IPluginButton<TCallbackArgs>> GetEnumerator() {
			// The stored element type is the private PluginButton, and the covariance of
			// IEnumerator<out T> lets its enumerator be returned as one over the interface.
			return underlyingList.GetEnumerator();
		}

		/// <inheritdoc />
		IEnumerator IEnumerable.GetEnumerator() {
			return ((IEnumerable) underlyingList).GetEnumerator();
		}

		/// <inheritdoc />
		public int Count => underlyingList.Count;

		/// <inheritdoc />
		public IDisposable AddLegacy(string pluginName, string caption, Action<TCallbackArgs, Action<string>> callback, string iconGeometry = null) {
			if (pluginName == null) throw new ArgumentNullException(nameof(pluginName));
			if (caption == null) throw new ArgumentNullException(nameof(caption));
			if (callback == null) throw new ArgumentNullException(nameof(callback));

			// Legacy buttons always start unchecked and enabled, and the lambda drops the state
			// tuple so the older two-argument callback still fits.
			return Add(pluginName, caption, false, true, (arg, _, msg) => { callback(arg, msg); }, iconGeometry).buttonManagementObject;
		}

		/// <inheritdoc />
		public (Guid buttonId, IDisposable buttonManagementObject) Add(
			string pluginName, string caption, bool isChecked, bool isEnabled, Action<TCallbackArgs, (Guid buttonId, string caption, bool isChecked, string iconGeometry), Action<string>> callback, string iconGeometry = null) {

			if (pluginName == null) throw new ArgumentNullException(nameof(pluginName));
			if (caption == null) throw new ArgumentNullException(nameof(caption));
			if (callback == null) throw new ArgumentNullException(nameof(callback));

			var button = new PluginButton<TCallbackArgs>(pluginName, caption, isChecked, isEnabled, callback, iconGeometry);
			underlyingList.Add(button);
			// Reset tells listeners to re-read the whole collection instead of applying a single
			// added or removed item.
			RaiseCollectionChanged();

			Log.Debug($"Button with buttonId ({button.Id}) for plugin “{pluginName}” added: " +
			          $"(Caption = {button.Caption}, IsChecked = {button.IsChecked}, IsEnabled = {button.IsEnabled}, IconGeometry = {button.IconGeometry.TrimWithEllipsis(64)}).");

			// Rx's Disposable.Create runs its action on the first Dispose only, so disposing twice
			// neither removes the button again nor raises a second Reset.
			return (button.Id, Disposable.Create(() => {
				underlyingList.Remove(button);
				RaiseCollectionChanged();

				Log.Debug($"Button with buttonId ({button.Id}) for plugin “{pluginName}” removed: " +
				          $"(Caption = {button.Caption}, IsChecked = {button.IsChecked}, IsEnabled = {button.IsEnabled}, IconGeometry = {button.IconGeometry.TrimWithEllipsis(64)}).");
			}));
		}

		/// <inheritdoc />
		public void ApplyButtonState(Guid buttonId, string caption = null, bool? isChecked = null, bool? isEnabled = null, [CanBeNull] string iconGeometry = null) {
			try {
				// A missing id becomes ArgumentOutOfRangeException, which the catch below logs and
				// rethrows to the caller.
				var button = underlyingList.SingleOrDefault(x => x.Id == buttonId) ?? throw new ArgumentOutOfRangeException(nameof(buttonId), buttonId, "There is no button with the specified id.");
				var changedProperties = new List<string>();

				// A null argument means "leave unchanged", so a caption or icon cannot be cleared
				// through this method.
				if (caption != null) {
					button.Caption = caption;
					changedProperties.Add($"caption = {caption}");
				}
				if (isChecked != null) {
					button.IsChecked = isChecked.Value;
					changedProperties.Add($"{nameof(isChecked)} = {isChecked.Value}");
				}
				if (isEnabled != null) {
					button.IsEnabled = isEnabled.Value;
					changedProperties.Add($"{nameof(isEnabled)} = {isEnabled.Value}");
				}
				// Properties are applied one after another, so if parsing the geometry throws, any
				// caption, check or enabled change made above stays in place.
				if (iconGeometry != null) {
					button.IconGeometry = iconGeometry;
					changedProperties.Add($"iconGeometry = {iconGeometry.TrimWithEllipsis(64)}");
				}

				// For example, a call with only buttonId gives an empty list and logs a warning,
				// yet still returns normally.
				if (changedProperties.Count == 0) {
					Log.Warn($"Nothing to update for button with buttonId ({buttonId}) because new state is empty.");
				}
				else {
					Log.Debug($"Button with buttonId ({buttonId}) updated: {String.Join(", ", changedProperties)}");
				}
			}
			catch (Exception ex) {
				Log.Warn($"Couldn't update button with buttonId ({buttonId}): {ex.Message}");
				throw;
			}
		}

		/// <summary>
		/// Raised on the calling thread, and only for add and remove; state changes reach observers
		/// through each button's PropertyChanged.
		/// </summary>
		private void RaiseCollectionChanged() {
			CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
		}

		private sealed class PluginButton<T> : IPluginButton<T> {
			private readonly string pluginName;
			private readonly Action<T, (Guid buttonId, string caption, bool isChecked, string iconGeometry), Action<string>> callback;

			private string caption;
			private bool isChecked;
			private bool isEnabled;
			private string iconGeometry;
			private Geometry icon;

			/// <summary>
			/// Constructor.
			/// </summary>
			public PluginButton(
				string pluginName, string caption, bool isChecked, bool isEnabled, Action<T, (Guid buttonId, string caption, bool isChecked, string iconGeometry), Action<string>> callback, [CanBeNull] string iconGeometry) {

				if (pluginName == null) throw new ArgumentNullException(nameof(pluginName));
				if (caption == null) throw new ArgumentNullException(nameof(caption));
				if (callback == null) throw new ArgumentNullException(nameof(callback));

				this.pluginName = pluginName;
				this.callback = callback;

				// Id is set before IconGeometry so that a parse warning from the icon setter can
				// already name the button.
				Id = Guid.NewGuid();
				// Setting through the properties routes the initial values through the same change
				// checks; for example, a null iconGeometry equals the null field, so the setter
				// returns early and Icon stays null.
				Caption = caption;
				IsChecked = isChecked;
				IsEnabled = isEnabled;
				IconGeometry = iconGeometry;
			}

			/// <inheritdoc />
			public Guid Id { get; }

			/// <inheritdoc />
			public string Caption {
				get => caption;
				set {
					if (value == caption) return;
					caption = value;
					OnPropertyChanged();
				}
			}

			/// <inheritdoc />
			public bool IsChecked {
				get => isChecked;
				set {
					if (value == isChecked) return;
					isChecked = value;
					OnPropertyChanged();
				}
			}

			/// <inheritdoc />
			public bool IsEnabled {
				get => isEnabled;
				set {
					if (value == isEnabled) return;
					isEnabled = value;
					OnPropertyChanged();
				}
			}

			/// <inheritdoc />
			public string IconGeometry {
				get => iconGeometry;
				set {
					if (iconGeometry == value) return;
					iconGeometry = value;
					// IconGeometry raises no notification of its own; observers learn of the
					// change through Icon's PropertyChanged.
					Icon = ParseGeometry(value);
				}
			}

			/// <inheritdoc />
			public Geometry Icon {
				get => icon;
				private set {
					// Each parse yields a new Geometry object, so a reference check is enough
					// here; the IconGeometry setter already skips identical strings.
					if (ReferenceEquals(icon, value)) return;
					icon = value;
					OnPropertyChanged();
				}
			}

			/// <inheritdoc />
			public void OnClick(T args, Action<string> changeMessage) {
				if (changeMessage == null) throw new ArgumentNullException(nameof(changeMessage));

				try {
					Log.Debug($"Begin calling “{pluginName}” plugin's handler for “{Caption}” button with id “{Id}” for state “{GetState(IsChecked)}”");
					// The tuple is a snapshot taken at call time, so the callback sees the state
					// as it was when the click began.
					callback(args, (Id, Caption, IsChecked, IconGeometry), changeMessage);
					Log.Debug($"End calling “{pluginName}” plugin's handler for “{Caption}” button with id “{Id}” for state “{GetState(IsChecked)}”");
				}
				catch (Exception ex) {
					Log.Warn($"Exception in “{pluginName}” plugin's “{Caption}” button with id “{Id}” handler: {ex}");
					// Any handler failure, including one of our own exceptions, is logged with its
					// full text and then wrapped, so the caller receives only
					// SilentBrarovoException.
					throw new SilentBrarovoException(ex);
				}
			}

			private static string GetState(bool value) {
				return value ? "Checked" : "Unchecked";
			}

			private Geometry ParseGeometry(string iconGeometry) {
				if (iconGeometry == null) return null;
				try {
					// A string that cannot be parsed is logged with the button and plugin and then
					// rethrown, so the setter that called this fails as well.
					return Geometry.Parse(iconGeometry);
				}
				catch (FormatException ex) {
					Log.Warn($"Unable to parse iconGeometry “{iconGeometry}” for button with buttonId ({Id}) for plugin “{pluginName}”: {ex.Message}");
					throw;
				}
			}

			/// <inheritdoc />
			public event PropertyChangedEventHandler PropertyChanged;

			private void OnPropertyChanged([CallerMemberName] string propertyName = null) {
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		/// <summary>
		/// Using the open generic type gives every TCallbackArgs instantiation the same logger
		/// name.
		/// </summary>
		private static readonly ILog Log = LogFactory.Instance.GetLogger(typeof (PluginButtonCollection<>));
	}
}
