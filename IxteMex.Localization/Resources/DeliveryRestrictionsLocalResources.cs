namespace IxteMex.Localization.Resources
{
    public class DeliveryRestrictionsLocalResources
    {
        private static readonly Brarovo.Framework.Localization.Localizer Localizer = Brarovo.Framework.Localization.Localizer.Create("DeliveryRestrictionsLocalResources.resx", "IxteMex.Localization.Resources.DeliveryRestrictionsLocalResources", System.Reflection.Assembly.GetExecutingAssembly());
        public static string MakeReplicationForGettingDeliveryRestrictions
        {
            get
            {
                return Localizer.GetStringFromResources("MakeReplicationForGettingDeliveryRestrictions");
            }
        }
        public static string WebDeliveryRestrictionsMissing
        {
            get
            {
                return Localizer.GetStringFromResources("WebDeliveryRestrictionsMissing");
            }
        }
        public static string AddressOutOfDeliveryZones
        {
            get
            {
                return Localizer.GetStringFromResources("AddressOutOfDeliveryZones");
            }
        }
        public static string DeliveryTimeOutOfWorkTime
        {
            get
            {
                return Localizer.GetStringFromResources("DeliveryTimeOutOfWorkTime");
            }
        }
        public static string OrderSumLessThanMinSumFormat
        {
            get
            {
                return Localizer.GetStringFromResources("OrderSumLessThanMinSumFormat");
            }
        }
    }
}
