/*
 * Describes an external delivery service with an id, names, provider data, an active flag and an
 * image, and implements IExternalCourierService. Unlike the entity types nearby, it keeps its own
 * settable Id property and serializes it like any other key instead of passing it to a base
 * constructor.
 */
extern alias IxteMexApiV10;
using System;
using System.Runtime.Serialization;
using IxteMexApiV10::IxteMex.Api.Data.Brd;
using IxteMexApiV10::IxteMex.Api.Data.Common;

namespace IxteMex.Api.V10Preview2.Data.Brd
{
    using IxteMexApiV10::IxteMex.Api;
    [Serializable]
    sealed class ExternalCourierService : IExternalCourierService
    {
        public ExternalCourierService()
        {
        }

        /// <summary>
        /// A plain property, so the id can change after construction; it is written and read under
        /// the "Id" key like the other values.
        /// </summary>
        public Guid Id { get; set; }

        public string Name { get; set; }

        public string DeliveryOfferId { get; set; }

        public string ProviderId { get; set; }

        public bool IsActive { get; set; }

        /// <summary>
        /// The raw image bytes travel as an array object in the serialized graph. A null array is
        /// written and read back as null.
        /// </summary>
        public byte[] Image { get; set; }

        public string AdditionalInfo { get; set; }

        #region Serialization

        /// <summary>
        /// IsActive and Id are value types, so the stream must hold real values for them; every
        /// other key may hold null.
        /// </summary>
        private ExternalCourierService(SerializationInfo info, StreamingContext context)
        {
            Id = (Guid) info.GetValue("Id", typeof(Guid));
            Name = (string) info.GetValue("Name", typeof(string));
            DeliveryOfferId = (string) info.GetValue("DeliveryOfferId", typeof(string));
            ProviderId = (string)info.GetValue("ProviderId", typeof(string));
            IsActive = (bool) info.GetValue("IsActive", typeof(bool));
            Image = (byte[]) info.GetValue("Image", typeof(byte[]));
            AdditionalInfo = (string) info.GetValue("AdditionalInfo", typeof(string));
        }

        /// <summary>
        /// Writes all seven keys the constructor reads. Adding a property requires a matching
        /// AddValue here and a GetValue there, or the new value is lost on the round trip.
        /// </summary>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
            info.AddValue("DeliveryOfferId", DeliveryOfferId);
            info.AddValue("ProviderId", ProviderId);
            info.AddValue("IsActive", IsActive);
            info.AddValue("Image", Image);
            info.AddValue("AdditionalInfo", AdditionalInfo);
        }
        #endregion
    }
}
