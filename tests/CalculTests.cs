using System;
using ComplexClass;
using OMP_Class;
using Xunit;

namespace Tests
{
    /// <summary>CalculClass: the signal math and the rules for the fault type and phase.</summary>
    public class CalculTests
    {
        readonly CalculClass calc = new CalculClass();

        static double[] Sine(int n, double rms, double freq, double deg)
        {
            double[] s = new double[n];
            for (int k = 0; k < n; k++)
            {
                s[k] = rms * Math.Sqrt(2) * Math.Cos(2 * Math.PI * freq * k / 1000 + deg * Math.PI / 180);
            }
            return s;
        }

        [Fact]
        public void SignalMath()
        {
            // a period of 20 samples and 4 more, as OscClass.Calcul hands them over
            Complex h = calc.new_fft(20, 1, Sine(24, 100, 50, 30), 1, 1, false, true);
            Assert.Equal(100, h.Amp, 1);
            Assert.Equal(30, h.Fi, 1);
            double eff;
            calc.eff(20, 1, Sine(24, 100, 50, 30), out eff);
            Assert.Equal(100, eff, 0);
            Assert.Equal(49.5, calc.GetFreq1(20, 10, 20, Sine(200, 100, 49.5, 0)), 2);

            // phases built from U1 = 1∠0, U2 = 0.3∠40°, U0 = 0.2∠10°
            Complex a = Osc.P(1, 120), u1 = Osc.P(1, 0), u2 = Osc.P(0.3, 40), u0 = Osc.P(0.2, 10);
            Complex ua = u0 + u1 + u2, ub = u0 + a * a * u1 + a * u2, uc = u0 + a * u1 + a * a * u2;
            double u, fi;
            calc.GetPosPosled(ua.Amp, ua.Fi, ub.Amp, ub.Fi, uc.Amp, uc.Fi, out u, out fi);
            Assert.Equal(1, u, 9);
            Assert.Equal(0, fi, 9);
            calc.GetNegPosled(ua.Amp, ua.Fi, ub.Amp, ub.Fi, uc.Amp, uc.Fi, out u, out fi);
            Assert.Equal(0.3, u, 9);
            Assert.Equal(40 * Math.PI / 180, fi, 9);
            calc.GetZeroPosled(ua.Amp, ua.Fi, ub.Amp, ub.Fi, uc.Amp, uc.Fi, out u, out fi);
            Assert.Equal(0.2, u, 9);
            Assert.Equal(10 * Math.PI / 180, fi, 9);
            RegimClass reg = new RegimClass(ua, ub, uc, ub, uc, ua);
            Assert.Equal(1, reg.U1.Amp, 9);
            Assert.Equal(0.3, reg.U2.Amp, 9);
            Assert.Equal(10 * Math.PI / 180, reg.U0.Fi, 9);
            // the currents are the voltages turned one phase on: I1 turns by -120°, I2 by +120°
            Assert.Equal(-120 * Math.PI / 180, reg.I1.Fi, 9);
            Assert.Equal(160 * Math.PI / 180, reg.I2.Fi, 9);
            Assert.Equal(0.2, reg.I0.Amp, 9);
        }

        int Type(double i1, double i2, double i0, double ia, double ib, double ic, bool izol, double ua, double ub, double uc, out bool uCalc)
        {
            return calc.Get_KZ_Type(i1, i2, i0, ia, ib, ic, 100, izol, ua, ub, uc, 100, 0, out uCalc);
        }

        [Fact]
        public void FaultTypeRules()
        {
            bool uCalc;
            // one phase: a current 30 % above both others, its voltage down
            Assert.Equal(1, Type(100, 100, 100, 300, 10, 10, false, 50, 100, 100, out uCalc));
            Assert.False(uCalc);
            // the isolated neutral turns it into -1
            Assert.Equal(-1, Type(100, 100, 100, 300, 10, 10, true, 50, 100, 100, out uCalc));
            // two phases by I2 > 6 I0, and by two currents above the third
            Assert.Equal(2, Type(100, 90, 10, 200, 200, 10, false, 50, 50, 100, out uCalc));
            Assert.Equal(2, Type(100, 90, 90, 200, 200, 10, false, 50, 50, 100, out uCalc));
            // three phases: a balanced current above half Inom and every voltage down
            Assert.Equal(3, Type(300, 10, 0, 300, 300, 300, false, 50, 50, 50, out uCalc));
            // no current step
            Assert.Equal(4, Type(5, 0, 0, 5, 5, 5, false, 100, 100, 100, out uCalc));
            // the voltage overrules the current: one phase by current, two by voltage
            Assert.Equal(2, Type(100, 100, 100, 300, 10, 10, false, 50, 50, 100, out uCalc));
            Assert.True(uCalc);
        }

        [Fact]
        public void FaultPhaseRules()
        {
            int type = 1;
            Assert.Equal(1, calc.GetPhazeKZ(ref type, 10, 300, 20, false, 100, 100, 100, 100, 0, false));
            // two phases: the phase left healthy
            type = 2;
            Assert.Equal(2, calc.GetPhazeKZ(ref type, 100, 100, 10, false, 100, 100, 100, 100, 0, false));
            // a tie in one phase turns into the two-phase rule
            type = 1;
            Assert.Equal(2, calc.GetPhazeKZ(ref type, 100, 100, 10, false, 100, 100, 100, 100, 0, false));
            Assert.Equal(0, type);
            // decided by voltage: the one low phase wins over the largest current
            type = 1;
            Assert.Equal(2, calc.GetPhazeKZ(ref type, 300, 10, 10, false, 100, 100, 50, 100, 0, true));
        }
    }
}
