/*
 * Keeps read-only dependency properties of WPF objects of type T, and of its subclasses,
 * recalculated whenever a watched object path changes. Dependencies are declared through the
 * tracker for T itself or through wrappers for derived types. Those types form a tree of type
 * nodes, and a node may add new dependencies or override inherited ones with an evaluator that
 * receives the base value lazily. An object is tracked only once it is registered on every node
 * from the root down to the nearest node for its runtime type. From then on, path-change events
 * flow through PathDataChanged into evaluator lists cached per runtime type and path. Dependencies
 * and wrappers must be set up before objects are registered on the affected levels, and every such
 * change clears the evaluator caches.
 */
namespace IxteMex.Common.Ui.DependencyTracking
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Windows;

    using Brarovo.Framework.Common;
    using Brarovo.Framework.Common.ObjectPaths;

    /// <summary>
    /// One tracker holds all of its state: the type tree rooted at T, the set of completely
    /// registered objects, the pause counts, and two evaluator caches keyed by the runtime type of
    /// objects.
    /// </summary>
    public sealed class DependenciesTracker<T>
        where T : DependencyObject
    {
        /// <summary>
        /// The root node stands for T exactly; each GetWrapperFor call adds a descendant node for a
        /// derived type.
        /// </summary>
        private readonly InheritanceTree tree = new InheritanceTree();

        /// <summary>
        /// Holds objects registered on every node from the root to the nearest node for their
        /// runtime type; only these objects ever have their paths tracked.
        /// </summary>
        private readonly HashSet<T> completelyRegisteredObjects = new HashSet<T>();
        /// <summary>
        /// Counts pauses per object, so nested WithoutTrackingOf scopes resume tracking only when
        /// the outermost one is disposed; an object may be paused before it is registered.
        /// </summary>
        private readonly CountingHashSet<T> pausedObjects = new CountingHashSet<T>();

        /// <summary>
        /// Maps a runtime type to a path, and the path to the actions that recalculate every
        /// dependent property fed by that path. It is filled lazily by GetEvaluatorsFor and emptied
        /// by InvalidateRecalculationCaches.
        /// </summary>
        private readonly Dictionary<Type, ListMultiDictionary<ObjectPath.Path, Action<T>>> evaluatorsByPathCache =
            new Dictionary<Type, ListMultiDictionary<ObjectPath.Path, Action<T>>>();

        /// <summary>
        /// Maps a runtime type to actions recalculating every dependent property visible to that
        /// type; StartTrackingOf uses it to refresh all values at once.
        /// </summary>
        private readonly ListMultiDictionary<Type, Action<T>> allTypeEvaluatorsCache = new ListMultiDictionary<Type, Action<T>>();

        /// <summary>
        /// Registers the object on the root level only; an object of a type that has wrapper nodes
        /// must also be registered through each of those wrappers before it counts as completely
        /// registered.
        /// </summary>
        public void Register(T dependencyObject)
        {
            if (dependencyObject == null)
                throw new ArgumentNullException("dependencyObject");
            // Node is the root, so only the root level's registrations are checked here.
            if (Node.RegisteredObjects.Contains(dependencyObject))
                throw new InvalidOperationException("Object already registered");

            // Calls the private generic overload with TObj equal to T, which resolves to the root
            // node.
            Register<T>(dependencyObject);
        }

        /// <summary>
        /// Removing the object from the root level makes it incomplete, so tracking stops if it was
        /// active.
        /// </summary>
        public void UnRegister(T dependencyObject)
        {
            if (dependencyObject == null)
                throw new ArgumentNullException("dependencyObject");
            if (Node.RegisteredObjects.Contains(dependencyObject) == false)
                throw new InvalidOperationException("Object not registered");

            UnRegister<T>(dependencyObject);
        }

        public bool IsCompletelyRegistered(T dependencyObject)
        {
            if (dependencyObject == null)
                throw new ArgumentNullException("dependencyObject");

            return completelyRegisteredObjects.Contains(dependencyObject);
        }

        /// <summary>
        /// True only for an object that is completely registered and has no open pause.
        /// </summary>
        public bool IsTracking(T dependencyObject)
        {
            if (dependencyObject == null)
                throw new ArgumentNullException("dependencyObject");

            return pausedObjects.Contains(dependencyObject) == false && completelyRegisteredObjects.Contains(dependencyObject);
        }

        /// <summary>
        /// Pausing happens at once in the helper's constructor; disposing the returned object
        /// resumes. Nested scopes on one object stop and restart tracking only once.
        /// </summary>
        public IDisposable WithoutTrackingOf(T obj) 
        {
            if (obj == null)
                throw new ArgumentNullException("obj");

            return new WithoutTrackingOfHelper<T>(this, obj);
        }

        /// <summary>
        /// Returns false for a paused object that is not completely registered, even though its
        /// pause count is kept.
        /// </summary>
        public bool IsPaused(T dependencyObject)
        {
            if (dependencyObject == null)
                throw new ArgumentNullException("dependencyObject");

            return pausedObjects.Contains(dependencyObject) && completelyRegisteredObjects.Contains(dependencyObject);
        }

        /// <summary>
        /// Registers on <typeparamref name="T"/> the dependency property that the expression names.
        /// </summary>
        public DependencyProperty Register<TProp>(Expression<Func<T, TProp>> expression)
        {
            if (expression == null)
                throw new ArgumentNullException("expression");

            return DependencyPropertyHelper<T>.Register(expression);
        }

        /// <summary>
        /// Registers on <typeparamref name="T"/> the read-only dependency property that the expression
        /// names; its key is then given to <see cref="AddDependency{TProp}"/> for the value to be evaluated.
        /// </summary>
        public DependencyPropertyKey RegisterReadOnly<TProp>(Expression<Func<T, TProp>> expression)
        {
            if (expression == null)
                throw new ArgumentNullException("expression");

            return DependencyPropertyHelper<T>.RegisterReadOnly(expression);
        }

        /// <summary>
        /// Returns the tracker itself so calls can be chained; the first path is required and any
        /// further paths are merged with it.
        /// </summary>
        public DependenciesTracker<T> AddDependency<TProp>(DependencyPropertyKey dependentProperty, Func<T, TProp> evaluator, ObjectPath.Path path,
                                                           params ObjectPath.Path[] paths)
        {
            AddDependency<T, TProp>(dependentProperty, evaluator, path, paths);
            return this;
        }

        private InheritanceTree.TypeNode Node { get { return tree.Root; } }

        /// <summary>
        /// Shared by the tracker and the wrappers. It validates the arguments, checks the tree
        /// allows the dependency, clears the caches, and then stores a declaring evaluator on the
        /// node for TObj.
        /// </summary>
        private void AddDependency<TObj, TProp>(DependencyPropertyKey dependentProperty,
                                                Func<TObj, TProp> evaluator, ObjectPath.Path path, ObjectPath.Path[] paths)
            where TObj : T
        {
            if (dependentProperty == null)
                throw new ArgumentNullException("dependentProperty");
            if (evaluator == null)
                throw new ArgumentNullException("evaluator");
            if (path == null)
                throw new ArgumentNullException("path");
            if (paths == null)
                throw new ArgumentNullException("paths");
            // The property type only needs to accept TProp; for example, an object-typed property
            // accepts a string evaluator. OverrideDependency instead demands an exact match.
            if (dependentProperty.DependencyProperty.PropertyType.IsAssignableFrom(typeof(TProp)) == false)
                throw new ArgumentException(
                    string.Format(
                        "Type of evaluator ('{0}') cannot be assigned to the type of dependent property ('{1}').",
                        typeof(TProp), dependentProperty.DependencyProperty.PropertyType), "evaluator");

            // Throws if the property is already mapped on this node or an ancestor, declared on a
            // descendant, or if objects are registered on this level or below it.
            tree.VerifyCanAddDependency<TObj>(dependentProperty);
            InvalidateRecalculationCaches();

            // With no extra paths the single path is stored as is; otherwise all paths are merged
            // with the first one at the front. The evaluator casts the object to TObj and boxes
            // the result to object.
            tree.GetNodeFor<TObj>().PropsDepsMapping.Add(dependentProperty, paths.Length == 0
                ? path
                : ObjectPath.Merge(paths.StartWith(path)),
                new DependentPropertyEvaluator(_ => evaluator((TObj)_)));
        }

        /// <summary>
        /// Adds the object to one level and then checks whether it has now reached every level its
        /// runtime type needs.
        /// </summary>
        private void Register<TObj>(TObj dependencyObject) where TObj : T
        {
            var node = tree.GetNodeFor<TObj>();

            // Если мы добавляем первый объект в ноду, то
            if (node.RegisteredObjects.Count == 0)
                // Нужно проверить что там нет зарегистрированных "хвостов" из предков, и начать отслеживать
                tree.VerifyCanRegisterObjectFor<TObj>();

            node.RegisteredObjects.Add(dependencyObject);

            // Если мы добавляем первый объект в ноду, то
            if (node.RegisteredObjects.Count == 1)
                // Начинаем слушать всю её информацию о путях
                node.PropsDepsMapping.Paths.ForEach(path => path.PathDataChanged += PathDataChanged);

            // Example: with nodes T, then B and then D, an object of type D becomes complete only
            // after it has been registered on all three levels, whatever the order.
            if (tree.IsObjectRegisteredOnAllLevelsOfHierarhy(dependencyObject))
            {
                completelyRegisteredObjects.Add(dependencyObject);
                // A paused object becomes completely registered, but its tracking starts only when
                // ResumeTrackingOf brings the pause count to zero.
                if (pausedObjects.Contains(dependencyObject) == false)
                    StartTrackingOf(dependencyObject);
            }
        }

        /// <summary>
        /// Removing the object from any single level breaks completeness.
        /// </summary>
        private void UnRegister<TObj>(TObj dependencyObject) where TObj : T
        {
            var node = tree.GetNodeFor<TObj>();
            node.RegisteredObjects.Remove(dependencyObject);

            // Если мы удаляем последний объект из ноды, то
            if (node.RegisteredObjects.Count == 0)
                // Нам нечего больше слушать
                node.PropsDepsMapping.Paths.ForEach(path => path.PathDataChanged -= PathDataChanged);

            // Remove returns true only while the object was still complete, so tracking is stopped
            // at most once; a paused object has no active tracking to stop.
            if (completelyRegisteredObjects.Remove(dependencyObject))
                if (pausedObjects.Contains(dependencyObject) == false)
                    StopTrackingOf(dependencyObject);
        }

        /// <summary>
        /// Returns the existing wrapper when a node for TDerived already exists. Otherwise it
        /// checks that no registered object is of TDerived or a subclass, clears the caches, and
        /// inserts a node, which may slot in between existing nodes.
        /// </summary>
        public IDependenciesTrackerInheritanceWrapper<TDerived> GetWrapperFor<TDerived>() where TDerived : T
        {
            // The root level for T is served by the tracker itself, so a wrapper is only offered
            // for strict subclasses.
            if (typeof(TDerived) == typeof(T))
                throw new InvalidOperationException(
                    string.Format("Type TDerived ({0}) must be inheritor of type T ({1}), not the same type", typeof(TDerived), typeof(T)));

            var node = tree.GetInheritorNodeFor<TDerived>();
            if (node != null)
                return node.GetWrapper<TDerived>();

            tree.VerifyCanAddNodeFor<TDerived>();
            InvalidateRecalculationCaches();

            return tree.AddNode(new InheritanceWrapper<TDerived>(this)).GetWrapper<TDerived>();
        }

        /// <summary>
        /// Only the first pause of an object stops tracking, and only if the object was being
        /// tracked as a complete registration.
        /// </summary>
        private void PauseTrackingOf<TObj>(TObj dependencyObject) where TObj : T
        {
            if (pausedObjects.AddOne(dependencyObject) == 1)
                if (completelyRegisteredObjects.Contains(dependencyObject))
                    StopTrackingOf(dependencyObject);
        }

        /// <summary>
        /// Only the call that brings the count to zero restarts tracking, which also recalculates
        /// every dependent property of the object.
        /// </summary>
        private void ResumeTrackingOf<TObj>(TObj dependencyObject) where TObj : T
        {
            if (pausedObjects.RemoveOne(dependencyObject) == 0)
                if (completelyRegisteredObjects.Contains(dependencyObject))
                    StartTrackingOf(dependencyObject);
        }

        /// <summary>
        /// Cached actions capture specific nodes and evaluators, so any change to dependencies or
        /// to the tree's shape must clear them before the next recalculation.
        /// </summary>
        private void InvalidateRecalculationCaches()
        {
            evaluatorsByPathCache.Clear();
            allTypeEvaluatorsCache.Clear();
        }

        /// <summary>
        /// Fills the cache list for the runtime type on first use and returns it afterwards; a type
        /// with no dependent properties leaves the list empty, so it is rebuilt on each call.
        /// </summary>
        private IEnumerable<Action<T>> GetEvaluatorsFor(T dependencyObject)
        {
            // FillCache adds into the list obtained here, and the returned list is this same list.
            var cahedEvaluators = allTypeEvaluatorsCache[dependencyObject.GetType()];

            if (cahedEvaluators.Count == 0)
                FillCache(cahedEvaluators, tree.GetNearestNodeForObject(dependencyObject),
                          n => n.PropsDepsMapping.DependentProperties);

            return cahedEvaluators;
        }

        /// <summary>
        /// Collects only the properties mapped to this exact path on the object's nearest node or
        /// its ancestors, each resolved to its most derived evaluator.
        /// </summary>
        private IEnumerable<Action<T>> GetEvaluatorsFor(T dependencyObject, ObjectPath.Path path)
        {
            // GetOrAdd creates the inner per-path dictionary the first time a runtime type is
            // seen.
            var dependentProperties = evaluatorsByPathCache
                .GetOrAdd(dependencyObject.GetType(), _ => new ListMultiDictionary<ObjectPath.Path, Action<T>>())[path];

            if (dependentProperties.Count == 0)
                FillCache(dependentProperties, tree.GetNearestNodeForObject(dependencyObject),
                         n => n.PropsDepsMapping.ContainsPath(path) ? n.PropsDepsMapping[path] : Enumerable.Empty<DependencyPropertyKey>());

            return dependentProperties;
        }

        /// <summary>
        /// Starts every path mapped on the nearest node and its ancestors for this object, then
        /// recalculates all dependent properties so their values are current before the first
        /// change arrives.
        /// </summary>
        private void StartTrackingOf(T dependencyObject)
        {
            tree.GetNearestNodeForObject(dependencyObject).WithAncestors.SelectMany(n => n.PropsDepsMapping.Paths).ForEach(
                path => path.StartTrackingChanges(dependencyObject));

            RecalculateDependentPropertiesValues(dependencyObject);
        }

        /// <summary>
        /// Stops the same set of paths; the dependent property values already set stay as they are.
        /// </summary>
        private void StopTrackingOf(T dependencyObject)
        {
            tree.GetNearestNodeForObject(dependencyObject).WithAncestors.SelectMany(n => n.PropsDepsMapping.Paths).ForEach(
                path => path.StopTrackingChanges(dependencyObject));
        }

        /// <summary>
        /// Subscribed per path in Register when the first object arrives on a node; the object
        /// reported by the path is cast back to T.
        /// </summary>
        private void PathDataChanged(ObjectPath.Path path, DependencyObject dependencyObject)
        {
            RecalculateDependentPropertiesValues((T)dependencyObject, path);
        }

        private void RecalculateDependentPropertiesValues(T dependencyObject, ObjectPath.Path path)
        {
            GetEvaluatorsFor(dependencyObject, path).ForEach(evaluator => evaluator(dependencyObject));
        }

        private void RecalculateDependentPropertiesValues(T dependencyObject)
        {
            GetEvaluatorsFor(dependencyObject).ForEach(evaluator => evaluator(dependencyObject));
        }

        /// <summary>
        /// Builds the set of distinct properties mapped on the node or any ancestor, then resolves
        /// each one to the nearest level that maps it.
        /// </summary>
        private static void FillCache(ICollection<Action<T>> evaluators, InheritanceTree.TypeNode node,
                                      Func<InheritanceTree.TypeNode, IEnumerable<DependencyPropertyKey>> dependentPropertiesAccessor)
        {
            FillCache(evaluators, node, new HashSet<DependencyPropertyKey>(node.WithAncestors.SelectMany(dependentPropertiesAccessor)));
        }

        /// <summary>
        /// Walks from the node toward the root. At each level it takes the properties still
        /// unresolved that this level maps and adds an action using that level's evaluator. Because
        /// the lowest level wins, an override shadows the declaration above it; for example, P
        /// declared at the root and overridden at B resolves to B's evaluator for an object of type
        /// D under B.
        /// </summary>
        private static void FillCache(ICollection<Action<T>> evaluators, InheritanceTree.TypeNode node, 
                                      HashSet<DependencyPropertyKey> props)
        {
            if (props.Count == 0) return; // If there is no more properties for this node, no need to search next level

            // The intersection is copied into a list because props is changed right after.
            var nodeProps = props.Intersect(node.PropsDepsMapping.DependentProperties).ToList();
            foreach (var dpk in nodeProps)
            {
                // This copy is what the lambda captures for this property.
                DependencyPropertyKey dpk1 = dpk;
                evaluators.Add(dependencyObject => node.PropsDepsMapping[dpk1].RecalculatePropertyValue(dpk1, dependencyObject));
            }

            props.ExceptWith(nodeProps);

            // Every property came from this node or one of its ancestors, so each one is resolved
            // no later than the root, and Parent is never reached from the root.
            if (props.Count > 0) // If there are some properties left, search next level
                FillCache(evaluators, node.Parent, props);
        }

        #region InheritanceTree

        /// <summary>
        /// A tree of type nodes with T at the root; each node's parent is the nearest node whose
        /// type the node's type derives from.
        /// </summary>
        private sealed class InheritanceTree
        {
            /// <summary>
            /// Separates the listed properties in the error message of VerifyCanRegisterObjectFor.
            /// </summary>
            private static readonly string SEPARATER = ";" + Environment.NewLine;

            /// <summary>
            /// Maps a runtime type to the deepest node whose type is that type or one of its bases;
            /// AddNode invalidates it because a new node may be nearer for types seen before.
            /// </summary>
            private readonly Cache<Type, TypeNode> nearestNodeCache;
            private readonly TypeNode root = new TypeNode(typeof(T));

            public InheritanceTree()
            {
                nearestNodeCache = new Cache<Type, TypeNode>(type => GetNearestNodeForType(type, root));
            }

            internal TypeNode Root { get { return root; } }

            /// <summary>
            /// Searches descendants only, so it returns null for T itself and for any type without
            /// a wrapper node.
            /// </summary>
            internal TypeNode GetInheritorNodeFor<TDerived>()
                where TDerived : T
            {
                return root.Descendants.SingleOrDefault(n => n.Type == typeof(TDerived));
            }

            internal TypeNode GetNodeFor<TNodeType>()
                where TNodeType : T
            {
                return typeof(TNodeType) == typeof(T) ? root : GetInheritorNodeFor<TNodeType>();
            }

            internal TypeNode GetNearestNodeForObject(T obj)
            {
                return nearestNodeCache[obj.GetType()];
            }

            /// <summary>
            /// Invalidation comes first, since the inserted node may now be the nearest node for
            /// types already cached.
            /// </summary>
            internal TypeNode AddNode<TDerived>(IDependenciesTrackerInheritanceWrapper<TDerived> wrapper) where TDerived : T
            {
                nearestNodeCache.Invalidate();
                return AddNode(wrapper, root);
            }

            /// <summary>
            /// Example: an object of type E, where E derives from D and the nodes are T, B and D,
            /// must be in the registration sets of D, B and the root.
            /// </summary>
            internal bool IsObjectRegisteredOnAllLevelsOfHierarhy(T obj)
            {
                return GetNearestNodeForObject(obj).WithAncestors.All(n => n.RegisteredObjects.Contains(obj));
            }

            /// <summary>
            /// Looks first for any node on the chain from this node up to the root that maps the
            /// property, whether by declaration or override. Failing that, it looks for a
            /// descendant that declares it; overrides on descendants do not block a declaration
            /// here.
            /// </summary>
            internal void VerifyCanAddDependency<TNodeType>(DependencyPropertyKey dependentProperty)
                where TNodeType : T
            {
                var node = GetNodeFor<TNodeType>();

                // Ищем, не был ли dependentProperty уже добавлен в прошлом в качестве объявления зависимости
                var propertyDeclarationNode = node.WithAncestors.FirstOrDefault(n => n.PropsDepsMapping.ContainsProperty(dependentProperty))
                                              ?? node.Descendants.Where(
                                                  n => n.PropsDepsMapping.ContainsProperty(dependentProperty)).FirstOrDefault(
                                                      n => n.PropsDepsMapping[dependentProperty].IsDeclaration);

                if (propertyDeclarationNode != null)
                    throw new InvalidOperationException(
                        string.Format(propertyDeclarationNode.IsRoot
                                          ? "Dependency for property {0} of class {1} has been already added via tracker for class {2}. Not allowed add dependency for one property twice."
                                          : propertyDeclarationNode.PropsDepsMapping[dependentProperty].IsDeclaration
                                                ? "Dependency for property {0} of class {1} has been already added via wrapper for class {2}. Not allowed add dependency for one property twice."
                                                : "Dependency for property {0} of class {1} has been overriden via wrapper for class {2}. Not allowed add dependency for property with dependency overriden on same or previous levels of hierarchy.",
                                      dependentProperty.DependencyProperty.Name,
                                      dependentProperty.DependencyProperty.OwnerType,
                                      propertyDeclarationNode.Type));

                // Ищем, были ли добавлены в node или в её потомках объекты
                VerifyRegisteredObjectsNotExists(node);
            }

            /// <summary>
            /// Rejects the override if this node already maps the property or a descendant declares
            /// it. Ancestors are not checked here, so an override with no declaration above is
            /// caught later by VerifyCanRegisterObjectFor.
            /// </summary>
            internal void VerifyCanOverrideDependency<TDerived>(DependencyPropertyKey dependentProperty)
                where TDerived : T
            {
                var node = GetInheritorNodeFor<TDerived>();

                // Ищем, не был ли dependentProperty добавлен (или перекрыт) в потомке
                var propertyOverridingNode = (node.PropsDepsMapping.ContainsProperty(dependentProperty) ? node : null) 
                                             ?? node.Descendants.Where(n => n.PropsDepsMapping.ContainsProperty(dependentProperty)).FirstOrDefault(n => n.PropsDepsMapping[dependentProperty].IsDeclaration);

                if (propertyOverridingNode != null)
                    throw new InvalidOperationException(
                        string.Format(propertyOverridingNode.PropsDepsMapping[dependentProperty].IsDeclaration
                                          ? "Dependency for property {0} of class {1} has been added via wrapper for class {2}. Not allowed override dependency for property with dependency added on same or next levels of hierarchy."
                                          : "Dependency for property {0} of class {1} has been already overriden via wrapper for class {2}. Not allowed override dependency for one property on the same level of hierarchy twice.", 
                                      dependentProperty.DependencyProperty.Name,
                                      dependentProperty.DependencyProperty.OwnerType,
                                      propertyOverridingNode.Type));

                // Ищем, были ли добавлены в node или в её потомках объекты
                VerifyRegisteredObjectsNotExists(node);
            }

            /// <summary>
            /// Checks the node itself first and then its descendants in enumeration order, and
            /// reports the first level holding registered objects.
            /// </summary>
            private static void VerifyRegisteredObjectsNotExists(TypeNode node)
            {
                var nodeWithRegisteredObjects = node.RegisteredObjects.Count > 0
                    ? node
                    : node.Descendants.FirstOrDefault(n => n.RegisteredObjects.Count > 0);

                if (nodeWithRegisteredObjects != null)
                    throw new InvalidOperationException(
                        string.Format(
                            "At the level of class {0} {1} registered object(s) exist(s). Not allowed add or override dependency with existing registered objects on the same or next levels of hierarchy.",
                            nodeWithRegisteredObjects.Type, nodeWithRegisteredObjects.RegisteredObjects.Count));
            }

            /// <summary>
            /// Any registered object of TDerived or a subclass would gain a new level it is not
            /// registered on, so the node must exist before such objects are registered.
            /// </summary>
            internal void VerifyCanAddNodeFor<TDerived>()
                where TDerived : T
            {
                // Enumerating root yields the root followed by all its descendants.
                var registeredType = root.SelectMany(n => n.RegisteredObjects).Distinct().Select(obj => obj.GetType()).Distinct().Where(type => type.IsSameClassOrSubclassOf(typeof(TDerived))).FirstOrDefault();

                if (registeredType == null)
                    return;

                throw new InvalidOperationException(string.Format(
                    "Instance of class '{0}' has been registered. Instances of class '{1}' or its inheritors must be registered after requesting wrapper for class '{1}'.",
                    registeredType, typeof(TDerived)));
            }

            /// <summary>
            /// For a non-root level, it takes the properties overridden on this node or its
            /// non-root ancestors and removes those declared on a strict ancestor. Any property
            /// left has no base value to reach, so registration is refused. For example, P
            /// overridden at B with no declaration at the root blocks registering at B.
            /// </summary>
            internal void VerifyCanRegisterObjectFor<TNodeType>()
                where TNodeType : T
            {
                if (typeof(TNodeType) == typeof(T))
                    return;

                var node = GetNodeFor<TNodeType>();

                var depPropertyKeys = node.WithAncestors.Except(root.AsSequence()).Select(n => new { n, n.PropsDepsMapping })
                    .SelectMany(b => b.PropsDepsMapping.DependentProperties, (b, prop) => new { b, prop })
                    .Where(b => b.b.PropsDepsMapping[b.prop].IsOverriding).Select(b => b.prop);

                var incompleteDepPropertyKeys = node.Ancestors.Select(n => new { n, n.PropsDepsMapping })
                    .SelectMany(b => b.PropsDepsMapping.DependentProperties, (b, prop) => new { b, prop })
                    .Where(b => b.b.PropsDepsMapping[b.prop].IsDeclaration).Select(b => b.prop);

                var isolatedIncompleteKeys = depPropertyKeys.Except(incompleteDepPropertyKeys);

                if (isolatedIncompleteKeys.Any() == false)
                    return;

                throw new InvalidOperationException(
                    string.Format(
"Tracker contains incomplete dependencies (dependencies, wich was overriden, but was not added via 'AddDependency') on level from root type ({0}) to type {1}. Not allowed to register objects on levels with incomplete dependecies. Incomplete dependencies are:"
+ Environment.NewLine + isolatedIncompleteKeys.Select(dpk => string.Format("property {0} of type {1}", dpk.DependencyProperty.Name,
                              dpk.DependencyProperty.OwnerType)).Join(SEPARATER) + ".", root.Type, typeof(TNodeType)));
            }

            /// <summary>
            /// Descends into the child whose type TDerived derives from and otherwise adds the node
            /// here. Example: with nodes T and B, adding D, which derives from B, goes under B;
            /// adding A, a base of B, goes under the root and takes B as its child.
            /// </summary>
            private static TypeNode AddNode<TDerived>(IDependenciesTrackerInheritanceWrapper<TDerived> wrapper, TypeNode node)
                where TDerived : T
            {
                var typeNode = node.Children.SingleOrDefault(n => typeof(TDerived).IsSubclassOf(n.Type));
                return typeNode == null
                           ? node.AddChild(typeof(TDerived), wrapper)
                           : AddNode(wrapper, typeNode);
            }

            /// <summary>
            /// Returns a node on an exact match, otherwise descends into the child the type derives
            /// from, and stops at the deepest match. A type with no wrapper node for it or its
            /// bases maps to the root.
            /// </summary>
            private static TypeNode GetNearestNodeForType(Type type, TypeNode node)
            {
                if (type == node.Type)
                    return node;
                var child = node.Children.SingleOrDefault(n => type.IsSameClassOrSubclassOf(n.Type));
                if (child != null)
                    return GetNearestNodeForType(type, child);
                return node;
            }

            /// <summary>
            /// Enumerating a node yields the node itself, then its children, then deeper
            /// descendants.
            /// </summary>
            internal sealed class TypeNode : IEnumerable<TypeNode>
            {
                private readonly Type type;
                /// <summary>
                /// Stored untyped because the wrapper's type argument differs per node, and
                /// GetWrapper casts it back; the root node has none.
                /// </summary>
                private readonly object wrapper;
                private readonly HashSet<TypeNode> children = new HashSet<TypeNode>();
                private readonly PropertiesDependenciesMapping propertiesDependenciesMapping = new PropertiesDependenciesMapping();
                private readonly HashSet<T> registeredObjects = new HashSet<T>();

                internal TypeNode(Type type)
                {
                    this.type = type;
                }

                private TypeNode(Type type, TypeNode parent, object wrapper) : this(type)
                {
                    Parent = parent;
                    this.wrapper = wrapper;
                }

                internal TypeNode Parent { get; private set; }
                internal IEnumerable<TypeNode> Children { get { return children; } }
                internal Type Type { get { return type; } }

                internal PropertiesDependenciesMapping PropsDepsMapping { get { return propertiesDependenciesMapping; } }
                internal HashSet<T> RegisteredObjects { get { return registeredObjects; } }

                internal bool IsRoot { get { return Parent == null; } }
                internal IDependenciesTrackerInheritanceWrapper<TDerived> GetWrapper<TDerived>() where TDerived : T { return (IDependenciesTrackerInheritanceWrapper<TDerived>)wrapper; }

                /// <summary>
                /// Lists the parent chain up to the root, nearest first.
                /// </summary>
                internal IEnumerable<TypeNode> Ancestors
                { get { return IsRoot ? Enumerable.Empty<TypeNode>() : Parent.WithAncestors; } }

                internal IEnumerable<TypeNode> WithAncestors
                { get { return Ancestors.StartWith(this); } }

                internal IEnumerable<TypeNode> Descendants
                { get { return children.Count > 0 ? children.Concat(children.SelectMany(n => n.Descendants)) : Enumerable.Empty<TypeNode>(); } }

                #region IEnumerable<TypeNode> Members

                IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

                public IEnumerator<TypeNode> GetEnumerator() { return Descendants.StartWith(this).GetEnumerator(); }

                #endregion

                /// <summary>
                /// Existing children whose types derive from the new type move under the new node,
                /// so the tree keeps following inheritance; for example, adding B when the root
                /// already holds D, which derives from B, moves D under B.
                /// </summary>
                internal TypeNode AddChild(Type childType, object childTypeWrapper)
                {
                    var nodesToReparent = children.Where(n => n.type.IsSubclassOf(childType)).ToList();
                    foreach (var node in nodesToReparent)
                        children.Remove(node);

                    var childNode = new TypeNode(childType, this, childTypeWrapper);
                    children.Add(childNode);

                    foreach (var node in nodesToReparent)
                        node.Parent = childNode;

                    childNode.children.UnionWith(nodesToReparent);

                    return childNode;
                }
            }
        }

        #endregion

        #region DependentPropertyEvaluator

        /// <summary>
        /// Each instance is either a declaration holding a plain evaluator or an override holding
        /// an evaluator that receives a base value; the constructor used decides which.
        /// </summary>
        private sealed class DependentPropertyEvaluator
        {
            private readonly Func<T, object> evaluator;
            private readonly Func<T, Func<object>, object> overridenEvaluator;
            /// <summary>
            /// The level where the override was added; the search for the base evaluator starts
            /// from this node's ancestors.
            /// </summary>
            private readonly InheritanceTree.TypeNode node;

            internal DependentPropertyEvaluator(Func<T, object> evaluator)
            {
                this.evaluator = evaluator;
            }

            internal DependentPropertyEvaluator(Func<T, Func<object>, object> overridenEvaluator, InheritanceTree.TypeNode node)
            {
                this.overridenEvaluator = overridenEvaluator;
                this.node = node;
            }

            internal bool IsOverriding { get { return evaluator == null; } }
            internal bool IsDeclaration { get { return evaluator != null; } }

            /// <summary>
            /// Computes the value and writes it through the key, which is what allows setting a
            /// read-only dependency property.
            /// </summary>
            internal void RecalculatePropertyValue(DependencyPropertyKey dependentProperty, T dependencyObject)
            {
                var value = IsDeclaration
                    ? evaluator(dependencyObject)
                    : overridenEvaluator(dependencyObject, () => GetBaseEvaluator(dependentProperty, node)(dependencyObject));

                dependencyObject.SetValue(dependentProperty, value);
            }

            /// <summary>
            /// Finds the nearest ancestor mapping the property; a declaration returns its evaluator
            /// directly, while an override chains further up. Example: the root declares P as a, B
            /// overrides with base plus 1, and D overrides with base times 2, so an object of type
            /// D gets (a + 1) * 2. First throws if no ancestor maps the property.
            /// </summary>
            private static Func<T, object> GetBaseEvaluator(DependencyPropertyKey dependentProperty, InheritanceTree.TypeNode node)
            {
                var ancestor = node.Ancestors.First(n => n.PropsDepsMapping.ContainsProperty(dependentProperty));
                var propertyEvaluator = ancestor.PropsDepsMapping[dependentProperty];

                return propertyEvaluator.IsDeclaration
                    ? propertyEvaluator.evaluator
                    : obj => propertyEvaluator.overridenEvaluator(obj, () => GetBaseEvaluator(dependentProperty, ancestor)(obj));
            }
        }

        #endregion

        #region PropertiesDependenciesMapping

        /// <summary>
        /// Holds per-node data: each dependent property's evaluator, and which properties each path
        /// feeds.
        /// </summary>
        private sealed class PropertiesDependenciesMapping
        {
            private readonly Dictionary<DependencyPropertyKey, DependentPropertyEvaluator> evaluators = new Dictionary<DependencyPropertyKey, DependentPropertyEvaluator>();
            private readonly HashSetMultiDictionary<ObjectPath.Path, DependencyPropertyKey> pathToDependentProperties = new HashSetMultiDictionary<ObjectPath.Path, DependencyPropertyKey>();

            internal bool ContainsProperty(DependencyPropertyKey dependentProperty) { return evaluators.ContainsKey(dependentProperty); }

            internal bool ContainsPath(ObjectPath.Path path) { return pathToDependentProperties.ContainsKey(path); }

            /// <summary>
            /// Dictionary.Add throws on a property already present, so a node maps each property
            /// once.
            /// </summary>
            internal void Add(DependencyPropertyKey dependentProperty, ObjectPath.Path path, DependentPropertyEvaluator evaluator)
            {
                evaluators.Add(dependentProperty, evaluator);
                // An override without paths gets no path entry of its own. It is still
                // recalculated on the paths of the declaration above, because the per-path lookup
                // resolves the property to this node.
                if (path != null)
                    pathToDependentProperties.Add(path, dependentProperty);
            }

            internal DependentPropertyEvaluator this[DependencyPropertyKey dependentProperty]
            { get { return evaluators[dependentProperty]; } }

            internal IEnumerable<DependencyPropertyKey> this[ObjectPath.Path path]
            { get { return pathToDependentProperties[path]; } }

            internal IEnumerable<DependencyPropertyKey> DependentProperties
            { get { return evaluators.Keys; } }

            /// <summary>
            /// These paths are what Register subscribes to and what StartTrackingOf starts for each
            /// object.
            /// </summary>
            internal IEnumerable<ObjectPath.Path> Paths
            { get { return pathToDependentProperties.Keys; } }
        }

        #endregion

        #region WithoutTrackingOfHelper

        /// <summary>
        /// Pausing happens in the constructor, before the fields are assigned, so the pause is in
        /// place by the time the caller receives the object; Dispose undoes exactly one pause.
        /// </summary>
        private struct WithoutTrackingOfHelper<TObj> : IDisposable
            where TObj : T
        {
            private readonly DependenciesTracker<T> tracker;
            private readonly TObj trackingObject;

            internal WithoutTrackingOfHelper(DependenciesTracker<T> tracker, TObj trackingObject)
            {
                tracker.PauseTrackingOf(trackingObject);

                this.tracker = tracker;
                this.trackingObject = trackingObject;
            }

            public void Dispose()
            {
                tracker.ResumeTrackingOf(trackingObject);
            }
        }

        #endregion

        #region InheritanceWrapper

        /// <summary>
        /// Gives one derived level its own registration and dependency calls; the state queries are
        /// passed straight to the tracker.
        /// </summary>
        private sealed class InheritanceWrapper<TDerived> : IDependenciesTrackerInheritanceWrapper<TDerived> where TDerived : T
        {
            private readonly DependenciesTracker<T> tracker;

            internal InheritanceWrapper(DependenciesTracker<T> tracker)
            {
                this.tracker = tracker;
            }

            /// <summary>
            /// The node is looked up by type on each access rather than stored.
            /// </summary>
            private InheritanceTree.TypeNode Node { get { return tracker.tree.GetInheritorNodeFor<TDerived>(); } }

            public void Register(TDerived dependencyObject)
            {
                if (dependencyObject == null)
                    throw new ArgumentNullException("dependencyObject");
                if (Node.RegisteredObjects.Contains(dependencyObject))
                    throw new InvalidOperationException("Object already registered");

                tracker.Register<TDerived>(dependencyObject);
            }

            public void UnRegister(TDerived dependencyObject)
            {
                if (dependencyObject == null)
                    throw new ArgumentNullException("dependencyObject");
                if (Node.RegisteredObjects.Contains(dependencyObject) == false)
                    throw new InvalidOperationException("Object not registered");

                tracker.UnRegister<TDerived>(dependencyObject);
            }

            /// <summary>
            /// Reports registration on this level only, unlike IsCompletelyRegistered, which needs
            /// every level.
            /// </summary>
            public bool IsRegistered(TDerived dependencyObject)
            {
                if (dependencyObject == null) 
                    throw new ArgumentNullException("dependencyObject");

                return Node.RegisteredObjects.Contains(dependencyObject);
            }

            public bool IsCompletelyRegistered(TDerived dependencyObject)
            {
                return tracker.IsCompletelyRegistered(dependencyObject);
            }

            public bool IsTracking(TDerived dependencyObject)
            {
                return tracker.IsTracking(dependencyObject);
            }

            public IDisposable WithoutTrackingOf(TDerived obj)
            {
                if (obj == null)
                    throw new ArgumentNullException("obj");

                return new WithoutTrackingOfHelper<TDerived>(tracker, obj);
            }

            public bool IsPaused(TDerived dependencyObject)
            {
                return tracker.IsPaused(dependencyObject);
            }

            public IDependenciesTrackerInheritanceWrapper<TDerived> AddDependency<TProp>(DependencyPropertyKey dependentProperty,
                                                                   Func<TDerived, TProp> evaluator, ObjectPath.Path path,
                                                                   params ObjectPath.Path[] paths)
            {
                tracker.AddDependency<TDerived, TProp>(dependentProperty, evaluator, path, paths);
                return this;
            }

            /// <summary>
            /// The property type must equal TProp exactly, because the base value reaches the
            /// evaluator as an object that is cast to TProp.
            /// </summary>
            public IDependenciesTrackerInheritanceWrapper<TDerived> OverrideDependency<TProp>(DependencyPropertyKey dependentProperty, Func<TDerived, Func<TProp>, TProp> evaluator,
                params ObjectPath.Path[] additionalPaths)
            {
                if (dependentProperty == null)
                    throw new ArgumentNullException("dependentProperty");
                if (evaluator == null)
                    throw new ArgumentNullException("evaluator");
                if (additionalPaths == null)
                    throw new ArgumentNullException("additionalPaths");
                if (typeof(TProp) != dependentProperty.DependencyProperty.PropertyType)
                    throw new ArgumentException(
                        string.Format(
                            "Type of evaluator ('{0}') is not the same as the type of dependent property ('{1}').",
                            typeof(TProp), dependentProperty.DependencyProperty.PropertyType), "evaluator");

                tracker.tree.VerifyCanOverrideDependency<TDerived>(dependentProperty);
                tracker.InvalidateRecalculationCaches();

                // With no paths the override only inherits the base declaration's paths; a single
                // path is used as is, and several paths are merged.
                var path = additionalPaths.Length == 0 ? null : additionalPaths.Length == 1 ? additionalPaths[0] : ObjectPath.Merge(additionalPaths);
                // The wrapped evaluator casts the object to TDerived and the lazy base value to
                // TProp; the node is stored so the base lookup starts above this level.
                Node.PropsDepsMapping.Add(dependentProperty, path, new DependentPropertyEvaluator((obj, baseValueLazy) => evaluator((TDerived)obj, () => (TProp)baseValueLazy()), Node));

                return this;
            }
        }
        #endregion
    }
}
