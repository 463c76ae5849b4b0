/*
 * Fault analysis on sampled three-phase quantities. Get_KZ_Type classifies the short-circuit type
 * from current and voltage magnitudes, and GetPhazeKZ picks the faulted phase. GetFreq1 estimates
 * the base frequency with a coarse-to-fine Fourier scan. new_fft and eff resample a signal onto a
 * power-of-two grid, for a radix-2 FFT or an RMS value, and the remaining methods give symmetrical
 * components and complex hyperbolic functions. GetPhazeKZ takes the type code and u_calc flag in
 * the form Get_KZ_Type produces them, and it may rewrite the code to 0 through its ref parameter.
 * The only shared state is U_limit (0.9), used both as a fraction of nominal voltage and as a
 * bound on ratios between phase voltages; every other method works only on its arguments and
 * locals.
 */
using System;

namespace OMP_Class
{
    /// <summary>
    /// Класс с реализацией  вычислений для DCZ файла
    /// </summary>
    public class CalculClass
    {
        /// <summary>
        /// Граничное значение напряжения
        /// </summary>
        private double U_limit = 0.9;

        #region ////////////////////////////////ОПРЕДЕЛЕНИЕ ВИДА И ФАЗЫ КЗ/////////////////////////////////
        /// <summary>
        /// Определение вида КЗ
        /// </summary>
        /// <param name="I1">Ток прямой последовательности</param>
        /// <param name="I2">Ток обратной последовательности</param>
        /// <param name="I0">Ток нулевой последовательности</param>
        /// <param name="Ia">Ток в фазе А</param>
        /// <param name="Ib">Ток в фазе В</param>
        /// <param name="Ic">Ток в фазе С</param>
        /// <param name="Inom">Номинальный ток</param>
        /// <param name="LineIzol">Флаг если 1 то линя изолирована</param>
        /// <param name="Ua">Напряжение в фазе А</param>
        /// <param name="Ub">Напряжение в фазе B</param>
        /// <param name="Uc">Напряжение в фазе С</param>
        /// <param name="Unom">Номинальное напряжения</param>
        /// <param name="U0">Напряжение нулевой последовательности</param>
        /// <param name="u_calc">Флаг, если 1 то "напряжение имеет большее значение"</param>
        /// <returns>Тип КЗ
        /// -1 - КЗ не определено
        ///  1 - фаза на землю
        ///  2 - две фазы на землю
        ///  3 - трехфазное КЗ
        ///  4 - отказ в канале тока
        /// </returns>
        public int Get_KZ_Type(double I1, double I2, double I0, double Ia, double Ib, double Ic, double Inom, bool LineIzol, double Ua, double Ub, double Uc, double Unom, double U0,
            out bool u_calc)
        {

            //Результат
            int iKZ_Type = -1;
            // u_calc ends true only where the combining step below takes a voltage-based type
            // over, or in place of, the current-based one.
            u_calc = false;
            // 2 - 4*I2>I1 и I2>6*I0
            int fKZ_Type1 = -1;
            //Код из ПТК ОМП 
            int fKZ_Type2 = -1;

            //КЗ определяется при условии
            //если выполняется одно из условий то в любой фазе произошел скачок тока
            if (I1 > 0.1 * Inom & (Ia > 0.01 * Inom | Ib > 0.01 * Inom | Ic > 0.01 * Inom))
            {
                #region ///////Определяем тип повреждения по току///////////
                // Reached only when I1 exceeds 10% of Inom and some phase current exceeds 1% of
                // Inom; for example, Inom=1000 needs I1 > 100 and one phase above 10. Otherwise
                // the else branch gives 4. A negative-sequence current above a quarter of I1 marks
                // an unbalanced fault, and balanced currents go to the three-phase test instead.
                if (4 * I2 > I1)
                {
                    // A negative-sequence current more than six times the zero-sequence current
                    // points to a two-phase fault without much earth current; for example, I2=300
                    // and I0=40 give 300 > 240, so the type is 2.
                    if (I2 > 6 * I0)
                    {
                        fKZ_Type1 = 2;
                    }
                    else
                    {
                        // One phase current above 1.3 times each of the other two means a
                        // single-phase fault; for example, Ia=1000, Ib=600, Ic=700 give 1000 > 780
                        // and 1000 > 910, so the type is 1.
                        if (((Ia > 1.3 * Ib & Ia > 1.3 * Ic) || (Ib > 1.3 * Ia & Ib > 1.3 * Ic)) ||
                            (Ic > 1.3 * Ib & Ic > 1.3 * Ia))
                        {
                            fKZ_Type1 = 1;
                        }
                        else
                        {
                            // Two phase currents each above 1.3 times the third mean a two-phase
                            // fault; for example, Ia=900, Ib=950, Ic=100 give 2. If neither
                            // pattern holds, fKZ_Type1 stays -1.
                            if (((Ia > 1.3 * Ic & Ib > 1.3 * Ic) || (Ia > 1.3 * Ib & Ic > 1.3 * Ib)) ||
                                (Ib > 1.3 * Ia & Ic > 1.3 * Ia))
                            {
                                fKZ_Type1 = 2;
                            }
                        }
                    }
                }
                else
                {
                    // Balanced currents count as three-phase only when I1 exceeds half of Inom; a
                    // smaller balanced rise leaves fKZ_Type1 at -1.
                    if (I1 > 0.5 * Inom)
                    {
                        fKZ_Type1 = 3;
                    }
                }
                #endregion

                #region ///////Определяем тип повреждения по напряжению///////////

                u_calc = false;
                // The voltage step checks the current result: iKZ_Type first takes the current
                // type, and fKZ_Type2 records whether the voltages agree with it.
                if (fKZ_Type1 == 1)
                {
                    iKZ_Type = 1;

                    if (((Ua < U_limit * Unom || Ub < U_limit * Unom) || Uc < U_limit * Unom))
                    {
                        // A phase counts as faulted when its voltage is below 0.9 of each other
                        // phase voltage; for example, Ua=50 and Ub=Uc=100 give ratios 0.5 and 0.5,
                        // so 1. Both branches of the outer test run the same three checks.
                        if ((Ua / Ub < U_limit) & (Ua / Uc < U_limit))
                        {
                            fKZ_Type2 = 1;
                        }
                        else
                        {
                            if ((Ub / Uc < U_limit) & (Ub / Ua < U_limit))
                            {
                                fKZ_Type2 = 1;
                            }
                            else
                            {
                                if ((Uc / Ub < U_limit) & (Uc / Ua < U_limit))
                                {
                                    fKZ_Type2 = 1;
                                }
                                else
                                {
                                    fKZ_Type2 = -1;
                                }
                            }
                        }
                    }
                    else
                    {
                        if ((Ua / Ub < U_limit) & (Ua / Uc < U_limit))
                        {
                            fKZ_Type2 = 1;
                        }
                        else
                        {
                            if ((Ub / Uc < U_limit) & (Ub / Ua < U_limit))
                            {
                                fKZ_Type2 = 1;
                            }
                            else
                            {
                                if ((Uc / Ub < U_limit) & (Uc / Ua < U_limit))
                                {
                                    fKZ_Type2 = 1;
                                }
                                else
                                {
                                    fKZ_Type2 = -1;
                                }
                            }
                        }
                        // Only reached when no phase voltage is below 0.9·Unom. Here a
                        // zero-sequence voltage above 2% of Unom confirms type 1 on its own,
                        // overriding a -1 from the ratio checks; for example, Unom=110 needs U0 >
                        // 2.2.
                        if (U0 > 0.02 * Unom)
                        {
                            fKZ_Type2 = 1;
                        }
                    }
                }
                else
                {
                    if (fKZ_Type1 == 0 | fKZ_Type1 == 2)
                    {
                        iKZ_Type = 2;

                        // Two-phase confirmation needs two voltages each below 0.9 of the
                        // remaining one; for example, Ua=40, Ub=45, Uc=100 give 0.4 and 0.45, so
                        // 2. iKZ_Type is already 2 whether or not this holds.
                        if ((Ua / Uc < U_limit) & (Ub / Uc < U_limit))
                        {
                            fKZ_Type2 = 2;
                        }
                        else
                        {
                            if ((Ub / Ua < U_limit) & (Uc / Ua < U_limit))
                            {
                                fKZ_Type2 = 2;
                            }
                            else
                            {
                                if ((Ua / Ub < U_limit) & (Uc / Ub < U_limit))
                                {
                                    fKZ_Type2 = 2;
                                }
                                else
                                {
                                    fKZ_Type2 = -1;
                                }
                            }
                        }
                    }
                    else
                    {
                        if (fKZ_Type1 == 3)
                        {
                            // Three-phase is confirmed only when all three voltages are below
                            // 0.9·Unom. This is the only place iKZ_Type becomes 3 before
                            // combining, so an unconfirmed current type 3 leaves it at -1.
                            if ((Ua < U_limit * Unom) & (Uc < U_limit * Unom) & (Ub < U_limit * Unom))
                            {
                                iKZ_Type = 3;
                                fKZ_Type2 = 3;
                            }
                            else
                            {
                                fKZ_Type2 = -1;
                            }
                        }
                    }
                }

                // Independent voltage classification, used both when the current type was not
                // confirmed and when the currents gave no type at all. The tests run in order: one
                // voltage low against both others gives 1, two low against the third gives 2, and
                // all three under 0.9·Unom gives 3. The first match wins; nothing is set if all
                // fail or no voltage is under 0.9·Unom. fKZ_Type1 is left as it is.
                if (fKZ_Type2 == -1)
                {
                    if (((Ua < U_limit * Unom) || (Ub < U_limit * Unom)) || (Uc < U_limit * Unom))
                    {
                        if ((Ua / Ub < U_limit) & (Ua / Uc < U_limit))
                        {
                            fKZ_Type2 = 1;
                        }
                        else
                        {
                            if ((Ub / Ua < U_limit) & (Ub / Uc < U_limit))
                            {
                                fKZ_Type2 = 1;
                            }
                            else
                            {
                                if ((Uc / Ua < U_limit) & (Uc / Ub < U_limit))
                                {
                                    fKZ_Type2 = 1;
                                }
                                else
                                {
                                    if ((Ua / Uc < U_limit) & (Ub / Uc < U_limit))
                                    {
                                        fKZ_Type2 = 2;
                                    }
                                    else if ((Ub / Ua < U_limit) & (Uc / Ua < U_limit))
                                    {
                                        fKZ_Type2 = 2;
                                    }
                                    else if ((Ua / Ub < U_limit) & (Uc / Ub < U_limit))
                                    {
                                        fKZ_Type2 = 2;
                                    }
                                    else
                                    {
                                        if (Ua < U_limit * Unom & Uc < U_limit * Unom & Ub < U_limit * Unom)
                                        {
                                            fKZ_Type2 = 3;
                                        }
                                    }
                                }
                            }
                        }

                    }
                }
                #endregion
            }
            else
            {
                // Currents are too small for a fault, so the preliminary result is 4 and both
                // partial results stay -1.
                iKZ_Type = 4;
            }

            #region //////////ВЫВОД РЕЗУЛЬТАТА
            // When the currents gave no type but the voltages did, the voltage type becomes the
            // answer and u_calc flags where it came from.
            if (fKZ_Type1 == -1 & fKZ_Type2 != -1)
            {
                u_calc = true;
                iKZ_Type = fKZ_Type2;
            }
            else
            {
                // Both agree on a type. When both are -1 the preliminary iKZ_Type is kept, so no
                // current step still gives 4.
                if (fKZ_Type2 == fKZ_Type1 & fKZ_Type2 != -1)
                {
                    //результат совпал
                    iKZ_Type = fKZ_Type2;
                }
                else
                {
                    // On disagreement, a voltage result of 1, 2 or 3 overrides the current one and
                    // sets u_calc. If the voltage result is -1 while the currents gave a type, the
                    // preliminary value stands: 1 or 2 for those current types, and -1 for an
                    // unconfirmed current type 3.
                    if (fKZ_Type2 != -1)
                    {
                        //результат не совпал, берем результат по напряжению
                        if (fKZ_Type2 == 1)
                        {
                            if (fKZ_Type1 != 1)
                            {
                                u_calc = true;
                                iKZ_Type = 1;
                            }
                        }
                        if (fKZ_Type2 == 2)
                        {
                            if ((fKZ_Type1 != 2 | fKZ_Type1 != 0))
                            {
                                u_calc = true;
                                iKZ_Type = 2;
                            }
                        }
                        if (fKZ_Type2 == 3)
                        {
                            if (fKZ_Type1 != 3)
                            {
                                u_calc = true;
                                iKZ_Type = 3;
                            }
                        }
                    }
                }
            }
            #endregion
            //////////////////////////////////////////////////////////////////////////
            #region Проверка на изолированный нейтраль
            if (LineIzol)
            {
                // With an isolated line, a single-phase result becomes -1, while 2, 3, 4 and -1
                // pass through unchanged.
                switch (iKZ_Type)
                {
                    case 1:
                        iKZ_Type = -1;
                        break;
                    case 0:
                        iKZ_Type = -1;
                        break;
                }
            }
            #endregion
            return iKZ_Type;
        }

