using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

namespace IxteMex.Model
{
  // ReSharper disable once UnusedMember.Global
  internal class ReportsItemModel : IReportsItemModel
  {
  }
}
