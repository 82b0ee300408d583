/*
 * Drives a popup in which the user picks either one table or a set of tables from one section of a
 * section schema model. The constructor marks the preselected tables, turns on multiple mode when
 * more than one is given, and subscribes to shared click events. In single mode a table click
 * closes the popup at once; in multiple mode clicks toggle marks, and the completion event closes
 * with the marked tables. The lookups rely on marks being in at most one section, because
 * SingleOrDefault and Single throw otherwise. On dispose, unless the main controller is stopping,
 * multiple mode is switched off and every mark is cleared.
 */
namespace IxteMex.Controllers {
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Windows;

	using IxteMex.Controllers.Core;
	using IxteMex.Controllers.Core.Interfaces;
	using IxteMex.Localization.Resources;

	using ModelInterfaces
		= IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
	using Events = IxteMex.Common.Ui.MvcFramework.Events;

	/// <summary>
	/// Контроллер окна выбора стола.
	/// </summary>
	internal sealed class TableSelectionController : TableSelectionControllerBase {

		public TableSelectionController(IPopup control, IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Sections.ISectionSchemaModel model, IEnumerable<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ITableModel> preselectedTables) : base(control, model, preselectedTables) {}

		protected override void Close(IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TableModelsList selectedTables)
		{
			// The chosen tables become the popup result through ClosePopup.
			this.ClosePopup(selectedTables);
		}
	}


	/// <summary>
	/// Контроллер окна выбора схемы и стола.
	/// </summary>
	internal abstract class TableSelectionControllerBase : PopupController {

		protected TableSelectionControllerBase(IPopup control, IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Sections.ISectionSchemaModel model, IEnumerable<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ITableModel> preselectedTables) : base(control)
		{
			if (model == null) throw new ArgumentNullException("model");
			if (preselectedTables == null) throw new ArgumentNullException("preselectedTables");

			this.model = model;
			var tables = preselectedTables.ToList();
			// One preselected table keeps single mode, so the next click closes at once; two or
			// more switch to multiple mode, so three tables give true.
			model.MultipleSelectionMode = tables.Count > 1;
			// The tables are marked even when only one is given, so that table shows as selected.
			foreach (var table in tables) table.InMultipleSelection = true;
			// Opens the section of the first preselected table; with no tables, or a first table
			// whose Section is null, the current section is kept.
			model.CurrentSection = tables
				.Select(table => table.Section).FirstOrDefault()
				?? model.CurrentSection;

			// These are shared static events, so this instance reacts to them until it
			// unsubscribes.
			Events.TableClick		+= this.OnTableClick;
			Events.ColorTableClick	+= this.OnColorTableClick;
			Events.SelectAllTables	+= this.OnSelectAllTables;
			Events.CompleteTablesSelection += this.OnCompleteTablesSelection;
		}

		/// <summary>
		/// Receives the final choice: one table in single mode, or the marked tables of a single
		/// section in multiple mode.
		/// </summary>
		protected abstract void Close(IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TableModelsList selectedTables);

		protected override void DisposeCore()
		{
			// The reset is skipped while the application is stopping.
			if (!IxteMex.Common.Ui.MainControllerInstance.Instance.Stopping) {
				this.model.MultipleSelectionMode = false;
				foreach (var section in this.model.Sections) ClearTablesSelection(section);
			}

			base.DisposeCore();
		}

		private void OnTableClick(object sender, IxteMex.Common.Ui.MvcFramework.ModelEventArgs<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ITableModel> args)
		{
			var table = args.Model;
			if (!this.model.MultipleSelectionMode) {
				this.Close(new IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TableModelsList(table));
			} else {
				// Marks in other sections are cleared only when adding a mark, so marking in a new
				// section starts a fresh set; unmarking leaves other sections alone.
				if (!table.InMultipleSelection) this.ClearTablesSelectionExceptCurrentSection();
				table.InMultipleSelection = !table.InMultipleSelection;
			}
		}

		private void OnColorTableClick(object sender, RoutedEventArgs args)
		{
			ViewManager.NavigateToInfoColorTableView();
		}

		private void OnSelectAllTables(object sender, RoutedEventArgs args)
		{
			if (!this.model.MultipleSelectionMode) throw new InvalidOperationException("Operation allowed only in multiple selection mode.");
			this.ClearTablesSelectionExceptCurrentSection();
			// ClearTablesSelectionExceptCurrentSection has already thrown if no section is
			// current.
			foreach (var table in this.model.CurrentSection.TableModels) table.InMultipleSelection = true;
		}

		private void OnCompleteTablesSelection(object sender, RoutedEventArgs args)
		{
			if (!this.model.MultipleSelectionMode) throw new InvalidOperationException("Operation allowed only in multiple selection mode.");
			// Single throws InvalidOperationException when no section has marks, so completing
			// with nothing marked fails instead of closing empty.
			var tables = this.model.Sections.Single(section => section.HasTablesInMultipleSelection).TableModels.Where(table => table.InMultipleSelection);
			this.Close(new IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TableModelsList(tables));
		}

		private void ClearTablesSelectionExceptCurrentSection()
		{
			var currentSection = this.model.CurrentSection;
			if (currentSection == null) throw new InvalidOperationException("Current section not selected.");

			// SingleOrDefault throws if two or more sections hold marks; null means nothing is
			// marked anywhere.
			var sectionToClearSelection = this.model.Sections.SingleOrDefault(section => section.HasTablesInMultipleSelection);
			if (sectionToClearSelection != null && sectionToClearSelection != currentSection)
				ClearTablesSelection(sectionToClearSelection);
		}

		private static void ClearTablesSelection(IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Sections.ISectionModel section)
		{
			foreach (var table in section.TableModels) table.InMultipleSelection = false;
		}

		private readonly IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Sections.ISectionSchemaModel model;
	}
}
