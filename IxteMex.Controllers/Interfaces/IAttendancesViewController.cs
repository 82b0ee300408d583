/*
 * Declares a disposable view controller whose data load starts from a time interval model.
 */
using System;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement;

namespace IxteMex.Controllers.Interfaces
{
    public interface IAttendancesViewController : IDisposable
    {
        void InitLoadData(IAttendancesTimeIntervalModel timeIntervalModel);
    }
}
