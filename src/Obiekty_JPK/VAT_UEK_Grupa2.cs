/*
 * Holds eight public string fields in two sets with suffixes a–d; each stays null until assigned.
 */
namespace JPK.Obiekty_JPK
{
    public class VAT_UEK_Grupa2
    {
        public string P_NBa;

        public string P_NBb;

        public string P_NBc;

        public string P_NBd;

        public string P_NJa;

        public string P_NJb;

        public string P_NJc;

        public string P_NJd;
    }
}
