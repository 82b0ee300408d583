/*
 * Holds a named quick-menu page whose items sit in a two-dimensional grid, and serializes the name
 * and the grid under the keys "Name" and "Items".
 */
extern alias IxteMexApiV8;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV8::IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.V8.Data.Assortment
{
    [Serializable]
    internal sealed class QuickMenuPage : IQuickMenuPage, ISerializable
    {
        public QuickMenuPage()
        {
        }

        public string Name { get; set; }

        /// <summary>
        /// A rectangular [,] array, so every row has the same number of columns. Cells that were
        /// never assigned stay null, and the grid's dimensions travel with the array when it is
        /// serialized.
        /// </summary>
        public IQuickMenuItem[,] Items { get; set; }

        #region Serialize/deserialize

        private QuickMenuPage(SerializationInfo info, StreamingContext context)
        {
            Name = (string)info.GetValue("Name", typeof(string));
            // The cast needs the stored object to be a two-dimensional IQuickMenuItem array; a
            // jagged or one-dimensional array fails here.
            Items = (IQuickMenuItem[,])info.GetValue("Items", typeof(IQuickMenuItem[,]));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException(nameof(info));
            }

            info.AddValue("Name", Name);
            info.AddValue("Items", Items);
        }

        #endregion
    }
}
