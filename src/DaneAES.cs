namespace JPK
{
    /// <summary>
    /// Wynik kroku AES (GenerowaniePlikow.GenerujZaszyfrowanyAES): gdzie leżą pliki i z czego
    /// GenerujInitUpload buduje dokument InitUpload. Zaszyfrowany plik to sciezkaZip + ".aes",
    /// wektor IV leży obok w sciezkaZip + ".IV" (tak jak czyta go deszyfrujArchiwum).
    /// </summary>
    public class DaneAES
    {
        public string sciezkaXml;
        public string sciezkaZip;

        //klucz AES-256 (32 bajty) i wektor inicjujący (16 bajtów)
        public byte[] kluczAES;
        public byte[] wektorIV;

        //plik XML przed spakowaniem: rozmiar i SHA-256 w Base64
        public long rozmiarXml;
        public string skrotSHA256Xml;

        //plik .aes: rozmiar i MD5 w Base64
        public long rozmiarAES;
        public string skrotMD5AES;
    }
}
