/*
 * Holds four public string fields with suffixes a–d, each null until set.
 */
namespace JPK.Obiekty_JPK
{
    public class VAT_UE_Grupa2
    {
        public string P_Na;

        public string P_Nb;

        public string P_Nc;

        public string P_Nd;
    }
}
