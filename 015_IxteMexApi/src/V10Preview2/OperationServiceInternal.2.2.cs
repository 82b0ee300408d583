using System;
using Brarovo.Framework.Common.Log;
using log4net;
using Brarovo.CashServer.Services;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;

namespace IxteMex.Api.V10Preview2
{
	// Вспомогательные методы для работы с операциями кассового сервиса
	internal sealed class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		// Пытается получить продукт кассового сервера по его id, если он не существует,
		// то возвращает null
		internal Brarovo.CashServer.Services.Data.IProduct TryGetProductSource(IProduct product)
		{
			// The argument is read with ?. before the null check, so a null argument still writes
			// a start entry with an empty id before ArgumentNullException is thrown. Moving the
			// check above this line would drop that entry. The log text names the method without
			// the "Source" suffix.
			Log.Trace($"Start method TryGetProduct with {product?.Id}");

			// This Try variant still throws on a null argument. It returns null only when the
			// server holds no product with this id.
			if (product == null)
			{
				throw new ArgumentNullException(nameof(product));
			}

			// The match uses the id alone; no other property of the plugin entity is compared.
			var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProduct>(product.Id);

			// A null result interpolates as an empty string, so a missing product logs nothing
			// after "with". If TryGet itself throws, no end entry is written.
			Log.Trace($"End method TryGetProduct with {result}");

			return result;
		}

		// Получает продуктовую группу кассового сервера по продуктовой группе,
		// если нет, то кидает эксепшен
		internal Brarovo.CashServer.Services.Data.IProductGroup GetProductGroupSource(IProductGroup productGroup)
		{
			// The start entry is written even when the lookup later throws, so a lone start entry
			// in the log marks a failed call.
			Log.Trace($"Start method GetProductGroup with {productGroup?.Id}");

			if (productGroup == null)
			{
				throw new ArgumentNullException(nameof(productGroup));
			}

			// The ?? throw turns an unknown id into EntityNotFoundException. The exception carries
			// the plugin interface type, not the cash server type, and the end entry and return
			// are then skipped.
			var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductGroup>(productGroup.Id) ??
			             throw new EntityNotFoundException(productGroup.Id, typeof(IProductGroup));

			Log.Trace($"End method GetProductGroup with {result}");

			return result;
		}
		// Пытается получить продуктовую группу кассового сервера по продуктовой группе,
		// если не сущесвует, то возвращает null
		internal Brarovo.CashServer.Services.Data.IProductGroup TryGetProductGroupSource(IProductGroup productGroup)
		{
			Log.Trace($"Start method TryGetProductGroup with {productGroup?.Id}");

			if (productGroup == null)
			{
				throw new ArgumentNullException(nameof(productGroup));
			}

			// Null here means the server has no group with this id. Callers must check the result
			// before using it.
			var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductGroup>(productGroup.Id);

			Log.Trace($"End method TryGetProductGroup with {result}");

			return result;
		}

		// Получает категорию продуктов кассового сервера по категории продуктов,
		// если нет, то кидает эксепшен
		internal Brarovo.CashServer.Services.Data.IProductCategory GetProductCategorySource(IProductCategory productCategory)
		{
			Log.Trace($"Start method GetProductCategory with {productCategory?.Id}");

			if (productCategory == null)
			{
				throw new ArgumentNullException(nameof(productCategory));
			}

			var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductCategory>(productCategory.Id) ??
			             throw new EntityNotFoundException(productCategory.Id, typeof(IProductCategory));

			Log.Trace($"End method GetProductCategory with {result}");

			return result;
		}
		// Пытается получить категорию продуктов кассового сервера по категории продуктов,
		// если не сущесвует, то возвращает null
		internal Brarovo.CashServer.Services.Data.IProductCategory TryGetProductCategorySource(IProductCategory productCategory)
		{
			Log.Trace($"Start method TryGetProductCategory with {productCategory?.Id}");

			if (productCategory == null)
			{
				throw new ArgumentNullException(nameof(productCategory));
			}

			var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductCategory>(productCategory.Id);

			Log.Trace($"End method TryGetProductCategory with {result}");

			return result;
		}

		// Получает категорию позиции кассового сервера по категории позиции,
		// если нет, то кидает эксепшен
		internal Brarovo.CashServer.Services.Data.IProductItemCategory GetProductItemCategorySource(IProductItemCategory productItemCategory)
		{
			Log.Trace($"Start method GetProductItemCategory with {productItemCategory?.Id}");

			if (productItemCategory == null)
			{
				throw new ArgumentNullException(nameof(productItemCategory));
			}

			var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductItemCategory>(productItemCategory.Id) ??
			             throw new EntityNotFoundException(productItemCategory.Id, typeof(IProductItemCategory));

			Log.Trace($"End method GetProductItemCategory with {result}");

			return result;
		}
		// Пытается получить категорию позиции кассового сервера по категории позиции,
		// если не сущесвует, то возвращает null
		internal Brarovo.CashServer.Services.Data.IProductItemCategory TryGetProductItemCategorySource(IProductItemCategory productItemCategory)
		{
			Log.Trace($"Start method TryGetProductItemCategory with {productItemCategory?.Id}");

			if (productItemCategory == null)
			{
				throw new ArgumentNullException(nameof(productItemCategory));
			}

			var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductItemCategory>(productItemCategory.Id);

			Log.Trace($"End method TryGetProductItemCategory with {result}");

			return result;
		}