        /// <summary>
        /// Определение повреждённой фазы
        /// </summary>
        /// <param name="KZ_Type">Вид повреждения</param>
        /// <param name="Ia">Ток в фазе А</param>
        /// <param name="Ib">Ток в фазе В</param>
        /// <param name="Ic">Ток в фазе С</param>
        /// <param name="LineIzol">Флаг если 1 то линя изолирована</param> 
        /// <param name="Ua">Напряжение в фазе А</param>
        /// <param name="Ub">Напряжение в фазе B</param>
        /// <param name="Uc">Напряжение в фазе С</param>
        /// <param name="Unom">Номинальное напряжения</param>
        /// <param name="U0">Напряжение нулевой последовательности</param>
        /// <param name="u_calc">Флаг если 1 то "напряжение имеет большее значение"</param>
        /// <returns>0 - фаза А
        ///           1 - фаза В
        ///           2 - фаза С
        ///          -1 - фаза не определилась
        /// </returns>
        public int GetPhazeKZ(ref int KZ_Type, double Ia, double Ib, double Ic, bool LineIzol, double Ua, double Ub, double Uc, double Unom, double U0, bool u_calc)
        {
            #region
            int iFaze = -1;
            #endregion
            #region Определение фазы по значениям тока
            // For a single-phase fault, the phase with the strictly largest current is chosen; for
            // example, Ia=1000, Ib=600, Ic=700 give 0. With no strict maximum, say Ia=Ib=1000,
            // KZ_Type is rewritten to 0 through the ref parameter, so the two-phase block below
            // runs and the caller sees 0.
            if (KZ_Type == 1)
            {
                if (Ia > Ib & Ia > Ic)
                {
                    iFaze = 0;
                }
                else
                {
                    if (Ib > Ia & Ib > Ic)
                    {
                        iFaze = 1;
                    }
                    else
                    {
                        if (Ic > Ib & Ic > Ia)
                        {
                            iFaze = 2;
                        }
                        else
                        {
                            KZ_Type = 0;
                        }
                    }
                }

            }
            // A two-phase fault reports the phase with the smallest current; for example, Ia=900,
            // Ib=950, Ic=100 give 2. The three tests overwrite one another in order, and when the
            // two smallest currents are equal none matches, leaving -1.
            if (KZ_Type == 2 || KZ_Type == 0)
            {
                if (Ia > Ic & Ib > Ic)
                {
                    iFaze = 2;
                }
                if (Ia > Ib & Ic > Ib)
                {
                    iFaze = 1;
                }
                if (Ic > Ia & Ib > Ia)
                {
                    iFaze = 0;
                }
            }

            // A three-phase fault always reports 0.
            if (KZ_Type == 3)
            {
                iFaze = 0;
            }
            #endregion
            #region Коректировка фазы по напряжению
            int fFazeCor = -1;
            // The voltage correction runs only when u_calc is set. For type 1 it looks for the one
            // phase under 0.9·Unom while the other two are above. For type 2 it looks for the one
            // phase above while the other two are under, the same pattern as the current rule.
            // KZ_Type 0 gets no correction, and a voltage exactly at 0.9·Unom matches no test.
            if (u_calc)
            {
                if (KZ_Type == 1)
                {
                    if ((Ua < U_limit * Unom & Ub > U_limit * Unom) & (Uc > U_limit * Unom))
                    {
                        fFazeCor = 0;
                    }
                    if ((Ub < U_limit * Unom & Ua > U_limit * Unom) & (Uc > U_limit * Unom))
                    {
                        fFazeCor = 1;
                    }
                    if ((Uc < U_limit * Unom & Ub > U_limit * Unom) & (Ua > U_limit * Unom))
                    {
                        fFazeCor = 2;
                    }
                }
                else
                {
                    if (KZ_Type == 2)
                    {
                        if ((Ua < U_limit * Unom & Ub < U_limit * Unom) & Uc > U_limit * Unom)
                        {
                            fFazeCor = 2;
                        }
                        if ((Uc < U_limit * Unom & Ub < U_limit * Unom) & Ua > U_limit * Unom)
                        {
                            fFazeCor = 0;
                        }
                        if ((Ua < U_limit * Unom & Uc < U_limit * Unom) & Ub > U_limit * Unom)
                        {
                            fFazeCor = 1;
                        }
                    }
                }
                // Whenever the voltages yield a phase, it replaces the current-based one;
                // otherwise the current-based phase, possibly -1, is returned.
                if (fFazeCor != -1)
                {
                    iFaze = fFazeCor;
                }
                if (iFaze == -1 & fFazeCor != -1)
                {
                    iFaze = fFazeCor;
                }
                else
                {
                    if (fFazeCor != -1)
                    {
                        if (fFazeCor == 0)
                        {
                            if (iFaze != 0)
                            {
                                iFaze = 0;
                            }
                        }
                        if (fFazeCor == 1)
                        {
                            if (iFaze != 1)
                            {
                                iFaze = 1;
                            }
                        }
                        if (fFazeCor == 2)
                        {
                            if (iFaze != 2)
                            {
                                iFaze = 2;
                            }
                        }
                    }
                }
            }
            #endregion
            return iFaze;
        }

