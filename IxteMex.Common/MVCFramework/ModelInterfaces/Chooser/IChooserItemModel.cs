/*
 * Defines chooser items: the base form exposes Selected read-only, while the generic form makes it
 * settable and adds the wrapped object and an action.
 */
using System;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Chooser
{
    public interface IChooserItemModel
    {
        string Name { get; }
        bool Enabled { get; }
        bool Selected { get; }
    }

    public interface IChooserItemModel<TObj> : IChooserItemModel
    {
        new bool Selected { get; set; }
        TObj Object { get; }
        Action Action { get; }
    }
}
