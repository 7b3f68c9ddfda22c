using System;
using System.Drawing;
using System.Windows.Forms;

namespace DrawingCEEx.SenseAPIsEx
{
    public class SenseStrings
    {
        public static int CalculateStringHeight(string __String, string __FontName, int __FontSize, System.Drawing.FontStyle __FontStyle, System.Drawing.Size __Size)
        {
            int functionReturnValue = 0;
            try
            {
                if (__String == null | __String == string.Empty) return functionReturnValue;

                string s1 = default(string);
                if ((__FontName == null)) __FontName = "Tahoma";

                if (__String.Length >= 0 & __String.Length <= 100)
                {
                    s1 = __String;
                }
                else if (__String.Length >= 101 & __String.Length <= 200)
                {
                    s1 = __String.PadRight((__String.Length + __FontSize) > 6 ? 20 : 10, System.Convert.ToChar("0"));
                }
                else if (__String.Length >= 201 & __String.Length <= 300)
                {
                    s1 = __String.PadRight((__String.Length + __FontSize) > 6 ? 40 : 20, System.Convert.ToChar("0"));
                }
                else if (__String.Length >= 301 & __String.Length <= 400)
                {
                    s1 = __String.PadRight((__String.Length + __FontSize) > 6 ? 60 : 30, System.Convert.ToChar("0"));
                }
                else if (__String.Length >= 401 & __String.Length <= 500)
                {
                    s1 = __String.PadRight((__String.Length + __FontSize) > 6 ? 80 : 40, System.Convert.ToChar("0"));
                }
                else if (__String.Length >= 501 & __String.Length <= 600)
                {
                    s1 = __String.PadRight((__String.Length + __FontSize) > 6 ? 100 : 50, System.Convert.ToChar("0"));
                }
                else if (__String.Length >= 601 & __String.Length <= 700)
                {
                    s1 = __String.PadRight((__String.Length + __FontSize) > 6 ? 120 : 60, System.Convert.ToChar("0"));
                }
                else if (__String.Length >= 701 & __String.Length <= 800)
                {
                    s1 = __String.PadRight((__String.Length + __FontSize) > 6 ? 140 : 70, System.Convert.ToChar("0"));
                }
                else if (__String.Length >= 801 & __String.Length <= 900)
                {
                    s1 = __String.PadRight((__String.Length + __FontSize) > 6 ? 160 : 80, System.Convert.ToChar("0"));
                }
                else if (__String.Length >= 901 & __String.Length <= 1000)
                {
                    s1 = __String.PadRight((__String.Length + __FontSize) > 6 ? 180 : 90, System.Convert.ToChar("0"));
                }
                else
                {
                    s1 = __String.PadRight((__String.Length + __FontSize) > 6 ? 200 : 100, System.Convert.ToChar("0"));
                }

                using (Font f = new Font(__FontName, __FontSize + 1, __FontStyle))
                {
                    using (Bitmap b = new Bitmap(1, 1))
                    {
                        using (Graphics g = Graphics.FromImage(b))
                        {
                            SizeF size = default(SizeF);
                            size = g.MeasureString(s1, f);
                            int w = System.Convert.ToInt32(Math.Ceiling((size.Width + 1) / __Size.Width));
                            int y = System.Convert.ToInt32((__Size.Height / 2 - w * size.Height) / 2);
                            return System.Convert.ToInt32(__Size.Height / 2 - 1 - y * 2) + 2;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        public static int CalculateCharactersCanFit(string __String, string __FontName, int __FontSize, FontStyle __FontStyle, Size __Size, Graphics g)
        {
            int functionReturnValue = 0;
            try
            {

                if (__String == null | __String == string.Empty) return functionReturnValue;

                string s1 = null;

                SizeF s2 = SizeF.Empty;
                int CI = 1;

                using (Font f = new Font(__FontName, __FontSize, __FontStyle))
                while (true)
                {
                    s1 = Left(__String, CI);
                    s2 = g.MeasureString(s1, f);

                    if (s2.Width > (__Size.Width - 38))
                    {
                        CI -= 1;
                        break;
                    }

                    if (CI == __String.Length)
                    {
                        break;
                    }

                    CI += 1;
                }

                return CI - 0;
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
                int a = CalculateCharactersCanFit(__String, __FontName, __FontSize, __FontStyle, __Size, g);

                if (__String.Length > a)
                {
                    return __String.Substring(0, Math.Max(0, a - 3)) + "...";
                }
                else
                {
                    return __String;
                }
            }
        }

        public static string Left(string text, int length)
        {
            if (length < 0) throw new ArgumentOutOfRangeException("length", "length must be > 0");

            if (length == 0 || text.Length == 0) return "";
            if (text.Length <= length) return text;
            return text.Substring(0, length);
        }
    }
}
