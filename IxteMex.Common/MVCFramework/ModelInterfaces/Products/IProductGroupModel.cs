/*
 * Group node in the product tree, holding child nodes, listing its ancestor groups and reporting
 * visibility in the current department.
 */
using System.Collections.Generic;
using IxteMex.Common.Core.Collections;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Products
{
  public interface IProductGroupModel: IProductTreeNodeModel
    {
        IReadOnlyObservableCollection<IProductTreeNodeModel> Children { get; }

        IEnumerable<IProductGroupModel> Ancestors { get; }

        bool IsVisibleInCurrentDepartment { get; }
    }
}
