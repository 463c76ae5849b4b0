/*
 * Loads a recording of sampled analog channels into AnalogData, one integer row per sample. It
 * reads either a binary data file that sits next to a configuration file, or a comma-separated
 * .dat file with a matching .cfg. Calcul cuts the samples into one-period windows and takes an FFT
 * per channel. From those it derives phase values, symmetrical components, powers, and the fault
 * type and faulted phase per window, stored in parallel per-window arrays. GetTime_AR scans those
 * arrays for runs of windows and returns intervals through the parallel lists ARb, ARe and ARaf,
 * and Get_AR turns one window back into phasors. Inom and Unom must be set before Calcul, and
 * Calcul must run before GetTime_AR or Get_AR.
 */
using System;
using System.Collections;


using ComplexClass;

namespace OMP_Class
{
	/// <summary>
	/// Класс термин - передает событие изменения прогресса
	/// </summary>
	public class ChangeProgress : System.EventArgs
	{		
		public int Pos;
		/// <summary>
		/// Stores the given position in Pos as it is, with no range check.
		/// </summary>
		public ChangeProgress(int pos)
		{
			this.Pos = pos;
		}
	}

	/// <summary>
	/// Класс осциллограммы
	/// </summary>

	public class OscClass
	{
		#region Внутренние данные
		/// <summary>
		/// Полное имя файла осциллограммы
		/// </summary>
		public string FileName;
		/// <summary>
		/// Класс конфигурация осциллограммы
		/// </summary>
		public OscConfClass Config;
		/// <summary>
		/// Данные 
		/// </summary>
		public int[][] AnalogData;		
		
		/// <summary>
		/// One frequency value per ten-period window of the Ua channel, filled by FreqCalcul.
		/// </summary>
		private double[] FreqData;
		/// <summary>
		/// Amplitude per window and channel, indexed [window][channel], from the FFT in Calcul;
		/// Get_AR reads it back by window index.
		/// </summary>
		private double[][] HarmData;
		/// <summary>
		/// Phase per window and channel in radians, including the channel's deltaFi and, for the
		/// three currents, the extra pi added when LineInvert is set.
		/// </summary>
		private double[][] FazaData;

		/// <summary>
		/// Per-window results of Calcul, one element per window: names without the f prefix hold
		/// amplitudes, and the f-prefixed twins hold the matching angles in radians. Every array is
		/// reallocated on each Calcul call.
		/// </summary>
		public double[] U1;
		public double[] fU1;
		public double[] U2;
		public double[] fU2;
		public double[] U0;
		public double[] fU0;
		public double[] I1;
		public double[] fI1;	
		public double[] I2;
		public double[] fI2;	
		public double[] I0;
		public double[] fI0;	
		public double[] Ua;
		public double[] fUa;	
		public double[] Ub;
		public double[] fUb;	
		public double[] Uc;
		public double[] fUc;	
		public double[] Ia;
		public double[] fIa;	
		public double[] Ib;
		public double[] fIb;	
		public double[] Ic;
		public double[] fIc;	
		/// <summary>
		/// dI1 is the percentage change of I1 against the previous window, and 0 for the first
		/// window; I1_Inom is I1 as a percentage of Inom.
		/// </summary>
		public double[] dI1;
		public double[] I1_Inom;

		/// <summary>
		/// Active and reactive power per window for the positive, negative and zero sequence;
		/// GetTime_AR uses P2 and P0 to find intervals.
		/// </summary>
		double[] P1;
		double[] Q1;
		double[] P2;
		double[] Q2;
		double[] P0;
		double[] Q0;

		/// <summary>
		/// Per-window fault type and faulted phase as returned by CalculClass; GetPhazeKZ may also
		/// rewrite the type through its ref parameter.
		/// </summary>
		public int[] KZ_Type;
		public int[] KZ_Phaze;

		/// <summary>
		/// Largest I1_Inom seen so far. Calcul only raises it and never resets it, so it spans
		/// every Calcul call on this object.
		/// </summary>
		public double I1max=0;
		private double P2max, P0max;
		/// <summary>
		/// Nominal values that Calcul divides by and passes to the fault classification, so they
		/// must be set beforehand.
		/// </summary>
		public double  Inom, Unom;
		public bool Avar_Feeder=false;

		/// <summary>
		/// Parallel result lists holding, for each interval found by GetTime_AR or set by
		/// GetTimeARP, the start window, the exclusive end window and a flag; items are boxed int
		/// and bool.
		/// </summary>
		public ArrayList ARb=new ArrayList() ;
		public ArrayList ARe=new ArrayList() ;
		public ArrayList ARaf=new ArrayList();

		public int AR_begin=-1,AR_end=-1;
		/// <summary>
		/// When Izolir and TwoPhaze are both true, Calcul builds the Ib channel from Ia and Ic
		/// instead of reading it.
		/// </summary>
		public bool Izolir=false;
		public bool TwoPhaze=false;
		#endregion

		/// <summary>
		/// Reader for the text data file, used only while the constructor loads it.
		/// </summary>
		private System.IO.StreamReader sr;

		public string OscTime="";
		public string OscText="";

