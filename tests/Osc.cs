using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using ComplexClass;
using OMP_Class;

namespace Tests
{
    /// <summary>
    /// Recordings in the layout of ../shared/osc/mkosc.py, written from the phasors that it prints
    /// (U0, U1, U2, I0, I1, I2 as amplitude and degrees), and the lines it makes them on.
    /// </summary>
    static class Osc
    {
        public static readonly string Root = FindRoot();
        public static readonly string LineXml = Path.Combine(Root, "examples", "data", "line.xml");

        public static readonly double[] Load = { 0, 0, 63641.2, -2.14, 0, 0, 0, 0, 233.4, 13.43, 0, 0 };
        public static readonly double[] TapLoad = { 0, 0, 63090.2, -2.72, 0, 0, 0, 0, 297.4, 2.02, 0, 0 };
        public static readonly double[] Open = { 0, 0, 63508.5, 0, 0, 0, 0, 0, 0, 0, 0, 0 };
        /// <summary>mkosc.py 1 20 --rf 2: phase A to earth at 20 km through 2 ohm.</summary>
        public static readonly double[] K1 = { 14853.3, -170.81, 56254.2, -3.30, 7484.9, -173.42, 734.5, -72.28, 787.2, -54.92, 734.0, -72.11 };

        static string FindRoot()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "Locator.sln")))
            {
                dir = Path.GetDirectoryName(dir);
            }
            return dir;
        }

        /// <summary>
        /// mkosc.py's line with --tap, saved into dir: 20 km, a 10 km tap ending in a load of
        /// 400+j200 ohm (1e6+j1e6 in sequence 0), then 30 km.
        /// </summary>
        public static string TapLine(string dir)
        {
            return Sections(dir, 20, 0, 10, 2, 30, 0);
        }

        /// <summary>The sample line's data in sections of the given km and LineType, saved into dir.</summary>
        public static string Sections(string dir, params double[] kmAndType)
        {
            MainLineClass line = new MainLineClass(LineXml);
            LineParamClass main = (LineParamClass)line.Lines[0];
            line.Lines.Clear();
            for (int k = 0; k < kmAndType.Length; k += 2)
            {
                LineParamClass s = new LineParamClass();
                s.Dlina = kmAndType[k];
                s.LineType = (int)kmAndType[k + 1];
                s.zl1 = main.zl1;
                s.zl0 = main.zl0;
                if (s.LineType == 2)
                {
                    s.zng1 = new Complex(400, 200, true);
                    s.zng0 = new Complex(1e6, 1e6, true);
                }
                line.Lines.Add(s);
            }
            string file = Path.Combine(dir, "tap.xml");
            line.SaveXML(file);
            return file;
        }

        public static string TempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static Complex P(double amp, double deg)
        {
            return new Complex(amp, deg * Math.PI / 180, false);
        }

        /// <summary>Phase values A, B, C of a state; rot turns the fault's phase A onto phase rot.</summary>
        static Complex[] Phases(double[] s, int first, int rot)
        {
            Complex a = P(1, 120);
            Complex x0 = P(s[first], s[first + 1]), x1 = P(s[first + 2], s[first + 3]), x2 = P(s[first + 4], s[first + 5]);
            Complex[] v = { x0 + x1 + x2, x0 + a * a * x1 + a * x2, x0 + a * x1 + a * a * x2 };
            return new[] { v[(3 - rot) % 3], v[(4 - rot) % 3], v[(5 - rot) % 3] };
        }

        /// <summary>
        /// Samples at 1000 Hz as mkosc.py --seq makes them: 200 of the first state (the load),
        /// then 160 of each state, then 40 more of the last; rows of Ua, Ub, Uc, 3U0, Ia, Ib, Ic,
        /// 3I0 in volts and amperes.
        /// </summary>
        public static List<double[]> Samples(int rot, params double[][] states)
        {
            var rows = new List<double[]>();
            for (int k = 0; k < 200 + 160 * states.Length + 40; k++)
            {
                double[] s = k < 200 ? states[0] : states[Math.Min((k - 200) / 160, states.Length - 1)];
                Complex[] u = Phases(s, 0, rot), i = Phases(s, 6, rot);
                double w = 2 * Math.PI * 50 * k / 1000.0;
                var row = new double[8];
                for (int j = 0; j < 3; j++)
                {
                    row[j] = Math.Sqrt(2) * u[j].Amp * Math.Cos(w + u[j].Fi);
                    row[j + 4] = Math.Sqrt(2) * i[j].Amp * Math.Cos(w + i[j].Fi);
                    row[3] += row[j];
                    row[7] += row[j + 4];
                }
                rows.Add(row);
            }
            return rows;
        }

        /// <summary>Writes osc.cfg and osc.dat into dir (volts in counts of 10 V, amperes of 0.1 A).</summary>
        public static string Comtrade(string dir, List<double[]> rows)
        {
            string cfg = Path.Combine(dir, "osc.cfg");
            var lines = new List<string> { "Substation 1,Recorder 7,1999", "8,8A,0D" };
            string[] names = { "Ua", "Ub", "Uc", "3U0", "Ia", "Ib", "Ic", "3I0" };
            for (int j = 0; j < 8; j++)
            {
                lines.Add((j + 1) + "," + names[j] + "," + "ABCN"[j % 4] + ",," + (j < 4 ? "V,10.0" : "A,0.1") + ",0,0,-32768,32767,1,1,P");
            }
            lines.AddRange(new[] { "50", "1", "1000," + rows.Count, "12/14/2026,10:15:00.000000", "12/14/2026,10:15:00.200000", "ASCII" });
            File.WriteAllLines(cfg, lines);
            var dat = new List<string>();
            for (int k = 0; k < rows.Count; k++)
            {
                string line = (k + 1) + "," + k * 1000;
                for (int j = 0; j < 8; j++)
                {
                    line += "," + Math.Round(rows[k][j] / (j < 4 ? 10 : 0.1));
                }
                dat.Add(line);
            }
            File.WriteAllLines(Path.ChangeExtension(cfg, ".dat"), dat);
            return cfg;
        }

        /// <summary>Writes locatlin.dat and locatrsc.dat (volts in counts of 10 V, amperes of 1 A).</summary>
        public static string Pair(string dir, List<double[]> rows, string currentPoint)
        {
            string lin = Path.Combine(dir, "locatlin.dat");
            File.WriteAllLines(lin, new[] { "[Locator]", "FileSRC=osc.src  ",
                "ScaleK=  0.01 0 0.01 0 0.01 0 0.01 0 0.001 0 0.001 0 0.001 0 0.001 0",
                "DateTime=14.12.26 10:15:00.200", "FileName=locatrsc.dat", currentPoint });
            using (var w = new BinaryWriter(File.Create(Path.Combine(dir, "locatrsc.dat"))))
            {
                w.Write(new byte[28]);
                w.Write((short)1000);
                w.Write(new byte[2]);
                foreach (double[] row in rows)
                {
                    for (int j = 0; j < 8; j++)
                    {
                        w.Write((short)Math.Round(row[j] / (j < 4 ? 10 : 1)));
                    }
                }
            }
            return lin;
        }

        /// <summary>A recording read and analysed as the example does.</summary>
        public static OscClass Analyse(string file, MainLineClass line)
        {
            OscClass osc = new OscClass(file);
            osc.Inom = line.Inom;
            osc.Unom = line.Unom / Math.Sqrt(3);
            osc.Izolir = line.Izolir;
            osc.TwoPhaze = line.TwoPhaze;
            if (Path.GetFileName(file) == "locatlin.dat")
            {
                osc.Calcul(line.Invert, line.Izolir, osc.Config.ARTimeP);
                osc.GetTimeARP();
            }
            else
            {
                osc.Calcul(line.Invert, line.Izolir, -1);
                osc.GetTime_AR();
            }
            return osc;
        }

        /// <summary>One fault interval: its middle window, type and phase codes and Rez.</summary>
        public class Found
        {
            public int Window, Type, Phase;
            public ArrayList Rez;
        }

        /// <summary>The fault intervals of a recording located as the example does.</summary>
        public static List<Found> Locate(string lineFile, string file)
        {
            MainLineClass line = new MainLineClass(lineFile);
            OscClass osc = Analyse(file, line);
            var res = new List<Found>();
            for (int k = 0; k < osc.ARb.Count; k++)
            {
                int w = ((int)osc.ARb[k] + (int)osc.ARe[k]) / 2;
                OmpClass omp = new OmpClass(lineFile, osc.Get_AR(w), line.Tupik);
                omp.Calcul(osc.KZ_Type[w], osc.KZ_Phaze[w]);
                res.Add(new Found { Window = w, Type = osc.KZ_Type[w], Phase = osc.KZ_Phaze[w], Rez = omp.Rez });
            }
            return res;
        }
    }
}
