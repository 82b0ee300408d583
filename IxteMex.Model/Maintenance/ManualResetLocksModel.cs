/*
 * Model for manually resetting locks. It carries the local terminal, which is required at
 * construction, and a list of per-terminal lock models that callers fill through Items.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Maintenance;

namespace IxteMex.Model.Maintenance {
	internal sealed class ManualResetLocksModel : IManualResetLocksModel {
		/// <summary>
		/// Because this is an ObservableCollection, additions made through Items raise change
		/// notifications.
		/// </summary>
		private readonly ObservableCollection<ITerminalLocksModel> items = new ObservableCollection<ITerminalLocksModel>();

		public ManualResetLocksModel(ITerminal localTerminal) {
			if (localTerminal == null) throw new ArgumentNullException(nameof(localTerminal));
			LocalTerminal = localTerminal;
		}

		public IList<ITerminalLocksModel> Items => items;

		public ITerminal LocalTerminal { get; }
	}
}
