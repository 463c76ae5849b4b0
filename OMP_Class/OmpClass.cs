/*
 * Computes a location along a line made of rows, from one set of measured phase and sequence
 * voltages and currents in AR and the per-row impedance data in Line, SysRight and SysLeft. The
 * rows come either from the array constructor or from an XML file. Calcul picks an estimator by an
 * integer code. The sweep estimators step a point along the main line in predel steps and add up
 * the zl0 and zl1 products to that point. At each step they compute a phase angle in degrees and
 * report the first step where its sign changes. The _with_otv variants first walk every row once,
 * carrying sequence voltages and currents past tap rows. They return an ArrayList holding the
 * main-line result followed by one item per tap row, in row order.
 */
using System;
using System.Collections;
using System.Windows.Forms;


namespace OMP_Class
{
    /// <summary>
    /// Every estimator reads AR, Line, SysRight and SysLeft and assigns to none of them, so one
    /// instance can run several estimators in turn. Calcul writes Rez, Get_KZ_Type writes KZ_Type,
    /// and Get_dL_K1_v1_with_otv writes the LineLength field.
    /// </summary>
    public class OmpClass
    {

        public RegimClass NR;
        /// <summary>
        /// Source of every measured quantity the estimators read: phase values Ua, Ub, Uc, Ia, Ib,
        /// Ic and sequence values U0, U1, U2, I0, I1, I2. Both constructors set it.
        /// </summary>
        public RegimClass AR;
        public RegimClass PAR;

        /// <summary>
        /// Rows in order, starting where the AR quantities apply. LineType 0 and 1 are stretches of
        /// the main line and 2 is a tap joined at the main-line point reached so far. Every
        /// estimator reads Line[0], so there must be at least one row. Get_dL_K1_v1_with_otv reads
        /// a[i - 1] at a tap, so there a tap cannot be row 0.
        /// </summary>
        public LineParamClass[] Line;

        /// <summary>
        /// SysRight.z0 or z1 is added to the part of the line still ahead in every Ab and Z_ ratio.
        /// SysLeft is read only by the sweeps without _with_otv; the _with_otv sweeps use
        /// GetZ_sist0 or GetZ_sist2 in its place.
        /// </summary>
        public SysParamClass SysRight;
        public SysParamClass SysLeft;
        /// <summary>
        /// Written by Get_KZ_Type as 1, 2 or 3. Calcul has a parameter of the same name that hides
        /// this field, so the field reaches Calcul only when the caller passes it in.
        /// </summary>
        public int KZ_Type;
        /// <summary>
        /// Replaced by Calcul through the out argument of the chosen estimator. Calcul leaves it as
        /// it is for a code it does not know.
        /// </summary>
        public System.Collections.ArrayList Rez = new ArrayList();

        /// <summary>
        /// Created and filled only by the file constructor; it stays null for instances made from
        /// arrays.
        /// </summary>
        private LineDataSet lineDataSet;

        private bool LineTupik = true;


        /// <summary>
        /// Written only at the end of Get_dL_K1_v1_with_otv, as the sum of Dlina over non-tap rows.
        /// The estimators otherwise declare a local LineLength that hides this field.
        /// </summary>
        private double LineLength = 0d;
        /// <summary>
        /// Number of sampling steps along the main line. The sweeps take their step and the size
        /// of their arrays from it.
        /// </summary>
        private int predel = 1000;
        /// <summary>
        /// Stores the caller's arrays and objects by reference, so later changes the caller makes
        /// to the Line array are seen by the estimators. NR, PAR and lineDataSet stay null.
        /// </summary>
        public OmpClass(LineParamClass[] lep, SysParamClass sr, SysParamClass sl, RegimClass Avar, bool lt)
        {
            AR = Avar;
            Line = lep;
            SysRight = sr;
            SysLeft = sl;
            LineTupik = lt;
        }
        public OmpClass(string LineData, RegimClass Avar, bool lt)
        {
            LineTupik = lt;
            AR = Avar;
            
            SysRight = new SysParamClass();
            SysLeft = new SysParamClass();
            lineDataSet = new LineDataSet();
          

            double r1, r0, x1, x0;
            string sType="";

            // When the file does not exist nothing is read. Line stays null and the two
            // SysParamClass objects keep whatever their constructor gives them, so any estimator
            // then throws NullReferenceException on Line.Length.
            if (System.IO.File.Exists(LineData))
            {
                lineDataSet.MainLineDataTable.Clear();
                lineDataSet.LineUchastokDataTable.Clear();
                lineDataSet.MainLineDataTable.ReadXml(LineData);

                // One entry per section row. Every per-row array the estimators allocate takes its
                // size from this count.
                Line = new LineParamClass[lineDataSet.LineUchastokDataTable.Rows.Count];


                for (int i = 0; i < lineDataSet.LineUchastokDataTable.Rows.Count; i++)
                {
                    Line[i] = new LineParamClass();
                    Line[i].Dlina = System.Convert.ToDouble(lineDataSet.LineUchastokDataTable.Rows[i]["Dlina"].ToString());
                    Line[i].Num = System.Convert.ToInt32(lineDataSet.LineUchastokDataTable.Rows[i]["Num"].ToString());
                    Line[i].Name = lineDataSet.LineUchastokDataTable.Rows[i]["Name"].ToString();
                    r1 = System.Convert.ToDouble(lineDataSet.LineUchastokDataTable.Rows[i]["r1"].ToString());
                    x1 = System.Convert.ToDouble(lineDataSet.LineUchastokDataTable.Rows[i]["x1"].ToString());
                    // r and x become the real and imaginary parts. The b values below go into the
                    // imaginary part with a zero real part, and r_ng and x_ng build zng the same
                    // way as zl.
                    Line[i].zl1 = new ComplexClass.Complex(r1, x1, true);
                    r0 = System.Convert.ToDouble(lineDataSet.LineUchastokDataTable.Rows[i]["r0"].ToString());
                    x0 = System.Convert.ToDouble(lineDataSet.LineUchastokDataTable.Rows[i]["x0"].ToString());
                    Line[i].zl0 = new ComplexClass.Complex(r0, x0, true);
                    double b1 = System.Convert.ToDouble(lineDataSet.LineUchastokDataTable.Rows[i]["b1"].ToString());
                    Line[i].bl1 = new ComplexClass.Complex(0, b1, true);
                    double b0 = System.Convert.ToDouble(lineDataSet.LineUchastokDataTable.Rows[i]["b0"].ToString());
                    Line[i].bl0 = new ComplexClass.Complex(0, b0, true);
                    double r_ng1 = System.Convert.ToDouble(lineDataSet.LineUchastokDataTable.Rows[i]["r_ng1"].ToString());
                    double x_ng1 = System.Convert.ToDouble(lineDataSet.LineUchastokDataTable.Rows[i]["x_ng1"].ToString());
                    Line[i].zng1 = new ComplexClass.Complex(r_ng1, x_ng1, true);
                    double r_ng0 = System.Convert.ToDouble(lineDataSet.LineUchastokDataTable.Rows[i]["r_ng0"].ToString());
                    double x_ng0 = System.Convert.ToDouble(lineDataSet.LineUchastokDataTable.Rows[i]["x_ng0"].ToString());
                    Line[i].zng0 = new ComplexClass.Complex(r_ng0, x_ng0, true);
                    sType = lineDataSet.LineUchastokDataTable.Rows[i]["Type"].ToString();
                    #region
                    // The Type text must equal one of three exact strings, number prefix included.
                    // A row that matches none keeps the LineType its LineParamClass constructor
                    // gives it.
                    if (sType == "0 - Участок линии")
                    {
                        Line[i].LineType = 0;
                    }
                    if (sType == "1 - Участок взаимоиндукции")
                    {
                        Line[i].LineType = 1;
                    }

                    if (sType == "2 - Отпайка от линии")
                    {
                        Line[i].LineType = 2;
                    }
                #endregion
                }
                // Only row 0 of MainLineDataTable is read, and extra rows are ignored. With no
                // rows, the Rows[0] access throws.
                r1 = System.Convert.ToDouble(lineDataSet.MainLineDataTable.Rows[0]["PSLeft_r1"].ToString());
                x1 = System.Convert.ToDouble(lineDataSet.MainLineDataTable.Rows[0]["PSLeft_x1"].ToString());
                SysLeft.z1 = new ComplexClass.Complex(r1, x1, true);
                r0 = System.Convert.ToDouble(lineDataSet.MainLineDataTable.Rows[0]["PSLeft_r0"].ToString());
                x0 = System.Convert.ToDouble(lineDataSet.MainLineDataTable.Rows[0]["PSLeft_x0"].ToString());
                SysLeft.z0 = new ComplexClass.Complex(r0, x0, true);
                r1 = System.Convert.ToDouble(lineDataSet.MainLineDataTable.Rows[0]["PSRight_r1"].ToString());
                x1 = System.Convert.ToDouble(lineDataSet.MainLineDataTable.Rows[0]["PSRight_x1"].ToString());
                SysRight.z1 = new ComplexClass.Complex(r1, x1, true);
                r0 = System.Convert.ToDouble(lineDataSet.MainLineDataTable.Rows[0]["PSRight_r0"].ToString());
                x0 = System.Convert.ToDouble(lineDataSet.MainLineDataTable.Rows[0]["PSRight_x0"].ToString());
                SysRight.z0 = new ComplexClass.Complex(r0, x0, true);
            }
        }
       

        /// <summary>
        /// Reduces each angle in degrees, in place, by whole multiples of 180 toward zero. The
        /// result keeps the input's sign, or becomes 0, and has a magnitude below 180. Examples:
        /// 400 gives PiCount 2 and ends at 40; -200 gives PiCount 1 and ends at -20; exactly 180 or
        /// 360 ends at 0.
        /// </summary>
        public void GetFi(ref double[] Fi)
        {
            for (int i = 0; i < Fi.Length; i++)
            {
                // Math.Abs is applied before Math.Floor so that 200 and -200 give the same count.
                // Each pass of the loop then steps toward zero by the sign of the value at that
                // moment.
                int PiCount = (int)Math.Floor((Math.Abs(Fi[i] / 180.0)));
                while (PiCount > 0)
                {
                    if (Fi[i] >= 0)
                    {
                        Fi[i] -= 180;
                        PiCount--;
                    }
                    else
                    {
                        Fi[i] += 180;
                        PiCount--;
                    }
                }
            }
        }


        /// <summary>
        /// Maps the code to an estimator and stores its result list in Rez. Code 1 runs
        /// Get_dL_K1_v1_with_otv, 0 and 2 run Get_dL_K2_v1_with_otv, 3 runs Get_dL_K3_v1_with_otv,
        /// and -1 and 4 run Get_dL_wo_KZ. Any other code returns 0 and leaves Rez as it was.
        /// </summary>
        public double Calcul(int KZ_Type, int KZ_Faza)
        {
            double Rezult = 0;
            if (KZ_Type == 1)
            {
                Rezult = Get_dL_K1_v1_with_otv(out Rez);
            }
            else if (KZ_Type == 2)
            {
                Rezult = Get_dL_K2_v1_with_otv(out Rez);
            }
            else if (KZ_Type == 0)
            {
                Rezult = Get_dL_K2_v1_with_otv(out Rez);
            }
            else if (KZ_Type == 3)
            {
                Rezult = Get_dL_K3_v1_with_otv(out Rez);
            }
            else if (KZ_Type == -1||KZ_Type==4)
            {
                Rezult = Get_dL_wo_KZ(out Rez);
            }
            return Rezult;
        }
        /// <summary>
        /// Negated ratio of the measured sequence voltage to the current, -(U0 / I0). The _with_otv
        /// and _with_uch sweeps use it where the older sweeps use SysLeft.z0. It does not depend on
        /// the sample point, so every call inside a sweep gives the same value.
        /// </summary>
        public ComplexClass.Complex GetZ_sist0()
        {
            return AR.U0 / AR.I0 / -1;
        }
        public ComplexClass.Complex GetZ_sist1()
        {
            return AR.U1 / AR.I1 / -1;
        }
        /// <summary>
        /// -(U2 / I2). It replaces SysLeft.z1 in the K2 _with_otv and _na_otv sweeps and in the tap
        /// sub-sweep.
        /// </summary>
        public ComplexClass.Complex GetZ_sist2()
        {
            return AR.U2 / AR.I2 / -1;
        }
        /// <summary>
        /// Returns 0 and fills RezArray in the same layout as the estimators: -1 for the main line,
        /// then one -1 per tap row in row order. Callers can therefore read results by position
        /// whichever code ran.
        /// </summary>
        public double Get_dL_wo_KZ(out System.Collections.ArrayList RezArray)
        {
            RezArray = new ArrayList();
            RezArray.Add(-1);
            for (int i = 0; i < Line.Length; i++)
            {
                if (Line[i].LineType == 2)
                    RezArray.Add(-1);
            }
            return 0;
        }


