/*
 * Edit model for organization details: a settable customer, an input validity flag and whether the
 * customers button may show.
 */
using System;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface IOrganizationDetailsEditModel : IDisposable
    {
        bool CanShowCustomersButton { get; }
        bool IsValidInput { get; }
        ICustomerModel Customer { get; set; }
    }
}
