using System;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data.Orders
{
    /// <summary>
    /// Составной ранг для создаваемого блюда/меры комбо-блюда
    /// </summary>
    public sealed class CompoundOrderRank : IEquatable<CompoundOrderRank>, IComparable<CompoundOrderRank>
    {
        /// <summary>
        /// Основной ранг, - место создаваемого блюда/меры комбо-блюда
        /// </summary>
        private readonly int first;

        /// <summary>
        /// Дополнительный ранг, - место составных блюда или меры комбо-блюда (с максимальным весом) относительно
        /// остальных блюд/мер-компонент комбо-блюда
        /// </summary>
        private readonly int second;

        /// <summary>
        /// Leaves both ranks at 0.
        /// </summary>
        CompoundOrderRank()
        {
        }
        
        public CompoundOrderRank(int first, int second)
        {
            this.first = first;
            this.second = second;
        }

        #region IEquatable<T> implementation
        public bool Equals(CompoundOrderRank other)
        {
            if (other == null)
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            return first == other.first && second == other.second;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            return obj is CompoundOrderRank && Equals((CompoundOrderRank) obj);
        }

        public override int GetHashCode()
        {
            return first*397 ^ second;
        }

        /// <summary>
        /// Uses object.Equals, so two nulls are equal and a null never equals an instance.
        /// </summary>
        public static bool operator ==(CompoundOrderRank left, CompoundOrderRank right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(CompoundOrderRank left, CompoundOrderRank right)
        {
            return !Equals(left, right);
        }
        #endregion

        #region IComparable<T> implementation
        /// <summary>
        /// Сравнивает два составных ранга. Составные ранги сравниваются в первую очередь по основному рангу,
        /// а в случае совпадения - по дополнительному рангу. Настолько сложная структура нужна для того,
        /// чтобы учитывать остальные блюда в комбо-блюде
        /// </summary>
        /// <param name="other">Составной ранг для сравнения</param>
        /// <returns>0 - ранги равны, >0 - левый ранг больше правого, <0 - правый ранг больше левого</returns>
        public int CompareTo(CompoundOrderRank other)
        {
            // A null argument throws instead of sorting first, so a collection containing null
            // ranks cannot be sorted.
            if (other == null)
            {
                throw new ArgumentNullException(nameof(other));
            }
            // Lexicographic order: (1,5) sorts before (2,0), and (2,1) sorts before (2,3).
            var comparison = first.CompareTo(other.first);
            return comparison == 0 ? second.CompareTo(other.second) : comparison;
        }
        #endregion
    }
}
