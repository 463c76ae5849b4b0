using System.IO;
using ComplexClass;
using OMP_Class;
using Xunit;

namespace Tests
{
    /// <summary>OmpClass: the other locators, the choice of method and its helpers.</summary>
    public class OmpTests
    {
        static OmpClass Fault(string recording, out double calcul)
        {
            OscClass osc = Osc.Analyse(recording, new MainLineClass(Osc.LineXml));
            int w = ((int)osc.ARb[0] + (int)osc.ARe[0]) / 2;
            OmpClass omp = new OmpClass(Osc.LineXml, osc.Get_AR(w), false);
            calcul = omp.Calcul(osc.KZ_Type[w], osc.KZ_Phaze[w]);
            return omp;
        }

        [Fact]
        public void PhaseToEarthLocatorsAgreeWithCalcul()
        {
            double calcul;
            OmpClass omp = Fault(Path.Combine(Osc.Root, "examples", "data", "fault.cfg"), out calcul);
            Assert.Equal(20, calcul, 1);
            Assert.Equal(calcul, omp.Get_dL_K1_v1(), 1);
            Assert.Equal(calcul, omp.Get_dL_K1_v1_with_uch(), 1);
            Assert.Equal(calcul, omp.Get_dL_K1_v2(), 1);
            // a fault past the line's described end: the estimate goes on in the last section
            omp.Line[0].Dlina = 15;
            Assert.Equal(20, omp.Get_dL_K1_v2(), 0);
        }

        [Fact]
        public void TwoPhaseLocatorsAgreeWithCalcul()
        {
            double calcul;
            OmpClass omp = Fault(Path.Combine(Osc.Root, "examples", "data", "pair", "locatlin.dat"), out calcul);
            Assert.Equal(30, calcul, 1);
            Assert.Equal(calcul, omp.Get_dL_K2_v1(), 1);
            Assert.Equal(calcul, omp.Get_dL_K2_v1_na_otv(0), 1);
        }

        [Fact]
        public void MethodIsChosenByTypeCode()
        {
            double calcul;
            OmpClass omp = Fault(Path.Combine(Osc.Root, "examples", "data", "pair", "locatlin.dat"), out calcul);
            // 0, a two-phase tie, takes the two-phase method
            Assert.Equal(calcul, omp.Calcul(0, 2));
            // an unknown code leaves Rez as it was
            object[] rez = omp.Rez.ToArray();
            Assert.Equal(0, omp.Calcul(5, 2));
            Assert.Equal(rez, omp.Rez.ToArray());

            // OmpClass.Get_KZ_Type: by the sequence currents alone
            RegimClass ar = new RegimClass();
            omp = new OmpClass(null, null, null, ar, false);
            ar.I1 = new Complex(10);
            ar.I2 = new Complex(2);
            ar.I0 = new Complex(0.5);
            omp.Get_KZ_Type();
            Assert.Equal(3, omp.KZ_Type);
            ar.I2 = new Complex(4);
            omp.Get_KZ_Type();
            Assert.Equal(2, omp.KZ_Type);
            ar.I0 = new Complex(1);
            omp.Get_KZ_Type();
            Assert.Equal(1, omp.KZ_Type);

            // GetFi folds angles by 180 degrees towards zero
            double[] fi = { 190, -190, 370, 45 };
            omp.GetFi(ref fi);
            Assert.Equal(new double[] { 10, -10, 10, 45 }, fi);
        }
    }
}
