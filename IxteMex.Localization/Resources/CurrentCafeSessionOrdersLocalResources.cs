namespace IxteMex.Localization.Resources
{
    public class CurrentCafeSessionOrdersLocalResources
    {
        private static readonly Brarovo.Framework.Localization.Localizer Localizer = Brarovo.Framework.Localization.Localizer.Create("CurrentCafeSessionOrdersLocalResources.resx", "IxteMex.Localization.Resources.CurrentCafeSessionOrdersLocalResources", System.Reflection.Assembly.GetExecutingAssembly());
        public static string DeliverTime
        {
            get
            {
                return Localizer.GetStringFromResources("DeliverTime");
            }
        }
        public static string OrderProductStateAdded
        {
            get
            {
                return Localizer.GetStringFromResources("OrderProductStateAdded");
            }
        }
        public static string OrderProductStateCookingCompleted
        {
            get
            {
                return Localizer.GetStringFromResources("OrderProductStateCookingCompleted");
            }
        }
        public static string OrderProductStateCookingStarted
        {
            get
            {
                return Localizer.GetStringFromResources("OrderProductStateCookingStarted");
            }
        }
        public static string OrderProductStateInBill
        {
            get
            {
                return Localizer.GetStringFromResources("OrderProductStateInBill");
            }
        }
        public static string OrderProductStatePacked
        {
            get
            {
                return Localizer.GetStringFromResources("OrderProductStatePacked");
            }
        }
        public static string OrderProductStatePrintedNotCooking
        {
            get
            {
                return Localizer.GetStringFromResources("OrderProductStatePrintedNotCooking");
            }
        }
        public static string OrderProductStateServed
        {
            get
            {
                return Localizer.GetStringFromResources("OrderProductStateServed");
            }
        }
        public static string OrderStatusBill
        {
            get
            {
                return Localizer.GetStringFromResources("OrderStatusBill");
            }
        }
        public static string OrderStatusClosed
        {
            get
            {
                return Localizer.GetStringFromResources("OrderStatusClosed");
            }
        }
        public static string OrderStatusClosing
        {
            get
            {
                return Localizer.GetStringFromResources("OrderStatusClosing");
            }
        }
        public static string OrderStatusDeleted
        {
            get
            {
                return Localizer.GetStringFromResources("OrderStatusDeleted");
            }
        }
        public static string OrderStatusFormat
        {
            get
            {
                return Localizer.GetStringFromResources("OrderStatusFormat");
            }
        }
        public static string OrderStatusNew
        {
            get
            {
                return Localizer.GetStringFromResources("OrderStatusNew");
            }
        }
        public static string OrderStatusStorning
        {
            get
            {
                return Localizer.GetStringFromResources("OrderStatusStorning");
            }
        }
        public static string OrderTypeFormat
        {
            get
            {
                return Localizer.GetStringFromResources("OrderTypeFormat");
            }
        }
        public static string WaiterNameFormat
        {
            get
            {
                return Localizer.GetStringFromResources("WaiterNameFormat");
            }
        }
    }
}
