using System;

namespace Brarovo.CashServer.Services.Core
{
    public enum ActionAfterPaymentType
    {
        PreviosPage = 0,
        BlockPage = 1
    }

    public enum ActionAfterPrintType
    {
        PreviosPage,
        OrderPage,
        CashPage,
        BlockPage
    }

    public enum BlockPageType
    {
        Login,
        Schema,
        Tables,
        Deliveries
    }

    public enum ConnectionStatus
    {
        Disconnected,
        Connected,
        Error,
        // Members the V10 plug-in API maps (015 V10); numbered after the existing ones (bits and numbers a choice).
        LocalModeOn
    }

    /// <summary>
    /// Flags: All combines both values, so check membership with a bitwise AND, not equality.
    /// </summary>
    [Flags]
    public enum CashServerRoutine
    {
        FastFood = 0x1,
        TableService = 0x2,
        All = FastFood | TableService,
        Online = 0x4,
        /// <summary>A bar.</summary>
        Bar = 0x8,
        /// <summary>The kitchen works from printed tickets.</summary>
        KitchenPrinter = 0x10,
        /// <summary>A delivery point.</summary>
        Delivery = 0x20,
        // Members the V10 plug-in API maps (015 V10); numbered after the existing ones (bits and numbers a choice).
        MainServer = 0x400,
        TerminalsGroupServer = 0x800,
        POSTerminal = 0x1000,
        FrontPOS = 0x2000,
        // The terminals group service modes that API V7 names and no member above stands for; bits a choice.
        Cashier = 0x40,
        Quick = 0x80,
        ProxyMode = 0x100,
        Main = 0x200,
        // The cafe setup routine 005's CashRegisterService names (no bill before the cheque); the bit is the next free one.
        CAFE_SETUP = 0x4000,
        // The takeaway service mode API V9 names; the bit is the next free one.
        Takeaway = 0x8000,
        // The service modes API V4 names (time-paid services; grouping order items); the bits are the next free ones.
        PrestoCombine = 0x10000,
        IxteMex = 0x20000
    }

    public enum CashServerSetupStatus
    {
        Normal,

        LocalDataProcessing,
        DefaultTableNotDefined,
        NoTablesDefined,
        GroupNotDefine,

        /// <summary>
        /// Не задан расчетный счет кассы (не обязательно)
        /// </summary>
        CashRegisterAccountNotDefined,

        WaitingForLicense,
        TerminalNotRegistered,
        ServerVersionMismatch
    }

    /// <summary>
    /// Optional arguments: no server state and a timeout of 500 unless passed.
    /// </summary>
    public delegate void ClientNotificationEventHandler(
        string message,
        ServerState? serverState = null,
        int timeout = 500);

    public struct AgentServiceConsts
    {
        /// <summary>
        /// Channel id 0 is reserved for the agent service.
        /// </summary>
        public const int AgentServiceChannelId = 0;
    }
}