        /// <summary>
        /// Sweeps predel - 1 points over the total Dlina of all rows, taps included here. It
        /// returns the position just before the first sign change of the angle between Iab and
        /// Ucmz. arrFi1 is written only at indices 0 to predel - 2. Its last entry stays 0, and
        /// Math.Sign(0) is 0, so the scan stops at predel - 1 at the latest and gives (predel - 1)
        /// * Dl when no earlier change exists.
        /// </summary>
        public double Get_dL_K1_v1()
        {
            ComplexClass.Complex zlz = new ComplexClass.Complex(0, 0, true);
            ComplexClass.Complex zlp = new ComplexClass.Complex(0, 0, true);
            double[] FiRazn = new double[predel];
            double[] FiRez = new double[predel];
            double LineLength = 0;
            // zlz and zlp hold the zl0 and zl1 products of the whole line. They serve as the
            // far-end totals in each ratio of the sweep.
            for (int i = 0; i < Line.Length; i++)
            {
                zlz += Line[i].zl0 * Line[i].Dlina;
                zlp += Line[i].zl1 * Line[i].Dlina;
                LineLength += Line[i].Dlina;
            }
            ComplexClass.Complex a1 = (Line[0].zl0 - Line[0].zl1) / Line[0].zl1;
            ComplexClass.Complex FiLz = new ComplexClass.Complex(1.0, -AR.I0.Fi, false);
            ComplexClass.Complex Uf = AR.Ua / (AR.Ia + a1 * AR.I0);

            double LSum = 0;

            // Dl is the step between samples; for a total Dlina of 30 and predel 1000 it is 0.03.
            double Dl = LineLength / predel;
            LSum = 0;
            double[] arrFi1 = new double[predel];
            double[] arrFi = new double[predel];
            double[] arruFr = new double[predel];
            double[] arruFi = new double[predel];
            // LSum grows before it is used, so sample i sits at (i + 1) * Dl and the last sample
            // at (predel - 1) * Dl, one step short of the end.
            for (int i = 0; i < predel - 1; i++)
            {
                LSum += Dl;
                double TempLength = Line[0].Dlina;
                double Dlina = LSum;
                int LNum;
                // Finds the row that contains LSum and the offset Dlina into it. With rows of
                // Dlina 10 and 20 and LSum 15, the loop runs once: Dlina becomes 5, TempLength 30
                // and LNum 1. The loop reads Line[LNum + 1], so LSum must stay below the total of
                // all rows.
                for (LNum = 0; TempLength < LSum; LNum++)
                {
                    Dlina = LSum - TempLength;
                    TempLength += Line[LNum + 1].Dlina;
                }
                // From here TempLength holds the row index found above, and the (int) casts below
                // turn it back into an index.
                TempLength = LNum;
                arrFi[i] = Dlina;
                ComplexClass.Complex sumz1 = new ComplexClass.Complex(0, 0, true);
                ComplexClass.Complex sump1 = new ComplexClass.Complex(0, 0, true);
                // Whole rows before the located row are added first, then the partial row. In the
                // example above, sump1 = zl1[0] * 10 + zl1[1] * 5, so sumz1 and sump1 are the
                // products up to the sample point.
                for (int j = 0; j < TempLength; j++)
                {
                    sumz1 += Line[j].zl0 * Line[j].Dlina;
                    sump1 += Line[j].zl1 * Line[j].Dlina;
                }

                sumz1 += Line[(int)TempLength].zl0 * Dlina;
                sump1 += Line[(int)TempLength].zl1 * Dlina;

                // a1 is recomputed for each point from the accumulated sums rather than from row 0
                // alone, so rows with different zl0/zl1 ratios shift it as the point moves.
                a1 = (sumz1 - sump1) / sump1;


                Uf = AR.Ua / (AR.Ia + a1 * AR.I0);
                // The numerator is the part still ahead of the point (SysRight.z0 plus the zl0
                // product not yet passed). The denominator is the whole loop zlz + SysRight.z0 +
                // SysLeft.z0. The ratio therefore shrinks from (SysRight.z0 + zlz) over the total
                // near the start toward SysRight.z0 over the total at the far end.
                ComplexClass.Complex Z_sist0 = (SysRight.z0 + zlz - sumz1) / (zlz + SysRight.z0 + SysLeft.z0);

                ComplexClass.Complex Iab = AR.I0 / Z_sist0 / (AR.Ia + a1 * AR.I0);


                ComplexClass.Complex Ucmz = Uf - sump1;
                ComplexClass.Complex Ducmz = Ucmz / 3 / Iab;

                // Ucmz is Uf minus the accumulated zl1 product. FiRez is the angle of Iab minus
                // the angle of Ucmz, converted from radians to degrees.
                FiRez[i] = (Iab.Fi - Ucmz.Fi) * 180 / Math.PI;
                arrFi1[i] = FiRez[i];
                arruFr[i] = Ducmz.Re;
                arruFi[i] = Ducmz.Im;
            }

            // A sample that is exactly 0 has Math.Sign 0, which differs from both neighbours'
            // signs, so it also ends the scan.
            for (int i = 1; i < arrFi1.Length; i++)
            {
                if (Math.Sign(arrFi1[i]) != Math.Sign(arrFi1[i - 1]))
                {
                    LSum = i;
                    break;
                }
            }

            // LSum now holds the sample index i, and i * Dl is the position of sample i - 1, the
            // last one before the change. For example, a change first seen at i = 500 with Dl 0.03
            // returns 15.
            return LSum * Dl;
        }

