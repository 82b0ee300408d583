/*
 * Plugin button: a caption plus an action reporting progress text.
 */
using System;

namespace Brarovo.CashServer.Services
{
    public interface IPluginActionButtonWrapper
    {
        void PerformAction(Action<string> changeProgressBarMessage);
        string Caption { get; }
    }
}
