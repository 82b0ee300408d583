extern alias IxteMexApiV4;
extern alias IxteMexApiV5;
extern alias IxteMexApiV6;

namespace IxteMex.Api
{
    /// <summary>
    /// The host's progress bar as a plug-in of any of the versions V4-V6 receives it.
    /// </summary>
    public interface IPluginProgressBar : IxteMexApiV4::IxteMex.Api.V4.UI.IProgressBar, IxteMexApiV5::IxteMex.Api.V5.UI.IProgressBar, IxteMexApiV6::IxteMex.Api.UI.IProgressBar
    {
    }
}
