/*
 * Holds one analog channel's settings in public mutable fields. The parameterless constructor sets
 * the defaults: phase "A", unit "kV", mst of 1, delta and deltaFi of zero, and a MIN..MAX span of
 * -4096..4095.
 */
namespace OMP_Class
{
    /// <summary>
    /// Настройки аналогового канала
    /// </summary>
    public class AnalogConfClass
    {
        public int Num;
        public string Name;
        public string Phaze;
        public string EdIzmer;
        public double delta;
        public double mst;
        public double deltaFi;
        public int MIN;
        public int MAX;

        public AnalogConfClass()
        {
            Num = 0;
            Name = "";
            Phaze = "A";
            EdIzmer = "kV";
            delta = 0;
            mst = 1;
            deltaFi = 0;
            MIN = -4096;
            MAX = 4095;
        }
    }
}