        /// <summary>
        /// Определение основной гармоники
        /// </summary>
        /// <param name="freq_scan">Частота дискретизации</param>
        /// <param name="t_obr">Время обработки</param>
        /// <param name="f_scan">Частота среза</param>
        /// <param name="AnalogData">Аналоговый сигнал</param>
        /// <returns>основную гармонику</returns>
        public double GetFreq1(int freq_scan, int t_obr, int f_scan, double[] AnalogData)
        {
            /* freq_scan - время дискретизации
             * t_obr - время обработки
             * f_scan - число точек среза дискретизации
             */

            double[,] fx = new double[20, 2];

            //Количество точек для обработки
            int d = freq_scan * t_obr;
            // Hann window over d = freq_scan·t_obr points. The 0.02/freq_scan factors cancel,
            // leaving 0.5 − 0.5·cos(2π·i/d), which is 0 at i=0 and 1 at i=d/2.
            double[] Hn = new double[d];
            //Окно Хеннинга
            for (int i = 0; i < d; i++)
            {
                Hn[i] = 0.5 - (0.5) * System.Math.Cos(2.0 * System.Math.PI * 0.02 / freq_scan * i / (0.02 / freq_scan * d));
            }

            //Дискретизированный сигнал
            double[] Udis = new double[d];

            // Takes every Numbercounts-th raw sample, using integer division; for example,
            // f_scan=1000 and freq_scan=20 give a step of 50. AnalogData must then hold at least
            // (d−1)·Numbercounts+1 values.
            int Numbercounts = f_scan / freq_scan;
            for (int i2 = 0; i2 < d; i2++)
            {
                Udis[i2] = AnalogData[i2 * Numbercounts] * Hn[i2];
            }
            //прямой ряд Фурье
            //f(t)=Sum(a(k)*cos(k*w1*t+Psi(k)),0,N)
            int j2 = 0;
            // Coarse scan: since i/0.1 = 10·i, trial i correlates with frequency 10·i at a sample
            // spacing of 0.02/freq_scan. f2 starts at Udis[0] because the t=0 term has cos 1 and
            // sin 0, so the loop from t=1 still covers every point. The power f1²+f2² goes to row
            // i of fx.
            for (int i = 0; i < 10; i++)
            {
                double f1 = 0.0;
                double f2 = Udis[0];
                for (int t = 1; t < d; t++)
                {
                    f1 = f1 + Udis[t] * System.Math.Sin(2.0 * System.Math.PI * i / 0.1 * 0.02 / freq_scan * t);
                    f2 = f2 + Udis[t] * System.Math.Cos(2.0 * System.Math.PI * i / 0.1 * 0.02 / freq_scan * t);
                }
                fx[j2, 0] = i;
                fx[j2, 1] = (f1 * f1 + f2 * f2);
                j2 = j2 + 1;
            }
            // The search starts at index 2, so trial 0 is never picked and trial 1 is the
            // comparison baseline. If nothing beats trial 1, max stays 1.
            int max = 1;
            double maxPower = fx[1, 1];
            for (int i = 2; i < 10; i++)
            {
                if (fx[i, 1] > maxPower)
                {
                    maxPower = fx[i, 1];
                    max = i;
                }
            }
            //f(t)=Sum(a(k)*cos(k*w1*t+Psi(k)),0,N)
            j2 = 0;
            // Second pass, in steps of 1 around the coarse winner: it scans frequencies 10·(max−1)
            // to 10·(max+1)−1, which exactly fills the 20 rows of fx. For example, max=5 scans
            // 40..59.
            for (int i = (max - 1) * 10; i < (max + 1) * 10; i++)
            {
                double f1 = 0;
                double f2 = Udis[0];
                for (int t = 1; t < d; t++)
                {
                    f1 = f1 + Udis[t] * System.Math.Sin(2.0 * System.Math.PI * i / 1.0 * 0.02 / freq_scan * t);
                    f2 = f2 + Udis[t] * System.Math.Cos(2.0 * System.Math.PI * i / 1.0 * 0.02 / freq_scan * t);
                }
                fx[j2, 0] = i;
                fx[j2, 1] = (f1 * f1 + f2 * f2);
                j2 = j2 + 1;
            }
            //Определяем самый близкий ряд Фурье
            max = 0;
            maxPower = fx[0, 1];
            for (int i = 1; i < 20; i++)
            {
                if (fx[i, 1] > maxPower)
                {
                    maxPower = fx[i, 1];
                    // The winner is recorded by the frequency in column 0 of its row, not by the
                    // row index, so the next window is centred on that value.
                    max = (int)fx[i, 0];
                }
            }
            //f(t)=Sum(a(k)*cos(k*w1*t+Psi(k)),0,N)
            j2 = 0;
            // Tenths pass: i/10.0 steps by 0.1 upward from max−1, so max=50 scans 49.0, 49.1 and
            // so on. It stops at the first drop in power and keeps the previous i, so max becomes
            // a count of tenths such as 500. The climb assumes a single peak in the window.
            for (int i = (max - 1) * 10; i < (max + 1) * 10; i++)
            {
                double f1 = 0;
                double f2 = Udis[0];
                for (int t = 1; t < d; t++)
                {
                    f1 = f1 + Udis[t] * System.Math.Sin(2.0 * System.Math.PI * i / 10.0 * 0.02 / freq_scan * t);
                    f2 = f2 + Udis[t] * System.Math.Cos(2.0 * System.Math.PI * i / 10.0 * 0.02 / freq_scan * t);
                }
                fx[j2, 0] = i;
                fx[j2, 1] = (f1 * f1 + f2 * f2);
                if (j2 > 0)
                {
                    if (fx[j2, 1] < fx[j2 - 1, 1])
                    {
                        max = i - 1;
                        break;
                    }
                }
                j2 = j2 + 1;
            }
            //f(t)=Sum(a(k)*cos(k*w1*t+Psi(k)),0,N)
            j2 = 0;
            // Hundredths pass with the same climb; for example, max=500 starts at 4990 (49.90) and
            // ends on the last rising step, such as 5000.
            for (int i = (max - 1) * 10; i < (max + 1) * 10; i++)
            {
                double f1 = 0;
                double f2 = Udis[0];
                for (int t = 1; t < d; t++)
                {
                    f1 = f1 + Udis[t] * System.Math.Sin(2.0 * System.Math.PI * i / 100.0 * 0.02 / freq_scan * t);
                    f2 = f2 + Udis[t] * System.Math.Cos(2.0 * System.Math.PI * i / 100.0 * 0.02 / freq_scan * t);
                }
                fx[j2, 0] = i;
                fx[j2, 1] = (f1 * f1 + f2 * f2);
                if (j2 > 0)
                {
                    if (fx[j2, 1] < fx[j2 - 1, 1])
                    {
                        max = i - 1;
                        break;
                    }
                }
                j2 = j2 + 1;
            }
            //f(t)=Sum(a(k)*cos(k*w1*t+Psi(k)),0,N)
            j2 = 0;
            // Thousandths pass; for example, max=5000 scans from 49990 (49.990), and the stop
            // point leaves max in thousandths.
            for (int i = (max - 1) * 10; i < (max + 1) * 10; i++)
            {
                double f1 = 0;
                double f2 = Udis[0];
                for (int t = 1; t < d; t++)
                {
                    f1 = f1 + Udis[t] * System.Math.Sin(2.0 * System.Math.PI * i / 1000.0 * 0.02 / freq_scan * t);
                    f2 = f2 + Udis[t] * System.Math.Cos(2.0 * System.Math.PI * i / 1000.0 * 0.02 / freq_scan * t);
                }
                fx[j2, 0] = i;
                fx[j2, 1] = (f1 * f1 + f2 * f2);
                if (j2 > 0)
                {
                    if (fx[j2, 1] < fx[j2 - 1, 1])
                    {
                        max = i - 1;
                        break;
                    }
                }
                j2 = j2 + 1;
            }
            // Converts thousandths back into the units of the second pass; for example, 50000
            // becomes 50.0.
            double iFreq = max / 1000.0;
            return iFreq;
        }

