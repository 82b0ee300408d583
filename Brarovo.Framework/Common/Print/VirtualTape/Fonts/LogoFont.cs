namespace Brarovo.Framework.Common.Print.VirtualTape.Fonts
{
    /// <summary>Marks a font pack whose device prints logos.</summary>
    public sealed class LogoFont
    {
    }
}
