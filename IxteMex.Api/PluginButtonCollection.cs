/*
 * Holds the buttons that plugins register, exposes them as an observable read-only collection, and
 * lets plugins update or remove them later. Add wraps the plugin callback in a PluginButton with a
 * fresh Guid, appends it to a copy-on-write list and raises a Reset change. The returned
 * IDisposable removes that same instance and raises Reset again. ApplyButtonState finds a button
 * by its Guid and changes only the supplied properties, which notify through the button's own
 * PropertyChanged rather than CollectionChanged. Clicks go through PluginButton.OnClick, which
 * hands the callback a snapshot of the button state and wraps any handler failure.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using log4net;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Api.Buttons;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.Framework.Common;

namespace IxteMex.Api
{
    sealed class PluginButtonCollection<TCallbackArgs, TResult> : IReadOnlyObservableCollectionSlim<IPluginButton<TCallbackArgs, TResult>>
    {
        private static readonly ILog Log = LogFactory.Instance.GetLogger(typeof(PluginButtonCollection<TCallbackArgs, TResult>));

        /// <summary>
        /// Enumeration and Count read the current snapshot without locking, so a reader iterating
        /// while a button is added or removed keeps seeing the old list.
        /// </summary>
        private readonly ReadOptimizedConcurrentCollection<PluginButton<TCallbackArgs, TResult>> underlyingList = new();

        public IEnumerator<IPluginButton<TCallbackArgs, TResult>> GetEnumerator()
        {
            return underlyingList.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable) underlyingList).GetEnumerator();
        }

        public int Count => underlyingList.Count;

        public event NotifyCollectionChangedEventHandler? CollectionChanged;

        /// <summary>
        /// Adapter for callbacks that do not need button state. The button starts unchecked and
        /// enabled, and the state tuple is dropped before the plugin is called. Only the removal
        /// handle is returned, so the caller never gets the button id needed for ApplyButtonState.
        /// </summary>
        public IDisposable AddLegacy(
            string pluginName,
            string caption,
            Func<TCallbackArgs, Action<string?>, TResult> callback,
            string? iconGeometry = null)
        {
            if (pluginName == null) throw new ArgumentNullException(nameof(pluginName));

            if (caption == null) throw new ArgumentNullException(nameof(caption));

            if (callback == null) throw new ArgumentNullException(nameof(callback));

            return Add(
                    pluginName,
                    caption,
                    false,
                    true,
                    (arg, _, msg) => callback(arg, msg),
                    iconGeometry
                )
                .Item2;
        }

        public (Guid, IDisposable) Add(
            string pluginName,
            string caption,
            bool isChecked,
            bool isEnabled,
            Func<TCallbackArgs, (Guid Id, string Caption, bool IsChecked, string? IconGeometry), Action<string?>, TResult> callback,
            string? iconGeometry = null)
        {
            if (pluginName == null) throw new ArgumentNullException(nameof(pluginName));

            if (caption == null) throw new ArgumentNullException(nameof(caption));

            if (callback == null) throw new ArgumentNullException(nameof(callback));

            var button = new PluginButton<TCallbackArgs, TResult>(pluginName, caption, isChecked, isEnabled, callback, iconGeometry);

            // The button is stored before the event fires, so handlers that re-enumerate see it.
            underlyingList.Add(button);
            RaiseCollectionChanged();

            Log.Debug($"Button with buttonId ({button.Id}) for plugin “{pluginName}” added: (Caption = {button.Caption}, IsChecked = {button.IsChecked}, IsEnabled = {button.IsEnabled}, IconGeometry = {button.IconGeometry.TrimWithEllipsis(64)}).");

            // Disposing removes the exact button instance, because the collection compares by
            // reference, so two buttons with the same caption stay independent. Rx's
            // Disposable.Create runs the action only on the first Dispose.
            IDisposable disposable = System.Reactive.Disposables.Disposable.Create(() =>
                                                                                   {
                                                                                       underlyingList.Remove(button);
                                                                                       RaiseCollectionChanged();

                                                                                       Log.Debug($"Button with buttonId ({button.Id}) for plugin “{pluginName}” removed: (Caption = {button.Caption}, IsChecked = {button.IsChecked}, IsEnabled = {button.IsEnabled}, IconGeometry = {button.IconGeometry.TrimWithEllipsis(64)}).");
                                                                                   });

            return (button.Id, disposable);
        }

        /// <summary>
        /// A null argument means that property is left unchanged; passing only nulls just logs a
        /// warning. Setting a property to its current value is still listed as updated in the log,
        /// but raises no PropertyChanged.
        /// </summary>
        public void ApplyButtonState(Guid buttonId, string? caption = null, bool? isChecked = null, bool? isEnabled = null, string? iconGeometry = null)
        {
            try
            {
                // Ids come from Guid.NewGuid per button, so SingleOrDefault finds at most one. A
                // disposed button is no longer in the list and triggers the out-of-range exception
                // below.
                var button = underlyingList.SingleOrDefault(x => x.Id == buttonId);

                if (button is null)
                {
                    throw new ArgumentOutOfRangeException(nameof(buttonId), buttonId, "There is no button with the specified id.");
                }

                var updatedProperties = new List<string>();

                if (caption is not null)
                {
                    button.Caption = caption;
                    updatedProperties.Add("caption = " + caption);
                }

                if (isChecked is not null)
                {
                    button.IsChecked = isChecked.Value;
                    updatedProperties.Add($"{nameof(isChecked)} = {isChecked.Value}");
                }

                if (isEnabled is not null)
                {
                    button.IsEnabled = isEnabled.Value;
                    updatedProperties.Add($"{nameof(isEnabled)} = {isEnabled.Value}");
                }

                if (iconGeometry is not null)
                {
                    button.IconGeometry = iconGeometry;
                    updatedProperties.Add("iconGeometry = " + iconGeometry.TrimWithEllipsis(64));
                }

                if (updatedProperties.Count == 0)
                {
                    Log.Warn($"Nothing to update for button with buttonId ({buttonId}) because new state is empty.");
                }
                else
                {
                    Log.Debug($"Button with buttonId ({buttonId}) updated: {string.Join(", ", updatedProperties)}");
                }
            }
            catch (Exception e)
            {
                // Every failure, including an unknown id, is logged with the id and rethrown
                // unchanged to the caller.
                Log.Warn($"Couldn't update button with buttonId ({buttonId}): {e.Message}");
                throw;
            }
        }

        void RaiseCollectionChanged()
        {
            // Copying the delegate to a local keeps a subscriber that unsubscribes on another
            // thread from turning the invoke into a null call. Reset is raised instead of Add or
            // Remove, so listeners must rebuild from the full collection.
            var handler = CollectionChanged;
            handler?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        /// <summary>
        /// Its generic parameters are separate from the outer class's, but Add always instantiates
        /// them with TCallbackArgs and TResult. Each property setter ignores an equal value and
        /// otherwise raises PropertyChanged, with the property name filled in by CallerMemberName.
        /// </summary>
        sealed class PluginButton<T, TRes> : IPluginButton<T, TRes>
        {
            private readonly string pluginName;
            private readonly Func<T, (Guid, string, bool, string?), Action<string?>, TRes> callback;

            private string caption;
            private bool isChecked;
            private bool isEnabled;
            private string? iconGeometry;

            public PluginButton(
                string pluginName,
                string caption,
                bool isChecked,
                bool isEnabled,
                Func<T, (Guid Id, string Caption, bool IsChecked, string? IconGeometry), Action<string?>, TRes> callback,
                string? iconGeometry)
            {
                if (pluginName == null) throw new ArgumentNullException(nameof(pluginName));

                if (caption == null) throw new ArgumentNullException(nameof(caption));

                if (callback == null) throw new ArgumentNullException(nameof(callback));

                this.pluginName = pluginName;
                this.callback = callback;
                // Properties are assigned through their setters, but no handler can be attached
                // yet, so construction raises no notifications.
                Id = Guid.NewGuid();
                Caption = caption;
                IsChecked = isChecked;
                IsEnabled = isEnabled;
                IconGeometry = iconGeometry;
            }

            public Guid Id { get; }

            public string PluginName => pluginName;

            public string Caption
            {
                get => caption;
                set
                {
                    if (value == caption) return;
                    caption = value;
                    OnPropertyChanged();
                }
            }

            public bool IsChecked
            {
                get => isChecked;
                set
                {
                    if (value == isChecked) return;
                    isChecked = value;
                    OnPropertyChanged();
                }
            }

            public bool IsEnabled
            {
                get => isEnabled;
                set
                {
                    if (value == isEnabled) return;
                    isEnabled = value;
                    OnPropertyChanged();
                }
            }

            public string? IconGeometry
            {
                get => iconGeometry;
                set
                {
                    if (iconGeometry == value)
                    {
                        return;
                    }
                    iconGeometry = value;
                    OnPropertyChanged();
                }
            }

            public event PropertyChangedEventHandler? PropertyChanged;

            /// <summary>
            /// changeMessage is required and is passed straight to the plugin. The callback
            /// receives the state as it is at click time, before any change the plugin makes
            /// through ApplyButtonState.
            /// </summary>
            public TRes OnClick(T args, Action<string?> changeMessage)
            {
                if (changeMessage == null) throw new ArgumentNullException(nameof(changeMessage));

                try
                {
                    Log.Debug($"Begin calling “{pluginName}” plugin's handler for “{Caption}” button with id “{Id}” for state “{GetState(IsChecked)}”");
                    // Any handler exception is logged with the add-in name and rethrown wrapped in
                    // SilentBrarovoException.
                    var res = callback(args, (Id, Caption, IsChecked, IconGeometry), changeMessage);
                    // This is logged after the callback returns, so Caption and state here reflect
                    // any change the handler applied to this button during the call.
                    Log.Debug($"End calling “{pluginName}” plugin's handler for “{Caption}” button with id “{Id}” for state “{GetState(IsChecked)}”");
                    return res;
                }
                catch (Exception e)
                {
                    Log.Warn($"Exception in “{pluginName}” plugin's “{Caption}” button with id “{Id}” handler: {e}");
                    // The original exception is kept as the argument of SilentBrarovoException,
                    // and the warning above records its full text and stack trace through
                    // ToString.
                    throw new SilentBrarovoException(e);
                }
            }

            static string GetState(bool value) => value ? "Checked" : "Unchecked";

            private void OnPropertyChanged([CallerMemberName] string? propertyName = null)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
