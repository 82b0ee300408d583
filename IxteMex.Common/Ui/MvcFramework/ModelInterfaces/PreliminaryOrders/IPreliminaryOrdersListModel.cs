using System;
using IxteMex.Common.Ui.Core.Collections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.PreliminaryOrders {
	/// <summary>
	/// Модель, содержашая список предварительных резервов
	/// </summary>
	public interface IPreliminaryOrdersListModel : IDisposable {
		/// <summary>
		/// Резервы
		/// </summary>
		IReadOnlyObservableCollection<IPreliminaryOrderNumberModel> PreliminaryOrders { get; }

		/// <summary>
		/// Показываем ли мы список резервов ресторана
		/// true - показываем, false - показываем пустой список
		/// </summary>
		Boolean ShowPreliminaryOrdersList { get; }
	}
}
