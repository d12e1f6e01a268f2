/*
 * Holds eight public string fields in two sets with suffixes a–d; each stays null until assigned.
 */
namespace JPK.Obiekty_JPK
{
    public class VAT_UEK_Grupa1
    {
        public string P_DBa;

        public string P_DBb;

        public string P_DBc;

        public string P_DBd;

        public string P_DJa;

        public string P_DJb;

        public string P_DJc;

        public string P_DJd;
    }
}
