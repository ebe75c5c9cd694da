/*
 * String helpers for escaping format braces, shortening text with an ellipsis, invariant-culture
 * case conversion, checking and cleaning file paths and names, and measuring rendered text through
 * WPF FormattedText. The measuring overloads fill in defaults of the current culture and
 * left-to-right flow, and all of them end in the six-argument version.
 */
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Media;

namespace System
{
    public static class StringExtension
    {
        /// <summary>
        /// Doubles every brace so the text can be used as a string.Format format string and appear
        /// literally: "{0}" becomes "{{0}}".
        /// </summary>
        public static string EscapeFormatPlaceHolder(this string source)
        {
            return source.Replace("{", "{{").Replace("}", "}}");
        }

        /// <summary>
        /// maxLength includes the three-character ellipsis. Values under 5 are raised to 5 after
        /// the warning. A source no longer than maxLength comes back unshortened, as a copy.
        /// </summary>
        public static string TruncatedString(this string source, StringTruncatingStyle style, int maxLength)
        {
            if (maxLength < 5)
            {
                NORSANEX.Debugging.Stef.Warning("It makes no sens to have a maxLengh lower than 5.\nmaxLengh: " + maxLength + "\nmaxLengh has been set to 5.");
                maxLength = 5;
            }
            if (source.Length <= maxLength)
                return string.Copy(source);
            // Reserves three characters for "...": maxLength 10 leaves 7 characters of the source.
            maxLength -= 3;

            // Left keeps the end of the string: "abcdefghijkl" with maxLength 10 gives
            // "...fghijkl".
            if (style == StringTruncatingStyle.Left)
                return "..." + source.Substring(source.Length - maxLength);
            if (style == StringTruncatingStyle.Middle)
            {
                // Middle splits the remaining characters, and an odd one goes to the right: 7
                // gives 3 left and 4 right, so "abcdefghijkl" becomes "abc...ijkl".
                int middle = maxLength / 2;
                int right = maxLength - middle;
                return source.Substring(0, middle) + "..." + source.Substring(source.Length - right);
            }
            if (style == StringTruncatingStyle.Right)
                return source.Substring(0, maxLength) + "...";
            // Any other style value returns this fixed text in place of the source.
            return "Unknown StringTruncatingStyle";
        }

        public static string ToLowerInvariant(this string source)
        {
            return source.ToLower(CultureInfo.InvariantCulture);
        }
        public static string ToUpperInvariant(this string source)
        {
            return source.ToUpper(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Returns false as soon as the string contains any character from
        /// Path.GetInvalidPathChars; it does not check length or whether the path exists.
        /// </summary>
        public static bool IsValidPath(this string source)
        {
            foreach (char c in Path.GetInvalidPathChars())
            {
                if (source.Contains(c.ToString()))
                    return false;
            }
            return true;
        }

        public static bool IsValidFileName(this string source)
        {
            foreach (char c in Path.GetInvalidFileNameChars())
            {
                if (source.Contains(c.ToString()))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Builds a copy in which each invalid file-name character becomes replacement. A null
        /// replacement removes those characters, and a replacement that itself holds invalid
        /// characters falls back to "_". On Windows, "a:b" becomes "a_b".
        /// </summary>
        public static string ToValidFileName(this string source, string replacement = "_")
        {
            char[] invalidCharacters = Path.GetInvalidFileNameChars();
            string validFileName = "";

            if (replacement == null)
                replacement = "";
            else if (!replacement.IsValidFileName())
                replacement = "_";

            bool characterIsInvalid;

            // Each source character is compared against the whole invalid set, and the flag stops
            // a matched character from being appended after its replacement.
            for (int characterIndex = 0; characterIndex < source.Length; characterIndex++)
            {
                characterIsInvalid = false;
                for (int invalidCharacterIndex = 0; invalidCharacterIndex < invalidCharacters.Length; invalidCharacterIndex++)
                {
                    if (source[characterIndex] == invalidCharacters[invalidCharacterIndex])
                    {
                        validFileName += replacement;
                        characterIsInvalid = true;
                        break;
                    }
                }
                if (!characterIsInvalid)
                    validFileName += source[characterIndex];
            }
            return validFileName;
        }

        #region Measure String

        public static Size SizeConstrainedToWidth(this string str, double maxWidth, Typeface typeface, double fontSize)
        {
            return str.SizeConstrainedToWidth(maxWidth, typeface, fontSize, CultureInfo.CurrentCulture, FlowDirection.LeftToRight);
        }
        public static Size SizeConstrainedToWidth(this string str, double maxWidth, Typeface typeface, double fontSize, CultureInfo cultureInfo)
        {
            return str.SizeConstrainedToWidth(maxWidth, typeface, fontSize, cultureInfo, FlowDirection.LeftToRight);
        }
        public static Size SizeConstrainedToWidth(this string str, double maxWidth, Typeface typeface, double fontSize, FlowDirection flowDirection)
        {
            return str.SizeConstrainedToWidth(maxWidth, typeface, fontSize, CultureInfo.CurrentCulture, flowDirection);
        }
        /// <summary>
        /// The black brush does not affect the measured size. A positive finite maxWidth makes the
        /// text wrap at that width, so Height grows with the line count; a zero, negative or
        /// infinite maxWidth measures the text without a width limit.
        /// </summary>
        public static Size SizeConstrainedToWidth(this string str, double maxWidth, Typeface typeface, double fontSize, CultureInfo cultureInfo, FlowDirection flowDirection)
        {
            FormattedText formattedText = new FormattedText(str, cultureInfo, flowDirection, typeface, fontSize, Brushes.Black);
            if (maxWidth > 0 && !double.IsInfinity(maxWidth))
                formattedText.MaxTextWidth = maxWidth;
            return new Size(formattedText.Width, formattedText.Height);
        }

        #endregion

    }
}
