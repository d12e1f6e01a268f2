/*
 * Holds three public string fields with suffixes a–c, each null until set.
 */
namespace JPK.Obiekty_JPK
{
    public class VAT_UE_Grupa3
    {
        public string P_Ua;

        public string P_Ub;

        public string P_Uc;
    }
}