		// Получает шкалу размеров кассового сервера по шкале размеров,
		// если нет, то кидает эксепшен
		internal Brarovo.CashServer.Services.Data.IProductScale GetProductScaleSource(IProductScale productScale)
		{
			Log.Trace($"Start method GetProductScale with {productScale?.Id}");

			if (productScale == null)
			{
				throw new ArgumentNullException(nameof(productScale));
			}

			var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductScale>(productScale.Id) ??
			             throw new EntityNotFoundException(productScale.Id, typeof(IProductScale));

			Log.Trace($"End method GetProductScale with {result}");

			return result;
		}
		// Пытается получить шкалу размеров кассового сервера по шкале размеров,
		// если не сущесвует, то возвращает null
		internal Brarovo.CashServer.Services.Data.IProductScale TryGetProductScaleSource(IProductScale productScale)
		{
			Log.Trace($"Start method TryGetProductScale with {productScale?.Id}");

			if (productScale == null)
			{
				throw new ArgumentNullException(nameof(productScale));
			}

			var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductScale>(productScale.Id);

			Log.Trace($"End method TryGetProductScale with {result}");

			return result;
		}

		// Получает единицу измерения кассового сервера по единице измерения,
		// если нет, то кидает эксепшен
		internal Brarovo.CashServer.Services.Data.IMeasuringUnit GetMeasuringUnitSource(IMeasuringUnit measuringUnit)
		{
			Log.Trace($"Start method GetMeasuringUnit with {measuringUnit?.Id}");

			if (measuringUnit == null)
			{
				throw new ArgumentNullException(nameof(measuringUnit));
			}

			var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IMeasuringUnit>(measuringUnit.Id) ??
			             throw new EntityNotFoundException(measuringUnit.Id, typeof(IMeasuringUnit));

			Log.Trace($"End method GetMeasuringUnit with {result}");

			return result;
		}
		// Пытается получить единицу измерения кассового сервера по единице измерения,
		// если не сущесвует, то возвращает null
		internal Brarovo.CashServer.Services.Data.IMeasuringUnit TryGetMeasuringUnitSource(IMeasuringUnit measuringUnit)
		{
			Log.Trace($"Start method TryGetMeasuringUnit with {measuringUnit?.Id}");

			if (measuringUnit == null)
			{
				throw new ArgumentNullException(nameof(measuringUnit));
			}

			var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IMeasuringUnit>(measuringUnit.Id);

			Log.Trace($"End method TryGetMeasuringUnit with {result}");

			return result;
		}

		// Получает размер продукта кассового сервера по размеру продукта,
		// если нет, то кидает эксепшен
		internal Brarovo.CashServer.Services.Data.IProductSize GetProductSizeSource(IProductSize productSize)
		{
			Log.Trace($"Start method GetProductSize with {productSize?.Id}");

			if (productSize == null)
			{
				throw new ArgumentNullException(nameof(productSize));
			}

			var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductSize>(productSize.Id) ??
			             throw new EntityNotFoundException(productSize.Id, typeof(IProductSize));

			Log.Trace($"End method GetProductSize with {result}");

			return result;
		}
		// Пытается получить размер продукта кассового сервера по размеру продукта,
		// если не сущесвует, то возвращает null
		internal Brarovo.CashServer.Services.Data.IProductSize TryGetProductSizeSource(IProductSize productSize)
		{
			Log.Trace($"Start method TryGetProductSize with {productSize?.Id}");

			if (productSize == null)
			{
				throw new ArgumentNullException(nameof(productSize));
			}

			var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductSize>(productSize.Id);

			Log.Trace($"End method TryGetProductSize with {result}");

			return result;
		}

		// Получает метку продукта кассового сервера по метке продукта,
		// если нет, то кидает эксепшен
		internal Brarovo.CashServer.Services.Data.IProductTag GetProductTagSource(IProductTag productTag)
		{
			Log.Trace($"Start method GetProductTag with {productTag?.Id}");

			if (productTag == null)
			{
				throw new ArgumentNullException(nameof(productTag));
			}

			var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductTag>(productTag.Id) ??
			             throw new EntityNotFoundException(productTag.Id, typeof(IProductTag));

			Log.Trace($"End method GetProductTag with {result}");

			return result;
		}
		// Пытается получить метку продукта кассового сервера по метке продукта,
		// если не сущесвует, то возвращает null
		internal Brarovo.CashServer.Services.Data.IProductTag TryGetProductTagSource(IProductTag productTag)
		{
			Log.Trace($"Start method TryGetProductTag with {productTag?.Id}");

			if (productTag == null)
			{
				throw new ArgumentNullException(nameof(productTag));
			}

			var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductTag>(productTag.Id);

			Log.Trace($"End method TryGetProductTag with {result}");

			return result;
		}

