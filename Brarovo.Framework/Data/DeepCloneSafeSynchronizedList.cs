using System;
using System.Collections.Generic;
using System.Linq;

namespace Brarovo.Framework.Data
{
    /// <summary>A <see cref="CloneSafeSynchronizedList{T}"/> whose copy holds copies of the items.</summary>
    public class DeepCloneSafeSynchronizedList<T> : CloneSafeSynchronizedList<T>
        where T : ICloneable
    {
        public DeepCloneSafeSynchronizedList()
        {
        }

        public DeepCloneSafeSynchronizedList(IEnumerable<T> collection)
            : base(collection)
        {
        }

        public override ICloneableList<T> Clone() =>
            new DeepCloneSafeSynchronizedList<T>(ToArray().Select(item => item == null ? item : (T)item.Clone()));
    }
}
