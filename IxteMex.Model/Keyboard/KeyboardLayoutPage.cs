/*
 * Wraps a read-only map from WPF keys to the text each key produces, answers key lookups through
 * GetOrDefault, and reports through IsEmpty whether the map has no entries.
 */
using System;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Keyboard;
using System.Collections.Generic;
using Brarovo.Framework.Common;
using System.Windows.Input;


namespace IxteMex.Model.Keyboard
{
    internal sealed class KeyboardLayoutPage : IKeyboardLayoutPage
    {
        private readonly IReadOnlyDictionary<Key, string> keysMap;

        public string this[Key key] => keysMap.GetOrDefault(key);

        public bool IsEmpty => keysMap.Count == 0;

        public KeyboardLayoutPage(IReadOnlyDictionary<Key, string> keysMap)
        {
            if (keysMap == null)
                throw new ArgumentNullException(nameof(keysMap));
            this.keysMap = keysMap;
        }
    }
}
