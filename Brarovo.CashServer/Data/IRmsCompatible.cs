namespace Brarovo.CashServer.Data
{
    /// <summary>
    /// A cash server entity that can be sent to the office server as its data class
    /// <typeparamref name="T"/>.
    /// </summary>
    public interface IRmsCompatible<out T>
    {
        /// <summary>A new office server object holding the state of this entity.</summary>
        T ConvertTo();
    }
}
