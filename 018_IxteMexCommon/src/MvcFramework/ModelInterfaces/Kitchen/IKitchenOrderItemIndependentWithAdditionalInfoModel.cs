using System.Collections.Generic;
using System.Windows.Documents;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen
{
	/// <summary>
	/// Модель, которая объединяет, и предоставляет все нужные поля для вывода в независимые с информацией об объединении.
	/// </summary>
	public interface IKitchenOrderItemIndependentWithAdditionalInfoModel : IKitchenBlockOrderItemModel
	{
		/// <summary>
		/// Extra text runs for the combined lines; UpdateAdditionalInfo rebuilds them.
		/// </summary>
		IReadOnlyCollection<Run> AdditionalInfo { get; }

		/// <summary>
		/// Rebuilds the AdditionalInfo text runs.
		/// </summary>
		void UpdateAdditionalInfo();

		/// <summary>
		/// The compound item that the combined lines come from.
		/// </summary>
		IKitchenOrderItemCompoundModel CompoundModel { get; }

		/// <summary>
		/// Extra text runs for the primary part.
		/// </summary>
		IReadOnlyCollection<Run> AdditionalInfoForPrimary { get; }
		/// <summary>
		/// Extra text runs for the secondary part.
		/// </summary>
		IReadOnlyCollection<Run> AdditionalInfoForSecondary { get; }
	}
}
