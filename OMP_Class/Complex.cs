using System;

namespace ComplexClass
{
    /// <summary>
    /// Комплексное число: хранит и алгебраическую (Re, Im), и показательную (Amp, Fi) форму.
    /// Изменение одной части пересчитывает другую форму; угол, заданный явно, читается
    /// обратно таким, каким был задан.
    /// </summary>
    public class Complex
    {
        private double re, im, amp, fi;

        #region Конструкторы
        /// <summary>
        /// rect = true: a и b - действительная и мнимая части;
        /// rect = false: a - модуль, b - угол в радианах.
        /// </summary>
        public Complex(double a, double b, bool rect)
        {
            if (rect)
            {
                re = a;
                im = b;
                Polar();
            }
            else
            {
                amp = a;
                fi = b;
                Rect();
            }
        }

        /// <summary>
        /// Действительное число
        /// </summary>
        public Complex(double re) : this(re, 0, true)
        {
        }
        #endregion

        #region Части числа
        public double Re
        {
            get { return re; }
            set { re = value; Polar(); }
        }

        public double Im
        {
            get { return im; }
            set { im = value; Polar(); }
        }

        public double Amp
        {
            get { return amp; }
            set { amp = value; Rect(); }
        }

        public double Fi
        {
            get { return fi; }
            set { fi = value; Rect(); }
        }

        private void Polar()
        {
            amp = Math.Sqrt(re * re + im * im);
            fi = Math.Atan2(im, re);
        }

        private void Rect()
        {
            re = amp * Math.Cos(fi);
            im = amp * Math.Sin(fi);
        }
        #endregion

        #region Операции
        public static Complex operator +(Complex a, Complex b)
        {
            return new Complex(a.re + b.re, a.im + b.im, true);
        }

        public static Complex operator -(Complex a, Complex b)
        {
            return new Complex(a.re - b.re, a.im - b.im, true);
        }

        public static Complex operator *(Complex a, Complex b)
        {
            return new Complex(a.re * b.re - a.im * b.im, a.re * b.im + a.im * b.re, true);
        }

        public static Complex operator /(Complex a, Complex b)
        {
            double d = b.re * b.re + b.im * b.im;
            return new Complex((a.re * b.re + a.im * b.im) / d, (a.im * b.re - a.re * b.im) / d, true);
        }

        public static Complex operator *(Complex a, double b) { return a * new Complex(b); }
        public static Complex operator /(Complex a, double b) { return a / new Complex(b); }
        public static Complex operator /(double a, Complex b) { return new Complex(a) / b; }
        #endregion
    }
}
