using System;
using System.Security.Cryptography;
using System.Text;

namespace JPK
{
    /// <summary>
    /// Odszyfrowanie dat licencji (tbl_Wersja.DataWaznosciLicencji, tbl_licencje.Data_Lic_Z_Pliku) kluczem
    /// prywatnym programu. Klucz nie jest dołączony do źródeł, więc bez niego każdy tekst daje "".
    /// </summary>
    public static class KodowanieRSA
    {
        // Klucz prywatny RSA (XML RSAKeyValue) – nie jest dostarczany.
        private static readonly string KluczPrywatny = "";

        /// <summary>
        /// Tekst Base64 zaszyfrowany RSA (PKCS#1 v1.5) na tekst UTF-8; brak klucza, pusty tekst albo tekst,
        /// którego nie da się odszyfrować, daje "".
        /// </summary>
        public static string RSADecrypt(string zaszyfrowany)
        {
            if (string.IsNullOrEmpty(KluczPrywatny) || string.IsNullOrEmpty(zaszyfrowany)) return "";
            try
            {
                using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
                {
                    rsa.FromXmlString(KluczPrywatny);
                    return Encoding.UTF8.GetString(rsa.Decrypt(Convert.FromBase64String(zaszyfrowany.Trim()), false));
                }
            }
            catch (Exception)
            {
                return "";
            }
        }
    }
}
