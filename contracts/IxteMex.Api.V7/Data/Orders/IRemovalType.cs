using System;
using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Orders
{
    public interface IRemovalType : IEntity
    {
        Boolean CommentRequired { get; }
        String Name { get; }
        WriteoffType WriteoffType { get; }
    }
}
