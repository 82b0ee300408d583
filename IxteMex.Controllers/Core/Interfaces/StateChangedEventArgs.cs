/*
 * Event arguments carrying a view state and its view, both set once in the constructor and not
 * changeable from outside.
 */
using System;
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Controllers.Core.Interfaces
{
    public sealed class StateChangedEventArgs : EventArgs
    {
        public IViewState State { get; private set; }
        public View View { get; private set; }

        public StateChangedEventArgs(IViewState state, View view)
        {
            State = state;
            View = view;
        }
    }
}
