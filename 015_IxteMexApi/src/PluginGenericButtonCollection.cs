using System;
using System.Reactive.Disposables;
using Brarovo.CashServer.Services.Api.Buttons;

namespace IxteMex.Api
{
    /// <summary>
    /// Generic plugin button collection.
    /// </summary>
    /// <typeparam name="TCallbackArgs">Type of the context bound to the button. The value will be passed to the handler specified during button registration.</typeparam>
    sealed class PluginGenericButtonCollection<TCallbackArgs> : PluginButtonCollectionBase<IPluginButtonBase<TCallbackArgs>>
    {
        /// <summary>
        /// Adds a button to the collection.
        /// </summary>
        /// <param name="pluginName">Plugin name.</param>
        /// <param name="caption">Button caption.</param>
        /// <param name="callback">Button click handler.</param>
        /// <param name="iconGeometry">The geometry to use to draw the icon.</param>
        /// <exception cref="ArgumentNullException"><paramref name="pluginName"/> is <see langword="null"/> -or- <paramref name="caption"/> is <see langword="null"/> -or- <paramref name="callback"/> is <see langword="null"/>.</exception>
        /// <returns>
        /// A disposable, that when disposed removes the button from the collection.
        /// </returns>
        public IDisposable AddButton(string pluginName, string caption, Action<TCallbackArgs, Action<string>> callback, string iconGeometry = null)
        {
            // These checks run before CreateButton parses the icon, so a null argument gives
            // ArgumentNullException even when iconGeometry is also invalid.
            if (pluginName == null) throw new ArgumentNullException(nameof(pluginName));
            if (caption == null) throw new ArgumentNullException(nameof(caption));
            if (callback == null) throw new ArgumentNullException(nameof(callback));

            // An invalid iconGeometry throws FormatException, and nothing is added.
            return AddCore(PluginButtonCollectionFactory.CreateButton(pluginName, caption, callback, iconGeometry));
        }

        /// <summary>
        /// Caption, checked state and icon come from getStateCallback and from the state each click
        /// returns. Icon strings are not parsed here, so a bad one surfaces only when GetIcon is
        /// called.
        /// </summary>
        public IDisposable AddToggleButton(string pluginName, 
            Func<TCallbackArgs, (string Caption, bool IsChecked, string CheckedIconGeometry)> getStateCallback, 
            Func<TCallbackArgs, (string Caption, bool IsChecked, string IconGeometry), Action<string>, (string Caption, bool IsChecked, string IconGeometry)> callback)
        {
            if (pluginName == null) throw new ArgumentNullException(nameof(pluginName));
            if (callback == null) throw new ArgumentNullException(nameof(callback));
            if (getStateCallback == null) throw new ArgumentNullException(nameof(getStateCallback));

            return AddCore(PluginButtonCollectionFactory.CreateToggleButton(pluginName, getStateCallback, callback));
        }
    }
}
