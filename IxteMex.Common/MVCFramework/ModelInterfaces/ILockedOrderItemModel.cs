/*
 * Base of the locked-order item hierarchy, which exposes only a Name.
 */
namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
	public interface ILockedOrderItemModel
	{
		string Name { get; }
	}
}
