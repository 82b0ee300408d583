/*
 * Holds a named quick-menu page whose items sit in a two-dimensional grid. Serialization is
 * written by hand: GetObjectData writes Name and Items under string keys, and the private
 * constructor reads the same keys back.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data.Assortment;


namespace IxteMex.Api.V10.Data.Assortment
{
    [Serializable]
    sealed class QuickMenuPage : IQuickMenuPage, ISerializable
    {
        public QuickMenuPage()
        {
        }

        public string Name { get; set; }

        /// <summary>
        /// The whole two-dimensional array is stored as one value under the "Items" key, so its
        /// bounds and every cell, null ones included, are restored together.
        /// </summary>
        public IQuickMenuItem[,] Items { get; set; }

        #region Serialization

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            info.AddValue("Name", Name);
            info.AddValue("Items", Items);
        }

        private QuickMenuPage(SerializationInfo info, StreamingContext context)
        {
            Name = (string)info.GetValue("Name", typeof(string));
            Items = (IQuickMenuItem[,])info.GetValue("Items", typeof(IQuickMenuItem[,]));
        }

        #endregion
    }
}
