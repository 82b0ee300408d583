/*
 * Pairs a courier service with a courier, implements IExternalCourierServiceData, and serializes
 * both as interface-typed objects. The formatter serializes each referenced object in turn through
 * its own GetObjectData.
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
    internal sealed class ExternalCourierServiceData: IExternalCourierServiceData
    {
        public ExternalCourierServiceData()
        {
        }

        public IExternalCourierService Service { get; set; }

        public IExternalCourier Courier { get; set; }

    #region Serialization
        /// <summary>
        /// Each value is cast back to its interface, so any serialized object implementing
        /// IExternalCourierService or IExternalCourier is accepted. Null is also accepted when
        /// nothing was set.
        /// </summary>
        private ExternalCourierServiceData(SerializationInfo info, StreamingContext context)
        {
            this.Service = (IExternalCourierService)info.GetValue("Service", typeof(IExternalCourierService));
            this.Courier = (IExternalCourier)info.GetValue("Courier", typeof(IExternalCourier));
        }

        /// <summary>
        /// Writes the two references under the keys the constructor reads. Null values are stored
        /// as null.
        /// </summary>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            info.AddValue("Service", this.Service);
            info.AddValue("Courier", this.Courier);
        }
    #endregion
    }
}
