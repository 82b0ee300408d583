/*
 * Holds one non-null text label as a category item in a reports list, beside report entries built
 * on the same base class.
 */
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using System;

namespace IxteMex.Model
{
  // ReSharper disable once UnusedMember.Global
  internal sealed class ReportsItemCategoryModel : ReportsItemModel, IReportsItemCategoryModel
  {
    public ReportsItemCategoryModel(String text)
    {
      // Null is rejected here, so Text is never null.
      if(text == null)
        throw new ArgumentNullException("text");
      this.text = text;
    }

    public String Text
    {
      get { return text; }
    }

    private readonly String text;
  }
}