        /// <summary>
        /// Новый вариант расчета фурье
        /// </summary>
        /// <param name="freq">Частота основной гармоники</param>
        /// <param name="t_obr">Время обработки</param>
        /// <param name="AnalogData">Аналоговый сигнал</param>
        /// <param name="n1">Начальная гармоника</param>
        /// <param name="n_harm">Количество вычисляемых гармоник</param>
        /// <param name="SubHarm">Флаг если 1 то вычислять</param>
        /// <param name="Faza">Флаг если 1 то вычислять фазу</param>
        /// <returns>Комплекс</returns>
        public ComplexClass.Complex new_fft(double freq, int t_obr, double[] AnalogData, int n1, int n_harm, bool SubHarm, bool Faza)
        {
            //Количество точек дискретизации за 20 мсек
            int nNum = (int)Math.Floor(freq * t_obr) + 3;

            int Array_len;

            int i = 2, k = 1;

            // Finds the smallest power of two, at least 2, that is not below freq·t_obr, with k
            // ending as its base-2 logarithm. For example, freq·t_obr = 1600 gives 2048 and 11,
            // while exactly 1024 gives 1024 and 10.
            while (i < freq * t_obr)
            {
                i = i * 2;
                k = k + 1;
            } //2048

            Array_len = i;
            int log2_Array_len = k;

            //массив содержащий вычисленные значения sin'а
            double[] C;
            //'массив содержащий вычисленные значения cos'а
            double[] S;

            //2048
            int n = Array_len;
            //11
            int m = log2_Array_len;
            // One twiddle factor per butterfly stage, indexed by stage number minus 1.
            C = new double[m];
            S = new double[m];

            //ДПФ размером  N  требует  (N/2)  log2(N) операций, для выполнения
            //которых поворотный множитель передается  с  уменьшением  степени
            //                                     2pi 
            //k = 1..log2(N) и вычисляется как Wk = Exp(j(-----))
            //                                     2^k
            //заполнение массивов тригонометрических функций
            for (k = 1; k <= m; k++)
            {
                //длина ДПФ          2 pi j k
                //            4096, Exptg(Exp(----------))
                //                           4096  2

                i = (int)Math.Ceiling(Math.Exp(k * 0.6931471));
                // 0.6931471 is ln 2 rounded down, so Exp gives a value just under 2^k and Ceiling
                // restores 2^k; for k=11, about 2047.998 becomes 2048. j is 2^(k−1), so π/j is the
                // stage angle 2π/2^k.
                int j = (int)Math.Ceiling(i / 2d);
                //Синус и Косинус равно 3,14/Длину ДПФ
                //поворотный множитель  Wk = Cos(2pij/2^k) +  j Sin(2pij/2^k)
                S[k - 1] = (float)Math.Sin(Math.PI / j);
                C[k - 1] = (float)Math.Cos(Math.PI / j);
            }

            double b, l, o, p, q;
            double c, d;
            int h, g, w;

            //шаг дискретизации
            //        2048                           
            l = (nNum - 3.0) / Array_len;
            //2048
            double[] DataSin = new double[Array_len];
            //2048
            double[] DataCos = new double[Array_len];
            //Очищаем массивы
            for (i = 0; i < Array_len; i++)
            {
                DataSin[i] = 0;
                DataCos[i] = 0;
            }
            //Вычисления результата быстрого преобразования Фурье
            //создание вектора Pn 2048
            for (i = 0; i < Array_len; i++)
            {
                // Resampling stretches the floor(freq·t_obr) raw samples onto Array_len points
                // with step l = (nNum−3)/Array_len; for example, 1600/2048 = 0.78125. o is the
                // fractional source position and p its integer part, and each output is a cubic
                // Lagrange interpolation through four neighbouring samples. Because o stays below
                // nNum−3, the highest index read is floor(freq·t_obr)+1, so AnalogData must
                // contain that index and at least four values.
                o = l * i; p = (int)Math.Floor(l * i);

                if ((l * i) >= 1 && (l * i + 2) < nNum)
                {
                    // The weights are the Lagrange basis polynomials for nodes p−1, p, p+1 and p+2
                    // at offset o−p. At o−p = 0 they reduce to 0, 1, 0, 0, so an output that falls
                    // on a raw sample equals that sample.
                    DataSin[i] = -(AnalogData[(int)p - 1] * (o - p) * (o - p - 1) * (o - p - 2) / 6);
                    DataSin[i] = DataSin[i] + (AnalogData[(int)p] * (o - p + 1) * (o - p - 1) * (o - p - 2) / 2);
                    DataSin[i] = DataSin[i] - (AnalogData[(int)p + 1] * (o - p + 1) * (o - p) * (o - p - 2) / 2);
                    DataSin[i] = DataSin[i] + (AnalogData[(int)p + 2] * (o - p + 1) * (o - p) * (o - p - 1) / 6);
                }
                else
                {
                    if ((l * i) < 1)
                    {
                        // Near the start (o < 1) the nodes shift to p..p+3, so no index below 0 is
                        // read; at o=0 the weights are 1, 0, 0, 0.
                        DataSin[i] = -(AnalogData[(int)p] * (o - p - 1) * (o - p - 2) * (o - p - 3) / 6);
                        DataSin[i] = DataSin[i] + (AnalogData[(int)p + 1] * (o - p) * (o - p - 2) * (o - p - 3) / 2);
                        DataSin[i] = DataSin[i] - (AnalogData[(int)p + 2] * (o - p) * (o - p - 1) * (o - p - 3) / 2);
                        DataSin[i] = DataSin[i] + (AnalogData[(int)p + 3] * (o - p) * (o - p - 1) * (o - p - 2) / 6);
                    }
                    else
                    {
                        DataSin[i] = -(AnalogData[(int)p - 2] * (o - p + 1) * (o - p) * (o - p - 1) / 6);
                        DataSin[i] = DataSin[i] + (AnalogData[(int)p - 1] * (o - p + 2) * (o - p) * (o - p - 1) / 2);
                        DataSin[i] = DataSin[i] - (AnalogData[(int)p] * (o - p + 2) * (o - p + 1) * (o - p - 1) / 2);
                        DataSin[i] = DataSin[i] + (AnalogData[(int)p + 1] * (o - p + 2) * (o - p + 1) * (o - p) / 6);
                    }
                }
            }
            // Bit-reversal permutation on 1-based positions: w tracks the reversed index of i, and
            // each pair is swapped once, when i < w. With 8 points, for example, positions 2↔5 and
            // 4↔7 swap. Only DataSin is permuted because DataCos is still all zero.
            h = Array_len / 2;
            g = Array_len - 1;
            w = 1;
            for (i = 1; i <= g; i++)
            {
                if (i < w)
                {
                    b = DataSin[w - 1];
                    DataSin[w - 1] = DataSin[i - 1];
                    DataSin[i - 1] = b;
                }
                k = h;
                while (k < w)
                {
                    w = w - k;
                    k = (int)Math.Ceiling(k / 2.0);
                }
                w = w + k;
            }
            //Выполняется операция бабочки r2 i2 r2* --- i2* ---  
            //                             | /       | /
            //                             |/        |/
            //                             /\        /\
            //                            /  \      /  \
            //                       r1 i1 r1* -wi i1* +wi
            //
            //
            for (int j = 1; j <= m; j++)
            {
                //k=4096
                k = (int)Math.Ceiling(Math.Exp(j * 0.6931471));
                //h=2048
                h = (int)Math.Ceiling((float)k / 2);
                //Начало ДПФ
                c = 1; d = 0; q = C[j - 1]; p = S[j - 1];
                // Stage j combines blocks of k = 2^j points with half-size h. For each offset u,
                // the twiddle (c, d), starting at (1, 0), pairs position w with w+h in every block
                // and is then rotated by the stage factor. After the last stage h equals
                // Array_len/2, which the amplitude scaling below relies on.
                for (int u = 1; u <= h; u++)
                {
                    w = u;
                    while (w <= Array_len)
                    {
                        g = w + h;
                        // Multiplies the partner point (DataSin, DataCos) by the twiddle as a
                        // complex number, then stores the sum and the difference. l and p are
                        // reused as temporaries here because the resampling step is finished.
                        b = DataSin[g - 1] * c - DataCos[g - 1] * d;
                        l = DataSin[g - 1] * d + DataCos[g - 1] * c;
                        DataSin[g - 1] = DataSin[w - 1] - b;
                        DataCos[g - 1] = DataCos[w - 1] - l;
                        DataSin[w - 1] = DataSin[w - 1] + b;
                        DataCos[w - 1] = DataCos[w - 1] + l;
                        w = w + k;
                    }
                    // Rotates the twiddle by (q, p), the cosine and sine of the stage angle, ready
                    // for the next offset u.
                    b = c * q - d * p;
                    l = c * p + d * q;
                    c = b; d = l;
                }
                //Конец ДПФ
            }

            double[] x1 = new double[n_harm];
            double[] ph1 = new double[n_harm];
            double iTHDK = 0;
            // With SubHarm, bins n1 .. n1+n_harm−1 are read directly; otherwise harmonic n_ is
            // read at bin n_·t_obr, so t_obr=4 and n1=1 read bin 4. In both cases bin t_obr is the
            // reference for the iTHDK ratio, and every bin index must stay below Array_len.
            if (SubHarm)
            {
                k = 0;
                for (int n_ = n1; n_ < (n1 + n_harm); n_++)
                {
                    // A sine of peak A completing whole cycles in the window gives magnitude
                    // A·Array_len/2 at its bin. Dividing by h = Array_len/2 and by √2 therefore
                    // yields A/√2, so A=100 gives about 70.7.
                    x1[k] = Math.Sqrt(DataSin[n_] * DataSin[n_] + DataCos[n_] * DataCos[n_]) / h / Math.Sqrt(2); //Амплитуда основной гармоники
                    // The phase is −atan2(imaginary, real) in radians; ph1 stays 0 when Faza is
                    // false.
                    if (Faza) ph1[k] = -Math.Atan2(DataCos[n_], DataSin[n_]);//Фаза
                    if ((n_ != t_obr)) iTHDK = iTHDK + x1[k] * x1[k];
                    k = k + 1;
                }
                iTHDK = 100.0 * Math.Sqrt(iTHDK) / (Math.Sqrt(DataSin[t_obr] * DataSin[t_obr] +
                    DataCos[t_obr] * DataCos[t_obr]) / h / Math.Sqrt(2));
            }
            else
            {
                k = 0;
                for (int n_ = n1; n_ < (n1 + n_harm); n_++)
                {
                    x1[k] = Math.Sqrt(DataSin[n_ * t_obr] * DataSin[n_ * t_obr] + DataCos[n_ * t_obr] * DataCos[n_ * t_obr]) / h / Math.Sqrt(2); //Амплитуда основной гармоники
                    if (Faza) ph1[k] = -Math.Atan2(DataCos[n_ * t_obr], DataSin[n_ * t_obr]);//Фаза
                    if ((n_ != 1)) iTHDK = iTHDK + x1[k] * x1[k];
                    k = k + 1;
                }
                iTHDK = (float)(100.0 * Math.Sqrt(iTHDK) / (Math.Sqrt(DataSin[t_obr] * DataSin[t_obr] + 
                    DataCos[t_obr] * DataCos[t_obr]) / h / Math.Sqrt(2)));
            }
            // Only the first requested harmonic (n1) is returned, with its phase converted to
            // degrees, so n_harm must be at least 1.
            ComplexClass.Complex x = new ComplexClass.Complex(x1[0], ph1[0] * 180 / Math.PI, false);
            return x;
        }

