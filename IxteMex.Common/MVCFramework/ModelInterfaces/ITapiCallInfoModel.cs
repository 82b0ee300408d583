/*
 * Display model for one call: Update takes a new ICallInfo, and Index is its settable position in
 * the list.
 */
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    public interface ITapiCallInfoModel
    {
        void Update(ICallInfo callInfo);

        string CallDisplayData { get; }

        ICallInfo SourceCall { get; }

        string PhoneNumber { get; }

        string ParentLineName { get; }

        int Index { get; set; }
    }
}
