/*
 * Progress bar model with settable text and disposal.
 */
using System;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface IProgressBarModel : IDisposable
    {
        string Text { get; set; }
    }
}