        /// <summary>
        /// Same sweep and row lookup as Get_dL_K1_v1, but the returned location comes from the
        /// first sign change of Iotr0. Iotr0 uses the voltage ua carried to the start of the
        /// located row instead of Ua applied over the whole distance. Per-row 2x2 matrices and
        /// their running products are built first. Each sample then combines them with the partial
        /// row for the arrFi1 and Iotr1 values.
        /// </summary>
        public double Get_dL_K1_v1_with_uch()
        {

            ComplexClass.Complex zlz = new ComplexClass.Complex(0, 0, true);
            ComplexClass.Complex zlp = new ComplexClass.Complex(0, 0, true);
            double[] FiRazn = new double[predel];
            double[] FiRez = new double[predel];
            double LineLength = 0;
            for (int i = 0; i < Line.Length; i++)
            {
                zlz += Line[i].zl0 * Line[i].Dlina;
                zlp += Line[i].zl1 * Line[i].Dlina;
                LineLength += Line[i].Dlina;
            }
            ComplexClass.Complex a1 = (Line[0].zl0 - Line[0].zl1) / Line[0].zl1;
            ComplexClass.Complex FiLz = new ComplexClass.Complex(1.0, -AR.I0.Fi, false);
            ComplexClass.Complex Uf = AR.Ua / (AR.Ia + a1 * AR.I0);
            double LSum = 0;

            double Dl = LineLength / predel;
            LSum = 0;
            double[] arrFi1 = new double[predel];
            double[] arrFi = new double[predel];
            double[] arruFr = new double[predel];
            double[] arruFi = new double[predel];
            // Node arrays have one entry per row boundary, so Line.Length + 1 entries, and node 0
            // takes the measured values.
            ComplexClass.Complex[] ua = new ComplexClass.Complex[Line.Length + 1];
            ComplexClass.Complex[] ub = new ComplexClass.Complex[Line.Length + 1];
            ComplexClass.Complex[] uc = new ComplexClass.Complex[Line.Length + 1];
            ComplexClass.Complex[] a=new ComplexClass.Complex[Line.Length];
            ComplexClass.Complex[] K_1_1 = new ComplexClass.Complex[Line.Length];
            ComplexClass.Complex[] GammaT = new ComplexClass.Complex[Line.Length];
            ComplexClass.Complex[] GammaL = new ComplexClass.Complex[Line.Length];
            ComplexClass.Complex[] Zv = new ComplexClass.Complex[Line.Length];
            ComplexClass.Complex[] Zl = new ComplexClass.Complex[Line.Length];
            double[] Iotr0 = new double[predel];
            double[] Iotr1 = new double[predel];
            ComplexClass.Complex[] ch_t = new ComplexClass.Complex[Line.Length];
            ComplexClass.Complex[] ch_l = new ComplexClass.Complex[Line.Length];
            ComplexClass.Complex[] sh_t = new ComplexClass.Complex[Line.Length];
            ComplexClass.Complex[] sh_l = new ComplexClass.Complex[Line.Length];
            ComplexClass.Complex[] a_ = new ComplexClass.Complex[Line.Length];
            ComplexClass.Complex[] a1_ = new ComplexClass.Complex[Line.Length];
            ComplexClass.Complex[] d_t = new ComplexClass.Complex[Line.Length];
            ComplexClass.Complex[] d_l = new ComplexClass.Complex[Line.Length];
            ComplexClass.Complex K_1_n, K_2_n, K_3_n, K_4_n;
            ua[0] = AR.Ua;
            ub[0] = AR.Ua;
            uc[0] = AR.Ia;
            CalculClass cc = new CalculClass();
            for (int i = 0; i < Line.Length; i++)
            {
                a[i] = new ComplexClass.Complex(0, 0, true);
                a[i] = (Line[i].zl0 - Line[i].zl1) / Line[i].zl1;
                // Carries the phase-a voltage across row i by subtracting (Ia + a[i] * I0) * zl1 *
                // Dlina. The measured Ia and I0 are used for every row.
                ua[i + 1] = ua[i] - (AR.Ia + a[i] * AR.I0) * Line[i].zl1 * Line[i].Dlina;
                // GammaT, GammaL, Zv and Zl are built in polar form from sqrt(|Gt|) and half of
                // Gt's angle. Each is a complex square root of zl0*bl0, zl1*bl1, zl0/bl0 and
                // zl1/bl1 in turn.
                ComplexClass.Complex Gt = (Line[i].zl0*Line[i].bl0);
                GammaT[i] = new ComplexClass.Complex(Math.Sqrt(Gt.Amp), Gt.Fi / 2, false);
                Gt=(Line[i].zl1 * Line[i].bl1);
                GammaL[i] = new ComplexClass.Complex(Math.Sqrt(Gt.Amp), Gt.Fi / 2, false);
                Gt = (Line[i].zl0 / Line[i].bl0);
                Zv[i] = new ComplexClass.Complex(Math.Sqrt(Gt.Amp), Gt.Fi / 2, false);
                Gt = (Line[i].zl1 / Line[i].bl1);
                Zl[i] = new ComplexClass.Complex(Math.Sqrt(Gt.Amp), Gt.Fi / 2, false);
                // The _t set is formed from GammaL and Zl, and the _l set from GammaT and Zv. For
                // each row, each set makes a 2x2 matrix [ch sh; a d] from the cos_h and sin_h
                // values of Gamma * Dlina.
                ch_t[i] = cc.cos_h( GammaL[i] * Line[i].Dlina);
                ch_l[i] = cc.cos_h( GammaT[i] * Line[i].Dlina);
                sh_t[i] = Zl[i] * cc.sin_h( GammaL[i] * Line[i].Dlina);
                sh_l[i] = Zv[i] * cc.sin_h(GammaT[i] * Line[i].Dlina);
                a_[i] = 1 / Zl[i] * cc.sin_h( GammaL[i] * Line[i].Dlina);
                a1_[i] = 1 / Zv[i] * cc.sin_h(GammaT[i] * Line[i].Dlina);
                d_t[i] = cc.cos_h(GammaL[i] * Line[i].Dlina);
                d_l[i] = cc.cos_h(GammaT[i] * Line[i].Dlina);
                // From the second row on, the running product stored at i - 1 multiplies the row's
                // matrix on the left. After this step, index i holds the product for rows 0 to i.
                // K_1_n to K_4_n are the four entries of [ch_prev sh_prev; a_prev d_prev] x [ch
                // sh; a d]. All four are computed before any entry is overwritten, since each
                // reads the row's own values.
                if (i > 0)
                {
                    K_1_n = ch_t[i - 1] * ch_t[i] + sh_t[i - 1] * a_[i];
                    K_2_n = ch_t[i - 1] * sh_t[i] + sh_t[i - 1] * d_t[i];
                    K_3_n = a_[i - 1] * ch_t[i] + d_t[i - 1] * a_[i];
                    K_4_n = a_[i - 1] * sh_t[i] + d_t[i - 1] * d_t[i];
                    ch_t[i] = K_1_n;
                    sh_t[i] = K_2_n;
                    a_[i] = K_3_n;
                    d_t[i] = K_4_n;

                    K_1_n = ch_l[i - 1] * ch_l[i] + sh_l[i - 1] * a1_[i];
                    K_2_n = ch_l[i - 1] * sh_l[i] + sh_l[i - 1] * d_l[i];
                    K_3_n = a1_[i - 1] * ch_l[i] + d_l[i - 1] * a1_[i];
                    K_4_n = a1_[i - 1] * sh_l[i] + d_l[i - 1] * d_l[i];
                    ch_l[i] = K_1_n;
                    sh_l[i] = K_2_n;
                    a1_[i] = K_3_n;
                    d_l[i] = K_4_n;
                }
                K_1_1[i] = new ComplexClass.Complex(0, 0, true);
                K_1_1[i] = (sh_l[i] - sh_t[i]) / sh_t[i] - (d_t[i] - d_l[i]) / sh_t[i] * SysLeft.z0;
                ub[i + 1] = ub[i] * d_t[i] + (d_l[i] - d_t[i]) * AR.U0 - sh_t[i] * AR.Ia - (sh_l[i] - sh_t[i]) * AR.I0;
            }
            int TmpLength;

            // The sample loop starts from LSum = 0 again, as in Get_dL_K1_v1, and uses the same
            // row lookup with Line[TmpLength + 1] read at each step.
            for (int i = 0; i < predel - 1; i++)
            {
                LSum += Dl;
                double TempLength = Line[0].Dlina;
                double Dlina = LSum;
                for (TmpLength = 0; TempLength < LSum; TmpLength++)
                {
                    Dlina = LSum - TempLength;
                    TempLength += Line[TmpLength + 1].Dlina;
                }
                TempLength = TmpLength;
                arrFi[i] = Dlina;
                ComplexClass.Complex sumz1 = new ComplexClass.Complex(0, 0, true);
                ComplexClass.Complex sump1 = new ComplexClass.Complex(0, 0, true);
                for (int j = 0; j < TempLength; j++)
                {
                    sumz1 += Line[j].zl0 * Line[j].Dlina;
                    sump1 += Line[j].zl1 * Line[j].Dlina;
                }

                sumz1 += Line[(int)TempLength].zl0 * Dlina;
                sump1 += Line[(int)TempLength].zl1 * Dlina;

                a1 = (sumz1 - sump1) / sump1;

                Uf = AR.Ua / (AR.Ia + a1 * AR.I0);

                // GetZ_sist0 replaces SysLeft.z0 in the loop total. Otherwise Ab and Iab are
                // formed as Z_sist0 and Iab are in Get_dL_K1_v1.
                ComplexClass.Complex Z_sist0 = GetZ_sist0();
                ComplexClass.Complex Ab = (SysRight.z0 + zlz -  sumz1) / (zlz + SysRight.z0 + Z_sist0);
                ComplexClass.Complex Iab = AR.I0 / Ab / (AR.Ia + a1 * AR.I0);
                ComplexClass.Complex Ucmz = Uf - sump1;
                ComplexClass.Complex Ducmz = Ucmz / 3 / Iab;
                arrFi1[i] = (Iab.Fi - Ucmz.Fi) * 180 / Math.PI;
                arruFr[i] = Ducmz.Re;
                arruFi[i] = Ducmz.Im;

                // Uf divides ua at the start of the located row by that row's own Ia + a * I0. The
                // next lines reset sumz1 and sump1 to the partial row alone, so Ucmz reflects only
                // the distance into the row. Iab is reused from the whole-line form above.
                Uf = ua[(int)TempLength] / (AR.Ia + a[(int)TempLength] * AR.I0);
                sumz1 = Line[(int)TempLength].zl0 * Dlina;
                sump1 = Line[(int)TempLength].zl1 * Dlina;
                Ucmz = Uf - sump1;
                Iotr0[i] = (Iab.Fi - Ucmz.Fi) * 180 / Math.PI;

                // Builds the matrix entries for the partial length Dlina of the located row, using
                // the same _t and _l pairing as the per-row arrays.
                ComplexClass.Complex ch_tn = cc.cos_h(GammaL[(int)TempLength] * Dlina);
                ComplexClass.Complex sh_tn = Zl[(int)TempLength] * cc.sin_h(GammaL[(int)TempLength] * Dlina);
                ComplexClass.Complex a_n = 1 / Zl[(int)TempLength] * cc.sin_h(GammaL[(int)TempLength] * Dlina);
                ComplexClass.Complex d_tn = cc.cos_h(GammaL[(int)TempLength] * Dlina);
                ComplexClass.Complex ch_ln = cc.cos_h(GammaT[(int)TempLength] * Dlina);
                ComplexClass.Complex sh_ln = Zv[(int)TempLength] * cc.sin_h(GammaT[(int)TempLength] * Dlina);
                ComplexClass.Complex a1_n = 1 / Zv[(int)TempLength] * cc.sin_h(GammaT[(int)TempLength] * Dlina);
                ComplexClass.Complex d_ln = cc.cos_h(GammaT[(int)TempLength] * Dlina);
                // When rows come before the located row, the partial matrix is multiplied on the
                // left by the running product for rows 0 to n. The result is the product from the
                // start up to the sample point.
                if ((int)TempLength > 0)
                {
                    int n = (int)TempLength - 1;
                    K_1_n = ch_t[n] * ch_tn + sh_t[n] * a_n;
                    K_2_n = ch_t[n] * sh_tn + sh_t[n] * d_tn;
                    K_3_n = a_[n] * ch_tn + d_t[n] * a_n;
                    K_4_n = a_[n] * sh_tn + d_t[n] * d_tn;
                    ch_tn = K_1_n;
                    sh_tn = K_2_n;
                    a_n = K_3_n;
                    d_tn = K_4_n;

                    K_1_n = ch_l[n] * ch_ln + sh_l[n] * a1_n;
                    K_2_n = ch_l[n] * sh_ln + sh_l[n] * d_ln;
                    K_3_n = a1_[n] * ch_ln + d_l[n] * a1_n;
                    K_4_n = a1_[n] * sh_ln + d_l[n] * d_ln;
                    ch_ln = K_1_n;
                    sh_ln = K_2_n;
                    a1_n = K_3_n;
                    d_ln = K_4_n;
                }
                // Uf equals Ua / (Ia + Kn * I0), written as a reciprocal. Iab reduces to I0 / (Ab
                // * d_tn * (Ia + Kn * I0)) because the Ua factors cancel.
                ComplexClass.Complex Kn = (sh_ln - sh_tn) / sh_tn - (d_tn - d_ln) / sh_tn * SysLeft.z0;
                Z_sist0 = GetZ_sist0();
                Ab = (SysRight.z0 + zlz - sumz1) / (zlz + SysRight.z0 + Z_sist0);
                Uf = 1 / (AR.Ia / AR.Ua + Kn * AR.I0 / AR.Ua);
                Iab = AR.I0 / Ab / d_tn / AR.Ua * Uf;
                sump1 = sh_tn / d_tn;
                Ucmz = Uf - sump1;
                Iotr1[i] = (Iab.Fi - Ucmz.Fi) * 180 / Math.PI;
            }

            // The scan reads Iotr0. Iotr0's last entry is never written, so as in Get_dL_K1_v1 the
            // scan stops at predel - 1 at the latest.
            for (int i = 1; i < Iotr0.Length; i++)
            {
                if (Math.Sign(Iotr0[i]) != Math.Sign(Iotr0[i - 1]))
                {
                    LSum = i;
                    break;
                }
            }
            return LSum * Dl;
        }

