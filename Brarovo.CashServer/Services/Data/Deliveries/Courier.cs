/*
 * Wraps either a staff user or an external courier service record as one courier for deliveries,
 * and derives display names and kind flags from whichever side was given. Each constructor rejects
 * null and fills only its own side, so an object built here has exactly one of User and
 * ExternalCourier set, though the flag properties still check both. CourierName names the
 * individual person while FullName can fall back to the service name, and both return the
 * localized unset text when neither side is present.
 */
using System;

namespace Brarovo.CashServer.Services.Data.Deliveries
{
    public sealed class Courier : ICourier
    {
        public Courier(IUser user, int deliveriesCount = 0)
        {
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }
            this.User = user;
            // For a user courier Name is the user's name; the external constructor instead takes
            // the service name, not the individual courier's.
            this.Name = user.Name;
            this.DeliveriesCount = deliveriesCount;
        }

        /// <summary>
        /// DeliveriesCount stays 0 for an external courier, since this constructor never sets it.
        /// </summary>
        public Courier(IExternalCourierServiceData externalCourierService)
        {
            if (externalCourierService == null)
            {
                throw new ArgumentNullException(nameof(externalCourierService));
            }

            ExternalCourier = externalCourierService;
            Name = externalCourierService.Service.Name;
        }

        public IUser User { get; }

        public IExternalCourierServiceData ExternalCourier { get; }

        public string Name { get; }
        public int DeliveriesCount { get; }

        public bool IsExternalCourier => ExternalCourier != null && User == null;

        public bool IsUserCourier => User != null && ExternalCourier == null;

        /// <summary>
        /// True only when the external record names a specific person; IsExternalServiceOnly covers
        /// the case where only the service is known.
        /// </summary>
        public bool IsExternalCourierAndNotEmpty => User == null && ExternalCourier?.Courier != null;

        public bool IsExternalServiceOnly => ExternalCourier != null && ExternalCourier.Courier == null;

        public bool ExternalCourierHasPhone => ExternalCourier?.Courier?.Phone != null;

        public string CourierName
        {
            get
            {
                if (User != null)
                {
                    return User.Name;
                }
                // An external record with no person falls through to the unset text here, unlike
                // FullName, which then shows the service name.
                if (ExternalCourier?.Courier != null)
                {
                    // A person whose name is null yields an empty string rather than the unset
                    // text.
                    return ExternalCourier.Courier.Name ?? "";
                }
                return IxteMex.Localization.Resources.CommonUILocalResources.UnsetM;
            }
        }

        public string FullName
        {
            get
            {
                if (User != null)
                {
                    return User.Name;
                }
                if (ExternalCourier != null)
                {
                    if (ExternalCourier.Courier == null)
                        return ExternalCourier.Service.Name;

                    // Example: person Ivan with service Fast gives "Ivan (Fast)"; a null person
                    // name gives " (Fast)".
                    return ExternalCourier.Courier.Name + " (" + ExternalCourier.Service.Name + ")";
                }
                return IxteMex.Localization.Resources.CommonUILocalResources.UnsetM;
            }
        }
    }
}
