/*
 * Static helpers that convert between .NET values and the strings stored in the database: S/N
 * booleans, numbers and dates in the current culture, and nine-character folios made of a
 * three-character series and a six-digit number. StrToFolio builds the padded stored form,
 * FolioToStr strips it back for display, and SigFolio increments the stored form.
 */
using System;
using System.Linq;

namespace HgComun.Conversiones
{
    /// <summary>
    /// Provee de métodos para convertir los tipos de datos del lenguaje a un tipo de dato del motor de BD.
    /// </summary>
    public static class HgDataToStr
    {
        public static string BoolToStr(bool pValor)
        {
            string res;
            if (pValor)
                res = "S";
            else
                res = "N";
            return res;
        }

        public static bool StrToBool(string pValor)
        {
            bool res;
            // The check is case-sensitive, so anything other than exactly S or N throws
            // ApplicationException, including null and lowercase letters.
            if (pValor == "S")
                res = true;
            else if (pValor == "N")
                res = false;
            else
                throw new ApplicationException("Sólo se aceptan los valores 'S' y 'N'.");
            return res;
        }
        
        public static string IntToStr(int pValor)
        {
            return pValor.ToString();
        }

        public static int StrToInt(string pValor)
        {
            return int.Parse(pValor);
        }

        public static string DateTimeToStr(DateTime pValor)
        {
            // Uses the current culture's default pattern, which DateTime.Parse in StrToDateTime
            // reads under the same culture.
            return pValor.ToString();
        }

        public static DateTime StrToDateTime(string pValor)
        {
            DateTime res;
            // A database null turns into an empty string through ToString, so it maps to
            // DateTime.MinValue instead of throwing.
            if (pValor == "")
                res = DateTime.MinValue;
            else
                res = DateTime.Parse(pValor);
            return res;
        }

        public static string DateToStr(DateTime pValor)
        {
            return pValor.ToString("dd/MM/yyyy");
        }

        public static string FloatToStr(float pValor)
        {
            return pValor.ToString();
        }

        public static float StrToFloat(string pValor)
        {
            return float.Parse(pValor);
        }

        public static string FolioToStr(string pFolio)
        {
            int lon = pFolio.Length;
            if (lon == 0)
                return string.Empty;

            // Only the empty string or exactly nine characters are accepted.
            if (lon != 9)
                throw new ApplicationException("La longitud del Folio justificado debe de " +
                    "ser de 9 caracteres.");

            // Example: "A00000123" gives the series "A00" trimmed to "A" and the number "000123"
            // trimmed to "123", so the result is "A123"; a number of all zeros becomes empty.
            string serie = pFolio.Substring(0, 3);
            serie = serie.TrimEnd('0');

            string numFolio = pFolio.Substring(3, 6);
            numFolio = numFolio.TrimStart('0');

            return serie + numFolio;
        }

        /// <summary>
        /// Expects the nine-character stored form, e.g. "A00000123" becomes "A00000124".
        /// </summary>
        public static string SigFolio(string Folio)
        {
            string serie = Folio.Substring(0, 3);
            string numFolio = Folio.Substring(3, 6);
            return serie + (int.Parse(numFolio) + 1).ToString().PadLeft(6, '0');
        }

        public static string StrToFolio(string pString)
        {
            // '@' counts as a zero digit before the length is checked.
            pString = pString.Replace('@', '0');

            int lon = pString.Length;
            if (lon == 0)
                return string.Empty;

            if (lon > 9)
                throw new ApplicationException("La longitud del Folio no debe " +
                    "ser mayor a 9 caracteres.");

            // The prefix is every leading non-digit character; everything after it is the number
            // part.
            string prefijo = new string(pString.TakeWhile((caracter) => !Char.IsDigit(caracter)).ToArray());
            string numFolio;
            if (prefijo.Length == 0)
            {
                numFolio = pString.Substring(0);
            }
            else
            {
                numFolio = pString.Substring(prefijo.Length);
            }
            // Left-pads the number to a total of nine characters, e.g. "A123" gives "A" plus
            // "00000123", which makes "A00000123".
            if (prefijo.Length + numFolio.Length < 9)
                numFolio = numFolio.PadLeft((9 - prefijo.Length), '0');
            return prefijo + numFolio;
        }
    }
}
