/*
 * Read-only array wrapper that protobuf-net writes as an object holding the array in field 1, not
 * as a list, and that converts implicitly to and from T[], mapping null to null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using ProtoBuf;

namespace Brarovo.CashServer.Services.RemoteServiceContracts {
    [ProtoContract(SkipConstructor = true, IgnoreListHandling = true)]
    internal sealed class ProtoArray<T> : IReadOnlyList<T> {
        [ProtoMember(1)]
        private readonly T[] underlyingArray;

        [JsonConstructor]
        private ProtoArray(List<T> underlyingArray) {
            this.underlyingArray = underlyingArray.ToArray();
        }

        /// <summary>
        /// Protobuf deserialization skips the constructor, so a payload without field 1 leaves the
        /// array null; reads then see an empty array instead.
        /// </summary>
        private T[] Value => underlyingArray ?? Array.Empty<T>();

        private ProtoArray(T[] value) {
            this.underlyingArray = value ?? throw new ArgumentNullException(nameof(value));
        }

        public static implicit operator T[](ProtoArray<T> source) => source?.Value;

        public static implicit operator ProtoArray<T>(T[] source) => source == null ? null : new ProtoArray<T>(source);

        IEnumerator<T> IEnumerable<T>.GetEnumerator() => ((IEnumerable<T>) Value).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => Value.GetEnumerator();

        public int Count => Value.Length;

        public int Length => Value.Length;

        public T this[int index] => Value[index];
    }
}
