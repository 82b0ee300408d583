using Brarovo.Data;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data
{
	/// <summary>
	/// An order type, bound to one order service type.
	/// </summary>
	public interface IOrderType : IServerEntity, IRootEntity
	{
		string Name { get; }

		OrderServiceTypes OrderServiceType { get; }

		/// <summary>
		/// Marks the type used by default for its service type.
		/// </summary>
		bool DefaultForServiceType { get; }

		/// <summary>
		/// The new modifier hides the inherited ConvertTo, so callers get Brarovo.Data.OrderType
		/// rather than the base return type.
		/// </summary>
		new Brarovo.Data.OrderType ConvertTo();
	}
}
