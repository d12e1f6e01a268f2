// Stand-in for the Ministry of Finance JPK gateway (https://[test-]e-dokumenty.mf.gov.pl/api/Storage/)
// and for the Azure blob storage it hands out (https://taxdocumentstorageNN.blob.core.windows.net/).
// InitUploadSigned checks the XML signature of the InitUpload, decrypts its AES key with the
// gateway's own RSA key and opens an upload under a new reference number; blob PUTs store the
// parts; FinishUpload checks sizes, MD5, decrypts, unzips and checks the SHA-256 of the document;
// Status answers with a UPO built from what was received. setup.sh makes the certificates and
// points the host names at 127.0.0.1.
// Run (as root, port 443): dotnet run --project stubs/Bramka [-- <certs folder> <data folder>]
// (dotnet run starts it in stubs/Bramka: defaults certs/ there and <temp>/bramka for the data).
using System.IO.Compression;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Xml;
using System.Xml.Linq;

const string NsMF = "http://e-dokumenty.mf.gov.pl";
const int CzasSesji = 900;
string katalogCert = args.Length > 0 ? args[0] : "certs";
string katalogDanych = Path.GetFullPath(args.Length > 1 ? args[1] : Path.Combine(Path.GetTempPath(), "bramka"));
Directory.CreateDirectory(katalogDanych);

var certSerwera = X509Certificate2.CreateFromPemFile(Path.Combine(katalogCert, "serwer.pem"), Path.Combine(katalogCert, "serwer.key"));
var kluczBramki = RSA.Create();
kluczBramki.ImportFromPem(File.ReadAllText(Path.Combine(katalogCert, "klucz_mf.key")));
// The blob hosts handed out are the ones the server certificate names.
string[] hostyBlob = certSerwera.Extensions.OfType<X509SubjectAlternativeNameExtension>()
    .SelectMany(e => e.EnumerateDnsNames()).Where(n => n.StartsWith("taxdocumentstorage")).ToArray();
if (hostyBlob.Length == 0)
    throw new InvalidOperationException("The server certificate names no taxdocumentstorage*.blob.core.windows.net host.");
byte[] sekretSas = RandomNumberGenerator.GetBytes(32);
var json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

var builder = WebApplication.CreateBuilder();
builder.Logging.SetMinimumLevel(LogLevel.Warning);
builder.WebHost.ConfigureKestrel(k =>
{
    k.Limits.MaxRequestBodySize = null;
    k.Listen(IPAddress.Loopback, 443, o => o.UseHttps(certSerwera));
});
var app = builder.Build();
app.Use(async (ctx, next) =>
{
    await next();
    Console.WriteLine($"{DateTime.Now:HH:mm:ss} {ctx.Request.Method} {ctx.Request.Host}{ctx.Request.Path} -> {ctx.Response.StatusCode}");
});

app.MapPost("/api/Storage/InitUploadSigned", async (HttpRequest req) =>
{
    var ms = new MemoryStream();
    await req.Body.CopyToAsync(ms);
    var doc = new XmlDocument { PreserveWhitespace = true, XmlResolver = null };
    Sesja s;
    try
    {
        doc.Load(new MemoryStream(ms.ToArray()));
        SprawdzPodpis(doc, req.Query["enableValidateQualifiedSignature"] != "false");
        s = CzytajInitUpload(doc);
    }
    catch (Exception e) when (e is BladBramki or XmlException or FormatException or OverflowException)
    {
        return Blad(400, e.Message);
    }
    string nr = Guid.NewGuid().ToString("N");
    string katalog = Path.Combine(katalogDanych, nr);
    Directory.CreateDirectory(katalog);
    File.WriteAllBytes(Path.Combine(katalog, "InitUpload.xml"), ms.ToArray());
    foreach (var p in s.Pliki)
        p.Blob = Guid.NewGuid().ToString("N");
    File.WriteAllLines(Path.Combine(katalog, "bloby.txt"), s.Pliki.Select(p => p.Nr + "\t" + p.Blob));
    string host = hostyBlob[RandomNumberGenerator.GetInt32(hostyBlob.Length)];
    string wygasa = DateTime.UtcNow.AddSeconds(CzasSesji).ToString("yyyy-MM-ddTHH:mm:ssZ");
    // Property order and the unescaped '&' matter: the program scrapes this text (BlobName,
    // FileName, ... Url ending with the SAS, then Method).
    return Results.Json(new
    {
        ReferenceNumber = nr,
        TimeoutInSec = CzasSesji,
        RequestToUploadFileList = s.Pliki.Select(p => new
        {
            BlobName = p.Blob,
            FileName = p.Nazwa,
            Url = $"https://{host}/{nr}/{p.Blob}?sv=2019-02-02&sr=b&sp=w&se={Uri.EscapeDataString(wygasa)}&sig={Sas(nr, p.Blob, wygasa)}",
            Method = "PUT",
            HeaderList = new[] { new { Key = "x-ms-blob-type", Value = "BlockBlob" } }
        })
    }, json);
});

