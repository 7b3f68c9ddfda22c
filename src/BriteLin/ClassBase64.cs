using System;
using System.Text;

namespace BriteLin
{
    /// <summary>Base64 dei testi UTF-8, con l'alfabeto adatto agli URL ('-' e '_')</summary>
    class ClassBase64
    {
        public string Encode(string Testo)
        {
            if (Testo == null)
            {
                return "";
            }
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(Testo)).Replace('+', '-').Replace('/', '_');
        }

        public string Decode(string Testo)
        {
            if (Testo == null)
            {
                return "";
            }
            try
            {
                string Base64 = Testo.Trim().Replace('-', '+').Replace('_', '/');
                Base64 = Base64.PadRight(Base64.Length + (4 - Base64.Length % 4) % 4, '=');
                byte[] Bytes = Convert.FromBase64String(Base64);
                return Encoding.UTF8.GetString(Bytes, 0, Bytes.Length);
            }
            catch (FormatException)
            {
                return Testo;
            }
        }
    }
}
