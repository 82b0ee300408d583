/*
 * Mutable builder for a street: it starts empty from an id or is copied from an existing
 * IStreetEntity, is edited through Name, City and ExternalId, and ToStreet creates a new Street
 * from its current values plus the base-class revision, deletion and timestamp fields.
 */
using System;

using Brarovo.CashServer.Data.Entities.Common;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders.Common;

namespace Brarovo.CashServer.EntityBuilders.Common
{
    public sealed class StreetBuilder : CommonEntityBuilder, IStreetBuilder
    {
        public StreetBuilder(Guid id)
            : base(id)
        {
        }

        public StreetBuilder(IStreetEntity street)
            : base(street)
        {
            if (street == null)
            {
                throw new ArgumentNullException(nameof(street));
            }

            // Assigns the backing fields directly, skipping the setters' null checks, so a null
            // Name or City on the source is copied as is.
            name = street.Name;
            city = street.City;
            ExternalId = street.ExternalId;
        }

        #region CommonEntity Members

        public IStreetEntity ToStreet()
        {
            // Each call returns a new Street; City is null if the id constructor was used and City
            // was never set.
            return new Street(Id, LocalRevision, IsDeleted, IsKnownToRms, Timestamp, TimestampId, name, city, ExternalId);
        }

        #endregion

        #region StreetEntity Members

        /// <summary>
        /// Starts empty so a builder made from an id has a non-null Name.
        /// </summary>
        private string name = string.Empty;

        public string Name
        {
            get
            {
                return name;
            }

            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }
                name = value;
            }
        }

        private ICity city;

        public ICity City
        {
            get
            {
                return city;
            }

            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }
                city = value;
            }
        }

        #endregion

        public string ExternalId { get; set; }
    }
}