// Blob storage: Put Blob, Put Block, Put Block List into <data>/<ref>/<blob>.
app.MapPut("/{nr}/{blob}", async (HttpContext ctx, string nr, string blob) =>
{
    var req = ctx.Request;
    if (!req.Host.Host.StartsWith("taxdocumentstorage"))
        return Results.NotFound();
    string wygasa = req.Query["se"], sig = req.Query["sig"], comp = req.Query["comp"];
    // Only sp, sig and se are checked; sv and sr are ignored here, while Azure includes them in
    // what it signs.
    if (req.Query["sp"] != "w" || sig != Sas(nr, blob, wygasa)
        || !DateTime.TryParse(wygasa, null, System.Globalization.DateTimeStyles.AdjustToUniversal, out var koniec) || koniec < DateTime.UtcNow)
        return BladAzure(403, "AuthenticationFailed", "Server failed to authenticate the request (SAS signature or expiry).");
    var s = Wczytaj(nr);
    if (s == null || !s.Pliki.Any(p => p.Blob == blob))
        return BladAzure(404, "BlobNotFound", "The specified blob does not exist.");
    var ms = new MemoryStream();
    await req.Body.CopyToAsync(ms);
    byte[] dane = ms.ToArray();
    string md5 = req.Headers["Content-MD5"];
    if (!string.IsNullOrEmpty(md5) && md5 != Convert.ToBase64String(MD5.HashData(dane)))
        return BladAzure(400, "Md5Mismatch", "The MD5 value specified in the request did not match the MD5 value calculated by the server.");
    string plik = Path.Combine(s.Katalog, blob);
    if (comp == "block")
    {
        // Block ids are not required to share one length, as Azure requires within one blob.
        File.WriteAllBytes(plik + ".blok." + Convert.ToHexString(Convert.FromBase64String(req.Query["blockid"])), dane);
    }
    else if (comp == "blocklist")
    {
        var calosc = new MemoryStream();
        XDocument lista;
        try
        {
            lista = XDocument.Load(new MemoryStream(dane));
        }
        catch (XmlException)
        {
            return BladAzure(400, "InvalidXmlDocument", "The block list is not valid XML.");
        }
        // Every child element is taken as a stored block whatever its name (Latest, Committed or
        // Uncommitted), and the block files are deleted after the commit, unlike Azure, which
        // keeps committed blocks for reuse in a later block list.
        foreach (var b in lista.Root.Elements())
        {
            string blok = plik + ".blok." + Convert.ToHexString(Convert.FromBase64String(b.Value));
            if (!File.Exists(blok))
                return BladAzure(400, "InvalidBlockList", "The specified block list is invalid.");
            calosc.Write(File.ReadAllBytes(blok));
        }
        File.WriteAllBytes(plik, calosc.ToArray());
        foreach (var blok in Directory.GetFiles(s.Katalog, blob + ".blok.*"))
            File.Delete(blok);
    }
    else
    {
        if (req.Headers["x-ms-blob-type"] != "BlockBlob")
            return BladAzure(400, "InvalidHeaderValue", "x-ms-blob-type must be BlockBlob.");
        File.WriteAllBytes(plik, dane);
    }
    var h = ctx.Response.Headers;
    h.ETag = $"\"0x{DateTime.UtcNow.Ticks:X}\"";
    h.LastModified = DateTime.UtcNow.ToString("R");
    h["x-ms-request-id"] = Guid.NewGuid().ToString();
    h["x-ms-version"] = req.Headers["x-ms-version"].ToString();
    h["x-ms-request-server-encrypted"] = "false";
    if (comp != "block")
        h["Content-MD5"] = Convert.ToBase64String(MD5.HashData(File.ReadAllBytes(plik)));
    return Results.StatusCode(201);
});

