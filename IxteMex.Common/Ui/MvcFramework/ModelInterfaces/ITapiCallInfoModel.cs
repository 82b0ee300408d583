/*
 * Defines one phone call entry built from call info. It exposes display text, the number, the line
 * name and a settable index, and is refreshed through Update.
 */
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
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
