using System;
using ComplexClass;

namespace OMP_Class
{
    /// <summary>
    /// Power-system source data for fault location; the constructor gives zero impedances and a 110
    /// kV nominal voltage until set.
    /// </summary>
    public class SysParamClass
    {
        public Complex z0; // полное сопротивление ОНШ в прямой и нулевой последовательности, Ом
        public Complex z1;
        public String Name; // наименование системы
        public int Unom; // номинальное напряжение эдс системы, В

        public SysParamClass()
        {
            z0 = new Complex(0, 0, true);
            z1 = new Complex(0, 0, true);
            Name = "";
            // Stored in volts, so 110 kV is 110000.
            Unom = 110000;
        }
    }
}
