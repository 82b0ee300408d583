/*
 * Exposes assortment queries and security operations to plugins through explicit implementations
 * of the V10Preview1 operation interface. Each method looks up the server-side source for the API
 * object it receives, queries or calls through that source, and converts the results back into API
 * types with a new Projector. Every call checks once whether log4net Trace is on and then writes
 * paired start and end trace entries tagged with the plugin name and a per-call GUID. Try variants
 * use TryGet*Source and return null when no source is found. The security methods also record a
 * tagged metric and run their work inside a PreventDisposing scope.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using Brarovo.Telemetry;
using IxteMexApiV10Preview1::IxteMex.Api.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Security;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10Preview1.Data;

namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
  /// <summary>
  /// Default implementation of <see cref="IOperationServiceInternal"/>.
  /// </summary>
  internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
  {
    /// <inheritdoc/>
    IReadOnlyList<ITemplatedModifierParams> IOperationServiceInternal.GetTemplatedModifiersParamsByProduct(IProduct product)
    {
      // The Trace level is read once and reused for the start and end entries. A GUID is created
      // only when tracing is on, and it ties together the two entries of one call when calls from
      // several plugins interleave.
      bool traceIsEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
      var tmpId = traceIsEnabled ? Guid.NewGuid().ToString() : string.Empty;

      // The product id is read with ?. before validation, so a null argument still produces a
      // start entry, with an empty id.
      if (traceIsEnabled)
        Log.Trace(string.Format("Start method GetTemplatedModifiersParamsByProduct from plugin “{0}” with product=\"{1}\" ({2})", plugin.Name, product?.Id, tmpId));

      // The null check comes after the start trace, so a null call leaves a start entry with no
      // matching end entry.
      if (product == null)
        throw new ArgumentNullException("product");

      // GetProductSource maps the API product to its server entity. Any not-found handling happens
      // there, unlike the Try variant, which checks for a null source itself.
      var productSource = GetProductSource(product);

      // A single Projector is captured by the Select lambda and shared by every projected item in
      // the list.
      var projector = new Projector();

      // ToList runs the projection before the end trace, so Count is known and the caller gets a
      // materialized list rather than a lazy query over the source.
      var result = productSource.ModifierSchemaAdditions.Select(e => projector.CreateFrom(e)).ToList();

      if (traceIsEnabled)
        Log.Trace(string.Format("End method GetTemplatedModifiersParamsByProduct from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, tmpId));

      return result;
    }

    /// <inheritdoc/>
    IReadOnlyList<ITemplatedModifierParams> IOperationServiceInternal.TryGetTemplatedModifiersParamsByProduct(IProduct product)
    {
      bool traceIsEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
      var tmpId = traceIsEnabled ? Guid.NewGuid().ToString() : string.Empty;

      if (traceIsEnabled)
        Log.Trace(string.Format("Start method TryGetTemplatedModifiersParamsByProduct from plugin “{0}” with product=\"{1}\" ({2})", plugin.Name, product?.Id, tmpId));

      if (product == null)
        throw new ArgumentNullException("product");

      // Unlike GetProductSource, this lookup's result is null-checked right away, and an
      // unresolved product ends the call early.
      var productSource = TryGetProductSource(product);

      if (productSource == null)
      {
        if (traceIsEnabled)
          Log.Trace(string.Concat("End method TryGetTemplatedModifiersParamsByProduct from plugin “", plugin.Name, "” with null (", tmpId, ")"));

        // Returning null rather than an empty list lets callers tell an unresolved product apart
        // from a product with zero schema additions.
        return null;
      }

      var projector = new Projector();

      var result = productSource.ModifierSchemaAdditions.Select(e => projector.CreateFrom(e)).ToList();

      if (traceIsEnabled)
        Log.Trace(string.Format("End method TryGetTemplatedModifiersParamsByProduct from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, tmpId));

      return result;
    }

    /// <inheritdoc/>
    IProductGroup IOperationServiceInternal.TryGetParentByProductGroup(IProductGroup productGroup)
    {
      bool traceIsEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
      var tmpId = traceIsEnabled ? Guid.NewGuid().ToString() : string.Empty;

      if (traceIsEnabled)
        Log.Trace(string.Format("Start method TryGetParentByProductGroup from plugin “{0}” with productGroup=\"{1}\" ({2})", plugin.Name, productGroup?.Id, tmpId));

      if (productGroup == null)
        throw new ArgumentNullException("productGroup");

      // A null group source ends the call with null before the parent is read.
      var productGroupSource = TryGetProductGroupSource(productGroup);

      if (productGroupSource == null)
      {
        if (traceIsEnabled)
          Log.Trace(string.Concat("End method TryGetParentByProductGroup from plugin “", plugin.Name, "” with null (", tmpId, ")"));

        return null;
      }

      // Only one entity is converted, so the Projector is created inline. The end trace logs the
      // result through its string form, not an item count.
      var result = new Projector().CreateFrom(productGroupSource.Parent);

      if (traceIsEnabled)
        Log.Trace(string.Format("End method TryGetParentByProductGroup from plugin “{0}” with {1} ({2})", plugin.Name, result, tmpId));

      return result;
    }

    /// <inheritdoc/>
    IReadOnlyList<IProduct> IOperationServiceInternal.GetChildProductsByProductGroup(IProductGroup productGroup)
    {
      bool traceIsEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
      var tmpId = traceIsEnabled ? Guid.NewGuid().ToString() : string.Empty;

      if (traceIsEnabled)
        Log.Trace(string.Format("Start method GetChildProductsByProductGroup from plugin “{0}” with productGroup=\"{1}\" ({2})", plugin.Name, productGroup?.Id, tmpId));

      if (productGroup == null)
        throw new ArgumentNullException("productGroup");

      var productGroupSource = GetProductGroupSource(productGroup);

      var projector = new Projector();

      // Deleted children are dropped, and the rest are sorted by Position with Name breaking ties.
      // For example, (2,"B"), (1,"C"), (1,"A") come back as A, C, B.
      var result = Services.Products.GetChildProducts(productGroupSource)
                           .Where(product => !product.Deleted)
                           .OrderBy(product => product.Position)
                           .ThenBy(product => product.Name)
                           .Select(e => projector.CreateFrom(e)).ToList();

      if (traceIsEnabled)
        Log.Trace(string.Format("End method GetChildProductsByProductGroup from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, tmpId));

      return result;
    }

    /// <inheritdoc/>
    IReadOnlyList<IProduct> IOperationServiceInternal.TryGetChildProductsByProductGroup(IProductGroup productGroup)
    {
      bool traceIsEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
      var tmpId = traceIsEnabled ? Guid.NewGuid().ToString() : string.Empty;

      if (traceIsEnabled)
        Log.Trace(string.Format("Start method TryGetChildProductsByProductGroup from plugin “{0}” with productGroup=\"{1}\" ({2})", plugin.Name, productGroup?.Id, tmpId));

      if (productGroup == null)
        throw new ArgumentNullException("productGroup");

      // As in the product methods, an unresolved group returns null instead of an empty list.
      var productGroupSource = TryGetProductGroupSource(productGroup);

      if (productGroupSource == null)
      {
        if (traceIsEnabled)
          Log.Trace(string.Concat("End method TryGetChildProductsByProductGroup from plugin “", plugin.Name, "” with null (", tmpId, ")"));

        return null;
      }

      var projector = new Projector();

      // This is the same filter and ordering as GetChildProductsByProductGroup, so both variants
      // return identical lists for a resolvable group.
      var result = Services.Products.GetChildProducts(productGroupSource)
                           .Where(product => !product.Deleted)
                           .OrderBy(product => product.Position)
                           .ThenBy(product => product.Name)
                           .Select(e => projector.CreateFrom(e)).ToList();

      if (traceIsEnabled)
        Log.Trace(string.Format("End method TryGetChildProductsByProductGroup from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, tmpId));

      return result;
    }

    /// <inheritdoc/>
    IReadOnlyList<IProductGroup> IOperationServiceInternal.GetChildGroupsByProductGroup(IProductGroup productGroup)
    {
      bool traceIsEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
      var tmpId = traceIsEnabled ? Guid.NewGuid().ToString() : string.Empty;

      if (traceIsEnabled)
        Log.Trace(string.Format("Start method GetChildGroupsByProductGroup from plugin “{0}” with productGroup=\"{1}\" ({2})", plugin.Name, productGroup?.Id, tmpId));

      if (productGroup == null)
        throw new ArgumentNullException("productGroup");

      // The resolved source is compared against each candidate's Parent below, so it must be the
      // entity the store uses as a parent reference.
      var productGroupSource = GetProductGroupSource(productGroup);

      var projector = new Projector();

      // Unlike child products, child groups are found by scanning every non-deleted group in the
      // server entity store and keeping those whose Parent equals the source. This returns only
      // direct children, not deeper descendants, and it costs a full scan on every call.
      var result = Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductGroup>()
                                 .Where(subGroup => subGroup.Parent == productGroupSource)
                                 .OrderBy(subGroup => subGroup.Position)
                                 .ThenBy(subGroup => subGroup.Name)
                                 .Select(e => projector.CreateFrom(e)).ToList();

      if (traceIsEnabled)
        Log.Trace(string.Format("End method GetChildGroupsByProductGroup from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, tmpId));

      return result;
    }

    /// <inheritdoc/>
    IReadOnlyList<IProductGroup> IOperationServiceInternal.TryGetChildGroupsByProductGroup(IProductGroup productGroup)
    {
      bool traceIsEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
      var tmpId = traceIsEnabled ? Guid.NewGuid().ToString() : string.Empty;

      if (traceIsEnabled)
        Log.Trace(string.Format("Start method TryGetChildGroupsByProductGroup from plugin “{0}” with productGroup=\"{1}\" ({2})", plugin.Name, productGroup?.Id, tmpId));

      if (productGroup == null)
        throw new ArgumentNullException("productGroup");

      var productGroupSource = TryGetProductGroupSource(productGroup);

      if (productGroupSource == null)
      {
        if (traceIsEnabled)
          Log.Trace(string.Concat("End method TryGetChildGroupsByProductGroup from plugin “", plugin.Name, "” with null (", tmpId, ")"));

        return null;
      }

      var projector = new Projector();

      // This is the same scan, filter and Position-then-Name ordering as
      // GetChildGroupsByProductGroup.
      var result = Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductGroup>()
                                 .Where(subGroup => subGroup.Parent == productGroupSource)
                                 .OrderBy(subGroup => subGroup.Position)
                                 .ThenBy(subGroup => subGroup.Name)
                                 .Select(e => projector.CreateFrom(e)).ToList();

      if (traceIsEnabled)
        Log.Trace(string.Format("End method TryGetChildGroupsByProductGroup from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, tmpId));

      return result;
    }

    /// <inheritdoc/>
    ICredentials IOperationServiceInternal.GetDefaultCredentials()
    {
      bool traceIsEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
      var tmpId = traceIsEnabled ? Guid.NewGuid().ToString() : string.Empty;

      // The metric is recorded before any trace or validation, so every invocation is counted per
      // API version, plugin name and plugin version, including calls that later fail.
      BrarovoMetrics.RecordWithTags("brarovo.api.get_default_credentials", new Dictionary<string, object> {
        { "brarovo.api_version", "V10Preview1" },
        { "brarovo.plugin.name", plugin.Name },
        { "brarovo.plugin.version", plugin.Version },
      });

      if (traceIsEnabled)
        Log.Trace(string.Concat("Start method GetDefaultCredentials from plugin “", plugin.Name, "” (", tmpId, ")"));

      // The disposable returned by PreventDisposing is held for the whole delegated call and
      // released by using on exit, even when an exception is thrown.
      using (PreventDisposing())
      {
        Log.DebugFormat("Plugin “{0}” is calling GetDefaultCredentials operation", plugin.Name);

        // This unqualified call binds to the class's own GetDefaultCredentials member, not to this
        // explicit interface implementation, so it does not recurse.
        var result = GetDefaultCredentials();

        if (traceIsEnabled)
          Log.Trace(string.Format("End method GetDefaultCredentials from plugin “{0}” with {1} ({2})", plugin.Name, result, tmpId));

        return result;
      }
    }

    /// <inheritdoc/>
    ICredentials IOperationServiceInternal.AuthenticateByPin(String pin)
    {
      bool traceIsEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
      var tmpId = traceIsEnabled ? Guid.NewGuid().ToString() : string.Empty;

      BrarovoMetrics.RecordWithTags("brarovo.api.authenticate_by_pin", new Dictionary<string, object> {
        { "brarovo.api_version", "V10Preview1" },
        { "brarovo.plugin.name", plugin.Name },
        { "brarovo.plugin.version", plugin.Version },
      });

      if (traceIsEnabled)
        Log.Trace(string.Concat("Start method AuthenticateByPin from plugin “", plugin.Name, "” with argument(s) pin=\"***\" (", tmpId, ")"));

      // Only null is rejected here. An empty string goes on to AuthenticateByPin unchanged.
      if (pin == null)
        throw new ArgumentNullException("pin");

      using (PreventDisposing())
      {
        Log.DebugFormat("Plugin “{0}” is calling AuthenticateByPin operation", plugin.Name);

        var result = AuthenticateByPin(pin);

        if (traceIsEnabled)
          Log.Trace(string.Format("End method AuthenticateByPin from plugin “{0}” with {1} ({2})", plugin.Name, result, tmpId));

        return result;
      }
    }

    /// <inheritdoc/>
    ICredentials IOperationServiceInternal.AuthenticateByUser(IUser user, Guid clientId)
    {
      bool traceIsEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
      var tmpId = traceIsEnabled ? Guid.NewGuid().ToString() : string.Empty;

      BrarovoMetrics.RecordWithTags("brarovo.api.authenticate_by_user", new Dictionary<string, object> {
        { "brarovo.api_version", "V10Preview1" },
        { "brarovo.plugin.name", plugin.Name },
        { "brarovo.plugin.version", plugin.Version },
      });

      if (traceIsEnabled)
        Log.Trace(string.Format("Start method AuthenticateByUser from plugin “{0}” with argument(s) user=\"{1}\" clientId=\"{2}\" ({3})", plugin.Name, user?.Id, clientId, tmpId));

      if (user == null)
        throw new ArgumentNullException("user");

      // The user source is resolved before the PreventDisposing scope opens, so a failed lookup
      // never enters that scope.
      var userSource = GetUserSource(user);

      using (PreventDisposing())
      {
        Log.DebugFormat("Plugin “{0}” is calling AuthenticateByUser operation", plugin.Name);

        // clientId is passed through unchecked, so Guid.Empty is not rejected at this layer.
        var result = AuthenticateByUser(userSource, clientId);

        if (traceIsEnabled)
          Log.Trace(string.Format("End method AuthenticateByUser from plugin “{0}” with {1} ({2})", plugin.Name, result, tmpId));

        return result;
      }
    }

    /// <inheritdoc/>
    IUser IOperationServiceInternal.GetUser(ICredentials credentials)
    {
      bool traceIsEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
      var tmpId = traceIsEnabled ? Guid.NewGuid().ToString() : string.Empty;

      BrarovoMetrics.RecordWithTags("brarovo.api.get_user", new Dictionary<string, object> {
        { "brarovo.api_version", "V10Preview1" },
        { "brarovo.plugin.name", plugin.Name },
        { "brarovo.plugin.version", plugin.Version },
      });

      // The start entry omits the credentials entirely and logs only the plugin name and
      // correlation id.
      if (traceIsEnabled)
        Log.Trace(string.Concat("Start method GetUser from plugin “", plugin.Name, "” (", tmpId, ")"));

      if (credentials == null)
        throw new ArgumentNullException("credentials");

      // The credentials are passed as received, with no source lookup, unlike AuthenticateByUser,
      // which resolves its user first.
      using (PreventDisposing())
      {
        var result = GetUser(credentials);

        // In this method the debug entry comes after the call, so it is written only when GetUser
        // returns without throwing.
        Log.DebugFormat("Plugin “{0}” is calling GetUser operation", plugin.Name);

        // The server user is converted into the API IUser inside the scope, before the end trace
        // logs it.
        var projectedResult = new Projector().CreateFrom(result);

        if (traceIsEnabled)
          Log.Trace(string.Format("End method GetUser from plugin “{0}” with {1} ({2})", plugin.Name, projectedResult, tmpId));

        return projectedResult;
      }
    }

    /// <inheritdoc/>
    IReadOnlyList<IUser> IOperationServiceInternal.GetUsers(bool fromAllDepartments)
    {
      bool traceIsEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
      var tmpId = traceIsEnabled ? Guid.NewGuid().ToString() : string.Empty;

      BrarovoMetrics.RecordWithTags("brarovo.api.get_users", new Dictionary<string, object> {
        { "brarovo.api_version", "V10Preview1" },
        { "brarovo.plugin.name", plugin.Name },
        { "brarovo.plugin.version", plugin.Version },
      });

      // fromAllDepartments is logged as-is. Unlike the other security methods, there is no
      // argument to validate.
      if (traceIsEnabled)
        Log.Trace(
          string.Format(
            "Start method GetUsers from plugin “{0}” with argument(s) fromAllDepartments=\"{1}\" ({2})",
            plugin.Name,
            fromAllDepartments,
            tmpId
          ));

      using (PreventDisposing())
      {
        Log.DebugFormat("Plugin “{0}” is calling GetUsers operation", plugin.Name);

        var projector = new Projector();

        // The projection and ToList run inside the PreventDisposing scope, so any lazy sequence
        // from the internal GetUsers is fully enumerated before the scope is released.
        var users = GetUsers(fromAllDepartments).Select(e => projector.CreateFrom(e)).ToList();

        if (traceIsEnabled)
          Log.Trace(string.Format("End method GetUsers from plugin “{0}” with {1} items ({2})", plugin.Name, users.Count, tmpId));

        // The returned list is already materialized, so callers can enumerate it after the scope
        // has ended.
        return users;
      }
    }
  }
}
