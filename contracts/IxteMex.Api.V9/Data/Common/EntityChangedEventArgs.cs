using System;

namespace IxteMex.Api.Data.Common
{
    public class EntityChangedEventArgs<T> : EventArgs
    {
    }
}