app.MapPost("/api/Storage/FinishUpload", async (HttpRequest req) =>
{
    string nr;
    List<string> bloby;
    try
    {
        using var zadanie = await JsonDocument.ParseAsync(req.Body);
        nr = zadanie.RootElement.GetProperty("ReferenceNumber").GetString();
        // The program sends one element holding the comma-joined names.
        bloby = zadanie.RootElement.GetProperty("AzureBlobNameList").EnumerateArray()
            .SelectMany(e => e.GetString().Split(',', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries)).ToList();
    }
    catch (Exception e) when (e is JsonException or KeyNotFoundException or InvalidOperationException)
    {
        return Blad(400, "Niepoprawne żądanie FinishUpload: " + e.Message);
    }
    var s = Wczytaj(nr);
    if (s == null)
        return Blad(400, $"Nieznany numer referencyjny {nr}.");
    if (File.Exists(Path.Combine(s.Katalog, "UPO.xml")) || File.Exists(Path.Combine(s.Katalog, "blad.txt")))
        return Blad(400, $"Wysyłka {nr} została już zakończona.");
    foreach (var b in bloby.Where(b => !s.Pliki.Any(p => p.Blob == b)))
        return Blad(400, $"Blob {b} nie należy do wysyłki {nr}.");
    foreach (var p in s.Pliki)
    {
        if (!bloby.Contains(p.Blob))
            return Blad(400, $"Brak bloba {p.Blob} ({p.Nazwa}) na liście AzureBlobNameList.");
        if (!File.Exists(Path.Combine(s.Katalog, p.Blob)))
            return Blad(400, $"Plik {p.Nazwa} (blob {p.Blob}) nie został przesłany.");
    }
    // The check runs inside FinishUpload and covers only sizes, hashes, decryption and the ZIP,
    // with no schema validation as the real gateway performs, so Status goes from 120 straight to
    // 200 or 408.
    string blad = Sprawdz(s, out byte[] xml);
    if (blad != null)
    {
        File.WriteAllText(Path.Combine(s.Katalog, "blad.txt"), blad);
        return Blad(400, blad);
    }
    File.WriteAllText(Path.Combine(s.Katalog, "UPO.xml"), Upo(s, xml));
    return Results.Ok();
});

app.MapGet("/api/Storage/Status/{nr}", (string nr) =>
{
    var s = Wczytaj(nr);
    string upo = s == null ? null : Path.Combine(s.Katalog, "UPO.xml"), blad = s == null ? null : Path.Combine(s.Katalog, "blad.txt");
    var (kod, opis, szczegoly, tresc) =
        s == null ? (404, "Nie znaleziono wysyłki o podanym numerze referencyjnym.", nr, "")
        : File.Exists(upo) ? (200, "Przetwarzanie dokumentu zakończone poprawnie, pobierz UPO.", "", File.ReadAllText(upo))
        : File.Exists(blad) ? (408, "Dokument zawiera błędy uniemożliwiające jego przetworzenie.", File.ReadAllText(blad), "")
        : (120, "Sesja wysyłki jest aktywna, oczekiwanie na zakończenie przesyłania (FinishUpload).", "", "");
    return Results.Json(new { Code = kod, Description = opis, Details = szczegoly, UPO = tresc, Timestamp = DateTime.Now }, json);
});

app.Lifetime.ApplicationStarted.Register(() => Console.WriteLine($"Bramka: https://127.0.0.1:443 ({string.Join(", ", certSerwera.Extensions.OfType<X509SubjectAlternativeNameExtension>().SelectMany(e => e.EnumerateDnsNames()))}), dane: {katalogDanych}"));
app.Run();

IResult Blad(int kod, string tekst) => Results.Json(new { Code = kod, Message = tekst }, json, statusCode: kod);

IResult BladAzure(int status, string kod, string tekst) => Results.Text(
    new XElement("Error", new XElement("Code", kod), new XElement("Message", tekst)).ToString(), "application/xml", Encoding.UTF8, status);

// The signature is lowercase hex of an HMAC over reference, blob, permission and expiry with a key
// drawn at each start, unlike Azure, whose SAS signature is base64 over its own string-to-sign;
// URLs from an earlier run of this stub get 403.
string Sas(string nr, string blob, string wygasa) =>
    Convert.ToHexString(HMACSHA256.HashData(sekretSas, Encoding.UTF8.GetBytes($"{nr}/{blob}\nw\n{wygasa}"))).ToLowerInvariant();

