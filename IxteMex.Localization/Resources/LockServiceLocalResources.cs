namespace IxteMex.Localization.Resources
{
    public class LockServiceLocalResources
    {
        private static readonly Brarovo.Framework.Localization.Localizer Localizer = Brarovo.Framework.Localization.Localizer.Create("LockServiceLocalResources.resx", "IxteMex.Localization.Resources.LockServiceLocalResources", System.Reflection.Assembly.GetExecutingAssembly());
        public static string BanquetLockedOnTerminal
        {
            get
            {
                return Localizer.GetStringFromResources("BanquetLockedOnTerminal");
            }
        }
        public static string BanquetLockedOnTerminalByUser
        {
            get
            {
                return Localizer.GetStringFromResources("BanquetLockedOnTerminalByUser");
            }
        }
        public static string BanquetNotFound
        {
            get
            {
                return Localizer.GetStringFromResources("BanquetNotFound");
            }
        }
        public static string BanquetRevisionIsTooSmall
        {
            get
            {
                return Localizer.GetStringFromResources("BanquetRevisionIsTooSmall");
            }
        }
        public static string ConnectionFailed
        {
            get
            {
                return Localizer.GetStringFromResources("ConnectionFailed");
            }
        }
        public static string DeliveryLockedOnTerminal
        {
            get
            {
                return Localizer.GetStringFromResources("DeliveryLockedOnTerminal");
            }
        }
        public static string DeliveryLockedOnTerminalByUser
        {
            get
            {
                return Localizer.GetStringFromResources("DeliveryLockedOnTerminalByUser");
            }
        }
        public static string DeliveryNotFound
        {
            get
            {
                return Localizer.GetStringFromResources("DeliveryNotFound");
            }
        }
        public static string DeliveryRevisionIsTooSmall
        {
            get
            {
                return Localizer.GetStringFromResources("DeliveryRevisionIsTooSmall");
            }
        }
        public static string MainCashIsNotReady
        {
            get
            {
                return Localizer.GetStringFromResources("MainCashIsNotReady");
            }
        }
        public static string NewBanquetIsFound
        {
            get
            {
                return Localizer.GetStringFromResources("NewBanquetIsFound");
            }
        }
        public static string NewDeliveryIsFound
        {
            get
            {
                return Localizer.GetStringFromResources("NewDeliveryIsFound");
            }
        }
        public static string NewObjectIsFound
        {
            get
            {
                return Localizer.GetStringFromResources("NewObjectIsFound");
            }
        }
        public static string NewOrderIsFound
        {
            get
            {
                return Localizer.GetStringFromResources("NewOrderIsFound");
            }
        }
        public static string NewReserveIsFound
        {
            get
            {
                return Localizer.GetStringFromResources("NewReserveIsFound");
            }
        }
        public static string ObjectLockedOnTerminal
        {
            get
            {
                return Localizer.GetStringFromResources("ObjectLockedOnTerminal");
            }
        }
        public static string ObjectLockedOnTerminalByUser
        {
            get
            {
                return Localizer.GetStringFromResources("ObjectLockedOnTerminalByUser");
            }
        }
        public static string ObjectNotFound
        {
            get
            {
                return Localizer.GetStringFromResources("ObjectNotFound");
            }
        }
        public static string ObjectRevisionIsTooSmall
        {
            get
            {
                return Localizer.GetStringFromResources("ObjectRevisionIsTooSmall");
            }
        }
        public static string OrderLockedOnTerminal
        {
            get
            {
                return Localizer.GetStringFromResources("OrderLockedOnTerminal");
            }
        }
        public static string OrderLockedOnTerminalByUser
        {
            get
            {
                return Localizer.GetStringFromResources("OrderLockedOnTerminalByUser");
            }
        }
        public static string OrderNotFound
        {
            get
            {
                return Localizer.GetStringFromResources("OrderNotFound");
            }
        }
        public static string OrderRevisionIsTooSmall
        {
            get
            {
                return Localizer.GetStringFromResources("OrderRevisionIsTooSmall");
            }
        }
        public static string ReserveLockedOnTerminal
        {
            get
            {
                return Localizer.GetStringFromResources("ReserveLockedOnTerminal");
            }
        }
        public static string ReserveLockedOnTerminalByUser
        {
            get
            {
                return Localizer.GetStringFromResources("ReserveLockedOnTerminalByUser");
            }
        }
        public static string ReserveNotFound
        {
            get
            {
                return Localizer.GetStringFromResources("ReserveNotFound");
            }
        }
        public static string ReserveRevisionIsTooSmall
        {
            get
            {
                return Localizer.GetStringFromResources("ReserveRevisionIsTooSmall");
            }
        }
    }
}
