/*
 * Root locked-order item that adds only an IsSplitted flag.
 */
namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
	public interface ILockedOrderItemCompoundModel : ILockedOrderItemRootModel
	{
		bool IsSplitted { get; }
	}
}
