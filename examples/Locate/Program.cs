using System;
using System.IO;
using OMP_Class;

namespace Locate
{
    /// <summary>
    /// Locate LINE.xml RECORDING: finds the fault on the line from one end's recording, a
    /// COMTRADE .cfg (its .dat beside it) or a locatlin.dat (its locatrsc.dat beside it).
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.WriteLine("Locate LINE.xml RECORDING");
                return 1;
            }
            MainLineClass line = new MainLineClass(args[0]);
            Console.WriteLine("Line: " + line.LineName);

            OscClass osc = new OscClass(args[1]);
            osc.Inom = line.Inom;
            // Calcul compares phase values with Unom
            osc.Unom = line.Unom / Math.Sqrt(3);
            osc.Izolir = line.Izolir;
            osc.TwoPhaze = line.TwoPhaze;
            // The recorder pair is told apart by the file name, as OscClass does
            bool pair = Path.GetFileName(args[1]) == "locatlin.dat";
            Console.WriteLine("Station: " + osc.Config.Name + ", trigger: " + (pair ? osc.Config.TimeOsc : osc.Config.StartLine.ToString()));
            if (pair)
            {
                osc.Calcul(line.Invert, line.Izolir, osc.Config.ARTimeP);
                osc.GetTimeARP();
            }
            else
            {
                osc.Calcul(line.Invert, line.Izolir, -1);
                osc.GetTime_AR();
            }
            if (osc.ARb.Count == 0)
            {
                Console.WriteLine("No fault interval");
            }
            for (int k = 0; k < osc.ARb.Count; k++)
            {
                int w = ((int)osc.ARb[k] + (int)osc.ARe[k]) / 2;
                OmpClass omp = new OmpClass(args[0], osc.Get_AR(w), line.Tupik);
                omp.Calcul(osc.KZ_Type[w], osc.KZ_Phaze[w]);
                string rez = "";
                foreach (object r in omp.Rez)
                {
                    rez += " " + Convert.ToDouble(r).ToString("0.00");
                }
                Console.WriteLine("Interval " + osc.ARb[k] + ".." + osc.ARe[k] + ": type " + osc.KZ_Type[w] + ", phase " + osc.KZ_Phaze[w] + ", km" + rez);
            }
            return 0;
        }
    }
}
