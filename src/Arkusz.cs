/*
 * Runs the stored procedure dbo._sp_MAP_PrzeliczLP for one header id, passing the numeric JPK type
 * that came from the enum given to the constructor; each call opens its own connection from
 * BaseData.CurrCnnStr and closes it in finally.
 */
using System;
using System.Data.SqlClient;
using System.Data.Common;
using System.Data;

using System.Windows.Forms;

namespace JPK
{
	internal class Arkusz
	{
		public Arkusz( frm_Lista.TypyJPK TypJPK )
		{
            iTypJPK = Convert.ToInt32( TypJPK );
		}

        int iTypJPK = -1;

		//-------------------------------------------------------------------------
		public void PrzeliczLP(string IdNaglowka)
		{

			SqlConnection cnn = new SqlConnection(BaseData.CurrCnnStr);
			SqlCommand cmd = new SqlCommand("",cnn);
			try 
			{ 
				cnn.Open();
				cmd.CommandText="exec dbo._sp_MAP_PrzeliczLP @IdNaglowka, @TypJPK";
				cmd.Parameters.Add("@IdNaglowka",SqlDbType.Int,1000).Value = IdNaglowka;
                cmd.Parameters.Add("@TypJPK", SqlDbType.VarChar, 1000).Value = iTypJPK;
				// CommandTimeout is in seconds, so the procedure may run for up to 6000 seconds.
				cmd.CommandTimeout=6000;
				object o  = cmd.ExecuteScalar();
			}
			catch (Exception )
			{
			}
			finally
			{
				cnn.Close();
			}
		}
	}
}
