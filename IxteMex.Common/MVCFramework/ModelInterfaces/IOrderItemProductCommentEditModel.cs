/*
 * Disposable editing state for a product comment: the comment text plus enabled and read-only
 * flags.
 */
using System;
namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    public interface IOrderItemProductCommentEditModel : IDisposable
    {
        bool IsDeleteEnable { get; }
        bool IsReadOnly { get; }
        string Comment { get; set; }
        bool IsOkEnable { get; }
    }
}
