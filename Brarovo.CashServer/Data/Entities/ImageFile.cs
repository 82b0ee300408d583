/*
 * Maps rows of the Image table to an id and raw image bytes.
 */
using System;
using LinqToDB.Mapping;

namespace Brarovo.CashServer.Data.Entities
{
    [Table("Image")]
    internal record ImageFile(Guid Id, byte[] Image);
}
