/*
 * Immutable keyboard layout that bundles a two-letter name with four key pages (default, default
 * shifted, alternative, alternative shifted) and a flag marking it as the default layout. All
 * values are fixed at construction and exposed through read-only properties for code that works
 * through the layout interface.
 */
using System;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Keyboard;


namespace IxteMex.Model.Keyboard
{
    internal sealed class KeyboardLayout : IKeyboardLayout
    {
        public string TwoLetterName { get; }
        public IKeyboardLayoutPage DefaultPage { get; }
        public IKeyboardLayoutPage DefaultShiftedPage { get; }
        public IKeyboardLayoutPage AlternativePage { get; }
        public IKeyboardLayoutPage AlternativeShiftedPage { get; }
        public bool IsDefault { get; }

        /// <summary>
        /// The name and all four pages must be non-null, so code reading the layout can dereference
        /// any page without checks. Null input throws ArgumentNullException before any property is
        /// assigned. IsDefault is a plain bool and needs no check.
        /// </summary>
        public KeyboardLayout(string twoLetterName,
                              IKeyboardLayoutPage defaultPage, IKeyboardLayoutPage defaultShiftedPage,
                              IKeyboardLayoutPage alternativePage, IKeyboardLayoutPage alternativeShiftedPage,
                              bool isDefault)
        {
            if (twoLetterName == null)
                throw new ArgumentNullException(nameof(twoLetterName));
            if (defaultPage == null)
                throw new ArgumentNullException(nameof(defaultPage));
            if (defaultShiftedPage == null)
                throw new ArgumentNullException(nameof(defaultShiftedPage));
            if (alternativePage == null)
                throw new ArgumentNullException(nameof(alternativePage));
            if (alternativeShiftedPage == null)
                throw new ArgumentNullException(nameof(alternativeShiftedPage));

            TwoLetterName = twoLetterName;
            DefaultPage = defaultPage;
            DefaultShiftedPage = defaultShiftedPage;
            AlternativePage = alternativePage;
            AlternativeShiftedPage = alternativeShiftedPage;
            IsDefault = isDefault;
        }
    }
}