void SprawdzPodpis(XmlDocument doc, bool kwalifikowany)
{
    var podpisy = doc.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl);
    if (podpisy.Count == 0)
        throw new BladBramki("Dokument InitUpload nie jest podpisany (brak elementu ds:Signature).");
    var sx = new SignedXml(doc);
    sx.LoadXml((XmlElement)podpisy[0]);
    // The program signs with an XPath transform (not(ancestor-or-self::ds:Signature)), which
    // SignedXml refuses unless it is named safe.
    sx.SafeCanonicalizationMethods.Add(SignedXml.XmlDsigXPathTransformUrl);
    var cert = sx.KeyInfo.OfType<KeyInfoX509Data>().SelectMany(d => d.Certificates.OfType<X509Certificate2>()).FirstOrDefault();
    if (cert == null)
        throw new BladBramki("Podpis nie zawiera certyfikatu (KeyInfo/X509Data).");
    if (!sx.SignedInfo.References.OfType<Reference>().Any(r => r.Uri == ""))
        throw new BladBramki("Podpis nie obejmuje całego dokumentu InitUpload (brak referencji URI=\"\").");
    if (!sx.CheckSignature(cert, true))
        throw new BladBramki("Podpis dokumentu InitUpload jest nieprawidłowy.");
    if (kwalifikowany)
    {
        using var lancuch = new X509Chain();
        // Passing needs only a chain to a root trusted on this machine, with revocation unchecked;
        // whether the certificate is qualified is not examined, whereas the real gateway requires
        // a qualified certificate.
        lancuch.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
        if (!lancuch.Build(cert))
            throw new BladBramki("Podpis nie jest kwalifikowany: certyfikat " + cert.Subject + " nie pochodzi od zaufanego wystawcy.");
    }
}

Sesja CzytajInitUpload(XmlDocument doc)
{
    var ns = new XmlNamespaceManager(doc.NameTable);
    ns.AddNamespace("m", NsMF);
    string W(XmlNode wezel, string xp) => wezel.SelectSingleNode(xp, ns)?.InnerText.Trim()
        ?? throw new BladBramki("Brak elementu " + xp.Replace("m:", "") + " w dokumencie InitUpload.");
    var root = doc.DocumentElement;
    if (root.LocalName != "InitUpload" || root.NamespaceURI != NsMF)
        throw new BladBramki("To nie jest dokument InitUpload (" + NsMF + ").");
    if (W(root, "m:DocumentType") != "JPK")
        throw new BladBramki("Nieobsługiwany DocumentType: " + W(root, "m:DocumentType"));
    var dok = root.SelectSingleNode("m:DocumentList/m:Document", ns) ?? throw new BladBramki("Brak elementu DocumentList/Document.");
    var kod = (XmlElement)dok.SelectSingleNode("m:FormCode", ns) ?? throw new BladBramki("Brak elementu FormCode.");
    var s = new Sesja
    {
        KodFormularza = kod.InnerText.Trim(),
        KodSystemowy = kod.GetAttribute("systemCode"),
        WersjaSchemy = kod.GetAttribute("schemaVersion"),
        NazwaDokumentu = W(dok, "m:FileName"),
        RozmiarDokumentu = long.Parse(W(dok, "m:ContentLength")),
        SkrotDokumentu = W(dok, "m:HashValue")
    };
    try
    {
        s.Klucz = kluczBramki.Decrypt(Convert.FromBase64String(W(root, "m:EncryptionKey")), RSAEncryptionPadding.Pkcs1);
        s.IV = Convert.FromBase64String(W(dok, "m:FileSignatureList/m:Encryption/m:AES/m:IV"));
    }
    catch (CryptographicException e)
    {
        throw new BladBramki("Nie można odszyfrować klucza EncryptionKey kluczem bramki: " + e.Message);
    }
    if (s.Klucz.Length != 32 || s.IV.Length != 16)
        throw new BladBramki("Klucz AES musi mieć 256 bitów, a wektor IV 16 bajtów.");
    foreach (XmlNode p in dok.SelectNodes("m:FileSignatureList/m:FileSignature", ns))
        s.Pliki.Add(new Plik(int.Parse(W(p, "m:OrdinalNumber")), W(p, "m:FileName"), long.Parse(W(p, "m:ContentLength")), W(p, "m:HashValue")));
    if (s.Pliki.Count == 0)
        throw new BladBramki("Brak elementów FileSignature.");
    s.Pliki.Sort((a, b) => a.Nr.CompareTo(b.Nr));
    return s;
}

// An upload is read back from its folder on every request, so the server keeps no state in memory.
Sesja Wczytaj(string nr)
{
    if (!Guid.TryParseExact(nr, "N", out _) || !File.Exists(Path.Combine(katalogDanych, nr, "bloby.txt")))
        return null;
    var doc = new XmlDocument { PreserveWhitespace = true, XmlResolver = null };
    doc.Load(Path.Combine(katalogDanych, nr, "InitUpload.xml"));
    var s = CzytajInitUpload(doc);
    s.Nr = nr;
    s.Katalog = Path.Combine(katalogDanych, nr);
    foreach (var wiersz in File.ReadAllLines(Path.Combine(s.Katalog, "bloby.txt")))
        s.Pliki.First(p => p.Nr == int.Parse(wiersz.Split('\t')[0])).Blob = wiersz.Split('\t')[1];
    return s;
}

