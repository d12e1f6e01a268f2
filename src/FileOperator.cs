using System;
using System.IO;
using System.Data;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using System.Windows.Forms;
using System.Text;
using System.Xml;

namespace JPK
{
	/// <summary>
	/// FileOperator implement some file system exporter
	/// </summary>
	public class FileOperator
	{
		[DllImport("kernel32.dll", EntryPoint = "GetTempFileName", SetLastError = true)]
		static extern uint GetTempFileName(string lpPathName, string lpPrefixString, uint uUnique, [Out] StringBuilder lpTempFileName);

		public FileOperator()
		{
		}

		/// <summary>
		/// Standard Temporary File name generation.
		/// </summary>
		/// <returns>Temporary filename.</returns>
		public static string GetTempFileName()
		{
			return GetTempFileName("tmp");
		}

		/// <summary>
		/// Generate temp filename with given Prefix
		/// </summary>
		/// <param name="prefix">The file prefix to use</param>
		/// <returns>The filename</returns>
		public static string GetTempFileName(string prefix)
		{
			return GetTempFileName(prefix, 0);
		}

		/// <summary>
		/// Generate temp filename with given Prefix
		/// </summary>
		/// <param name="prefix">The file prefix to use</param>
		/// <param name="unique">A unique ID</param>
		/// <returns>The filename</returns>
		public static string GetTempFileName(string prefix, uint unique)
		{
			return GetTempFileName(prefix, unique, Path.GetTempPath());
		}

		/// <summary>
		/// Generate temp filename with given Prefix
		/// </summary>
		/// <param name="prefix">The file prefix to use</param>
		/// <param name="unique">A unique ID</param>
		/// <param name="basePath">The base path to use.</param>
		/// <returns>The filename</returns>
		public static string GetTempFileName(string prefix, uint unique, string basePath)
		{
			// 260 characters is the classic Windows MAX_PATH, the buffer size the API expects.
			StringBuilder sb = new StringBuilder(260);
			// With unique set to 0 the API creates an empty file so that the name is reserved;
			// with a non-zero value it only builds the name and creates nothing.
			uint id = GetTempFileName(basePath, prefix, unique, sb);
			// A result of 0 means failure; the Win32 error code goes into the message.
			if (id == 0)
			{
				throw new Exception("Win32 Error: " + Marshal.GetLastWin32Error());
			}
			return sb.ToString();
		}

		/// <summary>
		/// It check if file exist in the specified path
		/// </summary>
		/// <param name="sciezka">The file path to check</param>
		/// <returns>Returns true if specified file exists, otherwise return false</returns>
		public static bool CzySciezkaIstnieje(string sciezka)
		{
			// Any exception, such as an invalid path or denied access, counts as "does not exist".
			bool wynik = false;
			try
			{
				FileInfo fi = new FileInfo(sciezka);
				wynik = fi.Exists;
			}
			catch
			{
				wynik = false;
			}
			return wynik;
		}

		/// <summary>
		/// Giving a file path, return the file size
		/// </summary>
		/// <param name="sciezka">The file path to check</param>
		/// <returns>Return the file size</returns>
		public static long RozmiarPliku(string sciezka)
		{
			// Gives 0 both for an empty file and for a missing or unreadable one, so the two
			// cannot be told apart.
			long wynik = 0;
			try
			{
				FileInfo fi = new FileInfo(sciezka);
				wynik = fi.Length;
			}
			catch
			{
				wynik = 0;
			}
			return wynik;
		}

		/// <summary>
		/// Delete file from specified path
		/// </summary>
		/// <param name="sciezka">The file path to check</param>
		/// <returns>Returns true if file was delete, otherwise return false</returns>
		public static bool UsunPlik(string sciezka)
		{
			// Errors from the delete are ignored; the result comes from checking again whether the
			// file still exists.
			try
			{
				FileInfo fi = new FileInfo(sciezka);
				fi.Delete();
			}
			catch
			{
			}
			return !CzySciezkaIstnieje(sciezka);
		}

