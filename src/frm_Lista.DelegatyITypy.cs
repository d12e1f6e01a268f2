/*
 * Declares delegate signatures and enums nested in the partial frm_Lista form class, giving shared
 * type names for callbacks, file kinds and import modes.
 */
using System;
using System.Windows.Forms;

namespace JPK;

public partial class frm_Lista : Form
{
public delegate void Delegat(JPKdll.Functions.XmlCreationFailedEventHandler error);

public enum TypyPlikow
{
  UPO,
  XML,
  ZaszyfrowanyAES,
  InitUpload,
}

public enum TypyJPK
{
  JPK_VAT,
  JPK_FA,
  JPK_MAG,
  JPK_KR,
  JPK_V7,
  VAT_UE,
}

private enum e_TypImportu
{
  Zwykly_XML,
  Incadea,
}

public enum Typ_JPK_V7
{
  M,
  K,
  /// <summary>
  /// M and K take 0 and 1, while M2 and K2 are set to 3 and 4, so the value 2 matches no member.
  /// </summary>
  M2 = 3,
  K2 = 4,
}

public delegate void DelegatImportZXml(string Okres, string Nadawca, string Oddzial, string Rok);

public delegate void FindPrzedzialDatDelegate(DateTime DOd, DateTime DDo);

public delegate void FindTextDelegate(string sTekst, string s1, bool bDokladne);

public delegate void DodajDoLogu(string info, int status);

public delegate void MyDelegat(int idRec, string sDoZrobienia, string sParametr);
}