        /// <summary>
        /// Extends a sweep past its end using the last two written samples, at indices Length - 3
        /// and Length - 2. If the magnitude is still falling, it returns how many more steps of the
        /// same drop reach zero, floored and made positive; otherwise it returns -1. Example: 5
        /// then 3 gives a drop of 2 and floor(1.5) = 1. 5 then -3 gives floor(-1.5) = -2, so 2.
        /// </summary>
        private int GetFi0(double[] FiRez)
        {
            int Fi0 = -1;
            if (Math.Abs(FiRez[FiRez.Length - 3]) > Math.Abs(FiRez[FiRez.Length - 2]))
            {
                double Ddf = Math.Abs(FiRez[FiRez.Length - 3]) - Math.Abs(FiRez[FiRez.Length - 2]);
                Fi0 = (int)Math.Abs(Math.Floor(FiRez[FiRez.Length - 2] / Ddf));
            }
            return Fi0;
        }
        /// <summary>
        /// Walks every row once to carry sequence and phase-a quantities past taps and to form a
        /// per-row estimate. It then sweeps the main line in predel steps, using node values at the
        /// start of each located row. The result is the first step where the sign of sin(FiOtv)
        /// changes. RezArray gets that distance, or -1, followed by the per-row estimate of each
        /// tap row in row order.
        /// </summary>
        public double Get_dL_K1_v1_with_otv(out System.Collections.ArrayList RezArray)
        {
            // One slot per row: an estimate inside the row, or -1 when the estimate falls outside
            // it. Only the slots of tap rows are copied into RezArray.
            double[] lineotvet = new double[Line.Length];
            // zz2 is the main-line length before the current row and is advanced only on main-line
            // rows.
            double Lo = 0; double esr = 0; double zz2 = 0;
            ComplexClass.Complex KonZ=new ComplexClass.Complex(0);
            ComplexClass.Complex KonZ1 = new ComplexClass.Complex(0);
            ComplexClass.Complex Z_sist0, Z_sist2;

            ComplexClass.Complex zlz = new ComplexClass.Complex(0, 0, true);
            ComplexClass.Complex zlp = new ComplexClass.Complex(0, 0, true);
            double[] FiRazn = new double[predel];
            double[] FiRez = new double[predel];
            double LineLength = 0;
            // Main-line rows (type 0) and mutual-coupling sections (type 1), which are stretches of
            // the main line, make up the total impedance and the total length. Taps are left out,
            // so Dl divides just the main line.
            for (int i = 0; i < Line.Length; i++)
            {
                switch (Line[i].LineType)
                {
                    case 0:
                        zlz += Line[i].zl0 * Line[i].Dlina;
                        zlp += Line[i].zl1 * Line[i].Dlina;
                        LineLength += Line[i].Dlina;
                        break;
                    case 1:
                        goto case 0;
                    case 2:
                        break;
                }
                    
            }
            ComplexClass.Complex a1 = (Line[0].zl0 - Line[0].zl1) / Line[0].zl1;
            ComplexClass.Complex Uf = AR.Ua / (AR.Ia + a1 * AR.I0);
            double LSum = 0;

            double Dl = LineLength / predel;
            LSum = 0;
            double[] arrFi1 = new double[predel];
            double[] arrFi = new double[predel];
            double[] arruFr = new double[predel];
            double[] arruFi = new double[predel];
            ComplexClass.Complex[] ua = new ComplexClass.Complex[Line.Length + 1];
            ComplexClass.Complex[] ub = new ComplexClass.Complex[Line.Length + 1];
            ComplexClass.Complex[] uc = new ComplexClass.Complex[Line.Length + 1];
            ComplexClass.Complex[] a = new ComplexClass.Complex[Line.Length];
            // Node arrays for the sequence voltages and currents. Entry i is the value entering
            // row i, and the walk writes entry i + 1 from entry i.
            ComplexClass.Complex[] ua0 = new ComplexClass.Complex[Line.Length + 1];
            ComplexClass.Complex[] ia0 = new ComplexClass.Complex[Line.Length + 1];
            ComplexClass.Complex[] ia1 = new ComplexClass.Complex[Line.Length + 1];
            ComplexClass.Complex[] ia2 = new ComplexClass.Complex[Line.Length + 1];
            ComplexClass.Complex[] ua1 = new ComplexClass.Complex[Line.Length + 1];
            ComplexClass.Complex[] ua2 = new ComplexClass.Complex[Line.Length + 1];
            double[] FiOtv = new double[predel];
            ComplexClass.Complex[] ZOtr = new ComplexClass.Complex[predel];
            ComplexClass.Complex[] Ik = new ComplexClass.Complex[predel];
            ComplexClass.Complex[] Zfi = new ComplexClass.Complex[predel];
            double[] FiK = new double[predel];
            double[] FiIab = new double[predel];
            double[] FiAb = new double[predel];
            double[] FiDelta = new double[predel];
            ComplexClass.Complex ZEkv1 = new ComplexClass.Complex(0);
            ComplexClass.Complex ZEkv2 = new ComplexClass.Complex(0);
            ComplexClass.Complex ZEkv = new ComplexClass.Complex(0);
            ComplexClass.Complex[] Ducmzn = new ComplexClass.Complex[predel];
            ComplexClass.Complex iOtv0, iOtv1, iOtv2;

            ua[0] = AR.Ua;
            ub[0] = AR.Ua;
            // uc holds a current here. It starts at Ia and is later set to ia0 + ia1 + ia2, the
            // phase-a current rebuilt from the sequence currents remaining after any taps.
            uc[0] = AR.Ia;
            ua0[0] = AR.U0;
            ua1[0] = AR.U1;
            ua2[0] = AR.U2;
            ia0[0] = AR.I0;
            ia1[0] = AR.I1;
            ia2[0] = AR.I2;
            iOtv0 = new ComplexClass.Complex(0);
            for (int i = 0; i < Line.Length; i++)
            {
                switch (Line[i].LineType)
                {
                    // On a main-line row the currents pass unchanged. Each sequence voltage drops
                    // by its current times the row's zl0 or zl1 product. ua drops by the measured
                    // Ia + a * I0, and ub by the node current uc[i] + a * ia0[i]. So ub reflects
                    // tap currents drawn upstream, while ua does not.
                    case 0:
                        ia0[i + 1] = ia0[i];
                        ia1[i + 1] = ia1[i];
                        ia2[i + 1] = ia2[i];
                        uc[i + 1] = ia0[i + 1] + ia1[i + 1] + ia2[i + 1];
                        ua0[i + 1] = ua0[i] - ia0[i] * Line[i].zl0 * Line[i].Dlina;
                        ua2[i + 1] = ua2[i] - ia2[i] * Line[i].zl1 * Line[i].Dlina;
                        ua1[i + 1] = ua1[i] - ia1[i] * Line[i].zl1 * Line[i].Dlina;
                        a[i] = new ComplexClass.Complex(0, 0, true);
                        a[i] = (Line[i].zl0 - Line[i].zl1) / Line[i].zl1;
                        ua[i + 1] = ua[i] - (AR.Ia + a[i] * AR.I0) * Line[i].zl1 * Line[i].Dlina;
                        ub[i + 1] = ub[i] - (uc[i] + a[i] * ia0[i]) * Line[i].zl1 * Line[i].Dlina;
                        // The estimate divides the imaginary part of ub[i] / ia0[i] by that of the
                        // drop per unit of Dlina, (uc[i] + a * ia0[i]) * zl1 / ia0[i], and shifts
                        // the result by zz2. Example: imaginary parts 6 and 0.4 with zz2 = 10 give
                        // 25.
                        KonZ = ub[i] / ia0[i];
                        KonZ1 = (uc[i] + a[i] * ia0[i]) * Line[i].zl1 / ia0[i];
                        esr = KonZ.Im / KonZ1.Im;
                        esr += zz2;
                        // The estimate is kept only when it lies strictly inside (zz2, zz2 +
                        // Dlina). With a row Dlina of 20, the 25 above is kept, while 35 would
                        // store -1.
                        if (esr > zz2 && esr < zz2 + Line[i].Dlina)
                        {
                            lineotvet[i] = esr;
                            Lo = lineotvet[i];
                        }
                        else
                        {
                            lineotvet[i] = -1;
                        }
                        // zz2 moves to the end of this row. Tap rows never move it, so a tap's
                        // window starts at its junction on the main line.
                        zz2 += Line[i].Dlina;
                        break;
                    case 1:
                        // A mutual-coupling section is a stretch of the main line.
                        goto case 0;
                    case 2:
                        // Each sequence voltage at the junction drives a current through zng plus
                        // the tap's own zl product. zng1 serves both the 1 and 2 sequences.
                        iOtv0 = ua0[i] / (Line[i].zng0 + Line[i].zl0 * Line[i].Dlina);
                        iOtv1 = ua1[i] / (Line[i].zng1 + Line[i].zl1 * Line[i].Dlina);
                        iOtv2 = ua2[i] / (Line[i].zng1 + Line[i].zl1 * Line[i].Dlina);
                        // If the tap's sequence-1 current is larger than half the incoming ia1 in
                        // amplitude, all three tap currents are set to zero and the tap draws
                        // nothing. Example: with ia1 amplitude 100, a computed iOtv1 of 60 is
                        // zeroed, while 40 is subtracted.
                        if (iOtv1.Amp > 0.5 * ia1[i].Amp)
                        {
                            iOtv0 = new ComplexClass.Complex(0);
                            iOtv1 = new ComplexClass.Complex(0);
                            iOtv2 = new ComplexClass.Complex(0);
                        }
                        // Downstream currents lose the tap currents, while every voltage passes
                        // the junction unchanged because the tap adds no length along the main
                        // line.
                        ia0[i + 1] = ia0[i] - iOtv0;
                        ia1[i + 1] = ia1[i] - iOtv1;
                        ia2[i + 1] = ia2[i] - iOtv2;
                        uc[i + 1] = ia0[i + 1] + ia1[i + 1] + ia2[i + 1];
                        ua0[i + 1] = ua0[i];
                        ua1[i + 1] = ua1[i];
                        ua2[i + 1] = ua2[i];
                        ua[i + 1] = ua[i];
                        ub[i + 1] = ub[i];
                        // The tap estimate uses ua over ia2 and reads a[i - 1], the factor of the
                        // row before. Its window (zz2, zz2 + tap Dlina) is measured from the
                        // junction.
                        KonZ = ua[i] / ia2[i];
                        KonZ1 = (uc[i] + a[i - 1] * ia0[i]) * Line[i].zl1 / ia2[i];
                        esr = KonZ.Im / KonZ1.Im + zz2;
                        if (esr > zz2 && esr < zz2 + Line[i].Dlina)
                        {
                            lineotvet[i] = esr;
                        }
                        else
                        {
                            lineotvet[i] = -1;
                        }
                        break;
                }
            }
            int TmpLength = 0;
            // Each sample finds its main-line row, skipping taps, and reads node values at the
            // start of that row.
            for (int i = 0; i < predel - 1; i++)
            {
                LSum += Dl;
                double TempLength = Line[0].Dlina;
                double Dlina = LSum;
                TmpLength = 0;
                // When the next row is a tap, the lookup jumps exactly two rows, over that tap to
                // the row after it. Example: rows of 10 main, 5 tap and 20 main with LSum 15 give
                // TmpLength 2 and Dlina 5.
                while (TempLength < LSum)
                {
                    if (Line[TmpLength + 1].LineType != 2)
                    {
                        TmpLength++;
                        Dlina = LSum - TempLength;
                        TempLength += Line[TmpLength].Dlina;
                    }
                    else
                    {
                        TmpLength += 2;
                        Dlina = LSum - TempLength;
                        TempLength += Line[TmpLength].Dlina;
                    }
                }
                TempLength = TmpLength;
                arrFi[i] = Dlina;
                ComplexClass.Complex sumz1 = new ComplexClass.Complex(0, 0, true);
                ComplexClass.Complex sump1 = new ComplexClass.Complex(0, 0, true);
                // Tap rows add nothing to these sums, so sumz1 and sump1 cover only the main line
                // up to the point.
                for (int j = 0; j < TempLength; j++)
                {
                    switch (Line[j].LineType)
                    {
                        case 0:
                            sumz1 += Line[j].zl0 * Line[j].Dlina;
                            sump1 += Line[j].zl1 * Line[j].Dlina;
                            break;
                        case 1:
                            goto case 0;
                        case 2:
                            break;
                    }
                }

                // The located row is always reached through the lookup above, so its partial
                // product is added without a type check.
                sumz1 += Line[(int)TempLength].zl0 * Dlina;
                sump1 += Line[(int)TempLength].zl1 * Dlina;

                a1 = (sumz1 - sump1) / sump1;

                // Z_sist0 and Z_sist2 come from measured ratios and have the same value for every
                // sample.
                Z_sist0 = GetZ_sist0();
                Z_sist2 = GetZ_sist2();
                Ik[i] = AR.I0 / (AR.Ia + a1 * AR.I0);
                Zfi[i] = new ComplexClass.Complex(0);
                Zfi[i].Fi = Math.Atan2(SysRight.z0.Im + zlz.Im - sumz1.Im, SysRight.z0.Re + zlz.Re - sumz1.Re);
                Zfi[i].Fi = Zfi[i].Fi - Math.Atan2(SysRight.z0.Im + zlz.Im + Z_sist0.Im, SysRight.z0.Re + zlz.Re + Z_sist0.Re);
                FiK[i] = (Ik[i].Fi - Zfi[i].Fi) / Math.PI * 180;
                FiDelta[i] = FiK[i];
                ComplexClass.Complex FiL = new ComplexClass.Complex(0, 1, true);
                ZEkv = Z_sist0 + SysRight.z0 + zlz * FiL / (zlz + FiL);
                ZEkv2 = ZEkv - Z_sist0 * FiL / (zlz + FiL);
                ZEkv1 = zlz / (zlz + FiL) * (ZEkv + FiL * FiL / (zlz + FiL));
                Zfi[i].Fi = Math.Atan2(ZEkv2.Im - sump1.Im / zlp.Im * ZEkv1.Im, ZEkv2.Re - sump1.Re / zlp.Re * ZEkv1.Re);
                Zfi[i].Fi = Zfi[i].Fi - Math.Atan2(ZEkv.Im, ZEkv.Re);
                FiK[i] = (Ik[i].Fi - Zfi[i].Fi) / Math.PI * 180;
                FiDelta[i] = FiDelta[i] - FiK[i];
                // Ab is the part ahead of the point (SysRight.z0 plus the zl0 product not yet
                // passed) over the loop total with Z_sist0. Iab divides I0 by Ab and by Ia + a1 *
                // I0.
                ComplexClass.Complex Ab = (SysRight.z0 + zlz - sumz1) / (zlz + SysRight.z0 + Z_sist0);
                FiAb[i] = Ab.Fi * 180 / Math.PI;
                ComplexClass.Complex Iab = AR.I0 / Ab / (AR.Ia + a1 * AR.I0);
                FiIab[i] = Iab.Fi / Math.PI * 180;
                Ducmzn[i] = ua0[(int)TempLength] - ia0[(int)TempLength] * Line[(int)TempLength].zl0 * Dlina;
                // Uf uses node values at the start of the located row, ub over uc + a * ia0, so
                // tap currents drawn upstream are included. sumz1 and sump1 are then reset to the
                // partial row only, and Ucmz subtracts that partial zl1 product.
                Uf = ub[(int)TempLength] / (uc[(int)TempLength] + a[(int)TempLength] * ia0[(int)TempLength]);
                sumz1 = Line[(int)TempLength].zl0 * Dlina;
                sump1 = Line[(int)TempLength].zl1 * Dlina;
                ComplexClass.Complex Ucmz = Uf - sump1;
                // FiOtv is the angle of Iab minus the angle of Ucmz, in degrees. GetFi does not
                // reduce it, because the scan below compares sines instead.
                FiOtv[i] = (Iab.Fi - Ucmz.Fi) * 180 / Math.PI;
                ZOtr[i] = Ucmz / AR.I0 * (uc[(int)TempLength] + a[(int)TempLength] * ia0[(int)TempLength]);
            }


            // Comparing the signs of the sines treats angles 360 apart alike and counts a pass
            // through 0 or through ±180. For example, 170 to 190 is a change because the sine
            // turns negative, while 10 to 370 is not.
            for (int i = 1; i < FiOtv.Length; i++)
            {
                if (Math.Sign(Math.Sin(FiOtv[i] * Math.PI / 180)) != Math.Sign(Math.Sin(FiOtv[i - 1] * Math.PI / 180)))
                {
                    LSum = i; break;
                }
            }
            // This assigns the instance field, not the local of the same name, with the main-line
            // total.
            this.LineLength = 0;
            for (int i = 0; i < Line.Length; i++)
            {
                if (Line[i].LineType != 2)
                    this.LineLength += Line[i].Dlina;
            }

            // The sweep never writes the last index, predel - 1, so it stays 0 and Math.Sign gives
            // 0 there. When no earlier crossing exists, the scan stops there. Then the crossing is
            // pushed past the end using the falling trend, or the location is reported as -1.
            if (LSum == predel - 1)
            {
                int Fi01 = GetFi0(FiOtv);
                if (Fi01 != -1)
                    LSum = predel - 1 + Fi01;
                else
                    LSum = -1;
            }
            // RezArray[0] is the distance LSum * Dl, or -1 when no location was found. The return
            // value below is LSum * Dl in both cases, so it is -Dl in the -1 case.
            RezArray = new System.Collections.ArrayList();
            if (LSum != -1)
                RezArray.Add(LSum * Dl);
            else
                RezArray.Add(LSum);
            // Tap estimates follow in row order, one per LineType 2 row, with -1 for those that
            // fell outside their window.
            for (int i = 0; i < lineotvet.Length; i++)
            {
                if (Line[i].LineType == 2)
                    RezArray.Add(lineotvet[i]);
            }
            return LSum * Dl;
        }

