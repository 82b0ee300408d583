namespace Brarovo.Framework.Common.Print.VirtualTape
{
    /// <summary>How many character cells of the tape a character takes.</summary>
    public interface ICharWidthProvider
    {
        int GetWidth(char c);
    }
}
