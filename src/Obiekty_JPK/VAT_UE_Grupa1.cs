/*
 * Holds four public string fields with suffixes a–d, each null until set.
 */
namespace JPK.Obiekty_JPK
{
    public class VAT_UE_Grupa1
    {
        public string P_Da;

        public string P_Db;

        public string P_Dc;

        public string P_Dd;
    }
}
