using Brarovo.Framework.Common.CardProcessor;

namespace Brarovo.Input.Processors.Services.Keyboard
{
    /// <summary>
    /// One key event from a keyboard device.
    /// </summary>
    public interface IRawInputItem
    {
        bool IsKeyDown { get; }

        /// <summary>The configured reader the key came from, or null for an unbound keyboard.</summary>
        ReaderDevice ReaderDevice { get; }
    }
}
