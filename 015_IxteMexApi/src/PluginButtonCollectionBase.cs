/*
 * Holds plugin-supplied buttons in a concurrent collection that hosts can enumerate, and builds
 * the button objects that wrap plugin callbacks. Subclasses build a button through the nested
 * factory and pass it to AddCore, whose returned disposable removes that same instance, so a
 * registration lasts until the plugin disposes the token. Plain buttons log and swallow handler
 * exceptions, while toggle buttons log them and rethrow them wrapped in SilentBrarovoException,
 * since a toggle must hand back a new state. Icon strings are parsed into WPF geometries, with
 * null meaning no icon.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reactive.Disposables;
using System.Windows.Media;

using log4net;

using Brarovo.CashServer.Services.Api.Buttons;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.Framework.Common;

namespace IxteMex.Api
{
    /// <summary>
    /// Outside callers get a read-only view; items enter only through AddCore, called from
    /// subclasses.
    /// </summary>
    abstract class PluginButtonCollectionBase<TCallbackArgs> : IReadOnlyCollection<TCallbackArgs> where TCallbackArgs : class
    {
        /// <summary>
        /// The logger is looked up by the open generic type, so every closed type of this class,
        /// and the nested button classes that use it, write under one logger name.
        /// </summary>
        protected static readonly ILog Log = LogFactory.Instance.GetLogger(typeof(PluginButtonCollectionBase<>));

        /// <summary>
        /// This is the only state the collection keeps, shared by enumeration, Count and AddCore.
        /// </summary>
        readonly ReadOptimizedConcurrentCollection<TCallbackArgs> underlyingList = new ReadOptimizedConcurrentCollection<TCallbackArgs>();

        protected PluginButtonCollectionBase()
        {
        }

        public IEnumerator<TCallbackArgs> GetEnumerator()
        {
            // Hands out the underlying collection's own enumerator, so how enumeration behaves
            // during concurrent adds and removes is up to that collection.
            return underlyingList.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable)underlyingList).GetEnumerator();
        }

        public int Count
        {
            get { return underlyingList.Count; }
        }

        /// <summary>
        /// The removal lambda captures item, so disposing the token removes exactly this instance
        /// and the caller need not keep a reference to the button.
        /// </summary>
        protected IDisposable AddCore(TCallbackArgs item)
        {
            underlyingList.Add(item);
            return Disposable.Create(() => underlyingList.Remove(item));
        }

        protected static class PluginButtonCollectionFactory
        {
            public static IPluginButton<T> CreateButton<T>(string pluginName, string caption, Action<T, Action<string>> callback, string iconGeometry)
            {
                // Parsing comes first, so an invalid icon string throws FormatException before any
                // button is built, and nothing gets added.
                var geometry = ParseGeometry(pluginName, caption, iconGeometry);
                return new PluginButton<T>(pluginName, caption, callback, geometry);
            }

            /// <summary>
            /// The third tuple element is named CheckedIconGeometry here but IconGeometry in the
            /// button class; tuple names are not part of the type, so the delegate is passed
            /// through unchanged.
            /// </summary>
            public static IPluginToggleButton<T> CreateToggleButton<T>(string pluginName,
                Func<T, (string Caption, bool IsChecked, string CheckedIconGeometry)> getStateCallback,
                Func<T, (string Caption, bool IsChecked, string IconGeometry), Action<string>, (string Caption, bool IsChecked, string IconGeometry)> callback)
            {
                // No icon is parsed here; a toggle button parses icon strings later through
                // GetIcon, when a state supplies one.
                return new PluginToggleButton<T>(pluginName, getStateCallback, callback);
            }

            static Geometry ParseGeometry(string pluginName, string caption, string iconGeometry)
            {
                // A null string means the button has no icon, so Icon ends up null instead of
                // failing.
                if (iconGeometry == null) return null;
                try
                {
                    return Geometry.Parse(iconGeometry);
                }
                catch (FormatException e)
                {
                    // Logs which plugin and caption failed, then rethrows the original exception
                    // with its stack trace so the caller still sees the format error.
                    Log.Warn($"{pluginName}: Unable to add “{caption}” button due to invalid icon: {e.Message}");
                    throw;
                }
            }

            private abstract class PluginButtonBase<T> : IPluginButtonBase<T>
            {
                protected PluginButtonBase(string pluginName)
                {
                    // Both button kinds pass through this check, so every button has a plugin name
                    // for its log lines.
                    if (pluginName == null) throw new ArgumentNullException(nameof(pluginName));
                    PluginName = pluginName;
                }

                protected string PluginName { get; }
            }

            private sealed class PluginButton<T> : PluginButtonBase<T>, IPluginButton<T>
            {
                private readonly Action<T, Action<string>> callback;

                public PluginButton(string pluginName, string caption, Action<T, Action<string>> callback, Geometry icon) : base(pluginName)
                {
                    // The factory does not check these, so a null caption or callback is rejected
                    // here, after the icon has already been parsed.
                    if (caption == null) throw new ArgumentNullException(nameof(caption));
                    if (callback == null) throw new ArgumentNullException(nameof(callback));
                    Caption = caption;
                    this.callback = callback;
                    Icon = icon;
                }

                public string Caption { get; }
                public Geometry Icon { get; }

                public void OnClick(T args, Action<string> changeMessage)
                {
                    if (changeMessage == null) throw new ArgumentNullException(nameof(changeMessage));
                    // A null changeMessage is rejected before the handler runs; any exception from
                    // the plugin handler itself is logged and swallowed, so a failing plugin does
                    // not reach the caller.
                    try
                    {
                        Log.Debug($"Begin calling “{PluginName}” plugin's handler for “{Caption}” button");
                        callback(args, changeMessage);
                        Log.Debug($"End calling “{PluginName}” plugin's handler for “{Caption}” button");
                    }
                    catch (Exception e)
                    {
                        Log.Warn($"Exception in “{PluginName}” plugin's “{Caption}” button handler: {e}");
                    }
                }
            }

            /// <summary>
            /// Unlike a plain button it stores no caption or icon; each state comes from
            /// getStateCallback or from the tuple the click handler returns.
            /// </summary>
            private sealed class PluginToggleButton<T> : PluginButtonBase<T>, IPluginToggleButton<T>
            {
                private readonly Func<T, (string Caption, bool IsChecked, string IconGeometry)> getStateCallback;
                private readonly Func<T, (string Caption, bool IsChecked, string IconGeometry), Action<string>, (string Caption, bool IsChecked, string IconGeometry)> checkedChangedCallback;

                public PluginToggleButton(string pluginName,
                    Func<T, (string Caption, bool IsChecked, string IconGeometry)> getStateCallback,
                    Func<T, (string Caption, bool IsChecked, string IconGeometry), Action<string>, (string Caption, bool IsChecked, string IconGeometry)> checkedChangedCallback
                ) : base(pluginName)
                {
                    if (getStateCallback == null) throw new ArgumentNullException(nameof(getStateCallback));
                    if (checkedChangedCallback == null) throw new ArgumentNullException(nameof(checkedChangedCallback));
                    this.getStateCallback = getStateCallback;
                    this.checkedChangedCallback = checkedChangedCallback;
                }

                /// <summary>
                /// Unlike plain buttons, handler failures are rethrown wrapped in
                /// SilentBrarovoException, because no new state can be returned. Log lines show
                /// the caption passed in, not the one returned.
                /// </summary>
                public (string Caption, bool IsChecked, string IconGeometry) OnClick(T args, (string Caption, bool IsChecked, string IconGeometry) state, Action<string> changeMessage)
                {
                    if (changeMessage == null) throw new ArgumentNullException(nameof(changeMessage));

                    (string Caption, bool IsChecked, string IconGeometry) newState;
                    // newState is assigned only on success; the catch always throws, so the return
                    // below is reached only with the handler's result.
                    try
                    {
                        Log.Debug($"Begin calling “{PluginName}” plugin's handler for “{state.Caption}” toggle button for state “{GetState(state.IsChecked)}”");
                        newState = checkedChangedCallback(args, state, changeMessage);
                        Log.Debug($"End calling “{PluginName}” plugin's handler for “{state.Caption}” toggle button for state “{GetState(state.IsChecked)}”");
                    }
                    catch (Exception e)
                    {
                        Log.Warn($"Exception in “{PluginName}” plugin's “{state.Caption}” toggle button handler: {e}");
                        throw new SilentBrarovoException(e);
                    }

                    return newState;
                }

                private static string GetState(bool value)
                {
                    // Used only to make the log text readable, for example true gives "Checked".
                    return value ? "Checked" : "Unchecked";
                }

                /// <summary>
                /// Failures are logged and rethrown wrapped in SilentBrarovoException, as in
                /// OnClick.
                /// </summary>
                public (string Caption, bool IsChecked, string IconGeometry) GetState(T args)
                {
                    (string Caption, bool IsChecked, string IconGeometry) newState;
                    try
                    {
                        Log.Debug($"Begin calling “{PluginName}” plugin's get state handler for toggle button");
                        newState = getStateCallback(args);
                        // Only the caption and IsChecked of the returned state are logged, not its
                        // icon string.
                        Log.Debug($"End calling “{PluginName}” plugin's get state handler for toggle button. New state: Caption: “{newState.Caption}”, IsChecked: “{newState.IsChecked}”");
                    }
                    catch (Exception e)
                    {
                        Log.Warn($"Exception in “{PluginName}” plugin's toggle button get state handler: {e}");
                        throw new SilentBrarovoException(e);
                    }

                    return newState;
                }

                public Geometry GetIcon(string iconString)
                {
                    // The fixed caption "Toggle" goes into the warning log because a toggle's
                    // caption lives in its state, not in this object; null returns null and an
                    // invalid string throws FormatException to the caller.
                    return ParseGeometry(PluginName, "Toggle", iconString);
                }
            }
        }
    }
}
