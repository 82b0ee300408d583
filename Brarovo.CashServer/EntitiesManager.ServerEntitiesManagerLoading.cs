/*
 * Loads the server entities kept on disk as a version plus one flat list, merging XML-serialized
 * items with the entities kept in relational tables. LoadEntities reads the version first,
 * deserializes each XML item through ParseEntities and ParseEntityItem with one shared
 * DeserializationContext, then appends the relational sets. The whole load runs under the write
 * lock, and failures inside it return null instead of throwing.
 */
using JetBrains.Annotations;
using log4net;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Util;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.XmlSerialization;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;
using IxteMex.Common.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

namespace Brarovo.CashServer
{
	/// <summary>
	/// Entities are retrieved from cache if it's valid and from the server otherwise. This class is not thread-safe.
	/// </summary>
	internal sealed partial class EntitiesManager : Services.IEntitiesManager
	{
		#region External methods

		internal sealed partial class ServerEntitiesManager : RootEntitiesManager<ServerEntity, Services.Data.IServerEntity, ServerRootEntityAttribute>, IServerEntitiesManager
		{
			internal Pair<EntitiesVersion, List<ServerEntity>>? LoadEntities([NotNull] DeserializationContext context)
			{
				using (accessLock.GetWriteLock())
				{
					try
					{
						Log.Info("Trying to load server entities from disk");
						var version = Storage.GetEntitiesVersion();
						if (version == null)
						{
							return null;
						}

						var entities = new List<ServerEntity>();
						try
						{
							var items = Storage.GetAllEntityItems();
							// Capacity is sized for the XML items first. ParseEntities is lazy, so
							// deserialization actually runs inside AddRange, where a
							// SerializerException is still caught below.
							entities.Capacity = items.Count;
							entities.AddRange(ParseEntities(items, context));

							var relationalEntities = Storage.GetAllRelationalStoredEntities(context);
							// Grows capacity once for all five relational lists so the AddRange
							// calls below do not reallocate. For example, 40 XML entities and an
							// EntitiesCount of 10 give a capacity of 50.
							entities.Capacity = entities.Count + relationalEntities.EntitiesCount;
							entities.AddRange(relationalEntities.DiscountCards);
							entities.AddRange(relationalEntities.Users);
							entities.AddRange(relationalEntities.Roles);
							entities.AddRange(relationalEntities.ProductGroups);
							entities.AddRange(relationalEntities.Products);
						}
						catch (SerializerException e)
						{
							Log.Error("Can't load entities", e);
							return null;
						}

						// An empty result is treated like a missing cache, not as a valid empty
						// set.
						if (entities.Count == 0)
						{
							return null;
						}

						Log.Info(entities.Count + " server entities loaded");
						// Entities the context still lists as uninitialized after loading are
						// marked Deleted and stay in the returned list, with one warning each.
						foreach (var entity in context.UninitializedEntities)
						{
							((ServerEntity)entity).Deleted = true;
							Log.Warn("Entity was missed in update: " + entity.Id + " " + entity.GetType());
						}
						return Tuples.Pair(version, entities);
					}
					catch (Exception e)
					{
						// Any other exception, including ones from Storage, is logged at Info
						// level and reported as an invalid cache.
						Log.Info("Cache is invalid", e);
						return null;
					}
				}
			}

			private static IEnumerable<ServerEntity> ParseEntities(IEnumerable<EntityItem> entities,
				[NotNull] DeserializationContext context)
			{
				// One settings object serves every item. CloseInput lets disposing each XmlReader
				// also close its StringReader.
				var readerSettings = new XmlReaderSettings
				{
					CheckCharacters = false,
					IgnoreComments = true,
					IgnoreProcessingInstructions = true,
					IgnoreWhitespace = true,
					CloseInput = true
				};
				return entities.Select(entity => ParseEntityItem(entity, readerSettings, context));
			}

			private static ServerEntity ParseEntityItem(EntityItem entityItem, XmlReaderSettings readerSettings,
				[NotNull] DeserializationContext cache)
			{
				//Do not use using to separate resources - message can be huge
				using (var xmlReader = XmlReader.Create(new StringReader(entityItem.Xml), readerSettings))
				{
					var type = EntitiesRegistryBase.GetType(entityItem.Type);
					try
					{
						var deserialized = (ServerEntity)Serializer.Deserialize(type, xmlReader, cache, true);
						if (deserialized == null)
						{
							// A null result becomes a SerializerException, so LoadEntities handles
							// it like any parse error.
							throw new SerializerException($"Entity of type {entityItem.Type} ({entityItem.Id}) deserialized to null:{Environment.NewLine}{entityItem.Xml}");
						}
						return deserialized;
					}
					catch (Exception)
					{
						// Logs the full XML of the failing item and rethrows, so the exception
						// reaches LoadEntities unchanged.
						Log.Error($"Cannot deserialize entity of type {entityItem.Type} ({entityItem.Id}):{Environment.NewLine}{entityItem.Xml}");
						throw;
					}
				}
			}
		}

		#endregion
	}
}
