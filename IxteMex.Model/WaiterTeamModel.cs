/*
 * Wraps a server-side waiter team for the UI, with a read-only Name property that starts as an
 * empty string. The name is copied once when the model is built. It is copied again each time a
 * batch change to IWaiterTeam entities is reported, so the UI follows renames on the server.
 */
using System;
using System.Windows;

using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

namespace IxteMex.Model {
	sealed internal class WaiterTeamModel : DisposableModelBase<WaiterTeamModel>, IWaiterTeamModel {
		private static readonly DependencyPropertyKey NamePropertyKey = DependencyPropertyHelper<WaiterTeamModel>.RegisterReadOnly(o => o.Name, string.Empty);
		public static readonly DependencyProperty NameProperty = NamePropertyKey.DependencyProperty;

		internal WaiterTeamModel(IWaiterTeam waiterTeam) {
			if (waiterTeam == null) {
				throw new ArgumentNullException(nameof(waiterTeam));
			}
			this.waiterTeam = waiterTeam;

			// Called directly so that Name is filled before any change notification arrives. The
			// subscription refreshes the name on any IWaiterTeam batch change, not only when this
			// team changes.
			UpdateName();
			SubscribeOnBatchServerEntityChange<IWaiterTeam>(UpdateName);
		}

		/// <summary>
		/// Идентификатор модели
		/// </summary>
		public Guid Id => waiterTeam.Id;

		private readonly IWaiterTeam waiterTeam;

		private void UpdateName() {
			Name = waiterTeam.Name;
		}

		public string Name {
			get { return (string)GetValue(NameProperty); }
			private set { SetValue(NamePropertyKey, value); }
		}
	}
}
