/*
 * Dialog for writing off removed order items: the write-off types, the selected user and type,
 * item count and price, and two display rows. It also holds a removal-type sub-model.
 * UpdateSelectedWriteoffType refreshes the selection; Result and IsOkEnable carry the outcome.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Brarovo.CashServer.Services.Data;
using Brarovo.Common;
using IxteMex.Common.Core.Collections;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    public interface IWriteoffTypeChooseModel
    {
        ReadOnlyCollection<WriteoffTypeInfo> WriteoffTypes { get; }

        IUser SelectedUser { get; set; }

        bool Result { get; set; }

        int ItemsCount { get; }

        decimal ItemsPrice { get; }

        IRemovalTypeChooseModel RemovalTypeChooseModel { get; }

        IEnumerable<IOrderItemModel> ItemsForDelete { get; }

        void UpdateSelectedWriteoffType();

        string FirstRow { get; }

        string SecondRow { get; }

        bool IsOkEnable { get; set; }

        WriteoffTypeInfo SelectedWriteoffType { get; set; }
    }
}
