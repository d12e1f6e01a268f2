<?xml version="1.0" encoding="UTF-8"?>
<!-- UPO (Potwierdzenie) → HTML; loaded by frm_Lista.pobierzUPOiZapisz from the working directory. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="UTF-8" indent="yes"/>
  <xsl:template match="/Potwierdzenie">
    <html>
      <head><title>Urzędowe Poświadczenie Odbioru</title></head>
      <body style="font-family: sans-serif">
        <h2>Urzędowe Poświadczenie Odbioru dokumentu elektronicznego</h2>
        <table border="1" cellspacing="0" cellpadding="4">
          <tr><td>Podmiot przyjmujący</td><td><xsl:value-of select="NazwaPodmiotuPrzyjmujacego"/></td></tr>
          <tr><td>Numer referencyjny</td><td><xsl:value-of select="NumerReferencyjny"/></td></tr>
          <tr><td>Formularz</td><td><xsl:value-of select="KodFormularza"/> (<xsl:value-of select="KodFormularza/@kodSystemowy"/>, wersja schemy <xsl:value-of select="KodFormularza/@wersjaSchemy"/>)</td></tr>
          <tr><td>NIP</td><td><xsl:value-of select="NIP"/></td></tr>
          <tr><td>Dokument</td><td><xsl:value-of select="NazwaPlikuDokumentu"/>, <xsl:value-of select="RozmiarDokumentu"/> B</td></tr>
          <tr><td>Skrót dokumentu (<xsl:value-of select="SkrotDokumentu/@algorytm"/>)</td><td><xsl:value-of select="SkrotDokumentu"/></td></tr>
          <tr><td>Data wpłynięcia</td><td><xsl:value-of select="DataWplyniecia"/></td></tr>
          <tr><td>Stempel czasu</td><td><xsl:value-of select="StempelCzasu"/></td></tr>
        </table>
        <h3>Przesłane pliki</h3>
        <table border="1" cellspacing="0" cellpadding="4">
          <tr><th>Nazwa pliku</th><th>Rozmiar [B]</th><th>Skrót MD5</th></tr>
          <xsl:for-each select="Pliki/Plik">
            <tr><td><xsl:value-of select="NazwaPliku"/></td><td><xsl:value-of select="Rozmiar"/></td><td><xsl:value-of select="SkrotMD5"/></td></tr>
          </xsl:for-each>
        </table>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
