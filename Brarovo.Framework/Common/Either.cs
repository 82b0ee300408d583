using System;

namespace Brarovo.Framework.Common
{
    /// <summary>Holds either a left or a right value, never both.</summary>
    [Serializable]
    public sealed class Either<TLeft, TRight>
    {
        private readonly TLeft left;
        private readonly TRight right;

        private Either(bool isLeft, TLeft left, TRight right)
        {
            IsLeft = isLeft;
            this.left = left;
            this.right = right;
        }

        public static Either<TLeft, TRight> CreateLeft(TLeft value) => new Either<TLeft, TRight>(true, value, default(TRight));

        public static Either<TLeft, TRight> CreateRight(TRight value) => new Either<TLeft, TRight>(false, default(TLeft), value);

        public bool IsLeft { get; }

        public bool IsRight => !IsLeft;

        /// <summary>Gives what the function of the held side gives.</summary>
        public TResult Case<TResult>(Func<TLeft, TResult> ifLeft, Func<TRight, TResult> ifRight) => IsLeft ? ifLeft(left) : ifRight(right);

        /// <summary>Runs the action of the held side.</summary>
        public void Case(Action<TLeft> ifLeft, Action<TRight> ifRight)
        {
            if (IsLeft)
                ifLeft(left);
            else
                ifRight(right);
        }

        /// <summary>Maps the held side by its function, keeping the side.</summary>
        public Either<TLeftResult, TRightResult> Select<TLeftResult, TRightResult>(Func<TLeft, TLeftResult> ifLeft, Func<TRight, TRightResult> ifRight) =>
            IsLeft ? Either<TLeftResult, TRightResult>.CreateLeft(ifLeft(left)) : Either<TLeftResult, TRightResult>.CreateRight(ifRight(right));

        public override string ToString() => IsLeft ? "Left(" + left + ")" : "Right(" + right + ")";
    }
}
