namespace Brarovo.CashServer.Services.Data.Orders
{
    ///<summary>
    /// Informatino that collected on delayed item deletion with preprint.
    ///</summary>
    public interface IDelayedDeletionInfo
    {
        ///<summary>
        /// Cashier that performed item deletion.
        ///</summary>
        IUser Cashier { get;  }

        ///<summary>
        /// Cash register that look like cashier's at that moment.
        /// Used to select proper settings to print.
        ///</summary>
        ICashRegister CashRegister { get;  }
    }
}
