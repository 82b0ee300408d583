/*
 * A user's personal session at cafe close: open time, nullable close time, length, and whether to
 * close it.
 */
using System;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.CafeSession
{
    public interface IPersonalSessionCloseInfoModel
    {
        IUser User { get; }

        bool IsToClose { get; set; }

        DateTime SessionOpenTime { get; set; }

        DateTime? SessionCloseTime { get; set; }

        TimeSpan SessionLength { get; set; }
    }
}
