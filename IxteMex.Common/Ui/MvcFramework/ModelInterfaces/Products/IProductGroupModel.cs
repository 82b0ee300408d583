/*
 * Group node of the product tree. It adds observable children, typed as tree nodes so they can be
 * groups or products, an ancestor sequence and a department visibility flag.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Data;
using IxteMex.Common.Ui.Core.Collections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products
{
    public interface IProductGroupModel : IProductTreeNodeModel
    {
        IReadOnlyObservableCollection<IProductTreeNodeModel> Children { get; }

        IEnumerable<IProductGroupModel> Ancestors { get; }
        
        Boolean IsVisibleInCurrentDepartment { get; }
    }
}
