using System.IO;
using OMP_Class;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>The whole path, as the example joins it: line file, recording, intervals, distance.</summary>
    public class LocateTests
    {
        static readonly double[] K2 = { 0, 0, 49984.9, -3.76, 13748.6, 3.74, 0, 0, 1374.7, -65.18, 1348.2, 105.05 };
        static readonly double[] K3 = { 0, 0, 25414.7, -9.21, 0, 0, 0, 0, 3788.6, -72.65, 0, 0 };
        /// <summary>mkosc.py 2 5 --on-tap: phases B and C 5 km along the tap.</summary>
        static readonly double[] OnTap5 = { 0, 0, 49264.3, -4.42, 13924.0, 3.29, 0, 0, 1459.3, -63.93, 1365.4, 104.60 };

        [Fact]
        public void SampleRecordingIsLocatedAt20Km()
        {
            var found = Osc.Locate(Osc.LineXml, Path.Combine(Osc.Root, "examples", "data", "fault.cfg"));
            Assert.Single(found);
            Assert.Equal(1, found[0].Type);
            Assert.Equal(0, found[0].Phase);
            Assert.Equal(20, (double)found[0].Rez[0], 1);
        }

        [Fact]
        public void TwoPhaseAndThreePhaseFaultsAreLocated()
        {
            // phases A and B at 30 km, from the recorder pair: the phase code is the healthy one
            var pair = Osc.Locate(Osc.LineXml, Path.Combine(Osc.Root, "examples", "data", "pair", "locatlin.dat"));
            Assert.Equal(2, pair[0].Type);
            Assert.Equal(2, pair[0].Phase);
            Assert.Equal(30, (double)pair[0].Rez[0], 1);
            // phases C and A (B healthy) at 30 km
            var k2 = Osc.Locate(Osc.LineXml, Osc.Comtrade(Osc.TempDir(), Osc.Samples(1, Osc.Load, K2, Osc.Open)));
            Assert.Equal(2, k2[0].Type);
            Assert.Equal(1, k2[0].Phase);
            Assert.Equal(30, (double)k2[0].Rez[0], 1);
            // three phases at 15 km: the distance is not scaled by |z1|
            var k3 = Osc.Locate(Osc.LineXml, Osc.Comtrade(Osc.TempDir(), Osc.Samples(2, Osc.Load, K3, Osc.Open)));
            Assert.Equal(3, k3[0].Type);
            Assert.Equal(15, (double)k3[0].Rez[0], 1);
        }

        [Fact]
        public void TapGetsADistanceOnlyForAFaultOnIt()
        {
            string line = Osc.TapLine(Osc.TempDir());
            double[] main10 = { 20870.2, -178.30, 52939.7, -2.81, 10150.9, 177.76, 1032.0, -79.77, 1073.2, -64.97, 995.4, -80.93 };
            var onMain = Osc.Locate(line, Osc.Comtrade(Osc.TempDir(), Osc.Samples(0, Osc.TapLoad, main10, Osc.Open)));
            Assert.Equal(10, (double)onMain[0].Rez[0], 1);
            Assert.Equal(-1, (double)onMain[0].Rez[1]);
            // phases B and C at 30 km, within the tap's reach from the junction: no change of sign
            // along the tap, so it has no distance
            double[] main30 = { 0, 0, 49698.7, -4.15, 13464.6, 2.58, 0, 0, 1411.8, -64.21, 1320.3, 103.89 };
            onMain = Osc.Locate(line, Osc.Comtrade(Osc.TempDir(), Osc.Samples(0, Osc.TapLoad, main30, Osc.Open)));
            Assert.Equal(30, (double)onMain[0].Rez[0], 1);
            Assert.Equal(-1, (double)onMain[0].Rez[1]);
            // 5 km along the tap: a distance for the tap, past the junction at 20 km
            var onTap = Osc.Locate(line, Osc.Comtrade(Osc.TempDir(), Osc.Samples(1, Osc.TapLoad, OnTap5, Osc.Open)));
            Assert.InRange((double)onTap[0].Rez[1], 20, 30);
            // a window of load: no fault, -1 throughout
            OscClass osc = Osc.Analyse(Osc.Comtrade(Osc.TempDir(), Osc.Samples(0, Osc.TapLoad, Osc.Open)), new MainLineClass(line));
            Assert.Equal(-1, osc.KZ_Type[2]);
            Assert.Empty(osc.ARb);
            OmpClass omp = new OmpClass(line, osc.Get_AR(2), false);
            omp.Calcul(osc.KZ_Type[2], osc.KZ_Phaze[2]);
            Assert.Equal(new object[] { -1, -1 }, omp.Rez.ToArray());
        }

        [Fact]
        public void MutualCouplingSectionIsPartOfTheMainLine()
        {
            // the 50 km line as 2 km, 15 km of mutual coupling, 8 km and 25 km of mutual coupling
            string line = Osc.Sections(Osc.TempDir(), 2, 0, 15, 1, 8, 0, 25, 1);
            var k1 = Osc.Locate(line, Path.Combine(Osc.Root, "examples", "data", "fault.cfg"));
            Assert.Equal(20, (double)k1[0].Rez[0], 1);
            var k2 = Osc.Locate(line, Path.Combine(Osc.Root, "examples", "data", "pair", "locatlin.dat"));
            Assert.Equal(30, (double)k2[0].Rez[0], 1);
            var k3 = Osc.Locate(line, Osc.Comtrade(Osc.TempDir(), Osc.Samples(2, Osc.Load, K3, Osc.Open)));
            Assert.Equal(15, (double)k3[0].Rez[0], 1);
            // the tap's junction stays at 20 km when 10 km of the line before it are mutual coupling
            line = Osc.Sections(Osc.TempDir(), 10, 0, 10, 1, 10, 2, 30, 0);
            var onTap = Osc.Locate(line, Osc.Comtrade(Osc.TempDir(), Osc.Samples(1, Osc.TapLoad, OnTap5, Osc.Open)));
            Assert.InRange((double)onTap[0].Rez[1], 20, 30);
        }

        [Fact]
        public void EvolvingFaultGivesAnIntervalForEachStage()
        {
            // phase A to earth, from sample 520 phase B, then three phases at 15 km
            var a = Osc.Samples(0, Osc.Load, Osc.K1, Osc.K1, K3, Osc.Open);
            var b = Osc.Samples(1, Osc.Load, Osc.K1, Osc.K1, K3, Osc.Open);
            var rows = a.GetRange(0, 520);
            rows.AddRange(b.GetRange(520, b.Count - 520));
            var found = Osc.Locate(Osc.LineXml, Osc.Comtrade(Osc.TempDir(), rows));
            Assert.Equal(3, found.Count);
            Assert.Equal(new[] { 0, 1, 0 }, found.ConvertAll(f => f.Phase));
            Assert.Equal(new[] { 1, 1, 3 }, found.ConvertAll(f => f.Type));
            Assert.Equal(20, (double)found[0].Rez[0], 1);
            Assert.Equal(20, (double)found[1].Rez[0], 1);
            Assert.Equal(15, (double)found[2].Rez[0], 1);
        }
    }
}