        /// <summary>
        /// Действующее значение сигнала
        /// </summary>
        /// <param name="freq">Частота</param>
        /// <param name="t_obr">Время обработки</param>
        /// <param name="AnalogData">Аналоговый сигнал</param>
        /// <param name="eff">Действующее значение</param>
        public void eff(double freq, int t_obr, double[] AnalogData, out double eff)
        {
            // The same resampling onto a power-of-two grid as in new_fft, with the same step.
            int nNum = (int)Math.Floor(freq * t_obr) + 3;

            int Array_len;

            int i = 2, k = 1;

            while (i < freq * t_obr)
            {
                i = i * 2;
                k = k + 1;
            } //2048

            Array_len = i;

            double l, o, p;
            //2048
            double[] DataSin = new double[Array_len];

            //'шаг дискретизации
            l = (nNum - 3.0) / Array_len;
            //Очищаем массивы
            for (i = 0; i < Array_len; i++)
            {
                DataSin[i] = 0;
            }
            //создание вектора Pn 2048
            for (i = 0; i < Array_len; i++)
            {
                o = l * i; p = (int)Math.Floor(l * i);
                if ((l * i) >= 1 && (l * i + 2) < nNum)
                {
                    DataSin[i] = -(AnalogData[(int)p - 1] * (o - p) * (o - p - 1) * (o - p - 2) / 6);
                    DataSin[i] = DataSin[i] + (AnalogData[(int)p] * (o - p + 1) * (o - p - 1) * (o - p - 2) / 2);
                    DataSin[i] = DataSin[i] - (AnalogData[(int)p + 1] * (o - p + 1) * (o - p) * (o - p - 2) / 2);
                    DataSin[i] = DataSin[i] + (AnalogData[(int)p + 2] * (o - p + 1) * (o - p) * (o - p - 1) / 6);
                }
                else
                {
                    if ((l * i) < 1)
                    {
                        DataSin[i] = -(AnalogData[(int)p] * (o - p - 1) * (o - p - 2) * (o - p - 3) / 6);
                        DataSin[i] = DataSin[i] + (AnalogData[(int)p + 1] * (o - p) * (o - p - 2) * (o - p - 3) / 2);
                        DataSin[i] = DataSin[i] - (AnalogData[(int)p + 2] * (o - p) * (o - p - 1) * (o - p - 3) / 2);
                        DataSin[i] = DataSin[i] + (AnalogData[(int)p + 3] * (o - p) * (o - p - 1) * (o - p - 2) / 6);
                    }
                    else
                    {
                        DataSin[i] = -(AnalogData[(int)p - 2] * (o - p + 1) * (o - p) * (o - p - 1) / 6);
                        DataSin[i] = DataSin[i] + (AnalogData[(int)p - 1] * (o - p + 2) * (o - p) * (o - p - 1) / 2);
                        DataSin[i] = DataSin[i] - (AnalogData[(int)p] * (o - p + 2) * (o - p + 1) * (o - p - 1) / 2);
                        DataSin[i] = DataSin[i] + (AnalogData[(int)p + 1] * (o - p + 2) * (o - p + 1) * (o - p) / 6);
                    }
                }
            }

            // RMS over the Array_len resampled points, not the raw samples: sqrt(Σx²/Array_len).
            // For example, a constant 5 gives 5, and a whole-cycle sine of peak 100 gives about
            // 70.7.
            eff = 0;
            for (i = 0; i < Array_len; i++)
            {
                eff = eff + (DataSin[i] * DataSin[i]);
            }
            eff = Math.Sqrt(eff / Array_len);
        }

