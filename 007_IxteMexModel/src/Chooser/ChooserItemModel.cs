using System;
using System.Diagnostics;
using System.Windows;
using Brarovo.CashServer.Services;
using Brarovo.Framework.Common;
using IxteMex.Common.MVCFramework;
using IxteMex.Common.MVCFramework.ModelInterfaces.Chooser;

namespace IxteMex.Model.Chooser
{
    /// <summary>
    /// The debugger shows an item by its Name, the same text written to the action log.
    /// </summary>
    [DebuggerDisplay("{ToActionLogString()}")]
    internal sealed class ChooserItemModel<TObj> : ModelBase<ChooserItemModel<TObj>>, IChooserItemModel<TObj>, IActionLogDisplayable
    {
        /// <summary>
        /// Флаг, указывающий, выбран ли элемент сейчас.
        /// </summary>
        public static readonly DependencyProperty SelectedProperty =
            DependencyPropertyHelper<ChooserItemModel<TObj>>.Register(o => o.Selected);
        /// <summary>
        /// Selected is a dependency property so that the chooser models can track changes to it and
        /// recompute their own state.
        /// </summary>
        public bool Selected
        {
            get { return (bool) GetValue(SelectedProperty); }
            set { SetValue(SelectedProperty, value); }
        }

        /// <summary>
        /// Сам выбираемый объект.
        /// </summary>
        public TObj Object { get; set; }

        /// <summary>
        /// Имя, которое отображается в модели.
        /// </summary>
        public String Name { get; set; }

        /// <summary>
        /// Enabled is stored only; this class does not check it when Selected is set.
        /// </summary>
        public Boolean Enabled { get; set; }
        
        /// <summary>
        /// Действие, которое должно быть проведено, если выбран элемент.
        /// </summary>
        public Action Action { get; set; }

        /// <summary>
        /// Returns Name as it is, so an item built with a null name logs as null.
        /// </summary>
        public String ToActionLogString()
        {
            return Name;
        }
    }
}
