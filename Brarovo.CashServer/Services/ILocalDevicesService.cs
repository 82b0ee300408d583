/*
 * Contract that exposes the local terminal's devices: a customer display, lists of points of sale
 * and cash registers with defaults, a scale and the terminal itself. Device operations such as
 * printing an X report and opening a session return AgentPostResult and accept an optional
 * callback for progress messages. DevicesUpdated is a plain .NET event rather than an observable,
 * so subscribers detach with -=. The ICafeSession alias selects the type in the Data namespace.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Input.Processors;
using Brarovo.Input.Processors.Services.Pos;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;

namespace Brarovo.CashServer.Services
{
	public interface ILocalDevicesService : IInitable, System.IDisposable
	{
		ICustomerDisplayProcessor CustomerDisplay { get; }

		IReadOnlyList<IPointOfSale> PointsOfSale { get; }

		IReadOnlyList<ICashRegister> CashRegisters { get; }

		IPointOfSale DefaultPointOfSale { get; }

		ICashRegister DefaultCashRegister { get; }

		IScaleDevice Scale { get; }

		ITerminal LocalTerminal { get; }

		decimal MeasureWeight(IScaleDevice scale);

		/// <summary>
		/// changeProgressBarMessage defaults to null here and in OpenSession, so callers with
		/// nothing to show may omit it.
		/// </summary>
		AgentPostResult PrintXReport(ICashRegister cashRegister, XElement xReportMarkup, IUser authUser, System.Action<string> changeProgressBarMessage = null);

		AgentPostResult OpenSession(ICashRegister cashRegister, IUser cashier, System.Action<string> changeProgressBarMessage = null);

		IUser TryGetChequeCashier(ICafeSession cafeSession, ICashRegister cashRegister, IUser authUser);

		bool IsWaiterStation { get; }

		bool FiscalizeOnMainTerminalInstead { get; }

		IReadOnlyCollection<ISystemPosDevice> GetSystemPosDevices(LocalDeviceType deviceType);

		event System.Action DevicesUpdated;

		/// <summary>
		/// Returns a single section, while GetSectionsForLocalTerminal returns a collection.
		/// </summary>
		IRestaurantSection GetSectionForLocalTerminal();

		ICollection<IRestaurantSection> GetSectionsForLocalTerminal();

		ICashRegister GetCashRegisterFfd12ForLocalTerminal();
	}
}
