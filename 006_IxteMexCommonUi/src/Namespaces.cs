// Namespaces of IxteMex.Common.Ui that first-commit files import (using directives) but take no
// type from. They are declared here so those directives resolve.

namespace IxteMex.Common.Ui.AuthenticationScreen
{
}

namespace IxteMex.Common.Ui.Core.CommandManagement
{
}

namespace IxteMex.Common.Ui.Infrastructure
{
}

namespace IxteMex.Common.Ui.MenuScreen
{
}

namespace IxteMex.Common.Ui.MvcFramework.Commands
{
}

namespace IxteMex.Common.Ui.MvcFramework.Controllers
{
}

namespace IxteMex.Common.Ui.MvcFramework.DialogResults
{
}

namespace IxteMex.Common.Ui.MvcFramework.Interactions
{
}

namespace IxteMex.Common.Ui.MvcFramework.Interface
{
}

namespace IxteMex.Common.Ui.MvcFramework.Messages
{
}

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Chaeues
{
}

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Controls
{
}

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DataEditors
{
}

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Dialogs
{
}

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Entities
{
}

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen.KitchenOrderControlSorting
{
}

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Locks
{
}

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Loyalty
{
}

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.MobileWaiter
{
}

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment.Sberbank
{
}

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Printing
{
}

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Tables
{
}

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Tasks
{
}

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.UserControls
{
}

namespace IxteMex.Common.Ui.MvcFramework.Models
{
}

namespace IxteMex.Common.Ui.MvcFramework.Screens
{
}

namespace IxteMex.Common.Ui.MvcFramework.ValueRangeConstraints
{
}

namespace IxteMex.Common.Ui.MvcFramework.Views
{
}

namespace IxteMex.Common.Ui.MvcFramework.ViewSectionsLocation
{
}

namespace IxteMex.Common.Ui.Navigation
{
}

namespace IxteMex.Common.Ui.Notification
{
}

namespace IxteMex.Common.Ui.Operations
{
}

namespace IxteMex.Common.Ui.ORIOrder
{
}

namespace IxteMex.Common.Ui.ReturnProduct
{
}

namespace IxteMex.Common.Ui.SearchScreen
{
}

namespace IxteMex.Common.Ui.StandartComponents.Interfaces.MTree
{
}

namespace IxteMex.Common.Ui.UiTuning
{
}

namespace IxteMex.Common.Ui.UserControls.Constants
{
}

namespace IxteMex.Common.Ui.Utils
{
}
