/*
 * Moves file bytes between the program and a SQL Server database through ADO.NET, with each method
 * opening its own connection from BaseData.CurrCnnStr and closing it after a successful call. The
 * upload methods pass a byte array and three type or header values to the stored procedure
 * sp_UploadFile. The download method runs query text supplied by the caller and returns the first
 * column of the first row. Failures never reach the caller, so callers must test for -1 or null.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace JPK
{
    public class SQL4Files
    {
        /// <summary>
        /// Returns 0 on success and -1 on failure; any exception from opening or executing is
        /// swallowed.
        /// </summary>
        public long uploadFileToDatabase(byte[] bplik, int TypJPK, int TypPliku, string IdNaglowka)
        {
            SqlConnection oConnection = new SqlConnection(BaseData.CurrCnnStr);
            SqlCommand oCommand = new SqlCommand("sp_UploadFile", oConnection);

            SqlParameter parameter = null;
            SqlParameter parameterTyp = null;
            SqlParameter parameterTypPliku = null;
            SqlParameter parameterIdNaglowka = null;

            // Starts at -1 so that any exception before ExecuteNonQuery finishes leaves the
            // failure code in place.
            long lResult = -1;
            try
            {
                oCommand.CommandType = CommandType.StoredProcedure;

                // @Plik  
                parameter = new SqlParameter("@Plik", SqlDbType.Image);
                parameter.Value = bplik;

                // @TypJPK                
                parameterTyp = new SqlParameter("@TypJPK", SqlDbType.VarChar, 1000);
                parameterTyp.Value = TypJPK;

                // @TypPliku                
                parameterTypPliku = new SqlParameter("@TypPliku", SqlDbType.VarChar, 1000);
                parameterTypPliku.Value = TypPliku;

                // @IdNaglowka                
                parameterIdNaglowka = new SqlParameter("@IdNaglowka", SqlDbType.Int, 4);
                // The string is converted to Int when the command runs, so text that is not a
                // whole number, such as "12a", makes execution throw, and the catch turns that
                // into -1.
                parameterIdNaglowka.Value = IdNaglowka;

                //add the parameter
                oCommand.Parameters.Add(parameter);
                oCommand.Parameters.Add(parameterTyp);
                oCommand.Parameters.Add(parameterTypPliku);
                oCommand.Parameters.Add(parameterIdNaglowka);

                //Call the sp 
                oConnection.Open();
                oCommand.ExecuteNonQuery();
                // This is set only after ExecuteNonQuery returns, so 0 means the procedure ran
                // without error; it says nothing about rows affected.
                lResult = 0;
                oConnection.Close();
            }
            catch (Exception ex)
            {
                lResult = -1;
            }
            return lResult;
        }
        /// <summary>
        /// Calls the same procedure with the same parameters as uploadFileToDatabase, so both
        /// methods store the file the same way and both return 0 on success and -1 on failure.
        /// </summary>
        public long uploadInitUploadToDatabase(byte[] bplik, int TypJPK, int TypPliku, string IdNaglowka)
        {
            SqlConnection oConnection = new SqlConnection(BaseData.CurrCnnStr);
            SqlCommand oCommand = new SqlCommand("sp_UploadFile", oConnection);

            SqlParameter parameter = null;
            SqlParameter parameterTyp = null;
            SqlParameter parameterTypPliku = null;
            SqlParameter parameterIdNaglowka = null;

            // Same rule as the first upload: -1 stays unless the procedure call completes.
            long lResult = -1;
            try
            {
                oCommand.CommandType = CommandType.StoredProcedure;

                // @Plik  
                parameter = new SqlParameter("@Plik", SqlDbType.Image);
                parameter.Value = bplik;

                // @TypJPK                
                parameterTyp = new SqlParameter("@TypJPK", SqlDbType.VarChar, 1000);
                parameterTyp.Value = TypJPK;

                // @TypPliku                
                parameterTypPliku = new SqlParameter("@TypPliku", SqlDbType.VarChar, 1000);
                parameterTypPliku.Value = TypPliku;

                // @IdNaglowka                
                parameterIdNaglowka = new SqlParameter("@IdNaglowka", SqlDbType.Int, 4);
                parameterIdNaglowka.Value = IdNaglowka;

                //add the parameter
                oCommand.Parameters.Add(parameter);
                oCommand.Parameters.Add(parameterTyp);
                oCommand.Parameters.Add(parameterTypPliku);
                oCommand.Parameters.Add(parameterIdNaglowka);

                //Call the sp 
                oConnection.Open();
                oCommand.ExecuteNonQuery();
                lResult = 0;
                oConnection.Close();
            }
            catch (Exception ex)
            {
                lResult = -1;
            }
            return lResult;
        }
        public byte[] downloadFileFromDatabase(string sQuery)
        {
            SqlConnection oConnection = new SqlConnection(BaseData.CurrCnnStr);
            // sQuery runs unchanged, so the caller supplies the whole statement, and the binary
            // column must come first in its results.
            SqlCommand oCommand = new SqlCommand(sQuery, oConnection);
            // CommandTimeout is in seconds, so this lets the query run about 23 days before timing
            // out.
            oCommand.CommandTimeout = 2000000;
            SqlDataReader rd = null;

            byte[] bytRetVal = null;
            try
            {
                oCommand.CommandType = CommandType.Text;
                oConnection.Open();
                // SequentialAccess streams the row instead of buffering a large binary value
                // whole, which requires columns to be read in order; that holds here because only
                // column 0 is read.
                rd = oCommand.ExecuteReader(CommandBehavior.SequentialAccess);
                // With no rows, Read returns false, the following GetValue throws, and the method
                // returns null.
                rd.Read();
                // A NULL in the column arrives as DBNull, so the cast fails and the result is
                // null.
                bytRetVal = ((byte[])(rd.GetValue(0)));
                rd.Close();
                
                oConnection.Close();
            }
            catch (Exception ex)
            {
                bytRetVal = null;
            }
            return bytRetVal;
        }
    }
}
