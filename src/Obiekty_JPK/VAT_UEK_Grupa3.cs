/*
 * Holds six public string fields in two sets with suffixes a–c.
 */
namespace JPK.Obiekty_JPK
{
    public class VAT_UEK_Grupa3
    {
        public string P_UBa;

        public string P_UBb;

        public string P_UBc;

        public string P_UJa;

        public string P_UJb;

        public string P_UJc;
    }
}