		/// <summary>Загрузка осциляграммы</summary>
		/// <param name="fn">Путь к файлу с осциллограммой (*.RAM)</param>
		public OscClass(string fn)
		{
			//Очищаем содержимое класса и присваиваем имя файла	
			FileName=fn; 
			OscText="";
			OscTime="";

			// A file with exactly this name selects the binary path; any other name is treated as
			// the stem of a text .cfg/.dat pair.
			if(System.IO.Path.GetFileName(this.FileName)=="locatlin.dat") //только для РЭТОМ
			{
				Config=new OscConfClass(FileName);
				
				//Открываем файл конфигурации
				this.LogUpdate("Открыт файл конфигурации");

				// FileName is replaced by the binary data file in the same folder, so from here on
				// it names the samples, not the path passed in.
				FileName=System.IO.Path.GetDirectoryName(FileName)+"\\locatrsc.dat";
				System.IO.FileStream fs=new System.IO.FileStream(FileName,System.IO.FileMode.Open,System.IO.FileAccess.Read);
				System.IO.BinaryReader br=new System.IO.BinaryReader(fs);			

				//Открываем файл осциллограммы
				this.LogUpdate("Открыт файл осциллограммы");

				// Rows are counted as the bytes after a 32-byte header divided by 16, rounded
				// down, so a trailing partial row is ignored. Example: a 1632-byte file gives 100
				// rows.
				long fileLong=(long)Math.Floor(((double)(fs.Length-32)/16));

				Config.n_line=(int)fileLong;
				AnalogData=new int[fileLong][];
							
				//Частота
				fs.Seek(28,System.IO.SeekOrigin.Begin);
				// The 16-bit value at offset 28 becomes f_scan, which all the window arithmetic
				// below depends on.
				Config.f_scan=br.ReadInt16();

				//Данные
				fs.Seek(32,System.IO.SeekOrigin.Begin);
				for(int i=00; i<fileLong;i++)
				{
					// Each row holds AnalogNum signed 16-bit samples, read channel by channel in
					// order.
					AnalogData[i]=new int[Config.AnalogNum];

					for(int j=0; j<Config.AnalogNum;j++)
					{
						AnalogData[i][j]=br.ReadInt16();
					}
				}
				// Closing the BinaryReader also closes the FileStream under it.
				br.Close();
				
				this.LogUpdate("Осциллограмма загружена");
			}
			else
			{
				
				// The configuration and the samples share the stem of the given path, with .cfg
				// and .dat extensions.
				this.Config=new OscConfClass(System.IO.Path.ChangeExtension(this.FileName,".cfg"));
					
				sr=new System.IO.StreamReader(System.IO.Path.ChangeExtension(this.FileName,".dat"));

				// n_line from the configuration decides how many lines are read; if the file has
				// fewer lines, ReadLine returns null and ReadParam then throws.
				this.AnalogData=new int[this.Config.n_line][];
				String line;
				for(int i=0;i<Config.n_line;i++)
				{
					this.AnalogData[i]=new int[Config.AnalogNum];
					line=sr.ReadLine();
					
					for(int j=0;j<Config.AnalogNum;j++)
					{
						// Fields are counted from zero, so channel j is field j+2 and the first
						// two fields of each line are skipped. An empty field makes
						// Convert.ToInt32 throw a FormatException.
						AnalogData[i][j]=Convert.ToInt32(ReadParam(line,j+2));
					}
				}
				sr.Close();

			}
		}

		/// <summary>
		/// Appends one line to omp_log.txt in the current directory using code page 1251, but only
		/// when that file already exists; otherwise the message is dropped.
		/// </summary>
		public void LogUpdate(string str)
		{
			string fileName=System.IO.Directory.GetCurrentDirectory()+"\\omp_log.txt";
			if(System.IO.File.Exists(fileName))
			{
				System.IO.FileStream fs=new System.IO.FileStream(fileName,System.IO.FileMode.Open,System.IO.FileAccess.Write);
				System.IO.StreamWriter sw=new System.IO.StreamWriter(fs,System.Text.Encoding.GetEncoding(1251));

				// FileMode.Open starts writing at offset 0, so the stream is moved to the end to
				// append instead of overwriting.
				sw.BaseStream.Seek(0,System.IO.SeekOrigin.End);
				sw.WriteLine(str);

				sw.Flush();
				fs.Flush();
				sw.Close();
				fs.Close();
			}
		}

		/// <summary>
		/// Расчитывает частоту в наборе фиксированных точек для сигнала Va
		/// </summary>
        /// <param name="timeAR">начало отсчета в осциллограмме - используется в случае загрузки осциллограммы АПВ</param>

		public void FreqCalcul(int timeAR)
		{
			CalculClass calc=new CalculClass();
			int numPeriod=10; //число периодов для расчета в точке
			// Windows here are ten periods long. Example: f_scan 1000 gives pNum 20 and a
			// 200-sample window, so 1000 rows give 5 windows; leftover rows are not read.
			int numWindow=(int)Math.Floor(Config.n_line/((double)Config.f_scan/50*numPeriod));
			int pNum=(int)Math.Floor((double)Config.f_scan/50); //точек в периоде
			double[] pArry=new double[pNum*numPeriod];
			this.FreqData=new double[numWindow];
			for(int i=0;i<numWindow;i++)
			{
				for(int j=0;j<pNum*numPeriod;j++)
				{
					// Pris.Ua is a one-based channel number, hence the -1 to index AnalogData.
					pArry[j]=AnalogData[i*pNum*numPeriod+j][Config.Pris.Ua-1];
				}
				FreqData[i]=calc.GetFreq1(20,10,pNum,pArry);
			} //for
		}

