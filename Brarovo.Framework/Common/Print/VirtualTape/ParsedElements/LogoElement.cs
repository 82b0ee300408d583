namespace Brarovo.Framework.Common.Print.VirtualTape.ParsedElements
{
    /// <summary>A logo stored in the printer, printed by its number.</summary>
    public sealed class LogoElement
    {
        public LogoElement(string logoId, string align)
        {
            LogoId = logoId;
            Align = align;
        }

        public string LogoId { get; }

        public string Align { get; }
    }
}
