namespace IxteMex.Api.Data.Device
{
    public class CashRegisterCloseEncashmentSetup
    {
        public static CashRegisterCloseEncashmentSetup AutoAndPayIn { get; set; }

        public static CashRegisterCloseEncashmentSetup FullAndPayIn { get; set; }

        public static CashRegisterCloseEncashmentSetup Partial { get; set; }
    }
}