		/// <summary>
		/// Check what is the specified 
		/// file path disk type
		/// </summary>
		/// <param name="sciezka">The disk drive path to check</param>
		/// <returns>Return the Disk type</returns>
		public static DriveType DyskInfo(string sciezka)
		{
			// Anything DriveInfo rejects gives DriveType.Unknown.
			DriveInfo di;
			try
			{
				di = new DriveInfo(sciezka);
				return di.DriveType;
			}
			catch
			{
			}
			return DriveType.Unknown;
		}


		/// <summary>
		/// MakeXlsDokument make XLS file with the specified content on an string matrix
		/// </summary>
		/// <param name="sFileName">The destination filename</param>
		/// <param name="ColSzer">The width of each columns</param>
		/// <param name="Formats">The format to use on each column data</param>
		/// <param name="ColNames">Columns name</param>
		/// <param name="RowsData">String matrix with all data to export</param>
		/// <returns></returns>
		public static bool MakeXlsDokument(string sFileName, int[] ColSzer, string[] Formats, string[] ColNames, string[][] RowsData)
		{
			bool wynik = true;
			string sXml = "";
			XmlTextWriter xmlTextWriter = null;
			ResourceManager rm = new ResourceManager("EasyHomebanking.ExcelDane", Assembly.GetExecutingAssembly());

			sXml = rm.GetString("XmlDok", CultureInfo.CurrentCulture);
			rm.ReleaseAllResources();
			// A missing resource gives null rather than "", so it fails later in LoadXml instead
			// of returning false here.
			if (sXml == "") return false;
			//
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.LoadXml(sXml);
			XmlNamespaceManager ns = new XmlNamespaceManager(xmlDoc.NameTable);
			ns.AddNamespace("ss", "urn:schemas-microsoft-com:office:spreadsheet");

			XmlNodeList WorkList = null;
			// Takes the first ss:Table two levels below the root. If the template has none, the
			// file is written with the template unchanged.
			WorkList = xmlDoc.SelectNodes("/*/*/ss:Table", ns);
			if (WorkList.Count > 0)
			{
				XmlNode xRow = WorkList[0];
				XmlAttribute xmlAtt = null;
				XmlNode xNow = null;
				XmlNode xNow1 = null;
				XmlNode xNow2 = null;
				XmlNode xNow3 = null;
				// Column elements come before any Row, the order the spreadsheet schema asks for.
				for (int i = 0; i < ColSzer.Length; i++)
				{
					xNow = xmlDoc.CreateNode(XmlNodeType.Element, "", "Column", "urn:schemas-microsoft-com:office:spreadsheet");
					xmlAtt = xmlDoc.CreateAttribute("AutoFit", "urn:schemas-microsoft-com:office:spreadsheet");
					xmlAtt.Value = "0";
					xNow.Attributes.Append(xmlAtt);
					xmlAtt = xmlDoc.CreateAttribute("Width", "urn:schemas-microsoft-com:office:spreadsheet");
					xmlAtt.Value = ColSzer[i].ToString();
					xNow.Attributes.Append(xmlAtt);
					xRow.AppendChild(xNow);
				}
				// The header row uses style s1 and data rows use s2; both styles must exist in the
				// template.
				xNow1 = xmlDoc.CreateNode(XmlNodeType.Element, "", "Row", "urn:schemas-microsoft-com:office:spreadsheet");
				for (int i = 0; i < ColNames.Length; i++)
				{
					xNow2 = xmlDoc.CreateNode(XmlNodeType.Element, "", "Cell", "urn:schemas-microsoft-com:office:spreadsheet");
					xmlAtt = xmlDoc.CreateAttribute("StyleID", "urn:schemas-microsoft-com:office:spreadsheet");
					xmlAtt.Value = "s1";
					xNow2.Attributes.Append(xmlAtt);
					xNow3 = xmlDoc.CreateNode(XmlNodeType.Element, "", "Data", "urn:schemas-microsoft-com:office:spreadsheet");
					xmlAtt = xmlDoc.CreateAttribute("Type", "urn:schemas-microsoft-com:office:spreadsheet");
					xmlAtt.Value = "String";
					xNow3.Attributes.Append(xmlAtt);
					// For a text node the name and namespace are ignored; only Value counts.
					xNow = xmlDoc.CreateNode(XmlNodeType.Text, "ss", "Nowy wiersz", "urn:schemas-microsoft-com:office:spreadsheet");
					xNow.Value = ColNames[i];
					xNow3.AppendChild(xNow);
					xNow2.AppendChild(xNow3);
					xNow1.AppendChild(xNow2);
				}
				xRow.AppendChild(xNow1);
				//
				for (int i = 0; i < RowsData.GetLength(0); i++)
				{
					xNow1 = xmlDoc.CreateNode(XmlNodeType.Element, "", "Row", "urn:schemas-microsoft-com:office:spreadsheet");
					for (int j = 0; j < ColNames.Length; j++)
					{
						xNow2 = xmlDoc.CreateNode(XmlNodeType.Element, "", "Cell", "urn:schemas-microsoft-com:office:spreadsheet");
						xmlAtt = xmlDoc.CreateAttribute("StyleID", "urn:schemas-microsoft-com:office:spreadsheet");
						xmlAtt.Value = "s2";
						xNow2.Attributes.Append(xmlAtt);
						xNow3 = xmlDoc.CreateNode(XmlNodeType.Element, "", "Data", "urn:schemas-microsoft-com:office:spreadsheet");
						xmlAtt = xmlDoc.CreateAttribute("Type", "urn:schemas-microsoft-com:office:spreadsheet");
						// Each value must fit its column type, such as "Number" or "String"; Excel
						// rejects a sheet whose numeric cell cannot be parsed.
						xmlAtt.Value = Formats[j];
						xNow3.Attributes.Append(xmlAtt);
						xNow = xmlDoc.CreateNode(XmlNodeType.Text, "ss", "Nowy wiersz", "urn:schemas-microsoft-com:office:spreadsheet");
						xNow.Value = (RowsData[i][j]);
						xNow3.AppendChild(xNow);
						xNow2.AppendChild(xNow3);
						xNow1.AppendChild(xNow2);
					}
					xRow.AppendChild(xNow1);
				}
			}
			try
			{
				// A null encoding makes the writer use UTF-8.
				xmlTextWriter = new XmlTextWriter(sFileName, null);
				xmlTextWriter.Formatting = Formatting.Indented; ;
				xmlTextWriter.Indentation = 3;
				xmlDoc.WriteTo(xmlTextWriter);
			}
			catch
			{
				wynik = false;
				// Only a failed write shows the message; errors while building the document
				// propagate to the caller.
				MessageBox.Show("Zapis danych do pliku " + sFileName + " nie powiódł się", "Eksport danych do MSExcel...", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally
			{
				if (xmlTextWriter != null)
				{
					// Flush and Close run even after a write error, so a partly written file can
					// remain.
					xmlTextWriter.Flush();
					xmlTextWriter.Close();
				}
			}
			return wynik;
		}

		/// <summary>
		/// It check if directory of file exist in the specified path
		/// </summary>
		/// <param name="sciezka">The file path to check</param>
		/// <returns>Returns true if specified file directory exists, otherwise return false</returns>
		public static bool CzyKatalogPlikuIstnieje(string sciezka)
		{
			bool wynik = false;
			try
			{
				FileInfo fi = new FileInfo(sciezka);
				// The file itself need not exist; only its parent directory is checked.
				wynik = CzyKatalogIstnieje(fi.DirectoryName);
			}
			catch
			{
				wynik = false;
			}
			return wynik;
		}

		/// <summary>
		/// It check if a directory exist in the specified path
		/// </summary>
		/// <param name="sciezka">The diretory path to check</param>
		/// <returns>Returns true if specified directory exists, otherwise return false</returns>
		public static bool CzyKatalogIstnieje(string sciezka)
		{
			bool wynik = false;
			try
			{
				DirectoryInfo di = new DirectoryInfo(sciezka);
				wynik = di.Exists;
				di = null;
			}
			catch
			{
				wynik = false;
			}
			return wynik;
		}

		/// <summary>
		/// List the files existing in the specify path, you can specify the filter to use
		/// </summary>
		/// <param name="sciezka">The directory path to check files into</param>
		/// <param name="filtr">The filter to use to get the fies</param>
		/// <param name="onlyTop">Check only the top directory</param>
		/// <returns>Array of FileInfo result</returns>
		public static FileInfo[] GetFilesOfDirectory(string sciezka, string filtr, bool onlyTop)
		{
			DirectoryInfo di;
			FileInfo[] fie;
			try
			{
				di = new DirectoryInfo(sciezka);
				if (onlyTop)
				{
					fie = di.GetFiles(filtr, SearchOption.TopDirectoryOnly);
				}
				else
				{
					fie = di.GetFiles(filtr, SearchOption.AllDirectories);
				}
			}
			catch
			{
				// Callers get null on error, not an empty array, so they must check for null.
				fie = null;
			}
			return fie;
		}

		/// <summary>
		/// Search the firt free file name in specified path
		/// </summary>
		/// <param name="sFile">The partial file name to use</param>
		/// <param name="sExt">The file extension</param>
		/// <returns>Returns the free file name with patch</returns>
		public static string FindFirstFreeFile(string sFile, string sExt)
		{
			bool trovato = true;
			int c = -1;

			while (trovato)
			{
				c++;
				FileInfo fi = new FileInfo(sFile + c.ToString() + "." + sExt);
				trovato = fi.Exists;
			}
			// The returned name is not created, so it is not reserved.
			return sFile + c.ToString() + "." + sExt;
		}

		/// <summary>
		/// Create text file
		/// </summary>
		/// <param name="sPath">The file path</param>
		/// <param name="sDane">The data to write into file</param>
		/// <returns>Return true if file was creted with data</returns>
		public static bool ZapiszPlikTekstowy(string sPath, string[] sDane)
		{
			if (CzyKatalogPlikuIstnieje(sPath))
			{
				// Encoding.Default is the system ANSI code page, so the output bytes depend on the
				// machine.
				TextWriter twText = new StreamWriter(sPath, false, Encoding.Default);
				IEnumerator ie = sDane.GetEnumerator();
				while (ie.MoveNext())
				{
					twText.WriteLine(ie.Current);
				}
				twText.Close();
				twText.Dispose();
			}
			else
			{
				MessageBox.Show("Zapis danych do pliku " + sPath + " nie był możliwy - ścieżka nie istnieje.", "Zapis paczki...", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			return CzySciezkaIstnieje(sPath);
		}

		/// <summary>
		/// Create text file and uppercase data filtering
		/// </summary>
		/// <param name="sPath">The file path</param>
		/// <param name="sDane">The data to write into file</param>
		/// <param name="StatusSB">Flags; bit 8192 turns on uppercase output</param>
		/// <returns>Return true if file was creted with data</returns>
		public static bool ZapiszPlikTekstowy(string sPath, string[] sDane, int StatusSB)
		{
			if (CzyKatalogPlikuIstnieje(sPath))
			{
				TextWriter twText = new StreamWriter(sPath, false, Encoding.Default);
				IEnumerator ie = sDane.GetEnumerator();
				while (ie.MoveNext())
				{
					// When bit 8192 (0x2000) is set, each line is uppercased in the current
					// culture and then every "XXX" goes back to lowercase "xxx".
					if ((StatusSB & 8192) > 0)
						twText.WriteLine(ie.Current.ToString().ToUpper().Replace("XXX", "xxx"));
					else
						twText.WriteLine(ie.Current);
				}
				twText.Close();
				twText.Dispose();
			}
			else
			{
				MessageBox.Show("Zapis danych do pliku " + sPath + " nie był możliwy - ścieżka nie istnieje.", "Zapis paczki...", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			return CzySciezkaIstnieje(sPath);
		}

		/// <summary>
		/// Create text file with the specified encoding
		/// </summary>
		/// <param name="sPath">The file path</param>
		/// <param name="sDane">The data to write into file</param>
		/// <param name="sKodowanie">The encoding to use from test file creation</param>
		/// <returns>Return true if file was creted with data</returns>
		public static bool ZapiszPlikTekstowy(string sPath, string[] sDane, string sKodowanie)
		{
			if (CzyKatalogPlikuIstnieje(sPath))
			{
				// An unknown encoding name throws before the file is opened.
				TextWriter twText = new StreamWriter(sPath, false, Encoding.GetEncoding(sKodowanie));
				IEnumerator ie = sDane.GetEnumerator();
				while (ie.MoveNext())
				{
					twText.WriteLine(ie.Current);
				}
				twText.Close();
				twText.Dispose();
			}
			else
			{
				MessageBox.Show("Zapis danych do pliku " + sPath + " nie był możliwy - ścieżka nie istnieje.", "Zapis paczki...", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			return CzySciezkaIstnieje(sPath);
		}

		/// <summary>
		/// Create text file with the specified encoding and uppercase data filtering
		/// </summary>
		/// <param name="sPath">The file path</param>
		/// <param name="sDane">The data to write into file</param>
		/// <param name="sKodowanie">The encoding to use from test file creation</param>
		/// <param name="StatusSB">Flags; bit 8192 turns on uppercase output</param>
		/// <returns>Return true if file was creted with data</returns>
		public static bool ZapiszPlikTekstowy(string sPath, string[] sDane, string sKodowanie, int StatusSB)
		{
			if (CzyKatalogPlikuIstnieje(sPath))
			{
				// This value is not used.
				int m = System.Text.Encoding.Default.CodePage;
				TextWriter twText = new StreamWriter(sPath, false, Encoding.GetEncoding(sKodowanie));
				IEnumerator ie = sDane.GetEnumerator();
				while (ie.MoveNext())
				{
					if ((StatusSB & 8192) > 0)
						twText.WriteLine(ie.Current.ToString().ToUpper().Replace("XXX", "xxx"));
					else
						twText.WriteLine(ie.Current);
				}
				twText.Close();
				twText.Dispose();
			}
			else
			{
				MessageBox.Show("Zapis danych do pliku " + sPath + " nie był możliwy - ścieżka nie istnieje.", "Zapis paczki...", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			return CzySciezkaIstnieje(sPath);
		}

		/// <summary>
		/// Create text file with a cointaining an string as filedata
		/// </summary>
		/// <param name="sPath">The file path</param>
		/// <param name="sDane">The data to write into file</param>
		/// <returns>Return true if file was creted with data</returns>
		public static bool ZapiszPlikTekstowy(string sPath, string sDane)
		{
			if (CzyKatalogPlikuIstnieje(sPath))
			{
				TextWriter twText = new StreamWriter(sPath, false, Encoding.Default);
				twText.WriteLine(sDane);
				twText.Close();
				twText.Dispose();
			}
			else
			{
				MessageBox.Show("Zapis danych do pliku " + sPath + " nie był możliwy - ścieżka nie istnieje.", "Zapis paczki...", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			return CzySciezkaIstnieje(sPath);
		}

		/// <summary>
		/// Create text file with uppercase data filtering
		/// </summary>
		/// <param name="sPath">The file path</param>
		/// <param name="sDane">The data to write into file</param>
		/// <param name="StatusSB">Flags; bit 8192 turns on uppercase output</param>
		/// <returns>Return true if file was creted with data</returns>
		public static bool ZapiszPlikTekstowy(string sPath, string sDane, int StatusSB)
		{
			if (CzyKatalogPlikuIstnieje(sPath))
			{
				TextWriter twText = new StreamWriter(sPath, false, Encoding.Default);
				if ((StatusSB & 8192) > 0)
					twText.WriteLine(sDane.ToUpper().Replace("XXX", "xxx"));
				else
					twText.WriteLine(sDane);
				twText.Close();
				twText.Dispose();
			}
			else
			{
				MessageBox.Show("Zapis danych do pliku " + sPath + " nie był możliwy - ścieżka nie istnieje.", "Zapis paczki...", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			return CzySciezkaIstnieje(sPath);
		}


	}

}