		/// <summary>Расчитывает параметры осциллограммы: гармоники, симметричные составляющие. Рассчитывает на каждое окно в 1 период (20 точек)</summary>
        /// <param name="LineInvert">Признак инвертирования ЛЭП</param>
        /// <param name="LineIzolir">Признак изолированной ЛЭП</param>
        /// <param name="timeAR">начало отсчета в осциллограмме - используется в случае загрузки осциллограммы АПВ</param>
		public void Calcul(bool LineInvert,bool LineIzolir, int timeAR)
		{
			CalculClass calc=new CalculClass();
			int cTime=1; //число периодов для расчета в точке
			int numWindow=1;
			// timeAR -1 means the whole recording is windowed; any other value gives one window
			// starting at sample timeAR.
			if(timeAR==-1)
			{
				// One window is subtracted so the four extra samples of the last window stay
				// inside the recording. Example: n_line 1000 and f_scan 1000 give pNum 20 and 49
				// windows, the last reading samples 960 to 983.
				numWindow=(int)Math.Floor(Config.n_line/((double)Config.f_scan/50*cTime))-1; //количество расчетных окон
			}
			else
			{
				numWindow=1;
			}
			int pNum=(int)Math.Floor((double)Config.f_scan/50); //точек в периоде
			// Each window spans one period plus four samples, so neighbouring windows overlap by
			// four samples.
			double[] pArry=new double[pNum*cTime+4];

			HarmData=new double[numWindow][];
			FazaData=new double[numWindow][];	
	
			this.U1=new double[numWindow];
			this.U2=new double[numWindow];
			this.U0=new double[numWindow];
			this.fU1=new double[numWindow];
			this.fU2=new double[numWindow];
			this.fU0=new double[numWindow];
			this.I1=new double[numWindow];
			this.I2=new double[numWindow];
			this.I0=new double[numWindow];
			this.Ua=new double[numWindow];
			this.Ub=new double[numWindow];
			this.Uc=new double[numWindow];
			this.fUa=new double[numWindow];
			this.fUb=new double[numWindow];
			this.fUc=new double[numWindow];
			this.Ia=new double[numWindow];
			this.Ib=new double[numWindow];
			this.Ic=new double[numWindow];
			this.fIa=new double[numWindow];
			this.fIb=new double[numWindow];
			this.fIc=new double[numWindow];
			this.dI1=new double[numWindow];
			this.dI1[0]=0; 
			this.I1_Inom=new double[numWindow];
			this.fI1=new double[numWindow];
			this.fI2=new double[numWindow];
			this.fI0=new double[numWindow];
			this.P1=new double[numWindow];
			this.P2=new double[numWindow];
			this.P0=new double[numWindow];
			this.Q1=new double[numWindow];
			this.Q2=new double[numWindow];
			this.Q0=new double[numWindow];
			this.KZ_Type=new int[numWindow];
			this.KZ_Phaze=new int[numWindow];

			calc=new CalculClass();
			double[] Ieff=new double[numWindow];
			double[] Faza=new double[numWindow];
			int timeShift=0;
			if(timeAR!=-1)
			{
				timeShift=timeAR;
			}
			for(int i=0;i<numWindow;i++)
			{
				HarmData[i]=new double[Config.AnalogNum];
				FazaData[i]=new double[Config.AnalogNum];
				for(int j=0;j<Config.AnalogNum;j++)
				{
					// In this mode the Ib samples are rebuilt as minus the sum of the scaled Ia
					// and Ic samples, so Ib's own recorded samples are not read.
					if(this.Izolir==true && TwoPhaze==true && j==Config.Pris.Ib-1)
					{
						for(int k=0;k<pNum*cTime+4;k++)
						{
							pArry[k]=((-(double)AnalogData[timeShift+i*pNum*cTime+k][Config.Pris.Ia-1]*Config.AnalogChannel[Config.Pris.Ia-1].mst)-AnalogData[timeShift+i*pNum*cTime+k][Config.Pris.Ic-1]*Config.AnalogChannel[Config.Pris.Ic-1].mst);
						}
					}
					else
					{
						for(int k=0;k<pNum*cTime+4;k++)
						{
							pArry[k]=AnalogData[timeShift+i*pNum*cTime+k][j]*Config.AnalogChannel[j].mst;
						}
					}
					// Amplitude and angle come from the FFT; the angle, taken in degrees, is
					// shifted by the channel's deltaFi and converted to radians.
					Complex temp=calc.new_fft(20,cTime,pArry,1,1,false,true);
					HarmData[i][j]=temp.Amp;
					FazaData[i][j]=(temp.Fi+Config.AnalogChannel[j].deltaFi)*Math.PI/180; //Назначаем угол гармоники, добавляем сдвиг фазы
				}
				Ieff[i]=HarmData[i][Config.Pris.Ia-1];
				Faza[i]=FazaData[i][Config.Pris.Ib-1];

				// Voltages are copied before the inversion below, so LineInvert only changes the
				// current angles.
				this.Ua[i]=HarmData[i][Config.Pris.Ua-1];
				this.fUa[i]=FazaData[i][Config.Pris.Ua-1];

				this.Ub[i]=HarmData[i][Config.Pris.Ub-1];
				this.fUb[i]=FazaData[i][Config.Pris.Ub-1];

				this.Uc[i]=HarmData[i][Config.Pris.Uc-1];
				this.fUc[i]=FazaData[i][Config.Pris.Uc-1];

				if(LineInvert==true)
				{
					// Inverting the line turns the three current phasors by pi. The change is
					// written into FazaData, so the symmetrical components, the powers and Get_AR
					// all see the inverted currents.
					FazaData[i][Config.Pris.Ia-1]=FazaData[i][Config.Pris.Ia-1]+Math.PI;
					FazaData[i][Config.Pris.Ib-1]=FazaData[i][Config.Pris.Ib-1]+Math.PI;
					FazaData[i][Config.Pris.Ic-1]=FazaData[i][Config.Pris.Ic-1]+Math.PI;
				}

				this.Ia[i] =HarmData[i][Config.Pris.Ia-1];
				this.fIa[i]=FazaData[i][Config.Pris.Ia-1];

				this.Ib[i] =HarmData[i][Config.Pris.Ib-1];
				this.fIb[i]=FazaData[i][Config.Pris.Ib-1];

				this.Ic[i] =HarmData[i][Config.Pris.Ic-1];
				this.fIc[i]=FazaData[i][Config.Pris.Ic-1];
				//Напряжения
				calc.GetPosPosled(HarmData[i][Config.Pris.Ua-1],FazaData[i][Config.Pris.Ua-1],HarmData[i][Config.Pris.Ub-1],FazaData[i][Config.Pris.Ub-1],HarmData[i][Config.Pris.Uc-1],FazaData[i][Config.Pris.Uc-1],out this.U1[i],out this.fU1[i]);
				calc.GetNegPosled(HarmData[i][Config.Pris.Ua-1],FazaData[i][Config.Pris.Ua-1],HarmData[i][Config.Pris.Ub-1],FazaData[i][Config.Pris.Ub-1],HarmData[i][Config.Pris.Uc-1],FazaData[i][Config.Pris.Uc-1],out this.U2[i],out this.fU2[i]);
				calc.GetZeroPosled(HarmData[i][Config.Pris.Ua-1],FazaData[i][Config.Pris.Ua-1],HarmData[i][Config.Pris.Ub-1],FazaData[i][Config.Pris.Ub-1],HarmData[i][Config.Pris.Uc-1],FazaData[i][Config.Pris.Uc-1],out this.U0[i],out this.fU0[i]);

				//Токи
				calc.GetPosPosled(HarmData[i][Config.Pris.Ia-1],FazaData[i][Config.Pris.Ia-1],HarmData[i][Config.Pris.Ib-1],FazaData[i][Config.Pris.Ib-1],HarmData[i][Config.Pris.Ic-1],FazaData[i][Config.Pris.Ic-1],out this.I1[i],out this.fI1[i]);
				calc.GetNegPosled(HarmData[i][Config.Pris.Ia-1],FazaData[i][Config.Pris.Ia-1],HarmData[i][Config.Pris.Ib-1],FazaData[i][Config.Pris.Ib-1],HarmData[i][Config.Pris.Ic-1],FazaData[i][Config.Pris.Ic-1],out this.I2[i],out this.fI2[i]);
				calc.GetZeroPosled(HarmData[i][Config.Pris.Ia-1],FazaData[i][Config.Pris.Ia-1],HarmData[i][Config.Pris.Ib-1],FazaData[i][Config.Pris.Ib-1],HarmData[i][Config.Pris.Ic-1],FazaData[i][Config.Pris.Ic-1],out this.I0[i],out this.fI0[i]);

				if(i>0)
				{
					// Relative change of I1 in percent. Example: I1 100 followed by 125 gives
					// |25/125|*100 = 20.
					this.dI1[i]=Math.Abs((this.I1[i]-this.I1[i-1])/this.I1[i])*100;
				}
				
				// Percent of nominal current. Example: I1 300 with Inom 200 gives 150.
				this.I1_Inom[i]=this.I1[i]/this.Inom*100;
				if(this.I1_Inom[i]>this.I1max)
				{
					this.I1max=this.I1_Inom[i];
				}

				// For each sequence, P is U*I*cos and Q is U*I*sin of the voltage angle minus the
				// current angle.
				this.P1[i]=this.U1[i]*this.I1[i]*Math.Cos(this.fU1[i]-this.fI1[i]);
				this.P2[i]=this.U2[i]*this.I2[i]*Math.Cos(this.fU2[i]-this.fI2[i]);
				this.P0[i]=this.U0[i]*this.I0[i]*Math.Cos(this.fU0[i]-this.fI0[i]);

				this.Q1[i]=this.U1[i]*this.I1[i]*Math.Sin(this.fU1[i]-this.fI1[i]);
				this.Q2[i]=this.U2[i]*this.I2[i]*Math.Sin(this.fU2[i]-this.fI2[i]);
				this.Q0[i]=this.U0[i]*this.I0[i]*Math.Sin(this.fU0[i]-this.fI0[i]);

				//Вид повреждения
				bool u_calc;
				// u_calc from Get_KZ_Type is passed straight to GetPhazeKZ, so the type must be
				// computed first; GetPhazeKZ may then change KZ_Type[i] through ref.
				this.KZ_Type[i]=calc.Get_KZ_Type(this.I1[i],this.I2[i],this.I0[i],this.Ia[i],this.Ib[i],this.Ic[i],this.Inom,LineIzolir,this.Ua[i],this.Ub[i],this.Uc[i],this.Unom,this.U0[i],out u_calc);
				
				//Фазы повреждения
				this.KZ_Phaze[i]=calc.GetPhazeKZ(ref this.KZ_Type[i],Math.Abs(HarmData[i][Config.Pris.Ia-1]),Math.Abs(HarmData[i][Config.Pris.Ib-1]),Math.Abs(HarmData[i][Config.Pris.Ic-1]),LineIzolir,this.Ua[i],this.Ub[i],this.Uc[i],this.Unom,this.U0[i],u_calc);
			}
		} //Calcul

