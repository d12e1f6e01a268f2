/*
 * Prepares files for packaging with independent static helpers. It creates a random 256-bit AES
 * key and a 16-byte initialization vector, computes SHA-256 and Base64 MD5 digests, compresses one
 * file into a single Deflate zip, and splits a zip into numbered parts whose size is given in
 * megabytes. Kompresuj writes the input path plus .zip, while PodzielArchiwum reads
 * folder\name.zip and writes name.zip.001, .002 and so on beside it.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Xml.Schema;
using Ionic.Zip;

namespace JPK
{
    internal class PrzygotowanieJPK
    {

        #region GeneratorOpenSSL

        /// <summary>
        /// Returns a newly generated random 32-byte AES key, and no hashing takes place.
        /// </summary>
        public static byte[] GenerujKluczSHA()
        {
            AesCryptoServiceProvider aesCryptoServiceProvider = new AesCryptoServiceProvider();
            aesCryptoServiceProvider.KeySize = 256;
            aesCryptoServiceProvider.GenerateKey();
            byte[] array = aesCryptoServiceProvider.Key;
            return array;
        }

        /// <summary>
        /// Sixteen bytes equals the AES block size, and they come from the cryptographic random
        /// generator.
        /// </summary>
        public static byte[] GenerujWektorInicjujacy()
        {
            byte[] array = new byte[16];
            new RNGCryptoServiceProvider().GetBytes(array);
            return array;
        }

        /// <summary>
        /// Returns the 32-byte SHA-256 digest of the given bytes.
        /// </summary>
        public static byte[] FunkcjaSkrotuSHA(byte[] SHA)
        {
            SHA256 sHA = SHA256.Create();
            byte[] hash = sHA.ComputeHash(SHA);
            return hash;
        }

        /// <summary>
        /// Loads the whole file into memory and returns its 16-byte MD5 digest as a 24-character
        /// Base64 string.
        /// </summary>
        public static string FunkcjaSkrotuMD5(string aesFilePath)
        {
            using (MD5 mD = MD5.Create())
            {
                byte[] hash = mD.ComputeHash(File.ReadAllBytes(aesFilePath));
                return Convert.ToBase64String(hash);
            }
        }

        #endregion

        #region Kompresja

        public static string Kompresuj(string sInputFile, string sIdNaglowka)
        {
            string text = sInputFile + ".zip";
            using (ZipFile zipFile = new ZipFile())
            {
                zipFile.CompressionMethod = CompressionMethod.Deflate;
                // Zip64 extensions are written only when size or entry limits require them.
                zipFile.UseZip64WhenSaving = Zip64Option.AsNecessary;
                // A segment size of zero makes DotNetZip write the whole archive as a
                // single file.
                zipFile.MaxOutputSegmentSize = 0;
                // The empty directory name puts the entry at the archive root, so only the file
                // name is stored.
                zipFile.AddFile(sInputFile, "");
                zipFile.Save(text);
                return text;
            }
        }

        public static int PodzielArchiwum(string SciezkaZip, string NazwaPlikuKompresja, int RozmiarCzesci)
        {
            try
            {
                byte[] source = File.ReadAllBytes(SciezkaZip + "\\" + NazwaPlikuKompresja + ".zip");

                // PODZIAŁ PLIKU NA CZĘŚCI

                int liczbaBajtowCzesc = 0, liczbaBajtowWSource2 = 0, licznikCzesci = 0;

                // Each part holds RozmiarCzesci MiB minus 16 bytes. With RozmiarCzesci 1 that is
                // 1,048,560 bytes, so a 2,500,000-byte zip becomes parts 001 and 002 of that size
                // and part 003 of 402,880 bytes, and the method returns 3.
                if (source.Length > RozmiarCzesci * 1048576 - 16)
                {
                    foreach (var p in source)
                    {
                        liczbaBajtowCzesc++;
                        liczbaBajtowWSource2++;

                        if (liczbaBajtowCzesc >= (RozmiarCzesci * 1048576) - 16) //ilosc bajtow w czesci
                        {
                            licznikCzesci++;
                            byte[] dest = new byte[liczbaBajtowCzesc];
                            // The position reached so far minus one part length gives the start
                            // offset of the part just completed.
                            Buffer.BlockCopy(source, liczbaBajtowWSource2 - ((1024 * 1024 * RozmiarCzesci) - 16), dest, 0, liczbaBajtowCzesc);
                            // D3 pads the part number to three digits, as in .zip.001.
                            File.WriteAllBytes(SciezkaZip + "\\" + NazwaPlikuKompresja + ".zip." + licznikCzesci.ToString("D3"), dest);
                            liczbaBajtowCzesc = 0;
                        }
                        // At the last byte, the bytes counted since the last full part become the
                        // final part, which starts after licznikCzesci minus one full parts.
                        if (liczbaBajtowWSource2 == source.Length)  //ilosc bajtow w calym pliku
                        {
                            licznikCzesci++;
                            byte[] dest = new byte[liczbaBajtowCzesc];
                            Buffer.BlockCopy(source, (licznikCzesci - 1) * ((1024 * 1024 * RozmiarCzesci) - 16), dest, 0, liczbaBajtowCzesc);
                            File.WriteAllBytes(SciezkaZip + "\\" + NazwaPlikuKompresja + ".zip." + licznikCzesci.ToString("D3"), dest);
                        }
                    }
                }
                else
                {
                    // A zip no larger than one part is copied whole into part 001.
                    licznikCzesci++;
                    File.WriteAllBytes(SciezkaZip + "\\" + NazwaPlikuKompresja + ".zip." + licznikCzesci.ToString("D3"), source);
                }
                return licznikCzesci;
            }
            catch (Exception exp)
            {
                // Any exception is shown in a message box, and 0 is returned in place of a part
                // count.
                MessageBox.Show("Wystąpił błąd: \n " + exp.ToString());
                return 0;
            }
        }

        #endregion
    }
}