        /// <summary>
        /// Iterative estimate. Each pass places the point at L, finds its row, recomputes a1, Uf,
        /// Ik and an angle correction from the zl0 sums, and intersects two lines to get the
        /// reactance Zk.Im, which it turns back into a length. It stops when L changes by no more
        /// than 0.01 percent or after 1000 passes. Pogr and Lrez record each pass and are sized to
        /// that cap. All rows count here, taps included.
        /// </summary>
        public double Get_dL_K1_v2()
        {
            ComplexClass.Complex zlz = new ComplexClass.Complex(0, 0, true);
            ComplexClass.Complex zlp = new ComplexClass.Complex(0, 0, true);
            double[] Pogr = new double[1000];
            double[] Lrez = new double[1000];
            double Xk = 0;
            for (int i = 0; i < Line.Length; i++)
            {
                zlz += Line[i].zl0 * Line[i].Dlina;
                zlp += Line[i].zl1 * Line[i].Dlina;
            }
            ComplexClass.Complex a1 = (Line[0].zl0 - Line[0].zl1) / Line[0].zl1;
            ComplexClass.Complex FiLz = new ComplexClass.Complex(1.0, -AR.I0.Fi, false);
            ComplexClass.Complex Zk = AR.Ua * FiLz / (AR.Ia * FiLz + a1 * AR.I0 * FiLz);
            ComplexClass.Complex Uf = AR.Ua / (AR.Ia + a1 * AR.I0);
            ComplexClass.Complex Ik = AR.I0 / (AR.Ia + a1 * AR.I0);
            ComplexClass.Complex Z_ = new ComplexClass.Complex(0, 0, true);
            // Zk.Im is the imaginary coordinate where the ray from the origin at zl1's angle φ
            // meets the line through Uf at Ik's angle θ. From y = x tanφ and y - Uf.Im = tanθ (x -
            // Uf.Re) it follows that x = (Uf.Im - Uf.Re tanθ) / (tanφ - tanθ) and y = x tanφ.
            // Equal angles make the denominator zero.
            Zk.Im = (Uf.Im - Uf.Re * Math.Tan(Ik.Fi)) / (Math.Tan(Line[0].zl1.Fi) - Math.Tan(Ik.Fi)) * Math.Tan(Line[0].zl1.Fi);
            // The first guess of L treats the whole reactance as lying in row 0.
            double L = Zk.Im / Line[0].zl1.Im;
            Xk = Zk.Im;
            double Lprev = L;
            double dPogr = 100;
            int Iter = 0;
            // The loop needs dPogr to start above 0.01, which the initial 100 gives.
            while (Math.Abs(dPogr) > 0.01 && Iter < 1000)
            {
                double TempLength = Line[0].Dlina;
                double Dlina = L;
                int LNum = 0;
                // An estimate past the end of the line stays in the last section.
                while (L > TempLength && LNum < Line.Length - 1)
                {
                    LNum++;
                    Dlina = L - TempLength;
                    TempLength += Line[LNum].Dlina;
                    Xk -= Line[LNum - 1].Dlina * Line[LNum - 1].zl1.Im;
                }
                TempLength = LNum;
                ComplexClass.Complex sumz1 = new ComplexClass.Complex(0, 0, true);
                ComplexClass.Complex sump1 = new ComplexClass.Complex(0, 0, true);
                for (int j = 0; j < TempLength; j++)
                {
                    sumz1 += Line[j].zl0 * Line[j].Dlina;
                    sump1 += Line[j].zl1 * Line[j].Dlina;
                }
                sumz1 += Line[(int)TempLength].zl0 * Dlina;
                sump1 += Line[(int)TempLength].zl1 * Dlina;
                a1 = (sumz1 - sump1) / sump1;
                Zk = AR.Ua * FiLz / (AR.Ia * FiLz + a1 * AR.I0 * FiLz);
                Uf = AR.Ua / (AR.Ia + a1 * AR.I0);
                Ik = AR.I0 / (AR.Ia + a1 * AR.I0);
                // Z_.Fi is the angle of the zl0 part still ahead plus SysRight.z0, minus the angle
                // of the whole zl0 loop with SysLeft.z0. The next intersection uses it to shift
                // Ik's angle.
                Z_.Fi = Math.Atan2((SysRight.z0.Im + zlz.Im - sumz1.Im), (SysRight.z0.Re + zlz.Re - sumz1.Re));
                Z_.Fi = Z_.Fi - Math.Atan2((SysRight.z0.Im + zlz.Im + SysLeft.z0.Im),
                    (SysRight.z0.Re + zlz.Re + SysLeft.z0.Re));
                // Same intersection as before, now with the line through Uf at angle Ik.Fi - Z_.Fi
                // and the ray at the whole-line zlp angle.
                Zk.Im = (Uf.Im - Uf.Re * Math.Tan(Ik.Fi - Z_.Fi)) / (Math.Tan(zlp.Fi) - Math.Tan(Ik.Fi - Z_.Fi)) * Math.Tan(zlp.Fi);
                Xk = Zk.Im;
                // The reactance of whole rows before the located row is removed, so the rest
                // divided by that row's zl1.Im is a distance inside it. Adding the whole rows'
                // Dlina then measures L from the start of row 0. Example: Zk.Im 5 minus row 0's
                // 0.4 * 10 leaves 1; at zl1.Im 0.5 in row 1 that is 2, so L = 12.
                for (int j = 0; j < TempLength; j++)
                {
                    Zk.Im = Zk.Im - Line[j].zl1.Im * Line[j].Dlina;
                }
                L = Zk.Im / Line[(int)TempLength].zl1.Im;
                for (int j = 0; j < TempLength; j++)
                {
                    L += Line[j].Dlina;
                }
                // dPogr is the relative change in percent against the previous L; Lprev 20 and L
                // 19.9 give 0.5. A NaN result, as from 0/0, compares false and ends the loop.
                dPogr = (Math.Abs(Lprev) - Math.Abs(L)) / Math.Abs(Lprev) * 100;
                Lprev = L;
                Pogr[Iter] = dPogr;
                Lrez[Iter] = L;
                Iter++;
            }
            // L is already a distance because whole section lengths were added to it.
            return L;
        }

        /// <summary>
        /// Sweep like Get_dL_K1_v1 but on the difference quantities: Uf is (Ub - Uc) / (Ib - Ic),
        /// Ik rotates I2 by j over Ib - Ic, and the angle correction Z_ uses the zl1 sums with
        /// SysRight.z1 and SysLeft.z1. arrFi1 = Ik.Fi - Z_.Fi - Ucmz.Fi in degrees decides the
        /// result. It has the same stop at predel - 1 and the same i * Dl return.
        /// </summary>
        public double Get_dL_K2_v1()
        {
            ComplexClass.Complex zlz = new ComplexClass.Complex(0, 0, true);
            ComplexClass.Complex zlp = new ComplexClass.Complex(0, 0, true);
            ComplexClass.Complex FiL = new ComplexClass.Complex(0, 1, true);
            double[] FiRazn = new double[predel];
            double[] FiRez = new double[predel];
            double LineLength = 0;
            for (int i = 0; i < Line.Length; i++)
            {
                zlz += Line[i].zl0 * Line[i].Dlina;
                zlp += Line[i].zl1 * Line[i].Dlina;
                LineLength += Line[i].Dlina;
            }
            ComplexClass.Complex a1 = (Line[0].zl0 - Line[0].zl1) / Line[0].zl1;
            ComplexClass.Complex FiLz = new ComplexClass.Complex(1.0, -AR.I0.Fi, false);
            ComplexClass.Complex Uf = (AR.Ub - AR.Uc) / (AR.Ib - AR.Ic) / -1;
            double LSum = 0;

            double Dl = LineLength / predel;
            LSum = 0;
            double[] arrFi1 = new double[predel];
            double[] arrFi = new double[predel];
            double[] arruFr = new double[predel];
            double[] arruFi = new double[predel];
            for (int i = 0; i < predel - 1; i++)
            {
                LSum += Dl;
                double TempLength = Line[0].Dlina;
                double Dlina = LSum;
                int LNum = 0;
                // This is the same row lookup written as a while loop. It reads Line[LNum] after
                // incrementing, so LSum must stay below the total of all rows.
                while (TempLength < LSum)
                {
                    LNum++;
                    Dlina = LSum - TempLength;
                    TempLength += Line[LNum].Dlina;
                }
                TempLength = LNum;
                arrFi[i] = Dlina;
                ComplexClass.Complex sumz1 = new ComplexClass.Complex(0, 0, true);
                ComplexClass.Complex sump1 = new ComplexClass.Complex(0, 0, true);
                for (int j = 0; j < TempLength; j++)
                {
                    sumz1 += Line[j].zl0 * Line[j].Dlina;
                    sump1 += Line[j].zl1 * Line[j].Dlina;
                }

                sumz1 += Line[(int)TempLength].zl0 * Dlina;
                sump1 += Line[(int)TempLength].zl1 * Dlina;

                a1 = (sumz1 - sump1) / sump1;

                Uf = (AR.Ub - AR.Uc) / (AR.Ib - AR.Ic);

                ComplexClass.Complex Ab = (zlp - sump1) / (zlp + SysRight.z1 + SysLeft.z1);
                ComplexClass.Complex Iab = AR.I2 / Ab / (AR.Ib - AR.Ic);
                ComplexClass.Complex Ucmz = Uf - sump1;
                ComplexClass.Complex Ducmz = Ucmz / Iab;
                ComplexClass.Complex Z_ = new ComplexClass.Complex(0, 0, true);
                // FiL is 0 + 1j, so Ik's angle is I2's angle plus 90 degrees minus the angle of Ib
                // - Ic.
                ComplexClass.Complex Ik = AR.I2 * FiL / (AR.Ib - AR.Ic);
                Z_.Fi = Math.Atan2((SysRight.z1.Im + zlp.Im - sump1.Im), (SysRight.z1.Re + zlp.Re - sump1.Re));
                arruFr[i] = Ucmz.Re;
                Z_.Fi = Z_.Fi - Math.Atan2((SysRight.z1.Im + zlp.Im + SysLeft.z1.Im),
                    (SysRight.z1.Re + zlp.Re + SysLeft.z1.Re));
                arruFi[i] = Ducmz.Fi;
                arrFi1[i] = (Ik.Fi - Z_.Fi - Ucmz.Fi) * 180 / Math.PI;
            }

            // The scan stops at the first sign change, and arrFi1's unwritten last entry caps it
            // at predel - 1.
            for (int i = 1; i < arrFi1.Length; i++)
            {
                if (Math.Sign(arrFi1[i]) != Math.Sign(arrFi1[i - 1]))
                {
                    LSum = i; break;
                }
            }

            return LSum * Dl;
        }

