using System.Linq;
using Janus.Windows.GridEX;
using Xunit;

namespace JPK.Tests
{
    [Collection("Program")]
    public class ListaTests
    {
        readonly Srodowisko s;
        public ListaTests(Srodowisko s) { this.s = s; }

        [Fact]
        public void J01_OknoListyPrzelaczaRodzajJPK()
        {
            s.WUI(() =>
            {
                BaseData.WywolajOkno(BaseData.E_Okna.Lista);
                var lista = (frm_Lista)BaseData.DajOkno(BaseData.E_Okna.Lista);
                Pomoc.Klik(lista, "cmd_JPK_FA_Click");
                Assert.Equal(frm_Lista.TypyJPK.JPK_FA, frm_Lista.PobierzTYPJPK());
                Pomoc.Klik(lista, "cmd_JPK_V7_Click");
                Assert.Equal(frm_Lista.TypyJPK.JPK_V7, frm_Lista.PobierzTYPJPK());
                Assert.NotNull(Pomoc.Pole<GridEX>(lista, "gridEXLista").RootTable.Columns["Okres"]);
            });
        }
    }
}