        /// <summary>
        /// Определение напряжения (последовательности)
        /// </summary>
        /// <param name="ua">Напряжение в фазе А</param>
        /// <param name="fi_ua">Угол в фазе А</param>
        /// <param name="ub">Напряжение в фазе B</param>
        /// <param name="fi_ub">Угол в фазе B</param>
        /// <param name="uc">Напряжение в фазе С</param>
        /// <param name="fi_uc">Угол в фазе С</param>
        /// <param name="u1">Напряжение прямой последовательности</param>
        /// <param name="u2">Напряжение обратной последовательности</param>
        /// <param name="u0">Напряжение нулевой последовательности</param>
        /// <param name="fi_u1">Угол прямой последовательности</param>
        /// <param name="fi_u2">Угол обратной последовательности</param>
        /// <param name="fi_u0">Угол нулевой последовательности</param>
        private void Posled(double ua, double fi_ua, double ub, double fi_ub, double uc, double fi_uc, out double u1, out double u2, out double u0, out double fi_u1, out double fi_u2, out double fi_u0)
        {
            // Runs the three component helpers on the same phasors. Angles are in radians because
            // they go straight into Math.Cos and Math.Sin.
            GetPosPosled(ua, fi_ua, ub, fi_ub, uc, fi_uc, out u1, out fi_u1);
            GetNegPosled(ua, fi_ua, ub, fi_ub, uc, fi_uc, out u2, out fi_u2);
            GetZeroPosled(ua, fi_ua, ub, fi_ub, uc, fi_uc, out u0, out fi_u0);
        }