		public void GetOverAllTypeKZ()
		{			
		} //GetOverAllTypeKZ

        /// <summary>Определить промежутки времени АПВ в осциллограмме</summary>
		public void GetTime_AR()
		{
			// Finds the unstable span, the first run of more than two windows where I1_Inom
			// exceeds 80% of I1max, checked only when I1max is above 10. Example: I1max 50 and
			// I1_Inom 5,45,5,45,45,45,5 give a one-window run at 1 that is discarded and a run
			// over windows 3 to 5 (end 6) that is kept.
			int b_unStabl=0, e_unStabl=KZ_Type.Length; //промежуток переходного режима
			b_unStabl=-1;
			e_unStabl=-1;

			//Нестабильность, связанная с изменением ТКЗ, для выявления момента ошибочного включения
			if(I1max>10)
			{
				for(int i=0; i<KZ_Type.Length;i++)
				{
					if(I1_Inom[i]>I1max*0.8 & b_unStabl==-1)
					{
						b_unStabl=i;
					}
					if(!(I1_Inom[i]>I1max*0.8) & b_unStabl!=-1)
					{
						//Определили конец возмущения, но проверяем длину. 1 длина - шумы, 2 длина - стабильное значительное изменение режима
						e_unStabl=i;
						if(e_unStabl-b_unStabl>2)
						{
							break;
						}
						else
						{ 
							b_unStabl=-1;
						}
					}
				}
				
				// A span that starts but never drops back below the threshold runs to the end of
				// the recording.
				if(b_unStabl!=-1)
				{
					//Показали, что были изменения, но конца не определили
					if(e_unStabl==-1)
					{
						e_unStabl = KZ_Type.Length;
					}
				}
			}

			// With no span found, the whole recording is the span.
			if(b_unStabl==-1 & e_unStabl==-1)
			{
				b_unStabl=0;
				e_unStabl=KZ_Type.Length;
			}

			// P2max is the largest |P2|; values above 200000 are replaced by 100000, which lowers
			// the 20% threshold used below.
			P2max=Math.Abs(P2[0]);
			for(int i=1;i<P2.Length;i++)
			{
				if(Math.Abs(P2[i])>P2max)
				{
					P2max=Math.Abs(P2[i]);
				}
			}
            
			if(P2max>200000)
			{
				P2max=100000;
			}
			//Осциллограммы неудачных АПВ - НО и ПО - заканчиваются возмущениями
			//если в осциллограмме один режим, то она целиком включается
			int b_min=0, e_max=KZ_Type.Length;
			b_min=-1;
			e_max=-1;
			if(b_min==-1 && e_max==-1)
			{
				b_min=0;
				e_max=KZ_Type.Length;
			}

			int b=0,e=0;
			bool fl=true;

			#region Промежутки конца АПВ
			// Same maximum and cap, taken over |P0|.
			P0max=Math.Abs(P0[0]);
			for(int i=1;i<P0.Length;i++)
			{
				if(Math.Abs(P0[i])>P0max)
				{
					P0max=Math.Abs(P0[i]);
				}
			}
            
			if(P0max>200000)
			{
				P0max=100000;
			}


			ArrayList b_timeAR0=new ArrayList();//начало АПВ по всплеску P0
			ArrayList e_timeAR0=new ArrayList();//ширина АПВ по всплеску P0
			b=0; e=0; fl=true;

			// Run detection used throughout this method: fl true means outside a run. Entering a
			// run records its start, leaving it records its length, and a run still open at the
			// end gets Length minus its start after the loop. Here a window counts when |P0|
			// exceeds 20% of P0max.
			while(b<KZ_Type.Length)
			{
				if(Math.Abs(P0[b])>P0max*0.2)
				{
					if(b_timeAR0.Count==0 || fl)
					{
						b_timeAR0.Add(b);
						e++;
						fl=false;
					}
					else
					{
						e++;
					}
				}
				else
				{
					if(!fl)
					{
						e_timeAR0.Add(e);
						e=1;
						fl=true;
					}
				}
				b++;
			} //
			if(e_timeAR0.Count==b_timeAR0.Count-1)
			{
				e_timeAR0.Add(KZ_Type.Length-(int)b_timeAR0[b_timeAR0.Count-1]);
			}

			
			#endregion

			#region Промежутки подтверждения вида КЗ
			//Промежутки начала АПВ
			ArrayList b_timeAR=new ArrayList(); //начало АПВ
			ArrayList e_timeAR=new ArrayList(); //ширина АПВ
			b=0; e=0; fl=true;
			// Runs of windows with a fault type other than 4 and -1, split whenever the type
			// differs from the type at the run's start. Example: 4,1,1,2,2,2,4 gives starts 1 and
			// 3 with lengths 2 and 3.
			while(b<KZ_Type.Length)
			{
				if(KZ_Type[b]!=4 & KZ_Type[b]!=-1)
				{
					if(b_timeAR.Count==0 || fl)
					{
						b_timeAR.Add(b);
						e++;
						fl=false;
					}
					else
					{
						if(KZ_Type[b]==KZ_Type[(int)b_timeAR[b_timeAR.Count-1]])
						{
							e++;
							// The length is stored here when a run reaches the last window, so the
							// check after the loop does not add it a second time.
							if(b==KZ_Type.Length-1)
							{
								e_timeAR.Add(e);
							}
						}
						else
						{
							e_timeAR.Add(e);
							e=1;
							b_timeAR.Add(b);
						}
					}
				}
				else
				{
					if(!fl)
					{
						e_timeAR.Add(e);
						e=0;
						fl=true;
					}
				}
				b++;
			} //
			if(e_timeAR.Count==b_timeAR.Count-1)
			{
				e_timeAR.Add(KZ_Type.Length-(int)b_timeAR[b_timeAR.Count-1]);
			}

			b=0;
			// Runs shorter than two windows are removed from both lists together to keep them
			// aligned; b advances only when nothing is removed.
			while(b<e_timeAR.Count)
			{
				if((int) e_timeAR[b]<2)
				{
					e_timeAR.RemoveAt(b);
					b_timeAR.RemoveAt(b);
				}
				else
					b++;
			}

			//Промежутки конца АПВ
			ArrayList b_timeAR1=new ArrayList(); //начало АПВ
			ArrayList e_timeAR1=new ArrayList(); //ширина АПВ
			b=0; e=0; fl=true;

			while(b<KZ_Type.Length)
			{
				// Windows where P2 is negative and its magnitude exceeds 20% of P2max.
				if(Math.Abs(P2[b])>P2max*0.2 && P2[b]<0)
				{
					if(b_timeAR1.Count==0 || fl)
					{
						b_timeAR1.Add(b);
						e++;
						fl=false;
					}
					else
					{
						e++;
					}
				}
				else
				{
					if(!fl)
					{
						e_timeAR1.Add(e);
						e=0;
						fl=true;
					}
				}
				b++;
			} //
			if(e_timeAR1.Count==b_timeAR1.Count-1)
			{
				e_timeAR1.Add(KZ_Type.Length-(int)b_timeAR1[b_timeAR1.Count-1]);
			}
			#endregion

			#region Фазы КЗ

			//Разделение двухфазных КЗ на отдельные по фазам
			ArrayList b_timeAR2=new ArrayList();//начало АПВ
			ArrayList e_timeAR2=new ArrayList();//ширина АПВ

			ArrayList b_timeAR2F=new ArrayList();//начало АПВ ФАЗА
			ArrayList e_timeAR2F=new ArrayList();//ширина АПВ ФАЗА

			b=0; e=0; fl=true;
			// Runs of the same faulted phase, built and filtered like the fault type runs; -1
			// breaks a run.
			while(b<KZ_Phaze.Length)
			{
				if(KZ_Phaze[b]!=-1)
				{
					if(b_timeAR2F.Count==0 || fl)
					{
						b_timeAR2F.Add(b);
						e++;
						fl=false;
					}
					else
					{
						if(KZ_Phaze[b]==KZ_Phaze[(int)b_timeAR2F[b_timeAR2F.Count-1]])
						{
							e++;
							if(b==KZ_Phaze.Length-1)
							{
								e_timeAR2F.Add(e);
							}
						}
						else
						{
							e_timeAR2F.Add(e);
							e=1;
							b_timeAR2F.Add(b);
						}
					}
				}
				else
				{
					if(!fl)
					{
						e_timeAR2F.Add(e);
						e=0;
						fl=true;
					}
				}
				b++;
			} //
			if(e_timeAR2F.Count==b_timeAR2F.Count-1)
			{
				e_timeAR2F.Add(KZ_Type.Length-(int)b_timeAR2F[b_timeAR2F.Count-1]);
			}

			b=0;
			while(b<e_timeAR2F.Count)
			{
				if((int) e_timeAR2F[b]<2)
				{
					e_timeAR2F.RemoveAt(b);
					b_timeAR2F.RemoveAt(b);
				}
				else
					b++;
			}

			// Each type run is paired with each phase run that overlaps it, adding an interval
			// that starts at the later of the two starts. Example: a type run at 1 with length 5
			// and a phase run at 3 with length 2 give start 3 and length 2.
			for(int i=0;i<b_timeAR.Count;i++)
			{
				for(int j=0;j<b_timeAR2F.Count;j++)
				{
					if(!((int)b_timeAR[i]<(int)b_timeAR2F[j]))
					{
						if((int)b_timeAR[i]<(int)b_timeAR2F[j]+(int)e_timeAR2F[j])
						{
							if(((int)b_timeAR[i]+(int)e_timeAR[i])>=((int)b_timeAR2F[j]+(int)e_timeAR2F[j]))
							{
								b_timeAR2.Add((int)b_timeAR[i]);
								e_timeAR2.Add((int)b_timeAR2F[j]+(int)e_timeAR2F[j]-(int)b_timeAR[i]);
							}
							else
							{
								b_timeAR2.Add((int)b_timeAR[i]);
								e_timeAR2.Add((int)e_timeAR[i]);
							}
						}
					}
					else
					{
						if(((int)b_timeAR2F[j])<((int)b_timeAR[i]+ (int)e_timeAR[i]))
						{
							b_timeAR2.Add((int)b_timeAR2F[j]);

							if(((int)b_timeAR2F[j]+(int)e_timeAR2F[j])<=((int)b_timeAR[i]+(int)e_timeAR[i]))
							{
								e_timeAR2.Add((int)e_timeAR2F[j]);
							}
							else
							{
								e_timeAR2.Add((int)e_timeAR[i]);
							}
						}
					}
				}
			} //

			//Выбор самых больших обобщенных КЗ
			ArrayList b_timeAR3=new ArrayList();//начало АПВ
			ArrayList e_timeAR3=new ArrayList();//ширина АПВ

			ArrayList af=new ArrayList();//АФ

			// Intervals whose mean fault type is below 2.7 are kept only where they overlap a
			// negative P2 run, paired the same way; the others are kept whole.
			for(int k=0; k<b_timeAR2.Count;k++)
			{
				double to=0;
				// The mean fault type over run k of b_timeAR2.
				for(int t=0;t<(int)e_timeAR2[k];t++)
				{
					to=to+KZ_Type[(int)b_timeAR2[k]+t];
				}
				to=to/(int)e_timeAR2[k];

				if(to<2.7)
				{
					for(int j=0;j<b_timeAR1.Count;j++)
					{
						if(!((int)b_timeAR2[k]<(int)b_timeAR1[j]))
						{
							if((int)b_timeAR2[k]<(int)b_timeAR1[j]+(int)e_timeAR1[j])
							{
								if(((int)b_timeAR2[k]+(int)e_timeAR2[k])>=((int)b_timeAR1[j]+(int)e_timeAR1[j]))
								{
									b_timeAR3.Add((int)b_timeAR2[k]);
									e_timeAR3.Add((int)b_timeAR1[j]+(int)e_timeAR1[j]-(int)b_timeAR2[k]);
								}
								else
								{
									b_timeAR3.Add((int)b_timeAR2[k]);
									e_timeAR3.Add((int)e_timeAR2[k]);
								}
							}
						}
						else
						{
							if(((int)b_timeAR1[j])<((int)b_timeAR2[k]+ (int)e_timeAR2[k]))
							{
								b_timeAR3.Add((int)b_timeAR1[j]);

								if(((int)b_timeAR1[j]+(int)e_timeAR1[j])<=((int)b_timeAR2[k]+(int)e_timeAR2[k]))
								{
									e_timeAR3.Add((int)e_timeAR1[j]);
								}
								else
								{
									e_timeAR3.Add((int)e_timeAR2[k]);
								}
							}
						}
					}
				}
				else
				{
					b_timeAR3.Add((int)b_timeAR2[k]);
					e_timeAR3.Add((int)e_timeAR2[k]);
				}
			}


			//АФ
			for(int k=0; k<b_timeAR3.Count;k++)
			{
				double to=0;
				// The mean fault type over interval k of b_timeAR3.
				for(int t=0;t<(int)e_timeAR3[k];t++)
				{
					to=to+KZ_Type[(int)b_timeAR3[k]+t];
				}
				to=to/((int)e_timeAR3[k]);

				// For a mean type below 2.7, the flag is true only if every window's P2 sign is
				// negative, so the sign sum equals minus the length. Example: signs -1,-1,-1 sum
				// to -3 and give true; -1,-1,+1 sum to -1 and give false; a zero P2 also gives
				// false. A mean of 2.7 or more gives true.
				if(to<2.7)
				{
					int mm=0;
					for(int t=0;t<(int)e_timeAR3[k];t++)
					{
						mm=mm+System.Math.Sign(P2[(int)b_timeAR3[k]+t]);
					}
					if(System.Math.Abs(mm)==(int)e_timeAR3[k])
					{
						if(mm<0)
						{
							af.Add(true);
						}
						else
						{
							af.Add(false);
						}
					}
					else
					{
						af.Add(false);
					}
				}
				else
				{
					af.Add(true);
				}
			}
			// Short intervals are removed from all three lists together, so af stays indexed like
			// b_timeAR3.
			int idx=0;
			while(idx<b_timeAR3.Count)
			{
				if((int)e_timeAR3[idx]<2)
				{
					b_timeAR3.RemoveAt(idx);
					e_timeAR3.RemoveAt(idx);
					af.RemoveAt(idx);
				}
				else
					idx++;
			} //Выбор самых больших обобщенных КЗ
			#endregion

			//Отбраковка по диапазону
			ArrayList b_timeAR4=new ArrayList();//начало АПВ
			ArrayList e_timeAR4=new ArrayList();//ширина АПВ

			//1 Уточняется обобщенный режим КЗ

			if(b_timeAR3.Count>1)
			{
				// With more than one interval, the unstable span is widened to the whole
				// recording.
				b_unStabl=0;
				e_unStabl=KZ_Type.Length;
			}

			// Intervals are clipped to the unstable span. Those starting after b_unStabl are cut
			// at e_unStabl, those starting at or before it begin at b_unStabl if they reach past
			// it, and those ending at or before b_unStabl are dropped.
			for(int i=0; i<b_timeAR3.Count;i++)
			{
				if((int)b_timeAR3[i]>b_unStabl)
				{
					if((int)b_timeAR3[i]+(int)e_timeAR3[i]<e_unStabl)
					{
						b_timeAR4.Add((int)b_timeAR3[i]);
						e_timeAR4.Add((int)e_timeAR3[i]);
					}
					else
					{
						e_timeAR3[i]=e_unStabl-(int)b_timeAR3[i];
						b_timeAR4.Add((int)b_timeAR3[i]);
						e_timeAR4.Add(e_unStabl-(int)b_timeAR3[i]);
					}
				}
				else
				{
					if((int)b_timeAR3[i]+(int)e_timeAR3[i]>b_unStabl)
					{
						if((int)b_timeAR3[i]+(int)e_timeAR3[i]<e_unStabl)
						{
							b_timeAR4.Add(b_unStabl);
							e_timeAR4.Add((int)b_timeAR3[i]+(int)e_timeAR3[i]-b_unStabl);
						}
						else
						{
							b_timeAR4.Add(b_unStabl);
							e_timeAR4.Add(e_unStabl-b_unStabl);
						}
					}
				}
				
			} //Выбор самых больших обобщенных КЗ

			#region Внутреннее данные
			ARb.Clear();
			ARe.Clear();
			ARaf.Clear();
			for(int k=0; k<b_timeAR4.Count;k++)
			{
				// Clipping gives a length of zero or less when an interval starts at or beyond
				// e_unStabl, and such entries are skipped. ARe holds the exclusive end window,
				// start plus length.
				if((int)e_timeAR4[k]>=1)
				{
					ARb.Add((int)b_timeAR4[k]);
					ARe.Add((int)b_timeAR4[k]+(int)e_timeAR4[k]);
					ARaf.Add((bool)af[k]);
				}
			}
			#endregion
		}
		public void GetTimeARP()
		{
			// Replaces the results with one interval covering window 0 only, flagged true, which
			// matches the single window Calcul computes when timeAR is not -1.
			this.ARb.Clear();
			this.ARe.Clear();
			this.ARaf.Clear();
			
			this.ARb.Add(0);
			this.ARe.Add(1);
			this.ARaf.Add(true);
		}

