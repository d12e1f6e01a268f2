/*
 * Imports an Excel workbook into the JPK data held by frm_Lista through three menu handlers. Each
 * handler asks for a file, opens the validation window as a progress display, calls ZaladujGUS,
 * and shows frm_DaneDoImportuZXML, which gets PobierzDaneDoImportuXML as a delegate. It then calls
 * the Przepisz reader that matches the current tp_TypJPK. When the reader returns true and
 * ZapiszArkusz succeeds, FiltrSql is set and the grid is refilled with WypelnijGridex; for JPK_FA
 * the filter is narrowed to the imported header ids. The first handler also lets the user choose
 * between two JPK_V7M layouts and sets tp_TypJPK_V7 to match, and only its second-layout path
 * recalculates the declaration for iIdNaglowkaGlobal.
 */
using System;
using System.Windows.Forms;

namespace JPK
{
    public partial class frm_Lista : Form
    {
        /// <summary>
        /// Lets the user pick a JPK_V7M layout, then runs one of two near-identical import paths.
        /// tp_TypJPK must already be set, because it alone decides which reader is called.
        /// tp_TypJPK_V7 is set here before any reader runs. If tp_TypJPK is none of JPK_V7,
        /// JPK_VAT, JPK_FA or JPK_KR, flag stays false and the import ends with the error message.
        /// </summary>
        private void mnu_WczytajDaneZExcelaTALRITIA(object sender, EventArgs e)
        {
            // The two entry texts are the only values f.ret is compared against below, so the
            // chosen text must match them exactly. Renaming an entry here without changing those
            // comparisons makes that path unreachable.
            frm_WyborCOMBO f = new frm_WyborCOMBO("Wersja pliku", new System.Collections.Generic.List<string>()
            {
                "JPK_V7M(2)",
                "JPK_V7M(1)"
            });

            // Cancel is the only dialog result that stops here; any other result goes on to the
            // string checks.
            DialogResult Result = f.ShowDialog();
            if (Result == DialogResult.Cancel)
            {
                return;
            }

            // Every path through the JPK_V7M(1) block ends in a return. So the JPK_V7M(2) check
            // further down is reached only when a different entry was chosen.
            if (f.ret == "JPK_V7M(1)")
            {
                // M marks the first layout; the JPK_V7M(2) path sets M2 instead.
                tp_TypJPK_V7 = frm_Lista.Typ_JPK_V7.M;
                // Sender and receiver are read from the global ini before the file is chosen. They
                // are passed as starting values to the header dialog for JPK_V7 and JPK_VAT only.
                string first = IniOperator.CzytajIni(BaseData.GlbalIni, "Ustawienia", "Nadawca");
                string second = IniOperator.CzytajIni(BaseData.GlbalIni, "Ustawienia", "Odbiorca");
                OpenFileDialog openFileDialog = new OpenFileDialog();
                openFileDialog.Title = "Wskaż plik do importu";
                openFileDialog.Filter = "Pliki MS Excel (*.xls)|*.xls|Pliki MS Excel (*.xlsx)|*.xlsx|Wszystkie pliki (*.*)|*.*";
                // FilterIndex is one-based, so 2 preselects the *.xlsx entry rather than *.xls.
                openFileDialog.FilterIndex = 2;
                // The result of ShowDialog is not checked. A cancelled dialog leaves FileName
                // empty, and the empty-name test below is what ends the command.
                openFileDialog.ShowDialog();
                if (openFileDialog.FileName == "")
                {
                    openFileDialog.Dispose();
                    openFileDialog = null;
                    return;
                }
                else
                {
                    // The chosen path is stored in the shared Naglowek before the validation
                    // window or any reader is used.
                    Naglowek.Sciezka = openFileDialog.FileName;
                    BaseData.WywolajOkno(BaseData.E_Okna.WalidacjaXML);
                    // The cast expects BaseData to hold a frm_Walidacja under WalidacjaXML. This
                    // line is outside the try block, so an InvalidCastException here is not caught
                    // by this handler's catch.
                    frm_Walidacja frmWalidacja = (frm_Walidacja)BaseData.DajOkno(BaseData.E_Okna.WalidacjaXML);
                    frmWalidacja.Zeruj();
                    try
                    {
                        // The loading label is shown before ZaladujGUS and the header dialog, and
                        // is hidden once the reader has returned.
                        frmWalidacja.LabelWczytywanieVisible(true);
                        ZaladujGUS();
                        // flag becomes true only when one of the four branches runs its reader and
                        // that reader returns true.
                        bool flag = false;
                        // The branches are separate if statements, each testing tp_TypJPK against
                        // a different type.
                        if (tp_TypJPK == frm_Lista.TypyJPK.JPK_V7)
                        {
                            // The delegate lets the header dialog call back into frm_Lista; the
                            // ini sender and receiver are its defaults.
                            frm_Lista.DelegatImportZXml delegatImportZxml = new frm_Lista.DelegatImportZXml(PobierzDaneDoImportuXML);
                            frm_DaneDoImportuZXML importuXml = new frm_DaneDoImportuZXML(delegatImportZxml, first, second);
                            importuXml.ShowDialog();
                            // Cancel in the header dialog ends the command before anything is read
                            // from the workbook.
                            if (importuXml.DialogResult == DialogResult.Cancel)
                            {
                                return;
                            }

                            // Reads the first V7M layout. Its bool result chooses between the
                            // success and error paths after the branches.
                            flag = PrzepiszDaneZExcelaJPK_V7M(openFileDialog.FileName);
                        }

                        if (tp_TypJPK == frm_Lista.TypyJPK.JPK_VAT)
                        {
                            frm_Lista.DelegatImportZXml delegatImportZxml = new frm_Lista.DelegatImportZXml(PobierzDaneDoImportuXML);
                            frm_DaneDoImportuZXML importuXml = new frm_DaneDoImportuZXML(delegatImportZxml, first, second);
                            importuXml.ShowDialog();
                            if (importuXml.DialogResult == DialogResult.Cancel)
                            {
                                return;
                            }

                            flag = PrzepiszDaneZExcelaJPK_VAT(openFileDialog.FileName);
                        }

                        if (tp_TypJPK == frm_Lista.TypyJPK.JPK_FA)
                        {
                            frm_Lista.DelegatImportZXml delegatImportZxml = new frm_Lista.DelegatImportZXml(PobierzDaneDoImportuXML);
                            // For JPK_FA the dialog gets an empty sender and receiver plus the
                            // current year and month as plain strings. Convert.ToString gives no
                            // padding, so month 3 becomes "3", not "03".
                            frm_DaneDoImportuZXML importuXml = new frm_DaneDoImportuZXML(delegatImportZxml, "", "", Convert.ToString(DateTime.Now.Year), Convert.ToString(DateTime.Now.Month));
                            importuXml.ShowDialog();
                            if (importuXml.DialogResult == DialogResult.Cancel)
                            {
                                return;
                            }

                            // Sender and branch are taken from the ini after the dialog closes.
                            // This way the ini values are what Naglowek holds when
                            // PrzepiszDaneZExcelaJPK_FA_TALRITIA runs.
                            Naglowek.Nadawca = IniOperator.CzytajIni(BaseData.GlbalIni, "Ustawienia", "Nadawca");
                            Naglowek.Oddzial = IniOperator.CzytajIni(BaseData.GlbalIni, "Ustawienia", "Odbiorca");
                            flag = PrzepiszDaneZExcelaJPK_FA_TALRITIA(openFileDialog.FileName);
                        }

                        if (tp_TypJPK == frm_Lista.TypyJPK.JPK_KR)
                        {
                            frm_Lista.DelegatImportZXml delegatImportZxml = new frm_Lista.DelegatImportZXml(PobierzDaneDoImportuXML);
                            frm_DaneDoImportuZXML importuXml = new frm_DaneDoImportuZXML(delegatImportZxml, "", "", Convert.ToString(DateTime.Now.Year), Convert.ToString(DateTime.Now.Month));
                            importuXml.ShowDialog();
                            if (importuXml.DialogResult == DialogResult.Cancel)
                            {
                                return;
                            }

                            // Unlike JPK_FA, this branch writes no sender or branch into Naglowek
                            // before reading.
                            flag = PrzepiszDaneZExcelaJPK_KR_TALRITIA(openFileDialog.FileName);
                        }

                        // Runs after a successful or failed read. An exception skips it and goes
                        // straight to the catch.
                        frmWalidacja.LabelWczytywanieVisible(false);
                        if (flag)
                        {
                            // str stays empty for every type except JPK_FA, so a successful save
                            // assigns an empty FiltrSql for those types.
                            string str = "";
                            if (tp_TypJPK == frm_Lista.TypyJPK.JPK_FA)
                            {
                                // ToTable(true, ...) returns a new table holding the distinct
                                // IdNaglowka values of a single source table. Duplicates are
                                // removed only within each table, so an id found in both Faktura
                                // and FakturaWiersz is added twice; an SQL IN list accepts that.
                                System.Data.DataView dataView = new System.Data.DataView(_Ds.Tables["Faktura"]);
                                System.Data.DataTable dataTable = dataView.ToTable(true, new string[1]
                                {
                                    "IdNaglowka"
                                });
                                System.Data.DataRow[] dataRowArray = dataTable.Select();
                                foreach (System.Data.DataRow dataRow in dataRowArray)
                                {
                                    // Each id is added with a leading comma. The first comma is
                                    // removed once all four tables have been read.
                                    str = str + "," + dataRow[0] ;
                                }

                                dataView = new System.Data.DataView(_Ds.Tables["FakturaCalosc"]);
                                // Clearing rows only empties the previous ToTable copy, not the
                                // table in _Ds. The variable is then replaced by a fresh copy.
                                dataTable.Rows.Clear();
                                dataTable = dataView.ToTable(true, new string[1]
                                {
                                    "IdNaglowka"
                                });
                                dataRowArray = dataTable.Select();
                                foreach (System.Data.DataRow dataRow in dataRowArray)
                                {
                                    str = str + "," + dataRow[0] ;
                                }

                                dataView = new System.Data.DataView(_Ds.Tables["FakturaWiersz"]);
                                dataTable.Rows.Clear();
                                dataTable = dataView.ToTable(true, new string[1]
                                {
                                    "IdNaglowka"
                                });
                                dataRowArray = dataTable.Select();
                                foreach (System.Data.DataRow dataRow in dataRowArray)
                                {
                                    str = str + "," + dataRow[0] ;
                                }

                                dataView = new System.Data.DataView(_Ds.Tables["StawkiPodatku"]);
                                dataTable.Rows.Clear();
                                dataTable = dataView.ToTable(true, new string[1]
                                {
                                    "IdNaglowka"
                                });
                                dataRowArray = dataTable.Select();
                                foreach (System.Data.DataRow dataRow in dataRowArray)
                                {
                                    str = str + "," + dataRow[0] ;
                                }

                                // Example: ids 5 and 7 in Faktura and 5 in StawkiPodatku give
                                // ",5,7,5". Removing the first character leaves "5,7,5", which
                                // becomes " and n.Id in (5,7,5) ".
                                if (str.Length > 1)
                                {
                                    str = str.Substring(1);
                                }

                                // The result starts with " and " because it is meant to be
                                // appended to an existing condition that uses the alias n.
                                str = " and n.Id in (" + str;
                                str += ") ";
                                // With no ids, str is still empty and the brackets end up empty.
                                // An empty IN list is not valid SQL, so it is replaced by " and
                                // 1=1", which filters nothing.
                                if (str.Contains("and n.Id in ()"))
                                {
                                    str = " and 1=1";
                                }
                            }

                            // The filter, grid refill and success message depend on ZapiszArkusz
                            // returning true; a false result shows no message at all.
                            if (ZapiszArkusz())
                            {
                                FiltrSql = str;
                                // Refills the grid only after FiltrSql has received the value
                                // built above.
                                WypelnijGridex(false, false);
                                MessageBox.Show("Opereacja zakończona prawidłowo.", "Informacja...", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            }
                        }
                        else
                        {
                            MessageBox.Show("Opereacja zakończona z błędem....", "Informacja...", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        }

                        // Reached after either the success or the failure message; the file dialog
                        // is released before returning.
                        openFileDialog.Dispose();
                        openFileDialog = null;
                        return;
                    }
                    catch (Exception ex)
                    {
                        // Any exception from ZaladujGUS, the dialogs, the reader, the save or the
                        // refill ends here. Only ex.Message is shown, and the import stops.
                        MessageBox.Show("Podczas wykonywania operacji importu napotkano błąd: " + ex.Message);
                        return;
                    }
                }
            }

            // Any chosen value other than JPK_V7M(2) ends the command with no message.
            if (!(f.ret == "JPK_V7M(2)"))
            {
                return;
            }

            // Mirrors the JPK_V7M(1) path. It differs only in setting M2, using
            // PrzepiszDaneZExcelaJPK_V7M_2 for JPK_V7, and recalculating the declaration after a
            // successful save.
            tp_TypJPK_V7 = frm_Lista.Typ_JPK_V7.M2;
            string first1 = IniOperator.CzytajIni(BaseData.GlbalIni, "Ustawienia", "Nadawca");
            string second1 = IniOperator.CzytajIni(BaseData.GlbalIni, "Ustawienia", "Odbiorca");
            OpenFileDialog openFileDialog1 = new OpenFileDialog();
            openFileDialog1.Title = "Wskaż plik do importu";
            openFileDialog1.Filter = "Pliki MS Excel (*.xls)|*.xls|Pliki MS Excel (*.xlsx)|*.xlsx|Wszystkie pliki (*.*)|*.*";
            openFileDialog1.FilterIndex = 2;
            openFileDialog1.ShowDialog();
            // No return is needed: with an empty name the else block is skipped and the method
            // ends.
            if (openFileDialog1.FileName == "")
            {
                openFileDialog1.Dispose();
                openFileDialog1 = null;
            }
            else
            {
                Naglowek.Sciezka = openFileDialog1.FileName;
                BaseData.WywolajOkno(BaseData.E_Okna.WalidacjaXML);
                frm_Walidacja frmWalidacja = (frm_Walidacja)BaseData.DajOkno(BaseData.E_Okna.WalidacjaXML);
                frmWalidacja.Zeruj();
                try
                {
                    // Same order as the first path: show the loading label, call ZaladujGUS, then
                    // show the header dialog.
                    frmWalidacja.LabelWczytywanieVisible(true);
                    ZaladujGUS();
                    bool flag = false;
                    if (tp_TypJPK == frm_Lista.TypyJPK.JPK_V7)
                    {
                        frm_Lista.DelegatImportZXml delegatImportZxml = new frm_Lista.DelegatImportZXml(PobierzDaneDoImportuXML);
                        frm_DaneDoImportuZXML importuXml = new frm_DaneDoImportuZXML(delegatImportZxml, first1, second1);
                        importuXml.ShowDialog();
                        if (importuXml.DialogResult == DialogResult.Cancel)
                        {
                            return;
                        }

                        // Only the JPK_V7 branch uses a different reader in this path. The
                        // JPK_VAT, JPK_FA and JPK_KR branches call the same readers as the
                        // JPK_V7M(1) path.
                        flag = PrzepiszDaneZExcelaJPK_V7M_2(openFileDialog1.FileName);
                    }

                    if (tp_TypJPK == frm_Lista.TypyJPK.JPK_VAT)
                    {
                        frm_Lista.DelegatImportZXml delegatImportZxml = new frm_Lista.DelegatImportZXml(PobierzDaneDoImportuXML);
                        frm_DaneDoImportuZXML importuXml = new frm_DaneDoImportuZXML(delegatImportZxml, first1, second1);
                        importuXml.ShowDialog();
                        if (importuXml.DialogResult == DialogResult.Cancel)
                        {
                            return;
                        }

                        flag = PrzepiszDaneZExcelaJPK_VAT(openFileDialog1.FileName);
                    }

                    if (tp_TypJPK == frm_Lista.TypyJPK.JPK_FA)
                    {
                        frm_Lista.DelegatImportZXml delegatImportZxml = new frm_Lista.DelegatImportZXml(PobierzDaneDoImportuXML);
                        frm_DaneDoImportuZXML importuXml = new frm_DaneDoImportuZXML(delegatImportZxml, "", "", Convert.ToString(DateTime.Now.Year), Convert.ToString(DateTime.Now.Month));
                        importuXml.ShowDialog();
                        if (importuXml.DialogResult == DialogResult.Cancel)
                        {
                            return;
                        }

                        Naglowek.Nadawca = IniOperator.CzytajIni(BaseData.GlbalIni, "Ustawienia", "Nadawca");
                        Naglowek.Oddzial = IniOperator.CzytajIni(BaseData.GlbalIni, "Ustawienia", "Odbiorca");
                        flag = PrzepiszDaneZExcelaJPK_FA_TALRITIA(openFileDialog1.FileName);
                    }

                    if (tp_TypJPK == frm_Lista.TypyJPK.JPK_KR)
                    {
                        frm_Lista.DelegatImportZXml delegatImportZxml = new frm_Lista.DelegatImportZXml(PobierzDaneDoImportuXML);
                        frm_DaneDoImportuZXML importuXml = new frm_DaneDoImportuZXML(delegatImportZxml, "", "", Convert.ToString(DateTime.Now.Year), Convert.ToString(DateTime.Now.Month));
                        importuXml.ShowDialog();
                        if (importuXml.DialogResult == DialogResult.Cancel)
                        {
                            return;
                        }

                        flag = PrzepiszDaneZExcelaJPK_KR_TALRITIA(openFileDialog1.FileName);
                    }

                    frmWalidacja.LabelWczytywanieVisible(false);
                    if (flag)
                    {
                        // The JPK_FA id filter is built exactly as in the first path, including
                        // the " and 1=1" case when no ids are found.
                        string str = "";
                        if (tp_TypJPK == frm_Lista.TypyJPK.JPK_FA)
                        {
                            System.Data.DataView dataView = new System.Data.DataView(_Ds.Tables["Faktura"]);
                            System.Data.DataTable dataTable = dataView.ToTable(true, new string[1]
                            {
                                "IdNaglowka"
                            });
                            System.Data.DataRow[] dataRowArray = dataTable.Select();
                            foreach (System.Data.DataRow dataRow in dataRowArray)
                            {
                                str = str + "," + dataRow[0] ;
                            }

                            dataView = new System.Data.DataView(_Ds.Tables["FakturaCalosc"]);
                            dataTable.Rows.Clear();
                            dataTable = dataView.ToTable(true, new string[1]
                            {
                                "IdNaglowka"
                            });
                            dataRowArray = dataTable.Select();
                            foreach (System.Data.DataRow dataRow in dataRowArray)
                            {
                                str = str + "," + dataRow[0] ;
                            }

                            dataView = new System.Data.DataView(_Ds.Tables["FakturaWiersz"]);
                            dataTable.Rows.Clear();
                            dataTable = dataView.ToTable(true, new string[1]
                            {
                                "IdNaglowka"
                            });
                            dataRowArray = dataTable.Select();
                            foreach (System.Data.DataRow dataRow in dataRowArray)
                            {
                                str = str + "," + dataRow[0] ;
                            }

                            dataView = new System.Data.DataView(_Ds.Tables["StawkiPodatku"]);
                            dataTable.Rows.Clear();
                            dataTable = dataView.ToTable(true, new string[1]
                            {
                                "IdNaglowka"
                            });
                            dataRowArray = dataTable.Select();
                            foreach (System.Data.DataRow dataRow in dataRowArray)
                            {
                                str = str + "," + dataRow[0] ;
                            }

                            if (str.Length > 1)
                            {
                                str = str.Substring(1);
                            }

                            str = " and n.Id in (" + str;
                            str += ") ";
                            if (str.Contains("and n.Id in ()"))
                            {
                                str = " and 1=1";
                            }
                        }

                        if (ZapiszArkusz())
                        {
                            // After a successful save, a one-element list holding
                            // iIdNaglowkaGlobal and the argument 0 are passed to
                            // BaseData.Oblicz_V7M_Deklaracja. This file reads iIdNaglowkaGlobal
                            // but never assigns it.
                            System.Collections.Generic.List<string> listaId = new System.Collections.Generic.List<string>();
                            listaId.Add(iIdNaglowkaGlobal.ToString());
                            // The recalculation runs before FiltrSql is assigned and before the
                            // grid is refilled.
                            BaseData.Oblicz_V7M_Deklaracja(listaId, 0);
                            FiltrSql = str;
                            WypelnijGridex(false, false);
                            MessageBox.Show("Opereacja zakończona prawidłowo.", "Informacja...", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                    }
                    else
                    {
                        MessageBox.Show("Opereacja zakończona z błędem....", "Informacja...", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }

                    // The file dialog is released after either message, as in the first path.
                    openFileDialog1.Dispose();
                    openFileDialog1 = null;
                    return;
                }
                catch (Exception ex)
                {
                    // As in the first path, any exception stops the import and only its message is
                    // shown.
                    MessageBox.Show("Podczas wykonywania operacji importu napotkano błąd: " + ex.Message);
                    return;
                }
            }
        }

        /// <summary>
        /// A variant of the Excel import with no layout choice, so tp_TypJPK_V7 is left unchanged.
        /// There is no JPK_V7 branch here, so with tp_TypJPK set to JPK_V7 the file is chosen and
        /// ZaladujGUS runs, but flag stays false and the error message appears.
        /// </summary>
        private void mnu_WczytajDaneZExcelaTALRITIA_CORPORATE_OUTSOURCING(object sender, EventArgs e)
        {
            // In this handler the ini sender and receiver reach only the JPK_VAT header dialog.
            string first = IniOperator.CzytajIni(BaseData.GlbalIni, "Ustawienia", "Nadawca");
            string second = IniOperator.CzytajIni(BaseData.GlbalIni, "Ustawienia", "Odbiorca");
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Title = "Wskaż plik do importu";
            openFileDialog.Filter = "Pliki MS Excel (*.xls)|*.xls|Pliki MS Excel (*.xlsx)|*.xlsx|Wszystkie pliki (*.*)|*.*";
            openFileDialog.FilterIndex = 2;
            openFileDialog.ShowDialog();
            // A cancelled file dialog leaves FileName empty, which skips the else block and ends
            // the method.
            if (openFileDialog.FileName == "")
            {
                openFileDialog.Dispose();
                openFileDialog = null;
            }
            else
            {
                // Same preparation as the first handler: store the path, then open and reset the
                // validation window outside the try block.
                Naglowek.Sciezka = openFileDialog.FileName;
                BaseData.WywolajOkno(BaseData.E_Okna.WalidacjaXML);
                frm_Walidacja frmWalidacja = (frm_Walidacja)BaseData.DajOkno(BaseData.E_Okna.WalidacjaXML);
                frmWalidacja.Zeruj();
                try
                {
                    frmWalidacja.LabelWczytywanieVisible(true);
                    ZaladujGUS();
                    bool flag = false;
                    // JPK_VAT uses the same reader as the first handler.
                    if (tp_TypJPK == frm_Lista.TypyJPK.JPK_VAT)
                    {
                        frm_Lista.DelegatImportZXml delegatImportZxml = new frm_Lista.DelegatImportZXml(PobierzDaneDoImportuXML);
                        frm_DaneDoImportuZXML importuXml = new frm_DaneDoImportuZXML(delegatImportZxml, first, second);
                        importuXml.ShowDialog();
                        if (importuXml.DialogResult == DialogResult.Cancel)
                        {
                            return;
                        }

                        flag = PrzepiszDaneZExcelaJPK_VAT(openFileDialog.FileName);
                    }

                    if (tp_TypJPK == frm_Lista.TypyJPK.JPK_FA)
                    {
                        frm_Lista.DelegatImportZXml delegatImportZxml = new frm_Lista.DelegatImportZXml(PobierzDaneDoImportuXML);
                        frm_DaneDoImportuZXML importuXml = new frm_DaneDoImportuZXML(delegatImportZxml, "", "", Convert.ToString(DateTime.Now.Year), Convert.ToString(DateTime.Now.Month));
                        importuXml.ShowDialog();
                        if (importuXml.DialogResult == DialogResult.Cancel)
                        {
                            return;
                        }

                        // As in the first handler, the ini values overwrite Naglowek.Nadawca and
                        // Naglowek.Oddzial after the header dialog and before the JPK_FA reader
                        // runs.
                        Naglowek.Nadawca = IniOperator.CzytajIni(BaseData.GlbalIni, "Ustawienia", "Nadawca");
                        Naglowek.Oddzial = IniOperator.CzytajIni(BaseData.GlbalIni, "Ustawienia", "Odbiorca");
                        // JPK_FA uses PrzepiszDaneZExcelaJPK_FA_TALRITIA_COS here instead of the
                        // reader used by the first handler.
                        flag = PrzepiszDaneZExcelaJPK_FA_TALRITIA_COS(openFileDialog.FileName);
                    }

                    if (tp_TypJPK == frm_Lista.TypyJPK.JPK_KR)
                    {
                        frm_Lista.DelegatImportZXml delegatImportZxml = new frm_Lista.DelegatImportZXml(PobierzDaneDoImportuXML);
                        frm_DaneDoImportuZXML importuXml = new frm_DaneDoImportuZXML(delegatImportZxml, "", "", Convert.ToString(DateTime.Now.Year), Convert.ToString(DateTime.Now.Month));
                        importuXml.ShowDialog();
                        if (importuXml.DialogResult == DialogResult.Cancel)
                        {
                            return;
                        }

                        // JPK_KR uses PrzepiszDaneZExcelaJPK_KR_CBRECOS, with no Naglowek values
                        // set before it.
                        flag = PrzepiszDaneZExcelaJPK_KR_CBRECOS(openFileDialog.FileName);
                    }

                    // Runs after either read result; an exception goes to the catch and skips it.
                    frmWalidacja.LabelWczytywanieVisible(false);
                    if (flag)
                    {
                        // Only JPK_FA narrows the filter; for JPK_VAT and JPK_KR an empty FiltrSql
                        // is assigned when the save succeeds.
                        string str = "";
                        if (tp_TypJPK == frm_Lista.TypyJPK.JPK_FA)
                        {
                            // Distinct IdNaglowka values are collected from Faktura,
                            // FakturaCalosc, FakturaWiersz and StawkiPodatku in that order, each
                            // table deduplicated separately.
                            System.Data.DataView dataView = new System.Data.DataView(_Ds.Tables["Faktura"]);
                            System.Data.DataTable dataTable = dataView.ToTable(true, new string[1]
                            {
                                "IdNaglowka"
                            });
                            System.Data.DataRow[] dataRowArray = dataTable.Select();
                            foreach (System.Data.DataRow dataRow in dataRowArray)
                            {
                                str = str + "," + dataRow[0] ;
                            }

                            dataView = new System.Data.DataView(_Ds.Tables["FakturaCalosc"]);
                            dataTable.Rows.Clear();
                            dataTable = dataView.ToTable(true, new string[1]
                            {
                                "IdNaglowka"
                            });
                            dataRowArray = dataTable.Select();
                            foreach (System.Data.DataRow dataRow in dataRowArray)
                            {
                                str = str + "," + dataRow[0] ;
                            }

                            dataView = new System.Data.DataView(_Ds.Tables["FakturaWiersz"]);
                            dataTable.Rows.Clear();
                            dataTable = dataView.ToTable(true, new string[1]
                            {
                                "IdNaglowka"
                            });
                            dataRowArray = dataTable.Select();
                            foreach (System.Data.DataRow dataRow in dataRowArray)
                            {
                                str = str + "," + dataRow[0] ;
                            }

                            dataView = new System.Data.DataView(_Ds.Tables["StawkiPodatku"]);
                            dataTable.Rows.Clear();
                            dataTable = dataView.ToTable(true, new string[1]
                            {
                                "IdNaglowka"
                            });
                            dataRowArray = dataTable.Select();
                            foreach (System.Data.DataRow dataRow in dataRowArray)
                            {
                                str = str + "," + dataRow[0] ;
                            }

                            // Removes the leading comma left by the first appended id; an empty
                            // str is left unchanged.
                            if (str.Length > 1)
                            {
                                str = str.Substring(1);
                            }

                            str = " and n.Id in (" + str;
                            str += ") ";
                            // An empty id list gives " and n.Id in () ", which this test replaces
                            // with the no-op " and 1=1".
                            if (str.Contains("and n.Id in ()"))
                            {
                                str = " and 1=1";
                            }
                        }

                        // Unlike the JPK_V7M(2) path, no declaration recalculation follows the
                        // save here.
                        if (ZapiszArkusz())
                        {
                            FiltrSql = str;
                            WypelnijGridex(false, false);
                            MessageBox.Show("Opereacja zakończona prawidłowo.", "Informacja...", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                    }
                    else
                    {
                        MessageBox.Show("Opereacja zakończona z błędem....", "Informacja...", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }

                    // The file dialog is released after either the success or the error message.
                    openFileDialog.Dispose();
                    openFileDialog = null;
                    return;
                }
                catch (Exception ex)
                {
                    // Any exception stops the import and only its message is shown to the user.
                    MessageBox.Show("Podczas wykonywania operacji importu napotkano błąd: " + ex.Message);
                    return;
                }
            }
        }
    }
}