		// Получает группу меток продуктов кассового сервера по группе меток продуктов,
		// если нет, то кидает эксепшен
		internal Brarovo.CashServer.Services.Data.IProductTagGroup GetProductTagGroupSource(IProductTagGroup productTagGroup)
		{
			Log.Trace($"Start method GetProductTagGroup with {productTagGroup?.Id}");

			if (productTagGroup == null)
			{
				throw new ArgumentNullException(nameof(productTagGroup));
			}

			var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductTagGroup>(productTagGroup.Id) ??
			             throw new EntityNotFoundException(productTagGroup.Id, typeof(IProductTagGroup));

			Log.Trace($"End method GetProductTagGroup with {result}");

			return result;
		}
		// Пытается получить группу меток продуктов кассового сервера по группе меток продуктов,
		// если не сущесвует, то возвращает null
		internal Brarovo.CashServer.Services.Data.IProductTagGroup TryGetProductTagGroupSource(IProductTagGroup productTagGroup)
		{
			Log.Trace($"Start method TryGetProductTagGroup with {productTagGroup?.Id}");

			if (productTagGroup == null)
			{
				throw new ArgumentNullException(nameof(productTagGroup));
			}

			var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductTagGroup>(productTagGroup.Id);

			Log.Trace($"End method TryGetProductTagGroup with {result}");

			return result;
		}

		// Получает тип составного блюда кассового сервера по типу составного блюда,
		// если нет, то кидает эксепшен
		internal Brarovo.CashServer.Services.Data.IModifierSchema GetCompoundItemTemplateSource(ICompoundItemTemplate compoundItemTemplate)
		{
			Log.Trace($"Start method GetCompoundItemTemplate with {compoundItemTemplate?.Id}");

			if (compoundItemTemplate == null)
			{
				throw new ArgumentNullException(nameof(compoundItemTemplate));
			}

			// The plugin's compound item template maps to the server's IModifierSchema under the
			// same id. The exception still names ICompoundItemTemplate, so callers see the
			// plugin-side type.
			var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IModifierSchema>(compoundItemTemplate.Id) ??
			             throw new EntityNotFoundException(compoundItemTemplate.Id, typeof(ICompoundItemTemplate));

			Log.Trace($"End method GetCompoundItemTemplate with {result}");

			return result;
		}
		// Пытается получить тип составного блюда кассового сервера по типу составного блюда,
		// если не сущесвует, то возвращает null
		internal Brarovo.CashServer.Services.Data.IModifierSchema TryGetCompoundItemTemplateSource(ICompoundItemTemplate compoundItemTemplate)
		{
			Log.Trace($"Start method TryGetCompoundItemTemplate with {compoundItemTemplate?.Id}");

			if (compoundItemTemplate == null)
			{
				throw new ArgumentNullException(nameof(compoundItemTemplate));
			}

			// Same id mapping to IModifierSchema as the strict variant. The result is null when no
			// schema has this id.
			var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IModifierSchema>(compoundItemTemplate.Id);

			Log.Trace($"End method TryGetCompoundItemTemplate with {result}");

			return result;
		}

		// Получает тип удаления кассового сервера по типу удаления,
		// если нет, то кидает эксепшен
		internal Brarovo.CashServer.Services.Data.IRemovalType GetRemovalTypeSource(IRemovalType removalType)
		{
			Log.Trace($"Start method GetRemovalType with {removalType?.Id}");

			if (removalType == null)
			{
				throw new ArgumentNullException(nameof(removalType));
			}

			var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRemovalType>(removalType.Id) ??
			             throw new EntityNotFoundException(removalType.Id, typeof(IRemovalType));

			Log.Trace($"End method GetRemovalType with {result}");

			return result;
		}
		// Пытается получить тип удаления кассового сервера по типу удаления,
		// если не сущесвует, то возвращает null
		internal Brarovo.CashServer.Services.Data.IRemovalType TryGetRemovalTypeSource(IRemovalType removalType)
		{
			Log.Trace($"Start method TryGetRemovalType with {removalType?.Id}");

			if (removalType == null)
			{
				throw new ArgumentNullException(nameof(removalType));
			}

			var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRemovalType>(removalType.Id);

			Log.Trace($"End method TryGetRemovalType with {result}");

			return result;
		}

		// Получает заказ по заказу, если его нет, то падает
		internal Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity GetOrderSource(IOrder order)
		{
			// This class gives orders only the strict form, so an unknown order id always throws
			// rather than returning null.
			Log.Trace($"Start method GetOrder with {order?.Id}");

			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}

			// Orders come from FrontEntities, while every other entity here comes from
			// ServerEntities. Keep each kind on its own store when adding lookups.
			var result = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity>(order.Id) ??
			             throw new EntityNotFoundException(order.Id, typeof(IOrder));

			Log.Trace($"End method GetOrder with {result}");

			return result;
		}
	}
}
