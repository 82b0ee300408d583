using System;

namespace IxteMex.Api.UI
{
    /// <summary>Input dialog kinds; V10Preview2 asks for Card | Number where V10 asks for Keyboard.</summary>
    [Flags]
    public enum InputDialogTypes
    {
        Card = 1,
        Number = 2,
        Keyboard = Card | Number,
        Extended = 4,
    }
}
