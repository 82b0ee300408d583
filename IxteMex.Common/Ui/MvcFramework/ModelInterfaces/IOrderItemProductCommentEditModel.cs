/*
 * Disposable state for editing a product comment: the comment text plus read-only, OK and delete
 * flags.
 */
using System;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface IOrderItemProductCommentEditModel : IDisposable
    {
        bool IsDeleteEnable { get; }
        bool IsReadOnly { get; }
        string Comment { get; set; }
        bool IsOkEnable { get; }
    }
}
