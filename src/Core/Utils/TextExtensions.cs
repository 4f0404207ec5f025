/*
 * Sets a UI Text's alpha, capping values above 1 at 1; lower values pass unchanged.
 */
using UnityEngine.UI;

namespace Core.Utils
{
    internal static class TextExtensions
    {
        public static void SetTextAlpha(this Text txt, float alpha)
        {
            var color = txt.color;
            if (alpha > 1)
            {
                alpha = 1;
            }
            color.a = alpha;
            txt.color = color;
        }
    }
}
