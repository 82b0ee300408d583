using System;
using System.Linq.Expressions;
using Brarovo.Framework.Common;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Services.Extensions
{
	/// <summary>
	/// IStore методы расширения.
	/// </summary>
	public static class StoreExtensions
	{
	    /// <summary>
	    /// Метод расширения для проверки, что два склада относятся к одному отделу (ресторану).
	    /// </summary>
	    /// <param name="storeX">Один склад.</param>
	    /// <param name="storeY">Второй склад.</param>
	    /// <returns>True - если два склада относятся к одному отделу, иначе - False.</returns>
	    /// <exception cref="ArgumentNullException"><paramref name="storeX"/> is <see langword="null"/>.</exception>
	    public static bool RefersToSameDepartmentAs(this IStore storeX, IStore storeY)
	    {
	        // storeX is the extension receiver, so a null there is a caller error and throws. A
	        // null storeY is treated as a plain non-match.
	        if (storeX == null)
	            throw new ArgumentNullException(nameof(storeX));

	        if (storeY == null)
	            return false;

	        // Departments are compared by reference. Two stores match only when their parent
	        // chains reach the very same department object; distinct instances with equal ids do
	        // not match.
	        return ReferenceEquals(storeX.GetDepartmentEntity(), storeY.GetDepartmentEntity());
	    }

		private static IDepartmentEntity GetDepartmentEntity(this IStore store)
		{
		    if (store == null)
		        throw new ArgumentNullException(nameof(store));

			// Walks up the corporate parent chain starting at the store. The first department met
			// is returned, so an inner department takes precedence over any outer one.
			for (ICorporatedEntity deparment = store.CorporatedParent; deparment != null; deparment = deparment.Parent)
            {
                if (deparment is IDepartmentEntity department)
                    return department;
			}

			// Reached only when the whole chain has been walked without meeting a department.
			throw new InvalidOperationException(string.Format("Cannot get department for store {0} ({1}) with npe parent {2} ({3})",
			                                                  store.Name, store.Id, store.CorporatedParent.GetType().Name, store.CorporatedParent.Id));
		}
	}
}
