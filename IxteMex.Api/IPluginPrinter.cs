extern alias IxteMexApiV4;
extern alias IxteMexApiV5;
extern alias IxteMexApiV6;

namespace IxteMex.Api
{
    /// <summary>
    /// The host's receipt printer as a plug-in of any of the versions V4-V6 receives it: the host
    /// hands one printer to whichever version's processor or handler it calls.
    /// </summary>
    public interface IPluginPrinter : IxteMexApiV4::IxteMex.Api.V4.IReceiptPrinter, IxteMexApiV5::IxteMex.Api.V5.IReceiptPrinter, IxteMexApiV6::IxteMex.Api.V6.IReceiptPrinter
    {
    }
}
