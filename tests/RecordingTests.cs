/*
 * xUnit tests that load a COMTRADE recording and a recorder pair through the OscClass constructor
 * and check the parsed configuration and samples. They then run Osc.Analyse with a line built from
 * Osc.LineXml and check per-window values, fault type and phase, the interval lists ARb and ARe,
 * and the regime returned by Get_AR. Every test reads from the shared example data folder or from
 * fresh temporary directories.
 */
using System;
using System.IO;
using OMP_Class;
using Xunit;

namespace Tests
{
    /// <summary>Reading the two recording formats, the per-window analysis and the intervals.</summary>
    public class RecordingTests
    {
        /// <summary>
        /// Example recordings under Osc.Root, shared by every test that reads a stored file.
        /// </summary>
        static readonly string Data = Path.Combine(Osc.Root, "examples", "data");

        [Fact]
        public void ComtradeIsRead()
        {
            OscClass osc = new OscClass(Path.Combine(Data, "fault.cfg"));
            Assert.Equal("Substation 1", osc.Config.Name);
            Assert.Equal(8, osc.Config.AnalogNum);
            Assert.Equal(1000, osc.Config.f_scan);
            Assert.Equal(720, osc.Config.n_line);
            Assert.Equal(10, osc.Config.AnalogChannel[2].mst);
            Assert.Equal(0.1, osc.Config.AnalogChannel[6].mst);
            Assert.Equal(new DateTime(2026, 12, 14, 10, 15, 0), osc.Config.FirstLine);
            Assert.Equal(new DateTime(2026, 12, 14, 10, 15, 0, 200), osc.Config.StartLine);
            // The first sample row holds one raw integer per analog channel, eight in all to match
            // AnalogNum, and there are as many rows as n_line.
            Assert.Equal(new[] { 8994, -4788, -4206, 0, 3210, -941, -2269, 0 }, osc.AnalogData[0]);
            Assert.Equal(720, osc.AnalogData.Length);
        }

        [Fact]
        public void RecorderPairIsReadAndLogged()
        {
            string dir = Osc.TempDir();
            // Reading the pair appends to omp_log.txt in the current directory, so the test starts
            // from an empty log in a temp directory and switches to it.
            File.WriteAllText(Path.Combine(dir, "omp_log.txt"), "");
            string cwd = Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(dir);
            OscClass osc;
            try
            {
                osc = new OscClass(Path.Combine(Data, "pair", "locatlin.dat"));
            }
            finally
            {
                // Restoring the directory in finally keeps a failing constructor from leaving
                // later tests in the temp directory.
                Directory.SetCurrentDirectory(cwd);
            }
            // The log held no lines before the read, so all three lines come from loading the
            // pair.
            Assert.Equal(3, File.ReadAllLines(Path.Combine(dir, "omp_log.txt")).Length);
            Assert.Equal(1000, osc.Config.f_scan);
            Assert.Equal(720, osc.Config.n_line);
            Assert.Equal(10, osc.Config.AnalogChannel[0].mst, 9);
            Assert.Equal(1, osc.Config.AnalogChannel[4].mst, 9);
            Assert.Equal(new[] { 400, 2, 2 }, new[] { osc.Config.ARTimeP, osc.Config.KZTypeP, osc.Config.KZPhazeP });
            Assert.Equal(new DateTime(2026, 12, 14, 10, 15, 0, 200), osc.Config.StartOsc);

            // without CurrentPoint= the point, type and phase stay -1
            string lin = Osc.Pair(Osc.TempDir(), Osc.Samples(0, Osc.Load), "");
            // The empty last argument writes the pair without a CurrentPoint= entry.
            OscConfClass conf = new OscClass(lin).Config;
            Assert.Equal(new[] { -1, -1, -1 }, new[] { conf.ARTimeP, conf.KZTypeP, conf.KZPhazeP });
        }

        [Fact]
        public void CalculGivesLoadValuesAndTheFault()
        {
            OscClass osc = Osc.Analyse(Path.Combine(Data, "fault.cfg"), new MainLineClass(Osc.LineXml));
            // load windows: 63641.2 V and 233.4 A, positive sequence only
            Assert.InRange(osc.Ua[5], 63641.2 * 0.995, 63641.2 * 1.005);
            Assert.InRange(osc.Ic[5], 233.4 * 0.995, 233.4 * 1.005);
            Assert.InRange(osc.U1[5], 63641.2 * 0.995, 63641.2 * 1.005);
            Assert.InRange(osc.I1[5], 233.4 * 0.995, 233.4 * 1.005);
            Assert.InRange(osc.U2[5], 0, 100);
            Assert.InRange(osc.I0[5], 0, 1);
            // The angle is in radians: 13.43 + 2.14 = 15.57 degrees, about 0.2717 rad, with ±0.01
            // allowed.
            Assert.InRange(osc.fI1[5] - osc.fU1[5], (13.43 + 2.14) * Math.PI / 180 - 0.01, (13.43 + 2.14) * Math.PI / 180 + 0.01);
            // In the load window KZ_Type stays -1, while the fault window below gets type 1 and
            // phase 0.
            Assert.Equal(-1, osc.KZ_Type[5]);
            // fault windows: 734.5 A of I0, phase A to earth
            Assert.InRange(osc.I0[21], 734.5 * 0.995, 734.5 * 1.005);
            Assert.Equal(1, osc.KZ_Type[21]);
            Assert.Equal(0, osc.KZ_Phaze[21]);
        }

        [Fact]
        public void IntervalsAndRegime()
        {
            MainLineClass line = new MainLineClass(Osc.LineXml);
            // a failed reclose: two intervals
            OscClass osc = Osc.Analyse(Osc.Comtrade(Osc.TempDir(), Osc.Samples(0, Osc.Load, Osc.K1, Osc.Open, Osc.K1, Osc.Open)), line);
            // ARb and ARe yield boxed values, so the expected arrays are object[]. Here each
            // interval spans 8 windows: 18 to 26, then 34 to 42.
            Assert.Equal(new object[] { 18, 34 }, osc.ARb.ToArray());
            Assert.Equal(new object[] { 26, 42 }, osc.ARe.ToArray());
            // the recorder pair: its one window
            osc = Osc.Analyse(Path.Combine(Data, "pair", "locatlin.dat"), line);
            Assert.Equal(new object[] { 0 }, osc.ARb.ToArray());
            Assert.Equal(new object[] { 1 }, osc.ARe.ToArray());
            // a phase B fault: Get_AR puts phase B first
            osc = Osc.Analyse(Osc.Comtrade(Osc.TempDir(), Osc.Samples(1, Osc.Load, Osc.K1, Osc.Open)), line);
            Assert.Single(osc.ARb);
            Assert.Equal(1, osc.KZ_Phaze[21]);
            // With phase B faulted, the returned regime holds phase B's amplitudes in Ia and Ua
            // and phase A's current in Ic, matching to 6 decimal places.
            RegimClass reg = osc.Get_AR(21);
            Assert.Equal(osc.Ib[21], reg.Ia.Amp, 6);
            Assert.Equal(osc.Ub[21], reg.Ua.Amp, 6);
            Assert.Equal(osc.Ia[21], reg.Ic.Amp, 6);
            Assert.InRange(reg.I0.Amp, 734.5 * 0.995, 734.5 * 1.005);
        }
    }
}
