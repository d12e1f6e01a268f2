/*
 * Saves the declaration values held in the form's V7_Deklaracja collections into the database
 * table tbl_V7_Deklaracja, one inserted row per index. The caller passes the header identifier and
 * the number of rows. A single parameterised INSERT is built once and reused for every row. Each
 * pass clears and rebuilds its parameters from index i of the parallel collections. Amount fields
 * are parsed and rounded to two decimals, text fields are passed through unchanged, and empty
 * entries become SQL NULL. Any exception ends the whole method and is reported to the user in
 * message boxes instead of being passed to the caller.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO.Compression;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace JPK
{
public partial class frm_Lista : Form
{
	/// <summary>
	/// Inserts rows for indexes 0 to iDeklaracjaCount - 1, all linked to the same sNoweIdNaglowka.
	/// The method returns nothing, and because the catch block swallows every exception, the caller
	/// cannot tell whether all rows, some rows or none were written. With iDeklaracjaCount of zero
	/// or less the loop body never runs, so the connection is never opened and no row is inserted.
	/// Every V7_Deklaracja collection read below must hold at least iDeklaracjaCount entries, or
	/// the indexer throws partway through the insert.
	/// </summary>
	public void V7_dodajDeklaracja(string sNoweIdNaglowka, int iDeklaracjaCount)
	{
		
		// One try block covers command setup and the whole loop, so a failure on any row stops all
		// later rows too. Rows inserted before the failure are not removed here.
		try
		{
			// The connection string comes from BaseData.CurrCnnStr at call time, so the rows go to
			// whichever database is current when the method runs. The connection is only created
			// here; it is opened and closed around each single insert further down.
			SqlConnection sqlConnection = new SqlConnection(BaseData.CurrCnnStr);
			// The column list and the VALUES list must stay in the same order and have the same
			// length: sixty amount columns P_10 to P_69, four text columns (P_ORDZU, P_540, P_560,
			// P_660) and IdNaglowka, 65 in total. Each placeholder must have a parameter of the
			// same name added in the loop. Adding a column here means adding its parameter below,
			// or execution fails.
			string ssource = "INSERT INTO tbl_V7_Deklaracja ( P_10, P_11, P_12, P_13, P_14, P_15, P_16, P_17, P_18, P_19, P_20, P_21, P_22, P_23, P_24, P_25, P_26, P_27, P_28, P_29, P_30, P_31, P_32, P_33, P_34, P_35, P_36, P_37, P_38, P_39, P_40, P_41, P_42, P_43, P_44, P_45, P_46, P_47, P_48, P_49, P_50, P_51, P_52, P_53, P_54, P_55, P_56, P_57, P_58, P_59, P_60, P_61, P_62, P_63, P_64, P_65, P_66, P_67, P_68, P_69, P_ORDZU, P_540, P_560, P_660, IdNaglowka ) VALUES (@P_10, @P_11, @P_12, @P_13, @P_14, @P_15, @P_16, @P_17, @P_18, @P_19, @P_20, @P_21, @P_22, @P_23, @P_24, @P_25, @P_26, @P_27, @P_28, @P_29, @P_30, @P_31, @P_32, @P_33, @P_34, @P_35, @P_36, @P_37, @P_38, @P_39, @P_40, @P_41, @P_42, @P_43, @P_44, @P_45, @P_46, @P_47, @P_48, @P_49, @P_50, @P_51, @P_52, @P_53, @P_54, @P_55, @P_56, @P_57, @P_58, @P_59, @P_60, @P_61, @P_62, @P_63, @P_64, @P_65, @P_66, @P_67, @P_68, @P_69, @P_ORDZU, @P_540, @P_560, @P_660, @IdNaglowka) ";
			// One command object is reused for every row. Only its parameter collection changes
			// between iterations, so the SQL text is built once per call.
			using (SqlCommand sqlCommand = new SqlCommand(ssource, sqlConnection))
			{
				// Index i selects the same position in every V7_Deklaracja collection. Together
				// those positions make up one logical row, so all collections are expected to be
				// aligned by index.
				for (var i = 0; i < iDeklaracjaCount; i++)
				{
					// Parameter names repeat on every pass. Without this clear, the second row
					// would add a second @P_10 and so on next to the first set, and the command
					// would no longer match the SQL text.
					sqlCommand.Parameters.Clear();
					
					if (V7_Deklaracja.P_10[i] != null && V7_Deklaracja.P_10[i]?.ToString() != "")
					{
						sqlCommand.Parameters.Add("@P_10", SqlDbType.Money, 1000).Value = Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Deklaracja.P_10[i].Replace(".", ",")), 2, MidpointRounding.AwayFromZero));
					}
					else
						sqlCommand.Parameters.Add("@P_10", SqlDbType.Money, 1000).Value = DBNull.Value;
					// P_11 through P_69 repeat the P_10 pattern exactly, differing only in the
					// collection read and the parameter name. Changing the parsing or rounding
					// rule means changing every one of these blocks alike to keep the amounts
					// consistent.
					if (V7_Deklaracja.P_11[i] != null && V7_Deklaracja.P_11[i]?.ToString() != "")
					{
						sqlCommand.Parameters.Add("@P_11", SqlDbType.Money, 1000).Value = Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Deklaracja.P_11[i].Replace(".", ",")), 2, MidpointRounding.AwayFromZero));
					}
					else
						sqlCommand.Parameters.Add("@P_11", SqlDbType.Money, 1000).Value = DBNull.Value;
					if (V7_Deklaracja.P_12[i] != null && V7_Deklaracja.P_12[i]?.ToString() != "")
					{
						sqlCommand.Parameters.Add("@P_12", SqlDbType.Money, 1000).Value = Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Deklaracja.P_12[i].Replace(".", ",")), 2, MidpointRounding.AwayFromZero));
					}
					else
						sqlCommand.Parameters.Add("@P_12", SqlDbType.Money, 1000).Value = DBNull.Value;
					if (V7_Deklaracja.P_13[i] != null && V7_Deklaracja.P_13[i]?.ToString() != "")
					{
						sqlCommand.Parameters.Add("@P_13", SqlDbType.Money, 1000).Value = Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Deklaracja.P_13[i].Replace(".", ",")), 2, MidpointRounding.AwayFromZero));
					}
					else
						sqlCommand.Parameters.Add("@P_13", SqlDbType.Money, 1000).Value = DBNull.Value;
					if (V7_Deklaracja.P_14[i] != null && V7_Deklaracja.P_14[i]?.ToString() != "")
					{
						sqlCommand.Parameters.Add("@P_14", SqlDbType.Money, 1000).Value = Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Deklaracja.P_14[i].Replace(".", ",")), 2, MidpointRounding.AwayFromZero));
					}
					else
						sqlCommand.Parameters.Add("@P_14", SqlDbType.Money, 1000).Value = DBNull.Value;
					if (V7_Deklaracja.P_15[i] != null && V7_Deklaracja.P_15[i]?.ToString() != "")
					{
						sqlCommand.Parameters.Add("@P_15", SqlDbType.Money, 1000).Value = Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Deklaracja.P_15[i].Replace(".", ",")), 2, MidpointRounding.AwayFromZero));
					}
					else
						sqlCommand.Parameters.Add("@P_15", SqlDbType.Money, 1000).Value = DBNull.Value;
					if (V7_Deklaracja.P_16[i] != null && V7_Deklaracja.P_16[i]?.ToString() != "")
					{
						sqlCommand.Parameters.Add("@P_16", SqlDbType.Money, 1000).Value = Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Deklaracja.P_16[i].Replace(".", ",")), 2, MidpointRounding.AwayFromZero));
					}
					else
						sqlCommand.Parameters.Add("@P_16", SqlDbType.Money, 1000).Value = DBNull.Value;
					if (V7_Deklaracja.P_17[i] != null && V7_Deklaracja.P_17[i]?.ToString() != "")
					{
						sqlCommand.Parameters.Add("@P_17", SqlDbType.Money, 1000).Value = Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Deklaracja.P_17[i].Replace(".", ",")), 2, MidpointRounding.AwayFromZero));
					}
					else
						sqlCommand.Parameters.Add("@P_17", SqlDbType.Money, 1000).Value = DBNull.Value;
					if (V7_Deklaracja.P_18[i] != null && V7_Deklaracja.P_18[i]?.ToString() != "")
					{
						sqlCommand.Parameters.Add("@P_18", SqlDbType.Money, 1000).Value = Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Deklaracja.P_18[i].Replace(".", ",")), 2, MidpointRounding.AwayFromZero));
					}
					else
						sqlCommand.Parameters.Add("@P_18", SqlDbType.Money, 1000).Value = DBNull.Value;
					if (V7_Deklaracja.P_19[i] != null && V7_Deklaracja.P_19[i]?.ToString() != "")
					{
						sqlCommand.Parameters.Add("@P_19", SqlDbType.Money, 1000).Value = Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Deklaracja.P_19[i].Replace(".", ",")), 2, MidpointRounding.AwayFromZero));
					}
					else
						sqlCommand.Parameters.Add("@P_19", SqlDbType.Money, 1000).Value = DBNull.Value;
					// P_20 follows the same rule: null or "" becomes NULL, otherwise the
					// dot-to-comma replacement, a culture-based parse and rounding away from zero
					// to two decimals.
					if (V7_Deklaracja.P_20[i] != null && V7_Deklaracja.P_20[i]?.ToString() != "")
					{
						sqlCommand.Parameters.Add("@P_20", SqlDbType.Money, 1000).Value = Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Deklaracja.P_20[i].Replace(".", ",")), 2, MidpointRounding.AwayFromZero));
					}
					else
						sqlCommand.Parameters.Add("@P_20", SqlDbType.Money, 1000).Value = DBNull.Value;
					if (V7_Deklaracja.P_21[i] != null && V7_Deklaracja.P_21[i]?.ToString() != "")
					{
						sqlCommand.Parameters.Add("@P_21", SqlDbType.Money, 1000).Value = Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Deklaracja.P_21[i].Replace(".", ",")), 2, MidpointRounding.AwayFromZero));
					}
					else
						sqlCommand.Parameters.Add("@P_21", SqlDbType.Money, 1000).Value = DBNull.Value;
					if (V7_Deklaracja.P_22[i] != null && V7_Deklaracja.P_22[i]?.ToString() != "")
					{
						sqlCommand.Parameters.Add("@P_22", SqlDbType.Money, 1000).Value = Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Deklaracja.P_22[i].Replace(".", ",")), 2, MidpointRounding.AwayFromZero));
					}
					else
						sqlCommand.Parameters.Add("@P_22", SqlDbType.Money, 1000).Value = DBNull.Value;
					if (V7_Deklaracja.P_23[i] != null && V7_Deklaracja.P_23[i]?.ToString() != "")
					{
						sqlCommand.Parameters.Add("@P_23", SqlDbType.Money, 1000).Value = Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Deklaracja.P_23[i].Replace(".", ",")), 2, MidpointRounding.AwayFromZero));
					}
					else
						sqlCommand.Parameters.Add("@P_23", SqlDbType.Money, 1000).Value = DBNull.Value;
					if (V7_Deklaracja.P_24[i] != null && V7_Deklaracja.P_24[i]?.ToString() != "")
					{
						sqlCommand.Parameters.Add("@P_24", SqlDbType.Money, 1000).Value = Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Deklaracja.P_24[i].Replace(".", ",")), 2, MidpointRounding.AwayFromZero));
					}
					else
						sqlCommand.Parameters.Add("@P_24", SqlDbType.Money, 1000).Value = DBNull.Value;
					if (V7_Deklaracja.P_25[i] != null && V7_Deklaracja.P_25[i]?.ToString() != "")
					{
						sqlCommand.Parameters.Add("@P_25", SqlDbType.Money, 1000).Value = Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Deklaracja.P_25[i].Replace(".", ",")), 2, MidpointRounding.AwayFromZero));
					}
					else
						sqlCommand.Parameters.Add("@P_25", SqlDbType.Money, 1000).Value = DBNull.Value;
					if (V7_Deklaracja.P_26[i] != null && V7_Deklaracja.P_26[i]?.ToString() != "")
					{
						sqlCommand.Parameters.Add("@P_26", SqlDbType.Money, 1000).Value = Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Deklaracja.P_26[i].Replace(".", ",")), 2, MidpointRounding.AwayFromZero));
					}
					else
						sqlCommand.Parameters.Add("@P_26", SqlDbType.Money, 1000).Value = DBNull.Value;
					if (V7_Deklaracja.P_27[i] != null && V7_Deklaracja.P_27[i]?.ToString() != "")
					{
						sqlCommand.Parameters.Add("@P_27", SqlDbType.Money, 1000).Value = Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Deklaracja.P_27[i].Replace(".", ",")), 2, MidpointRounding.AwayFromZero));
					}
					else
						sqlCommand.Parameters.Add("@P_27", SqlDbType.Money, 1000).Value = DBNull.Value;
					if (V7_Deklaracja.P_28[i] != null && V7_Deklaracja.P_28[i]?.ToString() != "")
					{
						sqlCommand.Parameters.Add("@P_28", SqlDbType.Money, 1000).Value = Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Deklaracja.P_28[i].Replace(".", ",")), 2, MidpointRounding.AwayFromZero));
					}
					else
						sqlCommand.Parameters.Add("@P_28", SqlDbType.Money, 1000).Value = DBNull.Value;
					if (V7_Deklaracja.P_29[i] != null && V7_Deklaracja.P_29[i]?.ToString() != "")
					{
						sqlCommand.Parameters.Add("@P_29", SqlDbType.Money, 1000).Value = Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Deklaracja.P_29[i].Replace(".", ",")), 2, MidpointRounding.AwayFromZero));
					}
					else
						sqlCommand.Parameters.Add("@P_29", SqlDbType.Money, 1000).Value = DBNull.Value;
					// Rounding happens on the double before conversion to decimal. The stored
					// amount therefore depends on the binary value of the parsed double. A value
					// that is exactly representable, such as 2.125, rounds predictably to 2.13.
					if (V7_Deklaracja.P_30[i] != null && V7_Deklaracja.P_30[i]?.ToString() != "")
					{
						sqlCommand.Parameters.Add("@P_30", SqlDbType.Money, 1000).Value = Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Deklaracja.P_30[i].Replace(".", ",")), 2, MidpointRounding.AwayFromZero));
					}
					else
						sqlCommand.Parameters.Add("@P_30", SqlDbType.Money, 1000).Value = DBNull.Value;
					if (V7_Deklaracja.P_31[i] != null && V7_Deklaracja.P_31[i]?.ToString() != "")
					{
						sqlCommand.Parameters.Add("@P_31", SqlDbType.Money, 1000).Value = Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Deklaracja.P_31[i].Replace(".", ",")), 2, MidpointRounding.AwayFromZero));
					}
					else
						sqlCommand.Parameters.Add("@P_31", SqlDbType.Money, 1000).Value = DBNull.Value;
					if (V7_Deklaracja.P_32[i] != null && V7_Deklaracja.P_32[i]?.ToString() != "")
					{
						sqlCommand.Parameters.Add("@P_32", SqlDbType.Money, 1000).Value = Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Deklaracja.P_32[i].Replace(".", ",")), 2, MidpointRounding.AwayFromZero));
					}
					else
						sqlCommand.Parameters.Add("@P_32", SqlDbType.Money, 1000).Value = DBNull.Value;
					if (V7_Deklaracja.P_33[i] != null && V7_Deklaracja.P_33[i]?.ToString() != "")
					{
						sqlCommand.Parameters.Add("@P_33", SqlDbType.Money, 1000).Value = Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Deklaracja.P_33[i].Replace(".", ",")), 2, MidpointRounding.AwayFromZero));
					}
					else
						sqlCommand.Parameters.Add("@P_33", SqlDbType.Money, 1000).Value = DBNull.Value;
					if (V7_Deklaracja.P_34[i] != null && V7_Deklaracja.P_34[i]?.ToString() != "")
					{
						sqlCommand.Parameters.Add("@P_34", SqlDbType.Money, 1000).Value = Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Deklaracja.P_34[i].Replace(".", ",")), 2, MidpointRounding.AwayFromZero));
					}
					else
						sqlCommand.Parameters.Add("@P_34", SqlDbType.Money, 1000).Value = DBNull.Value;
					if (V7_Deklaracja.P_35[i] != null && V7_Deklaracja.P_35[i]?.ToString() != "")
					{
						sqlCommand.Parameters.Add("@P_35", SqlDbType.Money, 1000).Value = Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Deklaracja.P_35[i].Replace(".", ",")), 2, MidpointRounding.AwayFromZero));
					}
					else
						sqlCommand.Parameters.Add("@P_35", SqlDbType.Money, 1000).Value = DBNull.Value;
					if (V7_Deklaracja.P_36[i] != null && V7_Deklaracja.P_36[i]?.ToString() != "")
					{
						sqlCommand.Parameters.Add("@P_36", SqlDbType.Money, 1000).Value = Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Deklaracja.P_36[i].Replace(".", ",")), 2, MidpointRounding.AwayFromZero));
					}
					else
						sqlCommand.Parameters.Add("@P_36", SqlDbType.Money, 1000).Value = DBNull.Value;
					if (V7_Deklaracja.P_37[i] != null && V7_Deklaracja.P_37[i]?.ToString() != "")
					{
						sqlCommand.Parameters.Add("@P_37", SqlDbType.Money, 1000).Value = Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Deklaracja.P_37[i].Replace(".", ",")), 2, MidpointRounding.AwayFromZero));
					}
					else
						sqlCommand.Parameters.Add("@P_37", SqlDbType.Money, 1000).Value = DBNull.Value;
					if (V7_Deklaracja.P_38[i] != null && V7_Deklaracja.P_38[i]?.ToString() != "")
					{
						sqlCommand.Parameters.Add("@P_38", SqlDbType.Money, 1000).Value = Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Deklaracja.P_38[i].Replace(".", ",")), 2, MidpointRounding.AwayFromZero));
					}
					else
						sqlCommand.Parameters.Add("@P_38", SqlDbType.Money, 1000).Value = DBNull.Value;
					if (V7_Deklaracja.P_39[i] != null && V7_Deklaracja.P_39[i]?.ToString() != "")
					{
						sqlCommand.Parameters.Add("@P_39", SqlDbType.Money, 1000).Value = Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Deklaracja.P_39[i].Replace(".", ",")), 2, MidpointRounding.AwayFromZero));
					}
					else
						sqlCommand.Parameters.Add("@P_39", SqlDbType.Money, 1000).Value = DBNull.Value;
					// P_40 is handled like every other amount column. An entry that cannot be
					// parsed stops the whole loop here, not just this column, because the
					// exception leaves the loop.
					if (V7_Deklaracja.P_40[i] != null && V7_Deklaracja.P_40[i]?.ToString() != "")
					{
						sqlCommand.Parameters.Add("@P_40", SqlDbType.Money, 1000).Value = Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Deklaracja.P_40[i].Replace(".", ",")), 2, MidpointRounding.AwayFromZero));
					}
					else
						sqlCommand.Parameters.Add("@P_40", SqlDbType.Money, 1000).Value = DBNull.Value;
					if (V7_Deklaracja.P_41[i] != null && V7_Deklaracja.P_41[i]?.ToString() != "")
					{
						sqlCommand.Parameters.Add("@P_41", SqlDbType.Money, 1000).Value = Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Deklaracja.P_41[i].Replace(".", ",")), 2, MidpointRounding.AwayFromZero));
					}
					else
						sqlCommand.Parameters.Add("@P_41", SqlDbType.Money, 1000).Value = DBNull.Value;
					if (V7_Deklaracja.P_42[i] != null && V7_Deklaracja.P_42[i]?.ToString() != "")
					{
						sqlCommand.Parameters.Add("@P_42", SqlDbType.Money, 1000).Value = Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Deklaracja.P_42[i].Replace(".", ",")), 2, MidpointRounding.AwayFromZero));
					}
					else
						sqlCommand.Parameters.Add("@P_42", SqlDbType.Money, 1000).Value = DBNull.Value;
					if (V7_Deklaracja.P_43[i] != null && V7_Deklaracja.P_43[i]?.ToString() != "")
					{
						sqlCommand.Parameters.Add("@P_43", SqlDbType.Money, 1000).Value = Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Deklaracja.P_43[i].Replace(".", ",")), 2, MidpointRounding.AwayFromZero));
					}
					else
						sqlCommand.Parameters.Add("@P_43", SqlDbType.Money, 1000).Value = DBNull.Value;
					if (V7_Deklaracja.P_44[i] != null && V7_Deklaracja.P_44[i]?.ToString() != "")
					{
						sqlCommand.Parameters.Add("@P_44", SqlDbType.Money, 1000).Value = Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Deklaracja.P_44[i].Replace(".", ",")), 2, MidpointRounding.AwayFromZero));
					}
					else
						sqlCommand.Parameters.Add("@P_44", SqlDbType.Money, 1000).Value = DBNull.Value;
					if (V7_Deklaracja.P_45[i] != null && V7_Deklaracja.P_45[i]?.ToString() != "")
					{
						sqlCommand.Parameters.Add("@P_45", SqlDbType.Money, 1000).Value = Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Deklaracja.P_45[i].Replace(".", ",")), 2, MidpointRounding.AwayFromZero));
					}
					else
						sqlCommand.Parameters.Add("@P_45", SqlDbType.Money, 1000).Value = DBNull.Value;
					if (V7_Deklaracja.P_46[i] != null && V7_Deklaracja.P_46[i]?.ToString() != "")
					{
						sqlCommand.Parameters.Add("@P_46", SqlDbType.Money, 1000).Value = Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Deklaracja.P_46[i].Replace(".", ",")), 2, MidpointRounding.AwayFromZero));
					}
					else
						sqlCommand.Parameters.Add("@P_46", SqlDbType.Money, 1000).Value = DBNull.Value;
					if (V7_Deklaracja.P_47[i] != null && V7_Deklaracja.P_47[i]?.ToString() != "")
					{
						sqlCommand.Parameters.Add("@P_47", SqlDbType.Money, 1000).Value = Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Deklaracja.P_47[i].Replace(".", ",")), 2, MidpointRounding.AwayFromZero));
					}
					else
						sqlCommand.Parameters.Add("@P_47", SqlDbType.Money, 1000).Value = DBNull.Value;
					if (V7_Deklaracja.P_48[i] != null && V7_Deklaracja.P_48[i]?.ToString() != "")
					{
						sqlCommand.Parameters.Add("@P_48", SqlDbType.Money, 1000).Value = Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Deklaracja.P_48[i].Replace(".", ",")), 2, MidpointRounding.AwayFromZero));
					}
					else
						sqlCommand.Parameters.Add("@P_48", SqlDbType.Money, 1000).Value = DBNull.Value;
					if (V7_Deklaracja.P_49[i] != null && V7_Deklaracja.P_49[i]?.ToString() != "")
					{
						sqlCommand.Parameters.Add("@P_49", SqlDbType.Money, 1000).Value = Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Deklaracja.P_49[i].Replace(".", ",")), 2, MidpointRounding.AwayFromZero));
					}
					else
						sqlCommand.Parameters.Add("@P_49", SqlDbType.Money, 1000).Value = DBNull.Value;
					// P_50 follows the shared amount rule; the Money parameter receives a decimal
					// already limited to two fractional digits.
					if (V7_Deklaracja.P_50[i] != null && V7_Deklaracja.P_50[i]?.ToString() != "")
					{
						sqlCommand.Parameters.Add("@P_50", SqlDbType.Money, 1000).Value = Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Deklaracja.P_50[i].Replace(".", ",")), 2, MidpointRounding.AwayFromZero));
					}
					else
						sqlCommand.Parameters.Add("@P_50", SqlDbType.Money, 1000).Value = DBNull.Value;
					if (V7_Deklaracja.P_51[i] != null && V7_Deklaracja.P_51[i]?.ToString() != "")
					{
						sqlCommand.Parameters.Add("@P_51", SqlDbType.Money, 1000).Value = Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Deklaracja.P_51[i].Replace(".", ",")), 2, MidpointRounding.AwayFromZero));
					}
					else
						sqlCommand.Parameters.Add("@P_51", SqlDbType.Money, 1000).Value = DBNull.Value;
					if (V7_Deklaracja.P_52[i] != null && V7_Deklaracja.P_52[i]?.ToString() != "")
					{
						sqlCommand.Parameters.Add("@P_52", SqlDbType.Money, 1000).Value = Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Deklaracja.P_52[i].Replace(".", ",")), 2, MidpointRounding.AwayFromZero));
					}
					else
						sqlCommand.Parameters.Add("@P_52", SqlDbType.Money, 1000).Value = DBNull.Value;
					if (V7_Deklaracja.P_53[i] != null && V7_Deklaracja.P_53[i]?.ToString() != "")
					{
						sqlCommand.Parameters.Add("@P_53", SqlDbType.Money, 1000).Value = Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Deklaracja.P_53[i].Replace(".", ",")), 2, MidpointRounding.AwayFromZero));
					}
					else
						sqlCommand.Parameters.Add("@P_53", SqlDbType.Money, 1000).Value = DBNull.Value;
					if (V7_Deklaracja.P_54[i] != null && V7_Deklaracja.P_54[i]?.ToString() != "")
					{
						sqlCommand.Parameters.Add("@P_54", SqlDbType.Money, 1000).Value = Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Deklaracja.P_54[i].Replace(".", ",")), 2, MidpointRounding.AwayFromZero));
					}
					else
						sqlCommand.Parameters.Add("@P_54", SqlDbType.Money, 1000).Value = DBNull.Value;
					if (V7_Deklaracja.P_55[i] != null && V7_Deklaracja.P_55[i]?.ToString() != "")
					{
						sqlCommand.Parameters.Add("@P_55", SqlDbType.Money, 1000).Value = Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Deklaracja.P_55[i].Replace(".", ",")), 2, MidpointRounding.AwayFromZero));
					}
					else
						sqlCommand.Parameters.Add("@P_55", SqlDbType.Money, 1000).Value = DBNull.Value;
					if (V7_Deklaracja.P_56[i] != null && V7_Deklaracja.P_56[i]?.ToString() != "")
					{
						sqlCommand.Parameters.Add("@P_56", SqlDbType.Money, 1000).Value = Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Deklaracja.P_56[i].Replace(".", ",")), 2, MidpointRounding.AwayFromZero));
					}
					else
						sqlCommand.Parameters.Add("@P_56", SqlDbType.Money, 1000).Value = DBNull.Value;
					if (V7_Deklaracja.P_57[i] != null && V7_Deklaracja.P_57[i]?.ToString() != "")
					{
						sqlCommand.Parameters.Add("@P_57", SqlDbType.Money, 1000).Value = Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Deklaracja.P_57[i].Replace(".", ",")), 2, MidpointRounding.AwayFromZero));
					}
					else
						sqlCommand.Parameters.Add("@P_57", SqlDbType.Money, 1000).Value = DBNull.Value;
					if (V7_Deklaracja.P_58[i] != null && V7_Deklaracja.P_58[i]?.ToString() != "")
					{
						sqlCommand.Parameters.Add("@P_58", SqlDbType.Money, 1000).Value = Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Deklaracja.P_58[i].Replace(".", ",")), 2, MidpointRounding.AwayFromZero));
					}
					else
						sqlCommand.Parameters.Add("@P_58", SqlDbType.Money, 1000).Value = DBNull.Value;
					if (V7_Deklaracja.P_59[i] != null && V7_Deklaracja.P_59[i]?.ToString() != "")
					{
						sqlCommand.Parameters.Add("@P_59", SqlDbType.Money, 1000).Value = Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Deklaracja.P_59[i].Replace(".", ",")), 2, MidpointRounding.AwayFromZero));
					}
					else
						sqlCommand.Parameters.Add("@P_59", SqlDbType.Money, 1000).Value = DBNull.Value;
					// P_60 uses the same null-or-empty test. Only null and "" map to NULL; "0" is
					// a valid entry and is stored as 0.00.
					if (V7_Deklaracja.P_60[i] != null && V7_Deklaracja.P_60[i]?.ToString() != "")
					{
						sqlCommand.Parameters.Add("@P_60", SqlDbType.Money, 1000).Value = Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Deklaracja.P_60[i].Replace(".", ",")), 2, MidpointRounding.AwayFromZero));
					}
					else
						sqlCommand.Parameters.Add("@P_60", SqlDbType.Money, 1000).Value = DBNull.Value;
					if (V7_Deklaracja.P_61[i] != null && V7_Deklaracja.P_61[i]?.ToString() != "")
					{
						sqlCommand.Parameters.Add("@P_61", SqlDbType.Money, 1000).Value = Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Deklaracja.P_61[i].Replace(".", ",")), 2, MidpointRounding.AwayFromZero));
					}
					else
						sqlCommand.Parameters.Add("@P_61", SqlDbType.Money, 1000).Value = DBNull.Value;
					if (V7_Deklaracja.P_62[i] != null && V7_Deklaracja.P_62[i]?.ToString() != "")
					{
						sqlCommand.Parameters.Add("@P_62", SqlDbType.Money, 1000).Value = Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Deklaracja.P_62[i].Replace(".", ",")), 2, MidpointRounding.AwayFromZero));
					}
					else
						sqlCommand.Parameters.Add("@P_62", SqlDbType.Money, 1000).Value = DBNull.Value;
					if (V7_Deklaracja.P_63[i] != null && V7_Deklaracja.P_63[i]?.ToString() != "")
					{
						sqlCommand.Parameters.Add("@P_63", SqlDbType.Money, 1000).Value = Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Deklaracja.P_63[i].Replace(".", ",")), 2, MidpointRounding.AwayFromZero));
					}
					else
						sqlCommand.Parameters.Add("@P_63", SqlDbType.Money, 1000).Value = DBNull.Value;
					if (V7_Deklaracja.P_64[i] != null && V7_Deklaracja.P_64[i]?.ToString() != "")
					{
						sqlCommand.Parameters.Add("@P_64", SqlDbType.Money, 1000).Value = Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Deklaracja.P_64[i].Replace(".", ",")), 2, MidpointRounding.AwayFromZero));
					}
					else
						sqlCommand.Parameters.Add("@P_64", SqlDbType.Money, 1000).Value = DBNull.Value;
					if (V7_Deklaracja.P_65[i] != null && V7_Deklaracja.P_65[i]?.ToString() != "")
					{
						sqlCommand.Parameters.Add("@P_65", SqlDbType.Money, 1000).Value = Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Deklaracja.P_65[i].Replace(".", ",")), 2, MidpointRounding.AwayFromZero));
					}
					else
						sqlCommand.Parameters.Add("@P_65", SqlDbType.Money, 1000).Value = DBNull.Value;
					if (V7_Deklaracja.P_66[i] != null && V7_Deklaracja.P_66[i]?.ToString() != "")
					{
						sqlCommand.Parameters.Add("@P_66", SqlDbType.Money, 1000).Value = Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Deklaracja.P_66[i].Replace(".", ",")), 2, MidpointRounding.AwayFromZero));
					}
					else
						sqlCommand.Parameters.Add("@P_66", SqlDbType.Money, 1000).Value = DBNull.Value;
					if (V7_Deklaracja.P_67[i] != null && V7_Deklaracja.P_67[i]?.ToString() != "")
					{
						sqlCommand.Parameters.Add("@P_67", SqlDbType.Money, 1000).Value = Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Deklaracja.P_67[i].Replace(".", ",")), 2, MidpointRounding.AwayFromZero));
					}
					else
						sqlCommand.Parameters.Add("@P_67", SqlDbType.Money, 1000).Value = DBNull.Value;
					if (V7_Deklaracja.P_68[i] != null && V7_Deklaracja.P_68[i]?.ToString() != "")
					{
						sqlCommand.Parameters.Add("@P_68", SqlDbType.Money, 1000).Value = Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Deklaracja.P_68[i].Replace(".", ",")), 2, MidpointRounding.AwayFromZero));
					}
					else
						sqlCommand.Parameters.Add("@P_68", SqlDbType.Money, 1000).Value = DBNull.Value;
					// P_69 is the last amount column, matching the last numeric placeholder in the
					// INSERT text before the four text columns.
					if (V7_Deklaracja.P_69[i] != null && V7_Deklaracja.P_69[i]?.ToString() != "")
					{
						sqlCommand.Parameters.Add("@P_69", SqlDbType.Money, 1000).Value = Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Deklaracja.P_69[i].Replace(".", ",")), 2, MidpointRounding.AwayFromZero));
					}
					else
						sqlCommand.Parameters.Add("@P_69", SqlDbType.Money, 1000).Value = DBNull.Value;
					// Text columns skip the number conversion. A non-empty entry is sent exactly
					// as held, with no trimming or dot replacement, while null or "" becomes NULL.
					// This applies to P_ORDZU and the three fields after it.
					if (V7_Deklaracja.P_ORDZU[i] != null && V7_Deklaracja.P_ORDZU[i]?.ToString() != "")
						sqlCommand.Parameters.Add("@P_ORDZU", SqlDbType.VarChar, 1000).Value = V7_Deklaracja.P_ORDZU[i];
					else
						sqlCommand.Parameters.Add("@P_ORDZU", SqlDbType.VarChar, 1000).Value = DBNull.Value;
					// P_540 is passed as VarChar unchanged. Any content that is not null and not
					// empty, including spaces, is written as is.
					if (V7_Deklaracja.P_540[i] != null && V7_Deklaracja.P_540[i]?.ToString() != "")
						sqlCommand.Parameters.Add("@P_540", SqlDbType.VarChar, 1000).Value = V7_Deklaracja.P_540[i];
					else
						sqlCommand.Parameters.Add("@P_540", SqlDbType.VarChar, 1000).Value = DBNull.Value;
					// P_560 follows the same pass-through rule as P_540: no parsing, so any
					// non-empty text is accepted here and only the database column can reject it.
					if (V7_Deklaracja.P_560[i] != null && V7_Deklaracja.P_560[i]?.ToString() != "")
						sqlCommand.Parameters.Add("@P_560", SqlDbType.VarChar, 1000).Value = V7_Deklaracja.P_560[i];
					else
						sqlCommand.Parameters.Add("@P_560", SqlDbType.VarChar, 1000).Value = DBNull.Value;
					// P_660 is the last per-row value. Once it is added, all 64 per-row
					// placeholders in the SQL text have a matching parameter.
					if (V7_Deklaracja.P_660[i] != null && V7_Deklaracja.P_660[i]?.ToString() != "")
						sqlCommand.Parameters.Add("@P_660", SqlDbType.VarChar, 1000).Value = V7_Deklaracja.P_660[i];
					else
						sqlCommand.Parameters.Add("@P_660", SqlDbType.VarChar, 1000).Value = DBNull.Value;

					// Every row in this call shares the header identifier given by the caller,
					// sent as text. It is the only parameter not read from the collections and is
					// never replaced with NULL.
					sqlCommand.Parameters.Add("@IdNaglowka", SqlDbType.VarChar, 1000).Value = sNoweIdNaglowka;

					// The connection is opened only after all parameters for the row are built. A
					// conversion failure above therefore throws before any connection is open for
					// that row.
					sqlConnection.Open();
					// Each row is sent as its own statement, and no transaction is used in this
					// method. Rows inserted before a failing one stay in the table after the catch
					// block runs.
					sqlCommand.ExecuteNonQuery();
					// Closing after each row means the next iteration's Open call starts from a
					// closed connection. Open on an already open SqlConnection would throw.
					sqlConnection.Close();
				}
			}

		}
		
		catch (
			Exception ex)
		{
			// The first box shows the exception message and asks, with Yes and No buttons, whether
			// to show more. Answering No ends the method at once without any further message.
			if (MessageBox.Show("Podczas zapisywania danych do bazy wystąpiły błędy \n\n" + ex.Message + "\n\nWyświetlić szczegóły?", "Zapisywanie danych do bazy", MessageBoxButtons.YesNo, MessageBoxIcon.Hand) == DialogResult.No)
			{
				// This leaves the method with the exception handled. Nothing is rethrown and
				// nothing is returned to signal the failure.
				return;
			}
			// Reached only when the user answers Yes. The second box shows the full stack trace of
			// the caught exception.
			MessageBox.Show(ex.StackTrace, "Wystąpił błąd podczas zapisywania danych", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			// After the details are shown, the method ends the same way as the No branch. In both
			// cases any rows already inserted remain, and the caller continues as if the call had
			// finished.
			return;
		}
	}
}
}
