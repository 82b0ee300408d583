// Stand-in for Brarovo.Softphone.Shared.IIncomingPhoneCall: a call coming in, which the front
// accepts or hangs up.
namespace Brarovo.Softphone.Shared
{
    public interface IIncomingPhoneCall : IPhoneCall
    {
        /// <summary>The calling party as the engine reports it.</summary>
        string Party { get; }

        void Accept();
    }
}
