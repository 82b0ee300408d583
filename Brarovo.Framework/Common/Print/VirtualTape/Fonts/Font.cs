namespace Brarovo.Framework.Common.Print.VirtualTape.Fonts
{
    /// <summary>A text font of the tape: how many characters a line holds.</summary>
    public class Font
    {
        /// <summary>The markup tag of the font (f0, f1, f2), given by the <see cref="FontPack"/> that holds it.</summary>
        public string Id { get; internal set; }

        /// <summary>Characters in one line of the tape.</summary>
        public int Width { get; set; }
    }
}
