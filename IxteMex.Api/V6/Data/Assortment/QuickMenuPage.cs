/*
 * Holds a named page of quick-menu items laid out as a two-dimensional grid. It round-trips the
 * name and the grid through ISerializable under the keys Name and Items.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV6::IxteMex.Api.Data.Assortment;
using IxteMexApiV6::IxteMex.Api.Data.Common;

namespace IxteMex.Api.V6.Data.Assortment
{
    [Serializable]
    internal sealed class QuickMenuPage : IQuickMenuPage, ISerializable
    {
        public QuickMenuPage()
        {
        }

        private QuickMenuPage(SerializationInfo info, StreamingContext context)
        {
            Name = (string) info.GetValue("Name", typeof (string));
            // The rectangular array is stored as one object, so its shape comes back unchanged: a
            // 3 by 4 grid with empty cells returns as 3 by 4, with those cells still null. Each
            // non-null item must be serializable.
            Items = (IxteMexApiV6::IxteMex.Api.Data.Assortment.IQuickMenuItem[,]) info.GetValue("Items", typeof (IxteMexApiV6::IxteMex.Api.Data.Assortment.IQuickMenuItem[,]));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            info.AddValue("Name", Name);
            info.AddValue("Items", Items);
        }

        public string Name { get; set; }

        public IxteMexApiV6::IxteMex.Api.Data.Assortment.IQuickMenuItem[,] Items { get; set; }
    }
}
