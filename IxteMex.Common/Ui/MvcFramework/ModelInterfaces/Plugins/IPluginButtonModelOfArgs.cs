namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Plugins
{
    /// <summary>
    /// Plug-in button of a set whose buttons take <typeparamref name="TCallbackArgs"/> from the call
    /// context and give back <typeparamref name="TResult"/>; a click runs through
    /// <see cref="PluginButtonModelExtensions.OnClick{TCallbackArgs, TResult}"/>.
    /// </summary>
    public interface IPluginButtonModel<TCallbackArgs, TResult> : IPluginButtonModel
    {
    }
}
