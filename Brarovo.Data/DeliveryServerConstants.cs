/*
 * Holds one configuration constant, INSTANCE, whose payload is a default DeliveryRestrictions
 * object. That object is built once from an embedded XML snapshot when the type is first
 * initialized. Unlike the enum-like classes above, this class has no localization key, and
 * ToString and _Value both return its code. Callers reach the defaults through
 * INSTANCE.DefaultDeliveryRestrictions.
 */
using System;
using Brarovo.Common.Cash.MapiModel;
using Brarovo.Framework.Common.XmlSerialization;
using Brarovo.Framework.Data;
using Brarovo.Common.Localization;

namespace Brarovo.Data {
    [DataClass( "DeliveryServerConstants" )]
    [EnumClass]
    public class DeliveryServerConstants {
        /// <summary>
        /// Deserialization runs inside the static initializer, so malformed XML here fails as a
        /// TypeInitializationException on the first use of the type, not at some later call. The
        /// zonesMode element holds DO_NOT_USE, one of the DeliveryRestrictionsMode codes.
        /// </summary>
        public static readonly DeliveryServerConstants INSTANCE = new DeliveryServerConstants( "INSTANCE",
            Serializer.Deserialize< ByValue< DeliveryRestrictions > >(
 @"<r cls=""DeliveryRestrictions"" eid=""ae95d00b-537f-d315-d646-a8822cbebc7d""><revision>0</revision><lastModifyNode null=""1""></lastModifyNode><deleted>false</deleted><modified null=""1""></modified><created null=""1""></created><deletedDate null=""1""></deletedDate><userCreatedId null=""1""></userCreatedId><userModifiedId null=""1""></userModifiedId><localId>-1</localId><revisionPart>0</revisionPart><deliveryRegionsMapUrl null=""1""></deliveryRegionsMapUrl><deliveryGeocodeServiceType>TWOGIS</deliveryGeocodeServiceType><defaultDeliveryDurationInMinutes>60</defaultDeliveryDurationInMinutes><useSameDeliveryDuration>true</useSameDeliveryDuration><useSameMinSum>true</useSameMinSum><defaultMinSum>0</defaultMinSum><useSameWorkTimeInterval>false</useSameWorkTimeInterval><defaultFrom null=""1""></defaultFrom><defaultTo null=""1""></defaultTo><useSameRestrictionsOnAllWeek>true</useSameRestrictionsOnAllWeek><rejectOnGeocodingError>true</rejectOnGeocodingError><addDeliveryServiceCost>false</addDeliveryServiceCost><orderTypesToAddDeliveryServiceCost null=""1""></orderTypesToAddDeliveryServiceCost><useSameDeliveryServiceProduct>true</useSameDeliveryServiceProduct><defaultDeliveryServiceProduct null=""1""></defaultDeliveryServiceProduct><accountDeliveryServiceProduct null=""1""></accountDeliveryServiceProduct><restrictions></restrictions><deliveryZones></deliveryZones><useExternalAssignationService>false</useExternalAssignationService><externalAssignationServiceUrl null=""1""></externalAssignationServiceUrl><trustLastCheck>true</trustLastCheck><requireExactAddressForGeocoding>false</requireExactAddressForGeocoding><zonesMode>DO_NOT_USE</zonesMode></r>", false)
        );

        /// <summary>
        /// The constructor is private, so INSTANCE is the only object of this type, and the
        /// restrictions are stored exactly as passed in.
        /// </summary>
        private DeliveryServerConstants( string value, ByValue< DeliveryRestrictions > constantDefaultRestrictions ) {
            keywordString = value;
            defaultDeliveryRestrictions = constantDefaultRestrictions;
        }

        public override string ToString() {
            return keywordString;
        }

        public static DeliveryServerConstants Parse( string value ) {
            // Only the exact string "INSTANCE" is accepted; any other value, including null,
            // throws.
            if( value == "INSTANCE" )
                return INSTANCE;
            else
                throw new ArgumentException( "Undefined enum constant:" + value );
        }

        public static DeliveryServerConstants[] VALUES {
            // This is a single-element array, rebuilt on every read.
            get { return new DeliveryServerConstants[] { INSTANCE }; }
        }

        public string _Value {
            get { return keywordString; }
        }

        /// <summary>
        /// Every caller receives the same ByValue object held by INSTANCE, because nothing here
        /// copies it per call.
        /// </summary>
        public ByValue< DeliveryRestrictions > DefaultDeliveryRestrictions {
            get { return defaultDeliveryRestrictions; }
        }

        /// <summary>
        /// ToString and _Value both read this field, so both return "INSTANCE".
        /// </summary>
        private readonly string keywordString;

        private readonly ByValue< DeliveryRestrictions > defaultDeliveryRestrictions;

    }
}