string Sprawdz(Sesja s, out byte[] xml)
{
    xml = null;
    var zip = new MemoryStream();
    using var aes = Aes.Create();
    aes.Key = s.Klucz;
    foreach (var p in s.Pliki)
    {
        byte[] dane = File.ReadAllBytes(Path.Combine(s.Katalog, p.Blob));
        if (dane.Length != p.Rozmiar)
            return $"Rozmiar pliku {p.Nazwa} ({dane.Length} B) nie zgadza się z InitUpload ({p.Rozmiar} B).";
        if (Convert.ToBase64String(MD5.HashData(dane)) != p.Md5)
            return $"Skrót MD5 pliku {p.Nazwa} nie zgadza się z InitUpload.";
        try
        {
            zip.Write(aes.DecryptCbc(dane, s.IV, PaddingMode.PKCS7));
        }
        catch (CryptographicException)
        {
            return $"Nie można odszyfrować pliku {p.Nazwa} kluczem i wektorem IV z InitUpload.";
        }
    }
    try
    {
        zip.Position = 0;
        using var archiwum = new ZipArchive(zip);
        var wpis = archiwum.Entries.FirstOrDefault(e => e.Name == s.NazwaDokumentu) ?? archiwum.Entries.FirstOrDefault();
        if (wpis == null)
            return "Archiwum ZIP jest puste.";
        using var tresc = new MemoryStream();
        using (var st = wpis.Open())
            st.CopyTo(tresc);
        xml = tresc.ToArray();
    }
    catch (InvalidDataException e)
    {
        return "Odszyfrowane dane nie są poprawnym archiwum ZIP: " + e.Message;
    }
    if (xml.Length != s.RozmiarDokumentu)
        return $"Rozmiar dokumentu {s.NazwaDokumentu} ({xml.Length} B) nie zgadza się z InitUpload ({s.RozmiarDokumentu} B).";
    if (Convert.ToBase64String(SHA256.HashData(xml)) != s.SkrotDokumentu)
        return $"Skrót SHA-256 dokumentu {s.NazwaDokumentu} nie zgadza się z InitUpload.";
    return null;
}

string Upo(Sesja s, byte[] xml)
{
    string nip = null;
    try
    {
        nip = XDocument.Load(new MemoryStream(xml)).Descendants().FirstOrDefault(e => e.Name.LocalName == "NIP")?.Value;
    }
    catch (XmlException) { }
    // This UPO carries no signature, unlike the one the real gateway issues, which the Ministry
    // signs.
    var upo = new XElement("Potwierdzenie", new XAttribute("wersjaSchemy", "1-0E"),
        new XElement("NazwaPodmiotuPrzyjmujacego", "Ministerstwo Finansów (bramka zastępcza)"),
        new XElement("NumerReferencyjny", s.Nr),
        new XElement("KodFormularza", new XAttribute("kodSystemowy", s.KodSystemowy), new XAttribute("wersjaSchemy", s.WersjaSchemy), s.KodFormularza),
        nip == null ? null : new XElement("NIP", nip),
        new XElement("NazwaPlikuDokumentu", s.NazwaDokumentu),
        new XElement("RozmiarDokumentu", s.RozmiarDokumentu),
        new XElement("SkrotDokumentu", new XAttribute("algorytm", "SHA-256"), s.SkrotDokumentu),
        new XElement("Pliki", s.Pliki.Select(p => new XElement("Plik",
            new XElement("NazwaPliku", p.Nazwa), new XElement("Rozmiar", p.Rozmiar), new XElement("SkrotMD5", p.Md5)))),
        new XElement("DataWplyniecia", File.GetLastWriteTime(Path.Combine(s.Katalog, "InitUpload.xml")).ToString("yyyy-MM-ddTHH:mm:ss")),
        new XElement("StempelCzasu", DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss")));
    return "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n" + upo;
}

class Plik(int nr, string nazwa, long rozmiar, string md5)
{
    public int Nr = nr;
    public string Nazwa = nazwa, Md5 = md5, Blob;
    public long Rozmiar = rozmiar;
}

class Sesja
{
    public string Nr, Katalog, KodFormularza, KodSystemowy, WersjaSchemy, NazwaDokumentu, SkrotDokumentu;
    public long RozmiarDokumentu;
    public byte[] Klucz, IV;
    public List<Plik> Pliki = new();
}

class BladBramki(string tekst) : Exception(tekst);
