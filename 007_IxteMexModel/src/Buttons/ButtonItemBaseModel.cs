/*
 * Base model for one button item that carries an arbitrary object of type TObj. Name and Selected
 * are dependency properties that views can bind to. Object and Enabled are plain auto-properties,
 * so setting them goes through no dependency-property machinery. Both the debugger display and the
 * action log show the item by its Name.
 */
using System.Diagnostics;
using System.Linq.Expressions;
using System.Windows;
using Brarovo.CashServer.Services;
using IxteMex.Common.MVCFramework;
using Brarovo.Framework.Common;

namespace IxteMex.Model.Buttons
{
    [DebuggerDisplay("{ToActionLogString()}")]
    internal abstract class ButtonItemBaseModel<TObj> : ModelBase<ButtonItemBaseModel<TObj>>, IActionLogDisplayable
    {
        public static readonly DependencyProperty NameProperty = DependencyPropertyHelper<ButtonItemBaseModel<TObj>>.Register(o => o.Name);
        public string Name
        {
            get {return (string)GetValue(NameProperty);}
            set {SetValue(NameProperty, value);}
        }

        public static readonly DependencyProperty SelectedProperty = DependencyPropertyHelper<ButtonItemBaseModel<TObj>>.Register(o => o.Selected);

        public bool Selected
        {
            get {return (bool)GetValue(SelectedProperty);}
            set {SetValue(SelectedProperty, value);}
        }

        public TObj Object { get; set; }
        public bool Enabled { get; set; }

        /// <summary>
        /// Returns Name unchanged, so an item whose Name was never set logs as null.
        /// </summary>
        public string ToActionLogString()
        {
            return Name;
        }
    }
}