        /// <summary>
        /// Положительная последовательность
        /// </summary>
        /// <param name="ua">Напряжение в фазе А</param>
        /// <param name="fi_ua">Угол в фазе А</param>
        /// <param name="ub">Напряжение в фазе B</param>
        /// <param name="fi_ub">Угол в фазе B</param>
        /// <param name="uc">Напряжение в фазе С</param>
        /// <param name="fi_uc">Угол в фазе С</param>
        /// <param name="u">Напряжение положительной последовательности</param>
        /// <param name="fi">Угол положительной последовательности</param>
        public void GetPosPosled(double ua, double fi_ua, double ub, double fi_ub, double uc, double fi_uc, out double u, out double fi)
        {
            // Computes the real and imaginary parts of Ua + a·Ub + a²·Uc, with a = 1∠120°. A
            // balanced set 100∠0, 100∠−2π/3, 100∠2π/3 puts all three terms at 100∠0, so u = 300/3
            // = 100 and fi = 0.
            double re = ua * Math.Cos(fi_ua) + ub * (-Math.Cos(fi_ub) / 2 - Math.Sqrt(3) / 2 * Math.Sin(fi_ub)) + uc * (-Math.Cos(fi_uc) / 2 + Math.Sqrt(3) / 2 * Math.Sin(fi_uc));
            double im = ua * Math.Sin(fi_ua) + ub * (-Math.Sin(fi_ub) / 2 + Math.Sqrt(3) / 2 * Math.Cos(fi_ub)) + uc * (-Math.Sin(fi_uc) / 2 - Math.Sqrt(3) / 2 * Math.Cos(fi_uc));
            u = Math.Sqrt(re * re + im * im) / 3;
            fi = Math.Atan2(im, re);
        }