        /// <summary>
        /// Sweep on Ub - Uc over Ib - Ic with taps. The row walk carries sequence values and
        /// rebuilds phase b and c values through aa. The sweep reads node values at each located
        /// row, and GetFi folds FiOtv before the sign scan. Afterwards, each tap whose window
        /// contains the main-line result gets its own sub-sweep. RezArray holds the main result, or
        /// -1, then one entry per tap in row order, and the return value is RezArray[0].
        /// </summary>
        public double Get_dL_K2_v1_with_otv(out System.Collections.ArrayList RezArray)
        {
            double[] lineotvet = new double[Line.Length];
            double Lo = 0; double esr = 0; double zz2 = 0;
            ComplexClass.Complex KonZ = new ComplexClass.Complex(0);
            ComplexClass.Complex KonZ1 = new ComplexClass.Complex(0);

            ComplexClass.Complex zlz = new ComplexClass.Complex(0, 0, true);
            ComplexClass.Complex zlp = new ComplexClass.Complex(0, 0, true);
            ComplexClass.Complex FiL = new ComplexClass.Complex(0, 1, true);
            double[] FiRazn = new double[predel];
            double[] FiRez = new double[predel];
            double LineLength = 0;
            for (int i = 0; i < Line.Length; i++)
            {
                switch (Line[i].LineType)
                {
                    case 0:
                        zlz += Line[i].zl0 * Line[i].Dlina;
                        zlp += Line[i].zl1 * Line[i].Dlina;
                        LineLength += Line[i].Dlina;
                        break;
                    case 1:
                        goto case 0;
                    case 2:
                        break;
                }
            }
            ComplexClass.Complex a1 = (Line[0].zl0 - Line[0].zl1) / Line[0].zl1;
            ComplexClass.Complex FiLz = new ComplexClass.Complex(1.0, -AR.I0.Fi, false);
            ComplexClass.Complex Uf = (AR.Ub - AR.Uc) / (AR.Ib - AR.Ic) / -1;
            double LSum = 0;

            double Dl = LineLength / predel;
            LSum = 0;
            double[] arrFi1 = new double[predel];
            double[] arrFi = new double[predel];
            double[] arruFr = new double[predel];
            double[] arruFi = new double[predel];
            ComplexClass.Complex[] ua = new ComplexClass.Complex[Line.Length + 1];
            ComplexClass.Complex[] ub = new ComplexClass.Complex[Line.Length + 1];
            ComplexClass.Complex[] uc = new ComplexClass.Complex[Line.Length + 1];
            ComplexClass.Complex[] a = new ComplexClass.Complex[Line.Length];
            double[] FiOtv = new double[predel];
            ComplexClass.Complex[] uas = new ComplexClass.Complex[Line.Length + 1];
            ComplexClass.Complex[] ubs = new ComplexClass.Complex[Line.Length + 1];
            ComplexClass.Complex[] ucs = new ComplexClass.Complex[Line.Length + 1];
            ComplexClass.Complex[] ias = new ComplexClass.Complex[Line.Length + 1];
            ComplexClass.Complex[] ibs = new ComplexClass.Complex[Line.Length + 1];
            ComplexClass.Complex[] ics = new ComplexClass.Complex[Line.Length + 1];
            ComplexClass.Complex[] ua0 = new ComplexClass.Complex[Line.Length + 1];
            ComplexClass.Complex[] ia0 = new ComplexClass.Complex[Line.Length + 1];
            ComplexClass.Complex[] ia1 = new ComplexClass.Complex[Line.Length + 1];
            ComplexClass.Complex[] ia2 = new ComplexClass.Complex[Line.Length + 1];
            ComplexClass.Complex[] ua1 = new ComplexClass.Complex[Line.Length + 1];
            ComplexClass.Complex[] ua2 = new ComplexClass.Complex[Line.Length + 1];

            ua0[0] = AR.U0;
            ua1[0] = AR.U1;
            ua2[0] = AR.U2;
            ia0[0] = AR.I0;
            ia1[0] = AR.I1;
            ia2[0] = AR.I2;
            ua[0] = AR.Ua;
            ub[0] = AR.Ub;
            uc[0] = AR.Uc;
            ias[0] = AR.Ia;
            ibs[0] = AR.Ib;
            ics[0] = AR.Ic;
            uas[0] = AR.Ua;
            ubs[0] = AR.Ub;
            ucs[0] = AR.Uc;
            ComplexClass.Complex iOtv0 = new ComplexClass.Complex(0);
            ComplexClass.Complex iOtv1 = new ComplexClass.Complex(0);
            ComplexClass.Complex iOtv2 = new ComplexClass.Complex(0);
            // aa is -0.5 + j√3/2, a rotation by 120 degrees. ubs = u0 + aa²u1 + aa·u2 and ucs = u0
            // + aa·u1 + aa²u2 are the standard conversions from sequence values to phase b and c
            // values, and the currents use the same form.
            ComplexClass.Complex aa = new ComplexClass.Complex(-0.5, Math.Sqrt(3) / 2, true);
            double esr2 = 0;
            for (int i = 0; i < Line.Length; i++)
            {

                switch (Line[i].LineType)
                {
                    case 0:
                        ia0[i + 1] = ia0[i];
                        ia1[i + 1] = ia1[i];
                        ia2[i + 1] = ia2[i];
                        ua0[i + 1] = ua0[i] - ia0[i] * Line[i].zl0 * Line[i].Dlina;
                        ua2[i + 1] = ua2[i] - ia2[i] * Line[i].zl1 * Line[i].Dlina;
                        ua1[i + 1] = ua1[i] - ia1[i] * Line[i].zl1 * Line[i].Dlina;
                        a[i] = new ComplexClass.Complex(0, 0, true);
                        a[i] = (Line[i].zl0 - Line[i].zl1) / Line[i].zl1;
                        ua[i + 1] = ua[i] - (AR.Ia + a[i] * AR.I0) * Line[i].zl1 * Line[i].Dlina;
                        // ub and uc drop by the measured Ib and Ic plus a * I0 on every row. ubs
                        // and ucs, by contrast, come from the sequence chains, which include tap
                        // currents.
                        ub[i + 1] = ub[i] - (AR.Ib + a[i] * AR.I0) * Line[i].zl1 * Line[i].Dlina;
                        uc[i + 1] = uc[i] - (AR.Ic + a[i] * AR.I0) * Line[i].zl1 * Line[i].Dlina;
                        uas[i + 1] = ua0[i + 1] + ua1[i + 1] + ua2[i + 1];
                        ubs[i + 1] = ua0[i + 1] + aa * aa * ua1[i + 1] + aa * ua2[i + 1];
                        ucs[i + 1] = ua0[i + 1] + aa * ua1[i + 1] + aa * aa * ua2[i + 1];
                        ias[i + 1] = ia0[i + 1] + ia1[i + 1] + ia2[i + 1];
                        ibs[i + 1] = ia0[i + 1] + aa * aa * ia1[i + 1] + aa * ia2[i + 1];
                        ics[i + 1] = ia0[i + 1] + aa * ia1[i + 1] + aa * aa * ia2[i + 1];
                        // Because Re(jX) = -Im(X) and Re(X / j) = Im(X), both esr2 and esr reduce
                        // to Im((ub - uc) / ia2) over Im((ibs - ics) * zl1 / ia2), plus zz2. The
                        // two therefore agree up to rounding.
                        KonZ = (ub[i] - uc[i]) * FiL / ia2[i];
                        KonZ1 = (ibs[i] - ics[i]) * Line[i].zl1 * FiL / ia2[i];
                        esr2 = KonZ.Re / KonZ1.Re + zz2;
                        KonZ = (ub[i] - uc[i]) / (FiL * ia2[i]);
                        KonZ1 = (ibs[i] - ics[i]) * Line[i].zl1 / (FiL * ia2[i]);
                        esr = KonZ.Re / KonZ1.Re + zz2;
                        // The estimate is kept only strictly inside the row, as in
                        // Get_dL_K1_v1_with_otv, and otherwise the slot gets -1.
                        if (esr > zz2 && esr < zz2 + Line[i].Dlina)
                        {
                            lineotvet[i] = esr;
                            Lo = lineotvet[i];
                        }
                        else
                        {
                            lineotvet[i] = -1;
                        }
                        zz2 += Line[i].Dlina;
                        break;
                    case 1:
                        // A mutual-coupling section is a stretch of the main line.
                        goto case 0;
                    // The tap current rule is the same as in Get_dL_K1_v1_with_otv, including the
                    // zeroing above half the incoming ia1. The phase currents after the tap are
                    // then rebuilt from the reduced sequence currents.
                    case 2:
                        iOtv0 = ua0[i] / (Line[i].zng0 + Line[i].zl0 * Line[i].Dlina);
                        iOtv1 = ua1[i] / (Line[i].zng1 + Line[i].zl1 * Line[i].Dlina);
                        iOtv2 = ua2[i] / (Line[i].zng1 + Line[i].zl1 * Line[i].Dlina);
                        if (iOtv1.Amp > 0.5 * ia1[i].Amp)
                        {
                            iOtv0 = new ComplexClass.Complex(0);
                            iOtv1 = new ComplexClass.Complex(0);
                            iOtv2 = new ComplexClass.Complex(0);
                        }
                        ia0[i + 1] = ia0[i] - iOtv0;
                        ia1[i + 1] = ia1[i] - iOtv1;
                        ia2[i + 1] = ia2[i] - iOtv2;
                        ua0[i + 1] = ua0[i];
                        ua1[i + 1] = ua1[i];
                        ua2[i + 1] = ua2[i];
                        ias[i + 1] = ia0[i + 1] + ia1[i + 1] + ia2[i + 1];
                        ibs[i + 1] = ia0[i + 1] + aa * aa * ia1[i + 1] + aa * ia2[i + 1];
                        ics[i + 1] = ia0[i + 1] + aa * ia1[i + 1] + aa * aa * ia2[i + 1];
                        ua[i + 1] = ua[i];
                        ub[i + 1] = ub[i];
                        uc[i + 1] = uc[i];
                        uas[i + 1] = uas[i];
                        ubs[i + 1] = ubs[i];
                        ucs[i + 1] = ucs[i];
                        // Here the imaginary parts of the j-rotated ratios are compared. Since
                        // Im(jX) = Re(X), this is the real part of (ub - uc) / ia2 over the real
                        // part of (ibs - ics) * zl1 / ia2.
                        KonZ = (ub[i] - uc[i]) * FiL / ia2[i];
                        KonZ1 = (ibs[i] - ics[i]) * Line[i].zl1 * FiL / ia2[i];
                        esr = KonZ.Im / KonZ1.Im + zz2;
                        if (esr > zz2 && esr < zz2 + Line[i].Dlina)
                        {
                            lineotvet[i] = esr;
                        }
                        else
                        {
                            lineotvet[i] = -1;
                        }
                        break;
                }
            }

            // The row lookup skips taps exactly as in Get_dL_K1_v1_with_otv, jumping two rows when
            // the next row is a tap.
            for (int i = 0; i < predel - 1; i++)
            {
                LSum += Dl;
                double TempLength = Line[0].Dlina;
                double Dlina = LSum;
                int LNum = 0;
                while (TempLength < LSum)
                {
                    if (Line[LNum + 1].LineType != 2)
                    {
                        LNum++;
                        Dlina = LSum - TempLength;
                        TempLength += Line[LNum].Dlina;
                    }
                    else
                    {
                        LNum += 2;
                        Dlina = LSum - TempLength;
                        TempLength += Line[LNum].Dlina;
                    }
                }
                TempLength = LNum;
                arrFi[i] = Dlina;
                ComplexClass.Complex sumz1 = new ComplexClass.Complex(0, 0, true);
                ComplexClass.Complex sump1 = new ComplexClass.Complex(0, 0, true);
                for (int j = 0; j < TempLength; j++)
                {
                    switch (Line[j].LineType)
                    {
                        case 0:
                            sumz1 += Line[j].zl0 * Line[j].Dlina;
                            sump1 += Line[j].zl1 * Line[j].Dlina;
                            break;
                        case 1:
                            goto case 0;
                        case 2:
                            break;
                    }
                }

                sumz1 += Line[(int)TempLength].zl0 * Dlina;
                sump1 += Line[(int)TempLength].zl1 * Dlina;

                a1 = (sumz1 - sump1) / sump1;

                Uf = (AR.Ub - AR.Uc) / (AR.Ib - AR.Ic);

                // Z_sist2 takes the place of SysLeft.z1 that Get_dL_K2_v1 uses in the loop total.
                ComplexClass.Complex Z_sist2 = GetZ_sist2();
                ComplexClass.Complex Ucmz = Uf - sump1;
                ComplexClass.Complex Z_ = new ComplexClass.Complex(0, 0, true);
                ComplexClass.Complex Ik = AR.I2 * FiL / (AR.Ib - AR.Ic);
                Z_.Fi = Math.Atan2((SysRight.z1.Im + zlp.Im - sump1.Im), (SysRight.z1.Re + zlp.Re - sump1.Re));
                arruFr[i] = Ucmz.Re;
                Z_.Fi = Z_.Fi - Math.Atan2((SysRight.z1.Im + zlp.Im + Z_sist2.Im),
                    (SysRight.z1.Re + zlp.Re + Z_sist2.Re));
                arrFi1[i] = (Ik.Fi - Z_.Fi - Ucmz.Fi) * 180 / Math.PI;

                // Uf is replaced by the phase b minus c values at the start of the located row,
                // built from the sequence chains. Only the partial zl1 product within the row is
                // kept. Ik and Z_ from the whole-line form are reused.
                Uf = (ubs[(int)TempLength] - ucs[(int)TempLength]) / (ibs[(int)TempLength] - ics[(int)TempLength]);
                sumz1 = Line[(int)TempLength].zl0 * Dlina;
                sump1 = Line[(int)TempLength].zl1 * Dlina;

                Ucmz = Uf - sump1;
                FiOtv[i] = (Ik.Fi - Z_.Fi - Ucmz.Fi) * 180 / Math.PI;
            }

            // GetFi folds each angle to a magnitude below 180 before the sign scan. A step from
            // 179 to 181 becomes 179 to 1, which is not a change.
            GetFi(ref FiOtv);
            for (int i = 1; i < FiOtv.Length; i++)
            {
                if (Math.Sign(FiOtv[i]) != Math.Sign(FiOtv[i - 1]))
                {
                    LSum = i; break;
                }
            }
            // Same end-of-sweep handling as in the single-phase method. An unwritten last sample
            // of 0 stops the scan at predel - 1, and GetFi0 then extends the result or marks it -1.
            if (LSum == predel - 1)
            {
                int Fi01 = GetFi0(FiOtv);
                if (Fi01 != -1)
                    LSum = predel - 1 + Fi01;
                else
                    LSum = -1;
            }
            RezArray = new System.Collections.ArrayList();
            if (LSum != -1)
                RezArray.Add(LSum * Dl);
            else
                RezArray.Add(LSum);

            // Second pass over the rows. Lend tracks the end of the main line reached so far, and
            // at each tap the window runs from that junction to the junction plus the tap's Dlina.
            double Lstart = 0;
            double Lend = 0;
            double LendOtv = 0;
            ComplexClass.Complex zlpOst = new ComplexClass.Complex(0);
            ComplexClass.Complex zlzOst = new ComplexClass.Complex(0);
            for (int i = 0; i < Line.Length; i++)
            {
                if (Line[i].LineType != 2)
                {
                    zlpOst += Line[i].zl1 * Line[i].Dlina;
                    zlzOst += Line[i].zl0 * Line[i].Dlina;
                }
            }
            for (int i = 0; i < Line.Length; i++)
            {
                // sumOtv and zOtv are fresh for each row, so at a tap zOtv is that tap's own zl1
                // product.
                ComplexClass.Complex sumOtv = new ComplexClass.Complex(0);
                ComplexClass.Complex zOtv = new ComplexClass.Complex(0);
                switch (Line[i].LineType)
                {
                    case 0:
                        Lstart = Lend;
                        Lend = Lstart + Line[i].Dlina;
                        sumOtv += Line[i].zl1 * Line[i].Dlina;
                        zOtv += Line[i].zl1 * Line[i].Dlina;
                        zlpOst -= Line[i].zl1 * Line[i].Dlina;
                        zlzOst -= Line[i].zl0 * Line[i].Dlina;
                        break;
                    case 1:
                        goto case 0;
                    case 2:
                        Lstart = Lend;
                        LendOtv = Lstart + Line[i].Dlina;
                        // A tap is swept only when the main-line result lies strictly inside its
                        // window and the tap is longer than 0.01. Example: a junction at 10 with a
                        // tap Dlina of 5 is swept for a main result of 12, while 16 gives -1.
                        if (LSum * Dl < LendOtv && LSum * Dl > Lstart && Line[i].Dlina > 0.01)
                        {
                            zOtv += Line[i].zl1 * Line[i].Dlina;
                            // Samples along the tap use the main-line step Dl. A tap of 5 with Dl
                            // 0.03 gets floor(166.7) = 166 samples; a tap shorter than Dl gets
                            // none, and so -1.
                            double[] FiOtvUch = new double[(int)Math.Floor(Line[i].Dlina / Dl)];
                            for (int k = 0; k < (int)Math.Floor(Line[i].Dlina / Dl); k++)
                            {
                                sumOtv = Line[i].zl1 * k * Dl;
                                ComplexClass.Complex Z_sist2 = GetZ_sist2();
                                ComplexClass.Complex Z_ = new ComplexClass.Complex(0, 0, true);
                                ComplexClass.Complex Ik = AR.I2 * FiL / (AR.Ib - AR.Ic);
                                // The angle correction is formed as in the main sweep, with the
                                // tap's zng1 and zOtv in place of SysRight.z1 and zlp.
                                Z_.Fi = Math.Atan2(Line[i].zng1.Im + zOtv.Im - sumOtv.Im, Line[i].zng1.Re + zOtv.Re - sumOtv.Re);
                                Z_.Fi = Z_.Fi - Math.Atan2(Line[i].zng1.Im + zOtv.Im + Z_sist2.Im, Line[i].zng1.Re + zOtv.Re + Z_sist2.Re);
                                // Phase b and c currents after the tap are rebuilt from the
                                // sequence currents at node i + 1, while the voltage difference is
                                // taken at the junction node i.
                                ComplexClass.Complex ibOtv = ia0[i + 1] + aa * aa * ia1[i + 1] + aa * ia2[i + 1];
                                ComplexClass.Complex icOtv = ia0[i + 1] + aa * ia1[i + 1] + aa * aa * ia2[i + 1];
                                Uf = (ubs[i] - ucs[i]) / (ibOtv - icOtv);
                                ComplexClass.Complex Ucmz = Uf - sumOtv;
                                FiOtvUch[k] = (Ik.Fi - Z_.Fi - Ucmz.Fi) * 180 / Math.PI;
                            }
                            // The tap angles are folded the same way as FiOtv before their own
                            // sign scan.
                            GetFi(ref FiOtvUch);
                            // The sample index on the tap of the first sign change, or -1 if there
                            // is none. LSum keeps the main-line result for the later taps.
                            int kOtv = -1;
                            for (int k = 1; k < FiOtvUch.Length; k++)
                            {
                                if (Math.Sign(FiOtvUch[k]) != Math.Sign(FiOtvUch[k - 1]))
                                {
                                    kOtv = k; break;
                                }
                            }
                            // The tap result is measured from the start of the main line: the
                            // junction position plus the distance along the tap. A tap with no
                            // sign change gets -1.
                            RezArray.Add(kOtv != -1 ? Lstart + Dl * kOtv : -1d);
                        }
                        else
                        {
                            RezArray.Add(-1d);
                        }
                        break;
                }
            }
            // This unboxes the first item, so the -1 case returns -1, whereas
            // Get_dL_K1_v1_with_otv returns -Dl for it.
            return (double)RezArray[0];
        }
        
