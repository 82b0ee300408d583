/*
 * Table selection popup for a reserve, extended with a date that can be chosen from a popup or
 * stepped a day at a time. The date handlers only change model.Date. Closing returns a pair of the
 * model's current date and the selected tables, which the caller reads as First and Second.
 */
using System.Collections.Generic;
using System.Windows;
using static Brarovo.Framework.Common.Tuples;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Sections;
using IxteMex.Controllers.Core.Interfaces;
using System;
using IxteMex.Controllers.Core;

namespace IxteMex.Controllers
{
    /// <summary>
    /// Контроллер схемы резервов и банкетов
    /// </summary>
    sealed class ReservesSectionSchemaController : TableSelectionControllerBase
    {
        private readonly IReservesSectionSchemaModel model;

        public ReservesSectionSchemaController(IPopup popup, IReservesSectionSchemaModel sectionSchemaModel,
            IEnumerable<ITableModel> preselectedTables)
            : base(popup, sectionSchemaModel, preselectedTables)
        {
            model = sectionSchemaModel;

            Events.ChangeAccountingDateForReserves += Events_ChangeAccountingDateForReserves;
            Events.ShowReservesForPreviousDay += Events_ShowReservesForPreviousDay;
            Events.ShowReservesForNextDay += Events_ShowReservesForNextDay;
        }

        /// <summary>
        /// The date is read from the model at close time, so it is whatever the date handlers last
        /// set.
        /// </summary>
        protected override void Close(TableModelsList selectedTables)
        {
            ClosePopup(new Pair<DateTime, TableModelsList>(model.Date, selectedTables));
        }

        #region Обработчики событий

        private void Events_ChangeAccountingDateForReserves(object sender, ModelEventArgs<IReservesSectionSchemaModel> e)
        {
            // The model's MinDate bounds the date popup. Cancelling it leaves the date unchanged.
            var date = ViewManager.ShowDatePopup(e.Model.Date, e.Model.MinDate);

            if (date.HasValue)
            {
                model.Date = date.Value;
            }
        }

        private void Events_ShowReservesForNextDay(object sender, RoutedEventArgs e)
        {
            // Steps one calendar day forward; the time of day is kept.
            model.Date = model.Date.AddDays(1);
        }

        private void Events_ShowReservesForPreviousDay(object sender, RoutedEventArgs e)
        {
            model.Date = model.Date.AddDays(-1);
        }
        #endregion
    }
}
