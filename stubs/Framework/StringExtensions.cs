// Stand-in for the maker's library GALREVAN.Framework, which can't be had: the members this project calls.
using System.Globalization;
using System.Linq;
using System.Text;

namespace GALREVAN.Framework.Common
{
    public static class StringExtensions
    {
        /// <summary>
        /// Drops Vietnamese tone and vowel marks and turns đ/Đ into d/D.
        /// </summary>
        public static string RemoveVietnameseSign(this string text)
        {
            var letters = text.Normalize(NormalizationForm.FormD)
                .Where(c => CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark);
            return new string(letters.ToArray()).Normalize(NormalizationForm.FormC).Replace('đ', 'd').Replace('Đ', 'D');
        }
    }
}