		public void ClearRezult()
		{
		}

        /// <summary>Получение данных режима АПВ</summary>
        /// <param name="index">Номер режима АПВ</param>
        /// <returns>Возвращает режим АПВ</returns>
		public RegimClass Get_AR(int index)
		{
			// index is a window number from Calcul and must be below the window count; the phasors
			// use FazaData, so any LineInvert shift is included.
			Complex Ua1=new Complex(HarmData[index][Config.Pris.Ua-1],FazaData[index][Config.Pris.Ua-1],false);
			Complex Ub1=new Complex(HarmData[index][Config.Pris.Ub-1],FazaData[index][Config.Pris.Ub-1],false);
			Complex Uc1=new Complex(HarmData[index][Config.Pris.Uc-1],FazaData[index][Config.Pris.Uc-1],false);
			
			Complex Ia1=new Complex(HarmData[index][Config.Pris.Ia-1],FazaData[index][Config.Pris.Ia-1],false);
			Complex Ib1=new Complex(HarmData[index][Config.Pris.Ib-1],FazaData[index][Config.Pris.Ib-1],false);
			Complex Ic1=new Complex(HarmData[index][Config.Pris.Ic-1],FazaData[index][Config.Pris.Ic-1],false);

			RegimClass Reg=new RegimClass();
			// The phasors are rotated so the faulted phase comes first. Phase 0 and phase -1 keep the
			// A, B, C order; any other value gives the empty regime made here.
			if(this.KZ_Phaze[index]==0 || this.KZ_Phaze[index]==-1)
			{
				Reg=new RegimClass(Ua1,Ub1,Uc1,Ia1,Ib1,Ic1);
				return Reg;
			}
			if(this.KZ_Phaze[index]==1)
			{
				Reg=new RegimClass(Ub1,Uc1,Ua1,Ib1,Ic1,Ia1);
				return Reg;
			}
			if(this.KZ_Phaze[index]==2)
			{
				Reg=new RegimClass(Uc1,Ua1,Ub1,Ic1,Ia1,Ib1);
                return Reg;
			}

            return Reg;
		}

		private string ReadParam(string line,int pos)
		{
			int temp=0; string s="";
			// Returns the text between comma number pos and comma number pos+1, counting fields
			// from zero, and an empty string for a position past the last field. Example:
			// "7,0.5,12,-3" with pos 2 gives "12".
			for(int i=0; i<line.Length; i++)
			{
				if(temp==pos)
				{
					if(line[i].ToString()==",")
						break;
 					s=s+line[i].ToString();
				}

				if(line[i].ToString()==",")
					temp++;
			}
 
			return s;
		}
	}
}
