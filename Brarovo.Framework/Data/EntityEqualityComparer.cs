namespace Brarovo.Framework.Data
{
    /// <summary>
    /// Compares entities by id; see <see cref="EntityEqualityComparer{T}"/>.
    /// </summary>
    public static class EntityEqualityComparer
    {
        public static EntityEqualityComparer<IEntity> Default
        {
            get { return EntityEqualityComparer<IEntity>.Default; }
        }
    }
}
