namespace Brarovo.CashServer.Data.Helpers
{
    /// <summary>
    /// РМС-хелпер
    /// </summary>
    public static class RmsHelper
    {
        #region Fields

        /// <summary>
        /// Максимально допустимая длина комментария
        /// </summary>
        private const int MaxCommentLength = 2000;

        #endregion

        #region Methods

        /// <summary>
        /// Сократить до длины <see cref="MaxCommentLength"/>
        /// </summary>
        /// <param name="comment">Комментарий</param>
        public static string TrimComment(string comment)
        {
            // Null and empty comments pass through unchanged; longer ones are cut to the first
            // 2000 characters.
            if (!string.IsNullOrEmpty(comment) && comment.Length > MaxCommentLength)
                return comment.Substring(0, MaxCommentLength);
            return comment;
        }

        #endregion
    }
}
