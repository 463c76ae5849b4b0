/*
 * Holds one set of three-phase voltage and current phasors together with their positive, negative
 * and zero sequence components. The six-argument constructor stores the phase values and derives
 * all six sequence values through the Complex overloads of Get_U1, Get_U2 and Get_U0, applying the
 * same functions to currents as to voltages. The double overloads compute the same components from
 * magnitudes and angles in radians, returning either a magnitude or an angle.
 */
using ComplexClass;

namespace OMP_Class
{
    /// <summary>
    /// Класс описывает режим и условия
    /// </summary>
    public class RegimClass
    {
        // Ua
        public Complex Ua;
        // Ub
        public Complex Ub;
        // Uc
        public Complex Uc;

        // U1
        public Complex U1;
        // U2
        public Complex U2;
        // U0
        public Complex U0;

        // Ia
        public Complex Ia;
        // Ib
        public Complex Ib;
        // Ic
        public Complex Ic;

        // I1
        public Complex I1;
        // I2
        public Complex I2;
        // I0
        public Complex I0;

        #region Конструкторы

        // конструктор по умолчанию
        public RegimClass()
        {
            // Every phasor starts at zero, so no field is left unassigned.
            Ua = new Complex(0, 0, true);
            Ub = new Complex(0, 0, true);
            Uc = new Complex(0, 0, true);
            U1 = new Complex(0, 0, true);
            U2 = new Complex(0, 0, true);
            U0 = new Complex(0, 0, true);
            Ia = new Complex(0, 0, true);
            Ib = new Complex(0, 0, true);
            Ic = new Complex(0, 0, true);
            I1 = new Complex(0, 0, true);
            I2 = new Complex(0, 0, true);
            I0 = new Complex(0, 0, true);
        }

        // конструктор на веод тригонометрических модулей и фаз
        public RegimClass(Complex ua, Complex ub, Complex uc, Complex ia, Complex ib, Complex ic)
        {
            // Phase values are stored as passed and each sequence is derived from them once; the
            // sequence fields are not recomputed if a phase field is changed later.
            Ua = ua;
            Ub = ub;
            Uc = uc;
            Ia = ia;
            Ib = ib;
            Ic = ic;
            U1 = this.Get_U1(Ua, Ub, Uc);
            U2 = this.Get_U2(Ua, Ub, Uc);
            U0 = this.Get_U0(Ua, Ub, Uc);
            // Currents go through the same three functions as voltages, since nothing in them is
            // specific to voltage.
            I1 = this.Get_U1(Ia, Ib, Ic);
            I2 = this.Get_U2(Ia, Ib, Ic);
            I0 = this.Get_U0(Ia, Ib, Ic);

        }

        #endregion

