/*
 * Measures GDI+ text to size and trim labels. CalculateStringHeight estimates the pixel height of
 * wrapped text in a box from one single-line measurement. GetTrimmedDottedText asks
 * CalculateCharactersCanFit how many leading characters fit a width, and that method grows a
 * prefix through Left until it overflows. The fitting methods use a Graphics the caller owns and
 * do not dispose it, while the height method makes its own.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DrawingCEEx.SenseAPIsEx
{
    public class SenseStrings
    {
        /// <summary>
        /// Counts wrapped lines by dividing the single-line width by the box width, then turns that
        /// count into a height with the half-height arithmetic below.
        /// </summary>
        public static int CalculateStringHeight(string __String, string __FontName, int __FontSize, System.Drawing.FontStyle __FontStyle, System.Drawing.Size __Size)
        {
            try
            {
                if (__String == null | __String == string.Empty) return 0;

                string measured = null;
                if (__FontName == null) __FontName = "Tahoma";

                if (__String.Length >= 0 & __String.Length <= 100)
                {
                    measured = __String;
                }
                else if (__String.Length >= 101 & __String.Length <= 200)
                {
                    measured = __String.PadRight((__String.Length + __FontSize) > 6 ? 20 : 10, '0');
                }
                else if (__String.Length >= 201 & __String.Length <= 300)
                {
                    measured = __String.PadRight((__String.Length + __FontSize) > 6 ? 40 : 20, '0');
                }
                else if (__String.Length >= 301 & __String.Length <= 400)
                {
                    measured = __String.PadRight((__String.Length + __FontSize) > 6 ? 60 : 30, '0');
                }
                else if (__String.Length >= 401 & __String.Length <= 500)
                {
                    measured = __String.PadRight((__String.Length + __FontSize) > 6 ? 80 : 40, '0');
                }
                else if (__String.Length >= 501 & __String.Length <= 600)
                {
                    measured = __String.PadRight((__String.Length + __FontSize) > 6 ? 100 : 50, '0');
                }
                else if (__String.Length >= 601 & __String.Length <= 700)
                {
                    measured = __String.PadRight((__String.Length + __FontSize) > 6 ? 120 : 60, '0');
                }
                else if (__String.Length >= 701 & __String.Length <= 800)
                {
                    measured = __String.PadRight((__String.Length + __FontSize) > 6 ? 140 : 70, '0');
                }
                else if (__String.Length >= 801 & __String.Length <= 900)
                {
                    measured = __String.PadRight((__String.Length + __FontSize) > 6 ? 160 : 80, '0');
                }
                else if (__String.Length >= 901 & __String.Length <= 1000)
                {
                    measured = __String.PadRight((__String.Length + __FontSize) > 6 ? 180 : 90, '0');
                }
                else
                {
                    measured = __String.PadRight((__String.Length + __FontSize) > 6 ? 200 : 100, '0');
                }

                // The 1x1 bitmap exists only to obtain a Graphics for MeasureString, and the font
                // is one point larger than requested.
                using (Font f = new Font(__FontName, __FontSize + 1, __FontStyle))
                {
                    using (Bitmap b = new Bitmap(1, 1))
                    {
                        using (Graphics g = Graphics.FromImage(b))
                        {
                            SizeF size = g.MeasureString(measured, f);
                            // The added pixel makes an exact fit count as two lines: in a 200-wide
                            // box, a width of 199 gives ceil(200/200) = 1, but 200 gives 2. A zero
                            // box width yields infinity here, and Convert.ToInt32 then throws
                            // OverflowException.
                            int lines = System.Convert.ToInt32(Math.Ceiling((size.Width + 1) / __Size.Width));
                            int y = System.Convert.ToInt32((__Size.Height / 2 - lines * size.Height) / 2);
                            return System.Convert.ToInt32(__Size.Height / 2 - 1 - y * 2) + 2;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the message is carried over, so callers get a plain Exception without the
                // original type or stack.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Returns the longest prefix length whose measured width stays within __Size.Width minus a
        /// 38-pixel margin. It measures one longer prefix per pass, so the number of calls grows
        /// with the answer. It returns 0 when even the first character is too wide.
        /// </summary>
        public static int CalculateCharactersCanFit(string __String, string __FontName, int __FontSize, FontStyle __FontStyle, Size __Size, Graphics g)
        {
            try
            {

                if (__String == null | __String == string.Empty) return 0;

                string part = null;

                SizeF partSize = SizeF.Empty;
                int chars = 1;

                using (Font f = new Font(__FontName, __FontSize, __FontStyle))
                while (true)
                {
                    part = Left(__String, chars);
                    partSize = g.MeasureString(part, f);

                    // Example: a limit of 100 with prefixes measuring 40, 80 and 120 overflows at
                    // chars 3, then steps back to 2.
                    if (partSize.Width > (__Size.Width - 38))
                    {
                        chars -= 1;
                        break;
                    }

                    // Reaching the full length ends the loop, so text that fits returns its own
                    // length.
                    if (chars == __String.Length)
                    {
                        break;
                    }

                    chars += 1;
                }

                return chars;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        public static string GetTrimmedDottedText(string __String, string __FontName, int __FontSize, FontStyle __FontStyle, Size __Size, Graphics g)
        {
            if (__String == null | __String == string.Empty)
            {
                return __String;
            }
            else
            {
                int chars = CalculateCharactersCanFit(__String, __FontName, __FontSize, __FontStyle, __Size, g);

                if (__String.Length > chars)
                {
                    // Example: a fit of 10 on a 25-character string keeps 7 characters plus "...",
                    // 10 in all. Math.Max stops Substring getting a negative length when the fit
                    // is below 3, which leaves just "...".
                    return __String.Substring(0, Math.Max(0, chars - 3)) + "...";
                }
                else
                {
                    return __String;
                }
            }
        }

        /// <summary>
        /// Clamps to the text instead of throwing when length exceeds it. A negative length throws,
        /// and a zero length or empty text gives "".
        /// </summary>
        public static string Left(string text, int length)
        {
            if (length < 0) throw new ArgumentOutOfRangeException("length", "length must be > 0");

            if (length == 0 || text.Length == 0) return "";
            if (text.Length <= length) return text;
            return text.Substring(0, length);
        }
    }
}
