/*
 * Card input state: the required track and a settable error message.
 */
using System;
namespace IxteMex.Common.MVCFramework.ModelInterfaces.ClientCardBinding
{
    public interface IClientCardInputModel
    {
        String RequiredCardTrack { get; }

        String ErrorMessage { get; set; }
    }
}