        /// <summary>
        /// Отрицательная последовательность
        /// </summary>
        /// <param name="ua">Напряжение в фазе А</param>
        /// <param name="fi_ua">Угол в фазе А</param>
        /// <param name="ub">Напряжение в фазе B</param>
        /// <param name="fi_ub">Угол в фазе B</param>
        /// <param name="uc">Напряжение в фазе С</param>
        /// <param name="fi_uc">Угол в фазе С</param>
        /// <param name="u">Напряжение отрицательной последовательности</param>
        /// <param name="fi">Угол отрицательной последовательности</param>
        public void GetNegPosled(double ua, double fi_ua, double ub, double fi_ub, double uc, double fi_uc, out double u, out double fi)
        {
            // Computes Ua + a²·Ub + a·Uc, with a = 1∠120°. The same balanced set gives terms at 0,
            // 2π/3 and 4π/3, which cancel, so u = 0.
            double re = ua * Math.Cos(fi_ua) + uc * (-Math.Cos(fi_uc) / 2 - Math.Sqrt(3) / 2 * Math.Sin(fi_uc)) + ub * (-Math.Cos(fi_ub) / 2 + Math.Sqrt(3) / 2 * Math.Sin(fi_ub));
            double im = ua * Math.Sin(fi_ua) + uc * (-Math.Sin(fi_uc) / 2 + Math.Sqrt(3) / 2 * Math.Cos(fi_uc)) + ub * (-Math.Sin(fi_ub) / 2 - Math.Sqrt(3) / 2 * Math.Cos(fi_ub));
            u = Math.Sqrt(re * re + im * im) / 3;
            fi = Math.Atan2(im, re);
        }

        /// <summary>
        /// Нулевая последовательность
        /// </summary>
        /// <param name="ua">Напряжение в фазе А</param>
        /// <param name="fi_ua">Угол в фазе А</param>
        /// <param name="ub">Напряжение в фазе B</param>
        /// <param name="fi_ub">Угол в фазе B</param>
        /// <param name="uc">Напряжение в фазе С</param>
        /// <param name="fi_uc">Угол в фазе С</param>
        /// <param name="u">Напряжение нулевой последовательности</param>
        /// <param name="fi">Угол нулевой последовательности</param>
        public void GetZeroPosled(double ua, double fi_ua, double ub, double fi_ub, double uc, double fi_uc, out double u, out double fi)
        {
            // A plain phasor sum, divided by 3 below. The balanced set gives 0, while three equal
            // phasors 10∠0 give u = 10.
            double re = ua * Math.Cos(fi_ua) + uc * Math.Cos(fi_uc) + ub * Math.Cos(fi_ub);
            double im = ua * Math.Sin(fi_ua) + uc * Math.Sin(fi_uc) + ub * Math.Sin(fi_ub);
            u = Math.Sqrt(re * re + im * im) / 3;
            fi = Math.Atan2(im, re);
        }

        /// <summary>
        /// гиперболический синус x
        /// </summary>
        /// <param name="a">Число a</param>
        /// <returns>результат</returns>
        public ComplexClass.Complex sin_h(ComplexClass.Complex a)
        {
            // Uses sinh(x+iy) = sinh x·cos y + i·cosh x·sin y, building sinh and cosh from l = e^x
            // and 1/l. For example, a = 0 + i·π/2 gives 0 + 1i.
            double l = Math.Exp(a.Re);
            double x = Math.Cos(a.Im) * (l - 1 / l) / 2;
            double y = Math.Sin(a.Im) * (l + 1 / l) / 2;

            ComplexClass.Complex complex = new ComplexClass.Complex(x, y, true);

            return complex;
        }

        /// <summary>
        /// Гиперболический косинус X
        /// </summary>
        /// <param name="a">Число a</param>
        /// <returns>результат</returns>
        public ComplexClass.Complex cos_h(ComplexClass.Complex a)
        {
            // Uses cosh(x+iy) = cosh x·cos y + i·sinh x·sin y; for example, a = 0 gives 1 + 0i.
            double l = Math.Exp(a.Re);
            double x = Math.Cos(a.Im) * (l + 1 / l) / 2;
            double y = Math.Sin(a.Im) * (l - 1 / l) / 2;

            ComplexClass.Complex complex = new ComplexClass.Complex(x, y, true);

            return complex;
        }
        #endregion
    }
}
