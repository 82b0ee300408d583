/*
 * Exposes one observable collection of cash drawer link models for manual linking.
 */
using IxteMex.Common.Core.Collections;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
	public interface IManualLinkCashDrawersModel
	{
		ObservableCollectionEx<ICashDrawerLinkModel> Items { get; }
	}
}
