namespace Brarovo.Common.Localization {
    /// <summary>
    /// Локализуемый пользовательский объект
    /// </summary>
    public abstract class LocalizableName<T> : ILocalizableName, IComparable, IComparable<T> where T:LocalizableName<T> {
        /// <summary>
        /// Идентификатор ресурса локализованного названия
        /// </summary>
        public abstract string NameResId { get; }

        /// <summary>
        /// Any argument that is not a T turns into null here, so this instance counts as greater
        /// than it.
        /// </summary>
        public int CompareTo(object obj) {
            return CompareTo(obj as T);
        }

        public int CompareTo(T other) {
            if(other is null) {
                return 1;
            } else {
                // The order uses the localized name and the current culture, so a sorted list can
                // change order when the culture changes.
                return string.Compare(LocalName, other.LocalName, StringComparison.CurrentCulture);
            }
        }

        /// <summary>
        /// Имя, локализованное в соответствии с текущей культурой.
        /// </summary>
        public string LocalName {
            get {
                return this.GetLocalName();
            }
        }

        public override string ToString() {
            return this.GetLocalName();
        }
    }
}
