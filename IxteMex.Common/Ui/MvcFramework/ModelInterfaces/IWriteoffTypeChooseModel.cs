/*
 * Defines the write-off type chooser. It holds the available and selected types, the user, and
 * item counts and price. It also carries display texts, the items to delete, a removal type
 * chooser, Ok and result flags, and an UpdateSelectedWriteoffType call.
 */
using System;
using System.Collections.ObjectModel;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
	public interface IWriteoffTypeChooseModel : IDisposable
	{
		ReadOnlyCollection<WriteoffTypeInfo> WriteoffTypes { get; }

		IUser SelectedUser { get; set; }

		bool Result { get; set; }

		int ItemsCount { get; }

		int ServicesCount { get; }

		decimal ItemsPrice { get; }

		string ItemsToWriteOffInfo { get; }

		IRemovalTypeChooseModel RemovalTypeChooseModel { get; }

		void UpdateSelectedWriteoffType();

		System.Collections.Generic.IEnumerable<IOrderItemModel> ItemsForDelete { get;  }

		string FirstRow { get; }

		string SecondRow { get; }

		bool IsOkEnable { get; set; }

		WriteoffTypeInfo SelectedWriteoffType { get; set; }
	}
}
