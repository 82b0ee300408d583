namespace Brarovo.CashServer.Services.Api.Buttons
{
    /// <summary>
    /// A plug-in button whose click receives arguments of type <typeparamref name="TCallbackArgs"/>.
    /// </summary>
    public interface IPluginButtonBase<in TCallbackArgs> : IPluginButtonBase
    {
    }
}