        /// <summary>
        /// Same main-line sweep as Get_dL_K2_v1_with_otv but without tap results. Tap rows always
        /// subtract their computed currents, with no half-amplitude check, and copy the phase
        /// currents instead of rebuilding them. There is no GetFi0 extension, so a scan with no
        /// earlier change returns (predel - 1) * Dl.
        /// </summary>
        public double Get_dL_K2_v1_na_otv(int Number)
        {
            ComplexClass.Complex zlz = new ComplexClass.Complex(0, 0, true);
            ComplexClass.Complex zlp = new ComplexClass.Complex(0, 0, true);
            ComplexClass.Complex FiL = new ComplexClass.Complex(0, 1, true);
            double[] FiRazn = new double[predel];
            double[] FiRez = new double[predel];
            double LineLength = 0;
            for (int i = 0; i < Line.Length; i++)
            {
                switch (Line[i].LineType)
                {
                    case 0:
                        zlz += Line[i].zl0 * Line[i].Dlina;
                        zlp += Line[i].zl1 * Line[i].Dlina;
                        LineLength += Line[i].Dlina;
                        break;
                    case 1:
                        goto case 0;
                    case 2:
                        break;
                }
            }
            ComplexClass.Complex a1 = (Line[0].zl0 - Line[0].zl1) / Line[0].zl1;
            ComplexClass.Complex FiLz = new ComplexClass.Complex(1.0, -AR.I0.Fi, false);
            ComplexClass.Complex Uf = (AR.Ub - AR.Uc) / (AR.Ib - AR.Ic)/-1 ;
            double LSum = 0;

            double Dl = LineLength / predel;
            LSum = 0;
            double[] arrFi1 = new double[predel];
            double[] arrFi = new double[predel];
            double[] arruFr = new double[predel];
            double[] arruFi = new double[predel];
            ComplexClass.Complex[] ua = new ComplexClass.Complex[Line.Length + 1];
            ComplexClass.Complex[] ub = new ComplexClass.Complex[Line.Length + 1];
            ComplexClass.Complex[] uc = new ComplexClass.Complex[Line.Length + 1];
            ComplexClass.Complex[] a = new ComplexClass.Complex[Line.Length];
            double[] FiOtv = new double[predel];
            ComplexClass.Complex[] uas = new ComplexClass.Complex[Line.Length + 1];
            ComplexClass.Complex[] ubs = new ComplexClass.Complex[Line.Length + 1];
            ComplexClass.Complex[] ucs = new ComplexClass.Complex[Line.Length + 1];
            ComplexClass.Complex[] ias = new ComplexClass.Complex[Line.Length + 1];
            ComplexClass.Complex[] ibs = new ComplexClass.Complex[Line.Length + 1];
            ComplexClass.Complex[] ics = new ComplexClass.Complex[Line.Length + 1];
            ComplexClass.Complex[] ua0 = new ComplexClass.Complex[Line.Length + 1];
            ComplexClass.Complex[] ia0 = new ComplexClass.Complex[Line.Length + 1];
            ComplexClass.Complex[] ia1 = new ComplexClass.Complex[Line.Length + 1];
            ComplexClass.Complex[] ia2 = new ComplexClass.Complex[Line.Length + 1];
            ComplexClass.Complex[] ua1 = new ComplexClass.Complex[Line.Length + 1];
            ComplexClass.Complex[] ua2 = new ComplexClass.Complex[Line.Length + 1];

            ua0[0] = AR.U0;
            ua1[0] = AR.U1;
            ua2[0] = AR.U2;
            ia0[0] = AR.I0;
            ia1[0] = AR.I1;
            ia2[0] = AR.I2;
            ua[0] = AR.Ua;
            ub[0] = AR.Ub;
            uc[0] = AR.Uc;
            ias[0] = AR.Ia;
            ibs[0] = AR.Ib;
            ics[0] = AR.Ic;
            uas[0] = AR.Ua;
            ubs[0] = AR.Ub;
            ucs[0] = AR.Uc;
            ComplexClass.Complex aa = new ComplexClass.Complex(-0.5, Math.Sqrt(3) / 2, true);
            for (int i = 0; i < Line.Length; i++)
            {

                switch (Line[i].LineType)
                {
                    case 0:
                        ia0[i + 1] = ia0[i];
                        ia1[i + 1] = ia1[i];
                        ia2[i + 1] = ia2[i];
                        ua0[i + 1] = ua0[i] - ia0[i] * Line[i].zl0 * Line[i].Dlina;
                        ua2[i + 1] = ua2[i] - ia2[i] * Line[i].zl1 * Line[i].Dlina;
                        ua1[i + 1] = ua1[i] - ia1[i] * Line[i].zl1 * Line[i].Dlina;
                        a[i] = new ComplexClass.Complex(0, 0, true);
                        a[i] = (Line[i].zl0 - Line[i].zl1) / Line[i].zl1;
                        ua[i + 1] = ua[i] - (AR.Ia + a[i] * AR.I0) * Line[i].zl1 * Line[i].Dlina;
                        ub[i + 1] = ub[i] - (AR.Ib + a[i] * AR.I0) * Line[i].zl1 * Line[i].Dlina;
                        uc[i + 1] = uc[i] - (AR.Ic + a[i] * AR.I0) * Line[i].zl1 * Line[i].Dlina;
                        uas[i + 1] = ua0[i + 1] + ua1[i + 1] + ua2[i + 1];
                        ubs[i + 1] = ua0[i + 1] + aa * aa * ua1[i + 1] + aa * ua2[i + 1];
                        ucs[i + 1] = ua0[i + 1] + aa * ua1[i + 1] + aa * aa * ua2[i + 1];
                        ias[i + 1] = ia0[i + 1] + ia1[i + 1] + ia2[i + 1];
                        ibs[i + 1] = ia0[i + 1] + aa * aa * ia1[i + 1] + aa * ia2[i + 1];
                        ics[i + 1] = ia0[i + 1] + aa * ia1[i + 1] + aa * aa * ia2[i + 1];
                        break;
                    case 1:
                        // A mutual-coupling section is a stretch of the main line.
                        goto case 0;
                    case 2:
                        // The sequence currents lose the tap currents unconditionally. Because
                        // ias, ibs and ics are copied across the tap, the sweep at the row right
                        // after a tap sees phase currents with the tap's current still in them.
                        // Rows further on see them rebuilt from the reduced sequence currents.
                        ia0[i + 1] = ia0[i] - ua0[i] / (Line[i].zng0 + Line[i].zl0 * Line[i].Dlina);
                        ia1[i + 1] = ia1[i] - ua1[i] / (Line[i].zng1 + Line[i].zl1 * Line[i].Dlina);
                        ia2[i + 1] = ia2[i] - ua2[i] / (Line[i].zng1 + Line[i].zl1 * Line[i].Dlina);
                        ua0[i + 1] = ua0[i];
                        ua1[i + 1] = ua1[i];
                        ua2[i + 1] = ua2[i];
                        ias[i + 1] = ias[i];
                        ibs[i + 1] = ibs[i];
                        ics[i + 1] = ics[i];
                        ua[i + 1] = ua[i];
                        ub[i + 1] = ub[i];
                        uc[i + 1] = uc[i];
                        uas[i + 1] = uas[i];
                        ubs[i + 1] = ubs[i];
                        ucs[i + 1] = ucs[i];
                        break;
                }
                    
                    
            }
            
            for (int i = 0; i < predel - 1; i++)
            {
                LSum += Dl;
                double TempLength = Line[0].Dlina;
                double Dlina = LSum;
                int LNum = 0;
                while (TempLength < LSum)
                {
                    if (Line[LNum + 1].LineType != 2)
                    {
                        LNum++;
                        Dlina = LSum - TempLength;
                        TempLength += Line[LNum].Dlina;
                    }
                    else
                    {
                        LNum += 2;
                        Dlina = LSum - TempLength;
                        TempLength += Line[LNum].Dlina;
                    }
                }
                TempLength = LNum;
                arrFi[i] = Dlina;
                ComplexClass.Complex sumz1 = new ComplexClass.Complex(0, 0, true);
                ComplexClass.Complex sump1 = new ComplexClass.Complex(0, 0, true);
                for (int j = 0; j < TempLength; j++)
                {
                    switch (Line[j].LineType)
                    {
                        case 0:
                            sumz1 += Line[j].zl0 * Line[j].Dlina;
                            sump1 += Line[j].zl1 * Line[j].Dlina;
                            break;
                        case 1:
                            goto case 0;
                        case 2:
                            break;
                    }
                }

                sumz1 += Line[(int)TempLength].zl0 * Dlina;
                sump1 += Line[(int)TempLength].zl1 * Dlina;

                a1 = (sumz1 - sump1) / sump1;

                Uf = (AR.Ub-AR.Uc)/(AR.Ib-AR.Ic);

                ComplexClass.Complex Z_sist2 = GetZ_sist2();
                ComplexClass.Complex Ucmz = Uf - sump1;
                ComplexClass.Complex Z_ = new ComplexClass.Complex(0, 0, true);
                ComplexClass.Complex Ik = AR.I2*FiL/(AR.Ib - AR.Ic);
                Z_.Fi = Math.Atan2((SysRight.z1.Im + zlp.Im - sump1.Im), (SysRight.z1.Re + zlp.Re - sump1.Re));
                arruFr[i] = Ucmz.Re;
                Z_.Fi = Z_.Fi - Math.Atan2((SysRight.z1.Im + zlp.Im + Z_sist2.Im), 
                    (SysRight.z1.Re + zlp.Re + Z_sist2.Re));
                arrFi1[i] = (Ik.Fi - Z_.Fi - Ucmz.Fi ) * 180 / Math.PI;

                Uf = (ubs[(int)TempLength] - ucs[(int)TempLength])/(ibs[(int)TempLength] - ics[(int)TempLength]);
                sumz1 = (Line[(int)TempLength].zl0 * Dlina);
                sump1 = Line[(int)TempLength].zl1 * Dlina;

                Ucmz = Uf - sump1;
                FiOtv[i] = (Ik.Fi - Z_.Fi - Ucmz.Fi) * 180 / Math.PI;
            }

            // FiOtv is folded into magnitudes below 180 before the scan, as in
            // Get_dL_K2_v1_with_otv.
            GetFi(ref FiOtv);
            for (int i = 1; i < FiOtv.Length; i++)
            {
                if (Math.Sign(FiOtv[i]) != Math.Sign(FiOtv[i - 1]))
                {
                    LSum = i; break;
                }
            }

            // The same i * Dl reading applies: the position of the last sample before the first
            // change.
            return LSum * Dl;

        }
        /// <summary>
        /// Returns a new Complex(0, 0, false) on every call without reading any state.
        /// </summary>
        public ComplexClass.Complex Get_dL_K2_v2()
        {
            return new ComplexClass.Complex(0, 0, false);
        }
        