        //метод вычисления трефазной системы векторов U1
        private double Get_U1(double ua, double ub, double uc, double fi_ua, double fi_ub, double fi_uc)
        {
            double modul;
            double y1, y2;

            // y1 and y2 are the real and imaginary parts of ua at its own angle, plus ub rotated
            // by +120° and uc rotated by +240°; the length of that sum divided by 3 is returned.
            // With magnitudes 1 and angles 0, -2π/3 and +2π/3, B and C both rotate onto 0, so the
            // sum is 3 and the result is 1.
            y1 = (ua * System.Math.Cos(fi_ua)) +
                  (ub * (-System.Math.Cos(fi_ub) / 2 - (System.Math.Sqrt(3) / 2) * System.Math.Sin(fi_ub))) +
                 (uc * (-System.Math.Cos(fi_uc) / 2 + (System.Math.Sqrt(3) / 2) * System.Math.Sin(fi_uc)));

            y2 = (ua * System.Math.Sin(fi_ua)) +
                 (ub * (-System.Math.Sin(fi_ub) / 2 + (System.Math.Sqrt(3) / 2) * System.Math.Cos(fi_ub))) +
                 (uc * (-System.Math.Sin(fi_uc) / 2 - (System.Math.Sqrt(3) / 2) * System.Math.Cos(fi_uc)));

            modul = System.Math.Sqrt(y1 * y1 + y2 * y2) / 3;

            return modul;
        }
        // метод вычисления фазы 
        private double Get_fU1(double ua, double ub, double uc, double fi_ua, double fi_ub, double fi_uc)
        {
            double f;
            double y1, y2;

            y1 = (ua * System.Math.Cos(fi_ua)) +
                 (ub * (-System.Math.Cos(fi_ub) / 2 - (System.Math.Sqrt(3) / 2) * System.Math.Sin(fi_ub))) +
                 (uc * (-System.Math.Cos(fi_uc) / 2 + (System.Math.Sqrt(3) / 2) * System.Math.Sin(fi_uc)));

            y2 = (ua * System.Math.Sin(fi_ua)) +
                 (ub * (-System.Math.Sin(fi_ub) / 2 + (System.Math.Sqrt(3) / 2) * System.Math.Cos(fi_ub))) +
                 (uc * (-System.Math.Sin(fi_uc) / 2 - (System.Math.Sqrt(3) / 2) * System.Math.Cos(fi_uc)));

            // Same sum as Get_U1; Atan2 gives its angle in radians between -π and π, and 0 when
            // both parts are 0.
            f = System.Math.Atan2(y2, y1);

            return f;
        }
        // метод вычисления прямой фазы
        private Complex Get_U1(Complex ua, Complex ub, Complex uc)
        {
            // Mirrors the polar Get_U1, with y1 (built from 1 and 2π/3) multiplying ub and y1*y1
            // multiplying uc.
            Complex y1 = new Complex(1, 2 * System.Math.PI / 3, false);
            return (ua + y1 * ub + y1 * y1 * uc) / 3;
        }
        // метод вычисления трефазной системы векторов U2
        private double Get_U2(double ua, double ub, double uc, double fi_ua, double fi_ub, double fi_uc)
        {
            double modul;

            double y1, y2;

            // Swaps the roles of B and C: uc is rotated by +120° and ub by +240°. With the
            // balanced example from Get_U1 the three terms land at 0, 240° and 120°, sum to zero,
            // and the result is 0.
            y1 = (ua * System.Math.Cos(fi_ua)) +
                 (uc * (-System.Math.Cos(fi_uc) / 2 - (System.Math.Sqrt(3) / 2) * System.Math.Sin(fi_uc))) +
                 (ub * (-System.Math.Cos(fi_ub) / 2 + (System.Math.Sqrt(3) / 2) * System.Math.Sin(fi_ub)));

            y2 = (ua * System.Math.Sin(fi_ua)) +
                 (uc * (-System.Math.Sin(fi_uc) / 2 + (System.Math.Sqrt(3) / 2) * System.Math.Cos(fi_uc))) +
                 (ub * (-System.Math.Sin(fi_ub) / 2 - (System.Math.Sqrt(3) / 2) * System.Math.Cos(fi_ub)));


            modul = System.Math.Sqrt(y1 * y1 + y2 * y2) / 3;

            return modul;
        }
        // метод вычисления обратной фазы
        private double Get_fU2(double ua, double ub, double uc, double fi_ua, double fi_ub, double fi_uc)
        {
            double f_fi;

            double y1, y2;

            y1 = (ua * System.Math.Cos(fi_ua)) +
                 (uc * (-System.Math.Cos(fi_uc) / 2 - (System.Math.Sqrt(3) / 2) * System.Math.Sin(fi_uc))) +
                 (ub * (-System.Math.Cos(fi_ub) / 2 + (System.Math.Sqrt(3) / 2) * System.Math.Sin(fi_ub)));

            y2 = (ua * System.Math.Sin(fi_ua)) +
                 (uc * (-System.Math.Sin(fi_uc) / 2 + (System.Math.Sqrt(3) / 2) * System.Math.Cos(fi_uc))) +
                 (ub * (-System.Math.Sin(fi_ub) / 2 - (System.Math.Sqrt(3) / 2) * System.Math.Cos(fi_ub)));


            // Angle in radians of the same negative-sequence sum.
            f_fi = System.Math.Atan2(y2, y1);

            return f_fi;
        }


        // метод вычисления обратной фазы
        private Complex Get_U2(Complex ua, Complex ub, Complex uc)
        {
            Complex y1 = new Complex(1, 2 * System.Math.PI / 3, false);
            // Same as the complex Get_U1 with ub and uc exchanged, matching the polar Get_U2.
            return (ua + y1 * uc + y1 * y1 * ub) / 3;
        }

        // метод вычисления трефазной системы векторов U0
        private double Get_U0(double ua, double ub, double uc, double fi_ua, double fi_ub, double fi_uc)
        {
            double modul;
            double y1, y2;

            // Adds the three phasors without rotation; the balanced example sums to zero, while
            // three in-phase values of 1 give 1.
            y1 = ua * System.Math.Cos(fi_ua) + uc * System.Math.Cos(fi_uc) + ub * System.Math.Cos(fi_ub);

            y2 = ua * System.Math.Sin(fi_ua) + uc * System.Math.Sin(fi_uc) + ub * System.Math.Sin(fi_ub);


            modul = System.Math.Sqrt(y1 * y1 + y2 * y2) / 3;

            return modul;
        }
        // метод вычисления фазы
        private double Get_fU0(double ua, double ub, double uc, double fi_ua, double fi_ub, double fi_uc)
        {
            double f_fi;

            double y1, y2;

            y1 = ua * System.Math.Cos(fi_ua) + uc * System.Math.Cos(fi_uc) + ub * System.Math.Cos(fi_ub);

            y2 = ua * System.Math.Sin(fi_ua) + uc * System.Math.Sin(fi_uc) + ub * System.Math.Sin(fi_ub);


            // Angle in radians of the zero-sequence sum.
            f_fi = System.Math.Atan2(y2, y1);

            return f_fi;
        }


        // метод вычисления трефазной системы векторов U0
        private Complex Get_U0(Complex ua, Complex ub, Complex uc)
        {
            // Zero sequence is the mean of the three phasors.
            return (ua + ub + uc) / 3;
        }


    }



}
