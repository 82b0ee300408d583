/*
 * Base for order deletion methods. It holds the id, display name, removal type and comment
 * supplied by a subclass, and it records the auth data passed to Delete. Subclasses add only
 * whether a write-off happens and the deletion type. Equality and hashing use id, name and
 * ShouldWriteoff, so removal type, comment and auth never affect a comparison.
 */
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Data
{
    internal abstract class OrderDeletionMethod : IOrderDeletionMethod
    {
        private readonly string id;
        private IAuthData auth;
        private readonly string name;
        private readonly IRemovalType removalType;
        private readonly string comment;

        /// <summary>
        /// Leaves every field null, for the subclasses' serializer constructors.
        /// </summary>
        protected OrderDeletionMethod()
        {
        }

        protected OrderDeletionMethod(string id, string name, IRemovalType removalType, string comment)
        {
            this.id = id;
            this.name = name;
            this.removalType = removalType;
            this.comment = comment;
        }

        public string Id
        {
            get { return id; }
        }

        public string Name
        {
            get { return name; }
        }

        public IAuthData Auth
        {
            get { return auth; }
        }

        public IRemovalType RemovalType
        {
            get { return removalType; }
        }

        public string Comment
        {
            get { return comment; }
        }

        public abstract bool ShouldWriteoff { get; }
        public abstract DeletionMethodType DeletionMethodType { get; }

        /// <summary>
        /// The base version only stores auth for the Auth property and ignores sum, cashier and
        /// cause. An override that skips the base call leaves Auth unchanged.
        /// </summary>
        public virtual void Delete(decimal sum, IUser cashier, IAuthData auth, string cause)
        {
            this.auth = auth;
        }

        public sealed override bool Equals(object obj)
        {
            OrderDeletionMethod other = obj as OrderDeletionMethod;
            if (other == null)
                return false;
            return other.id == id && other.ShouldWriteoff == ShouldWriteoff && other.name == name;
        }

        public override int GetHashCode()
        {
            // Mixes the same three fields that Equals compares, so equal methods hash alike. A
            // null id or name contributes 0.
            return ((id != null ? id.GetHashCode() : 0)*397 ^ ShouldWriteoff.GetHashCode())*397 ^ (name != null ? name.GetHashCode() : 0);
        }

        /// <summary>
        /// The static object.Equals returns true for two nulls and false when only one is null;
        /// otherwise it calls the sealed Equals.
        /// </summary>
        public static bool operator==(OrderDeletionMethod m1, OrderDeletionMethod m2)
        {
            return Equals(m1, m2);
        }

        public static bool operator!=(OrderDeletionMethod m1, OrderDeletionMethod m2)
        {
            return !Equals(m1, m2);
        }
    }
}
