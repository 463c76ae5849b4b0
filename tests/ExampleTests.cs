using System;
using System.IO;
using OMP_Class;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class ExampleTests
    {
        [Fact]
        public void SampleRecordingIsLocatedAt20Km()
        {
            string line = Path.Combine(Osc.Root, "examples", "data", "line.xml");
            MainLineClass main = new MainLineClass(line);
            OscClass osc = new OscClass(Path.Combine(Osc.Root, "examples", "data", "fault.cfg"));
            osc.Inom = main.Inom;
            osc.Unom = main.Unom / Math.Sqrt(3);
            osc.Calcul(main.Invert, main.Izolir, -1);
            osc.GetTime_AR();
            Assert.Single(osc.ARb);
            int w = ((int)osc.ARb[0] + (int)osc.ARe[0]) / 2;
            OmpClass omp = new OmpClass(line, osc.Get_AR(w), main.Tupik);
            omp.Calcul(osc.KZ_Type[w], osc.KZ_Phaze[w]);
            Assert.Equal(1, osc.KZ_Type[w]);
            Assert.Equal(0, osc.KZ_Phaze[w]);
            Assert.Equal(20, (double)omp.Rez[0], 1);
        }
    }
}
