/*
 * Personal session row for closing: the user, a to-close flag, the open time, an optional close
 * time and the session length.
 */
using System;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CafeSession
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