        /// <summary>
        /// No sweep: the row walk alone gives the result. Each main-line row's estimate is the real
        /// part of (ua - ub) / ics[i] over the real part of (ias - ibs) * zl1 / ics[i], plus zz2,
        /// and it is kept if strictly inside the row. Lo ends as the last kept main-row estimate,
        /// so a later row wins over an earlier one. RezArray holds Lo, then each tap's estimate.
        /// </summary>
        public double Get_dL_K3_v1_with_otv(out System.Collections.ArrayList RezArray)
        {
            double[] lineotvet = new double[Line.Length];
            double Lo = 0; double esr = 0; double zz2 = 0;
            ComplexClass.Complex KonZ = new ComplexClass.Complex(0);
            ComplexClass.Complex KonZ1 = new ComplexClass.Complex(0);

            ComplexClass.Complex zlz = new ComplexClass.Complex(0, 0, true);
            ComplexClass.Complex zlp = new ComplexClass.Complex(0, 0, true);
            double LineLength = 0;
            for (int i = 0; i < Line.Length; i++)
            {
                switch (Line[i].LineType)
                {
                    case 0:
                        zlz += Line[i].zl0 * Line[i].Dlina;
                        zlp += Line[i].zl1 * Line[i].Dlina;
                        LineLength += Line[i].Dlina;
                        break;
                    case 1:
                        goto case 0;
                    case 2:
                        break;
                }
            }
            ComplexClass.Complex[] ua = new ComplexClass.Complex[Line.Length + 1];
            ComplexClass.Complex[] ub = new ComplexClass.Complex[Line.Length + 1];
            ComplexClass.Complex[] uc = new ComplexClass.Complex[Line.Length + 1];
            ComplexClass.Complex[] a = new ComplexClass.Complex[Line.Length];
            ComplexClass.Complex[] uas = new ComplexClass.Complex[Line.Length + 1];
            ComplexClass.Complex[] ubs = new ComplexClass.Complex[Line.Length + 1];
            ComplexClass.Complex[] ucs = new ComplexClass.Complex[Line.Length + 1];
            ComplexClass.Complex[] ias = new ComplexClass.Complex[Line.Length + 1];
            ComplexClass.Complex[] ibs = new ComplexClass.Complex[Line.Length + 1];
            ComplexClass.Complex[] ics = new ComplexClass.Complex[Line.Length + 1];
            ComplexClass.Complex[] ua0 = new ComplexClass.Complex[Line.Length + 1];
            ComplexClass.Complex[] ia0 = new ComplexClass.Complex[Line.Length + 1];
            ComplexClass.Complex[] ia1 = new ComplexClass.Complex[Line.Length + 1];
            ComplexClass.Complex[] ia2 = new ComplexClass.Complex[Line.Length + 1];
            ComplexClass.Complex[] ua1 = new ComplexClass.Complex[Line.Length + 1];
            ComplexClass.Complex[] ua2 = new ComplexClass.Complex[Line.Length + 1];

            ua0[0] = AR.U0;
            ua1[0] = AR.U1;
            ua2[0] = AR.U2;
            ia0[0] = AR.I0;
            ia1[0] = AR.I1;
            ia2[0] = AR.I2;
            ua[0] = AR.Ua;
            ub[0] = AR.Ub;
            uc[0] = AR.Uc;
            ias[0] = AR.Ia;
            ibs[0] = AR.Ib;
            ics[0] = AR.Ic;
            uas[0] = AR.Ua;
            ubs[0] = AR.Ub;
            ucs[0] = AR.Uc;
            ComplexClass.Complex iOtv0 = new ComplexClass.Complex(0);
            ComplexClass.Complex iOtv1 = new ComplexClass.Complex(0);
            ComplexClass.Complex iOtv2 = new ComplexClass.Complex(0);
            ComplexClass.Complex aa = new ComplexClass.Complex(-0.5, Math.Sqrt(3) / 2, true);
            for (int i = 0; i < Line.Length; i++)
            {

                switch (Line[i].LineType)
                {
                    case 0:
                        ia0[i + 1] = ia0[i];
                        ia1[i + 1] = ia1[i];
                        ia2[i + 1] = ia2[i];
                        ua0[i + 1] = ua0[i] - ia0[i] * Line[i].zl0 * Line[i].Dlina;
                        ua2[i + 1] = ua2[i] - ia2[i] * Line[i].zl1 * Line[i].Dlina;
                        ua1[i + 1] = ua1[i] - ia1[i] * Line[i].zl1 * Line[i].Dlina;
                        a[i] = new ComplexClass.Complex(0, 0, true);
                        a[i] = (Line[i].zl0 - Line[i].zl1) / Line[i].zl1;
                        ua[i + 1] = ua[i] - (AR.Ia + a[i] * AR.I0) * Line[i].zl1 * Line[i].Dlina;
                        ub[i + 1] = ub[i] - (AR.Ib + a[i] * AR.I0) * Line[i].zl1 * Line[i].Dlina;
                        uc[i + 1] = uc[i] - (AR.Ic + a[i] * AR.I0) * Line[i].zl1 * Line[i].Dlina;
                        uas[i + 1] = ua0[i + 1] + ua1[i + 1] + ua2[i + 1];
                        ubs[i + 1] = ua0[i + 1] + aa * aa * ua1[i + 1] + aa * ua2[i + 1];
                        ucs[i + 1] = ua0[i + 1] + aa * ua1[i + 1] + aa * aa * ua2[i + 1];
                        ias[i + 1] = ia0[i + 1] + ia1[i + 1] + ia2[i + 1];
                        ibs[i + 1] = ia0[i + 1] + aa * aa * ia1[i + 1] + aa * ia2[i + 1];
                        ics[i + 1] = ia0[i + 1] + aa * ia1[i + 1] + aa * aa * ia2[i + 1];
                        // Example: real parts 3 and 0.2 with zz2 = 10 give 25, which is kept for a
                        // row with a Dlina of 20 and stored as -1 for a row of 10.
                        KonZ = (ua[i] - ub[i]) / ics[i];
                        KonZ1 = (ias[i] - ibs[i]) * Line[i].zl1 / ics[i];
                        esr = KonZ.Re / KonZ1.Re + zz2;
                        if (esr > zz2 && esr < zz2 + Line[i].Dlina)
                        {
                            lineotvet[i] = esr;
                            Lo = lineotvet[i];
                        }
                        else
                        {
                            lineotvet[i] = -1;
                        }
                        zz2 += Line[i].Dlina;
                        break;
                    case 1:
                        // A mutual-coupling section is a stretch of the main line.
                        goto case 0;
                    // The tap current rule matches the other _with_otv walks, including the
                    // zeroing when iOtv1 is larger than half the incoming ia1.
                    case 2:
                        iOtv0 = ua0[i] / (Line[i].zng0 + Line[i].zl0 * Line[i].Dlina);
                        iOtv1 = ua1[i] / (Line[i].zng1 + Line[i].zl1 * Line[i].Dlina);
                        iOtv2 = ua2[i] / (Line[i].zng1 + Line[i].zl1 * Line[i].Dlina);
                        if (iOtv1.Amp > 0.5 * ia1[i].Amp)
                        {
                            iOtv0 = new ComplexClass.Complex(0);
                            iOtv1 = new ComplexClass.Complex(0);
                            iOtv2 = new ComplexClass.Complex(0);
                        }
                        ia0[i + 1] = ia0[i] - iOtv0;
                        ia1[i + 1] = ia1[i] - iOtv1;
                        ia2[i + 1] = ia2[i] - iOtv2;
                        ua0[i + 1] = ua0[i];
                        ua1[i + 1] = ua1[i];
                        ua2[i + 1] = ua2[i];
                        // Unlike the K2 walk, the phase currents are copied across the tap, so
                        // ias, ibs and ics change only at the next main-line row, rebuilt from the
                        // reduced sequence currents.
                        ias[i + 1] = ias[i];
                        ibs[i + 1] = ibs[i];
                        ics[i + 1] = ics[i];
                        ua[i + 1] = ua[i];
                        ub[i + 1] = ub[i];
                        uc[i + 1] = uc[i];
                        uas[i + 1] = uas[i];
                        ubs[i + 1] = ubs[i];
                        ucs[i + 1] = ucs[i];
                        KonZ = (ua[i] - ub[i]) / ics[i];
                        KonZ1 = (ias[i] - ibs[i]) * Line[i].zl1 / ics[i];
                        esr = KonZ.Re / KonZ1.Re + zz2;
                        if (esr > zz2 && esr < zz2 + Line[i].Dlina)
                        {
                            lineotvet[i] = esr;
                        }
                        else
                        {
                            lineotvet[i] = -1;
                        }
                        break;
                }
            }
           
            RezArray = new System.Collections.ArrayList();
            // Unlike the sweep methods, there is no -1 marker here: with no kept main-row
            // estimate, the first item is 0.
            RezArray.Add(Lo);
            for (int i = 0; i < lineotvet.Length; i++)
            {
                if (Line[i].LineType == 2)
                    RezArray.Add(lineotvet[i]);
            }
            return Lo;

        }
        /// <summary>
        /// Picks a code from the amplitudes of the measured sequence currents. If I1 is more than 4
        /// times I2 the code is 3; otherwise, if I2 is more than 6 times I0 it is 2; else it is 1.
        /// Example: I1 10, I2 3, I0 0.4 fails the first test (10 &lt; 12) and passes the second (3
        /// &gt; 2.4), giving 2.
        /// </summary>
        public void Get_KZ_Type()
        {
            if (AR.I1.Amp > 4 * AR.I2.Amp)
                KZ_Type = 3;
            else if (AR.I2.Amp > 6 * AR.I0.Amp)
                KZ_Type = 2;
            else
                KZ_Type = 1;
        }
    }
}
