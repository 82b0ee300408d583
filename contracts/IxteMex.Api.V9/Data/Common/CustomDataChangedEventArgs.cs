using System;

namespace IxteMex.Api.Data.Common
{
    public class CustomDataChangedEventArgs : EventArgs
    {
    }
}
