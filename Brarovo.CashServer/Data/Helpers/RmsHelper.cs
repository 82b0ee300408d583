/*
 * Cuts a comment to at most 2000 characters, passing null, empty and shorter text through
 * unchanged.
 */
namespace Brarovo.CashServer.Data.Helpers
{
    public static class RmsHelper
    {
        #region Поля

        private const int MaxCommentLength = 2000;

        #endregion

        #region Публичные методы

        public static string TrimComment(string comment)
        {
            if ((!string.IsNullOrEmpty(comment)) && comment.Length > MaxCommentLength)
            {
                // A 2500-character comment returns its first 2000 characters.
                return comment.Substring(0, MaxCommentLength);
            }

            return comment;
        }
        
        #endregion
    }
}
