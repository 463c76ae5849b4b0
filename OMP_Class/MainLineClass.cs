/*
 * Holds one line model, made of a name, a mode, nominal values, flags, two end systems, a list of
 * segments and six signal positions, and moves it to and from an XML file through a LineDataSet.
 * The parameterless constructor builds a default model with one segment. The string constructor
 * reads the first main-table row, then each segment row with its supports, then the two end
 * systems. SaveXML rebuilds the dataset tables from the current fields under the same column names
 * the loader reads, so a saved model can be loaded back.
 */
using System;
using System.Collections;
using ComplexClass;

namespace OMP_Class
{
	public class MainLineClass
	{
		public string			LineName;
		public string			LineRegim;
		/// <summary>
		/// Kept in the PSLeft_Unom column in both directions; no right-side voltage column is read
		/// or written.
		/// </summary>
		public double			Unom;
		public double			Inom;
		public double			Pnom;
		public double			Qnom;
		public bool				Invert;
		public bool 			Izolir;
		public bool				TwoPhaze;
		public bool				Tupik;
		/// <summary>
		/// Holds LineParamClass objects only: the loader adds only that type, and SaveXML casts
		/// every element to it, so any other element makes SaveXML throw InvalidCastException.
		/// </summary>
		public ArrayList		Lines;
		public SysParamClass	SysRight;
		public SysParamClass	SysLeft;
		/// <summary>
		/// Ua through Ic are signal positions persisted in columns of the same names; the
		/// parameterless defaults number them 0 to 5.
		/// </summary>
		public int				Ua;
		public int				Ub;
		public int				Uc;
		public int				Ia;
		public int				Ib;
		public int				Ic;
		/// <summary>
		/// Written back unchanged by SaveXML. When loading, a present but null cell gives an empty
		/// string, and the default text is used only when reading the column throws.
		/// </summary>
		public string			FileVersion;
		#region MainLineClass
		public MainLineClass()
		{
			LineName		= "Линия 1";
			LineRegim		= "Нормальная схема";
			Unom			= 110000.0;
			Inom			= 0;
			Pnom			= 0;
			Qnom			= 0;
			Invert			= false;
			Izolir			= false;
			TwoPhaze		= false;
			Tupik			= false;
			SysLeft			= new SysParamClass();
			SysRight		= new SysParamClass();
			Lines			= new ArrayList();
			// A new model therefore starts with exactly one default segment; the loading
			// constructor adds no such placeholder and holds only the segments found in the file.
			LineParamClass temp = new LineParamClass();
			Lines.Add(temp);
			Ua				= 0;
			Ub				= 1;
			Uc				= 2;
			Ia				= 3;
			Ib				= 4;
			Ic				= 5;
			FileVersion		= "v.1.0.0.0";

		}
		#endregion
		#region MainLineClass
		/// <summary>
		/// Every main-table read uses Rows[0], so the file needs at least one main row. Columns
		/// read outside a try block are required: a missing column or an unparsable value escapes
		/// from the constructor.
		/// </summary>
		public MainLineClass(string FileName )
		{
			LineName		= "";
			LineRegim		= "";
			Unom			= 0;
			Inom			= 0;
			Pnom			= 0;
			Qnom			= 0;
			Invert			= false;
			Izolir			= false;
			TwoPhaze		= false;
			Tupik			= false;
			SysLeft			= new SysParamClass();
			SysRight		= new SysParamClass();
			Lines			= new ArrayList();

			// Работа с XML - ом
			LineDataSet temp = new LineDataSet();
			temp.LineUchastokDataTable.Clear();
			temp.MainLineDataTable.Clear();
			temp.MainLineDataTable.ReadXml(FileName);
			double r;
			double x;
			String str = "";
			LineName = temp.MainLineDataTable.Rows[0]["LineName"].ToString();
			Unom = Convert.ToDouble(temp.MainLineDataTable.Rows[0]["PSLeft_Unom"].ToString());

			str = temp.MainLineDataTable.Rows[0]["LineRegim"].ToString();
			// A DBNull cell also lands here, because its ToString is empty, and it gets the same
			// default mode the parameterless constructor uses.
			if (str == "")
			{
				str = "Нормальная схема";
			}
			LineRegim = str;

			Inom = Convert.ToDouble(temp.MainLineDataTable.Rows[0]["Inom"].ToString());
			Unom = Convert.ToDouble(temp.MainLineDataTable.Rows[0]["PSLeft_Unom"].ToString());
			Pnom = Convert.ToDouble(temp.MainLineDataTable.Rows[0]["Pnom"].ToString());
			Qnom = Convert.ToDouble(temp.MainLineDataTable.Rows[0]["Qnom"].ToString());

			// Версия файла
            try
            {
                // Only a missing column throws into the catch; DBNull converts to empty text
                // without throwing.
                FileVersion = temp.MainLineDataTable.Rows[0]["FileVersion"].ToString();
            }
            catch (Exception e)
            {
                Console.WriteLine("{0} exception caught here.", e.GetType().ToString());
                Console.WriteLine(e.Message);
                FileVersion = "v.1.0.0.0";
            }
            finally
            {
            }

			// Изолированная нейтраль
            try
            {
			// Convert.ToBoolean accepts only True or False text, in any letter case. An empty
			// cell, other text or a missing column throws, and the catch then turns the flag to
			// false; the same holds for the three flags below.
			Izolir = Convert.ToBoolean(temp.MainLineDataTable.Rows[0]["LineIzolir"].ToString());
            }
            catch (Exception e)
            {
                Console.WriteLine("{0} exception caught here.", e.GetType().ToString());
                Console.WriteLine(e.Message);
                Izolir = false;
            }
            finally
            {
            }

			// Двухфазное замыкания
			try
			{
			TwoPhaze = Convert.ToBoolean(temp.MainLineDataTable.Rows[0]["TwoPhaze"].ToString());
		}
            catch (Exception e)
            {
                Console.WriteLine("{0} exception caught here.", e.GetType().ToString());
                Console.WriteLine(e.Message);
                TwoPhaze = false;
            }
            finally
            {
            }

			// Линия с ответвлением
			try
			{
			Tupik = Convert.ToBoolean(temp.MainLineDataTable.Rows[0]["LineTupik"].ToString());
			}
			catch (Exception e)
			{
				Console.WriteLine("{0} exception caught here.", e.GetType().ToString());
				Console.WriteLine(e.Message);
				Tupik = false;
			}
			finally
			{
			}

			// Расчетная схема инвертированная
			try
			{
				Invert = Convert.ToBoolean(temp.MainLineDataTable.Rows[0]["LineInvert"].ToString());
			}
			catch (Exception e)
			{
				Console.WriteLine("{0} exception caught here.", e.GetType().ToString());
				Console.WriteLine(e.Message);
				Invert = false;
			}
			finally
			{
			}

			// Порядок сигналов в файле осциллограмм
			// Signal positions are read with Convert.ToInt16, so a value above 32767 throws here
			// even though the fields are int.
			Ua = Convert.ToInt16(temp.MainLineDataTable.Rows[0]["Ua"].ToString());
			Ub = Convert.ToInt16(temp.MainLineDataTable.Rows[0]["Ub"].ToString());
			Uc = Convert.ToInt16(temp.MainLineDataTable.Rows[0]["Uc"].ToString());
			Ia = Convert.ToInt16(temp.MainLineDataTable.Rows[0]["Ia"].ToString());
			Ib = Convert.ToInt16(temp.MainLineDataTable.Rows[0]["Ib"].ToString());
			Ic = Convert.ToInt16(temp.MainLineDataTable.Rows[0]["Ic"].ToString());

			// Участки линии
			for (int i = 0; i < temp.LineUchastokDataTable.Rows.Count; i++)
			{
				LineParamClass temp2 = new LineParamClass();
				temp2.Dlina = Convert.ToDouble(temp.LineUchastokDataTable.Rows[i]["Dlina"].ToString());
				temp2.Num	= Convert.ToInt32(temp.LineUchastokDataTable.Rows[i]["Num"].ToString());
				temp2.Name	= temp.LineUchastokDataTable.Rows[i]["Name"].ToString();
				temp2.PS1	= temp.LineUchastokDataTable.Rows[i]["PS1"].ToString();
				temp2.PS2	= temp.LineUchastokDataTable.Rows[i]["PS2"].ToString();

				r = Convert.ToDouble(temp.LineUchastokDataTable.Rows[i]["r1"].ToString());
				x = Convert.ToDouble(temp.LineUchastokDataTable.Rows[i]["x1"].ToString());
				temp2.zl1 = new Complex(r,x,true);

				r = Convert.ToDouble(temp.LineUchastokDataTable.Rows[i]["r0"].ToString());
				x = Convert.ToDouble(temp.LineUchastokDataTable.Rows[i]["x0"].ToString());
				temp2.zl0 = new Complex(r,x,true);

				x = Convert.ToDouble(temp.LineUchastokDataTable.Rows[i]["b1"].ToString());
				// Only the imaginary part is kept for b1 and b0; the real part is zero, and
				// SaveXML writes back only Im.
				temp2.bl1 = new Complex(0,x,true);

				x = Convert.ToDouble(temp.LineUchastokDataTable.Rows[i]["b0"].ToString());
				temp2.bl0 = new Complex(0,x,true);
				
				r = Convert.ToDouble(temp.LineUchastokDataTable.Rows[i]["r_ng1"].ToString());
				x = Convert.ToDouble(temp.LineUchastokDataTable.Rows[i]["x_ng1"].ToString());
				temp2.zng1 = new Complex(r,x,true);

				r = Convert.ToDouble(temp.LineUchastokDataTable.Rows[i]["r_ng0"].ToString());
				x = Convert.ToDouble(temp.LineUchastokDataTable.Rows[i]["x_ng0"].ToString());
				temp2.zng0 = new Complex(r,x,true);

				temp2.Name_ng	= temp.LineUchastokDataTable.Rows[i]["Name_ng"].ToString();

				temp2.op1		= Convert.ToInt32(temp.LineUchastokDataTable.Rows[i]["Opora1"].ToString());
				temp2.op2		= Convert.ToInt32(temp.LineUchastokDataTable.Rows[i]["Opora2"].ToString());
				temp2.delta		= Convert.ToInt32(temp.LineUchastokDataTable.Rows[i]["DeltaOpora"].ToString());
				
				// Тип участка
				str = temp.LineUchastokDataTable.Rows[i]["Type"].ToString();
				// Type is matched as exact text. A cell matching none of the three labels leaves
				// LineType at whatever LineParamClass sets by default.
				if (str == "0 - Участок линии")
				{
					temp2.LineType = 0;
				}
				if (str == "1 - Участок взаимоиндукции")
				{
					temp2.LineType = 1;
				}
				if (str == "2 - Отпайка от линии")
				{
					temp2.LineType = 2;
				}
				try
				{
					// A missing Visual column or an unparsable value gives 1.
					temp2.Visual		= Convert.ToInt16(temp.LineUchastokDataTable.Rows[i]["Visual"].ToString());
				}
				catch (Exception e)
				{
					Console.WriteLine("{0} exception caught here.", e.GetType().ToString());
					Console.WriteLine(e.Message);
					temp2.Visual = 1;
				}
				finally
				{
				}
				// Supports are gathered in two passes over the support table. The first counts
				// rows whose UchID text equals this segment's Uchastok_Id to size Opory, and the
				// second fills it in table order. With UchID values 3, 5, 3 and Uchastok_Id 3,
				// numOpor is 2, Opory[0] comes from row 0 and Opory[1] from row 2; with no match
				// Opory is an empty array.
				int numOpor = 0;
				for (int j = 0; j < temp.OporaUchastokDataTable.Rows.Count; j++)
				{
					if (temp.OporaUchastokDataTable.Rows[j]["UchID"].ToString() == temp.LineUchastokDataTable.Rows[i]["Uchastok_Id"].ToString())
					{
						numOpor += 1;
					}
				}
				temp2.Opory = new string[numOpor][];
				int k = 0;
				for (int j = 0; j < temp.OporaUchastokDataTable.Rows.Count; j++)
				{
					if (temp.OporaUchastokDataTable.Rows[j]["UchID"].ToString() == temp.LineUchastokDataTable.Rows[i]["Uchastok_Id"].ToString())
					{
						// Each entry is a pair: index 0 holds Op1 and index 1 holds Dlina1, both
						// kept as text.
						temp2.Opory[k]		= new string[2];
						temp2.Opory[k][0]	= temp.OporaUchastokDataTable.Rows[j]["Op1"].ToString();
						temp2.Opory[k][1]	= temp.OporaUchastokDataTable.Rows[j]["Dlina1"].ToString();
						k++;
					}
				}
				Lines.Add(temp2);				
			}
			// SysLeft and SysRight are replaced here and filled from the PSLeft_* and PSRight_*
			// columns of the main row.
			SysLeft		= new SysParamClass();
			SysRight	= new SysParamClass();

			SysLeft.Name = temp.MainLineDataTable.Rows[0]["PSLeft_Name"].ToString();
			SysRight.Name = temp.MainLineDataTable.Rows[0]["PSRight_Name"].ToString();
			r = Convert.ToDouble(temp.MainLineDataTable.Rows[0]["PSLeft_r1"].ToString());
			x = Convert.ToDouble(temp.MainLineDataTable.Rows[0]["PSLeft_x1"].ToString());
			SysLeft.z1 = new Complex(r,x,true);
			r = Convert.ToDouble(temp.MainLineDataTable.Rows[0]["PSLeft_r0"].ToString());
			x = Convert.ToDouble(temp.MainLineDataTable.Rows[0]["PSLeft_x0"].ToString());
			SysLeft.z0 = new Complex(r,x,true);
			r = Convert.ToDouble(temp.MainLineDataTable.Rows[0]["PSRight_r1"].ToString());
			x = Convert.ToDouble(temp.MainLineDataTable.Rows[0]["PSRight_x1"].ToString());
			SysRight.z1 = new Complex(r,x,true);
			r = Convert.ToDouble(temp.MainLineDataTable.Rows[0]["PSRight_r0"].ToString());
			x = Convert.ToDouble(temp.MainLineDataTable.Rows[0]["PSRight_x0"].ToString());
			SysRight.z0 = new Complex(r,x,true);

			temp.Dispose();
		}
		#endregion
		#region SaveXML
		/// <summary>
		/// An empty file name skips the save silently. The Ua..Ic signal positions are written
		/// too, since the constructor needs those columns when it loads.
		/// </summary>
		public void SaveXML(string FileName)
		{
			if (FileName != "")
			{
				LineDataSet temp = new LineDataSet();
				temp.LineUchastokDataTable.Clear();
				temp.MainLineDataTable.Clear();
				// Adds the single main row that the loader reads back as Rows[0].
				temp.MainLineDataTable.Rows.Add();
				temp.MainLineDataTable.Rows[0]["LineName"]		= LineName;
				temp.MainLineDataTable.Rows[0]["LineRegim"]		= LineRegim;
				temp.MainLineDataTable.Rows[0]["PSLeft_Unom"]	= Unom;
				temp.MainLineDataTable.Rows[0]["Inom"]			= Inom;
				temp.MainLineDataTable.Rows[0]["Pnom"]			= Pnom;
				temp.MainLineDataTable.Rows[0]["Qnom"]			= Qnom;
				temp.MainLineDataTable.Rows[0]["LineInvert"]	= Invert;
				temp.MainLineDataTable.Rows[0]["PSLeft_Name"]	= SysLeft.Name;
				temp.MainLineDataTable.Rows[0]["PSRight_Name"]	= SysRight.Name;
				temp.MainLineDataTable.Rows[0]["PSLeft_r1"]		= SysLeft.z1.Re.ToString();
				temp.MainLineDataTable.Rows[0]["PSLeft_x1"]		= SysLeft.z1.Im.ToString();
				temp.MainLineDataTable.Rows[0]["PSLeft_r0"]		= SysLeft.z0.Re.ToString();
				temp.MainLineDataTable.Rows[0]["PSLeft_x0"]		= SysLeft.z0.Im.ToString();
				temp.MainLineDataTable.Rows[0]["PSRight_r1"]	= SysRight.z1.Re.ToString();
				temp.MainLineDataTable.Rows[0]["PSRight_x1"]	= SysRight.z1.Im.ToString();
				temp.MainLineDataTable.Rows[0]["PSRight_r0"]	= SysRight.z0.Re.ToString();
				temp.MainLineDataTable.Rows[0]["PSRight_x0"]	= SysRight.z0.Im.ToString();

				temp.MainLineDataTable.Rows[0]["LineIzolir"]	= Izolir;
				temp.MainLineDataTable.Rows[0]["TwoPhaze"]		= TwoPhaze;
				temp.MainLineDataTable.Rows[0]["LineTupik"]		= Tupik;
				temp.MainLineDataTable.Rows[0]["FileVersion"]	= FileVersion;
				temp.MainLineDataTable.Rows[0]["Ua"]			= Ua;
				temp.MainLineDataTable.Rows[0]["Ub"]			= Ub;
				temp.MainLineDataTable.Rows[0]["Uc"]			= Uc;
				temp.MainLineDataTable.Rows[0]["Ia"]			= Ia;
				temp.MainLineDataTable.Rows[0]["Ib"]			= Ib;
				temp.MainLineDataTable.Rows[0]["Ic"]			= Ic;

				// Очищаем информацию об опорах и создаем заново
				temp.OporaUchastokDataTable.Clear();
				// Очищаем участки и создаем заново
				temp.LineUchastokDataTable.Clear();
				// Rows are appended one per Lines element into a cleared table, so row i belongs
				// to Lines[i]. Every element must have non-null zl1, zl0, bl1, bl0, zng1, zng0 and
				// Opory, since each is dereferenced.
				for (int i = 0; i < Lines.Count; i++)
				{
					temp.LineUchastokDataTable.Rows.Add();
					temp.LineUchastokDataTable.Rows[i]["Dlina"]			= ((LineParamClass)Lines[i]).Dlina;	
					temp.LineUchastokDataTable.Rows[i]["Num"]			= ((LineParamClass)Lines[i]).Num;
					temp.LineUchastokDataTable.Rows[i]["Name"]			= ((LineParamClass)Lines[i]).Name;	
					temp.LineUchastokDataTable.Rows[i]["PS1"]			= ((LineParamClass)Lines[i]).PS1;	
					temp.LineUchastokDataTable.Rows[i]["PS2"]			= ((LineParamClass)Lines[i]).PS2;	
					temp.LineUchastokDataTable.Rows[i]["r1"]			= ((LineParamClass)Lines[i]).zl1.Re;
					temp.LineUchastokDataTable.Rows[i]["x1"]			= ((LineParamClass)Lines[i]).zl1.Im;
					temp.LineUchastokDataTable.Rows[i]["r0"]			= ((LineParamClass)Lines[i]).zl0.Re;
					temp.LineUchastokDataTable.Rows[i]["x0"]			= ((LineParamClass)Lines[i]).zl0.Im;
					temp.LineUchastokDataTable.Rows[i]["b1"]			= ((LineParamClass)Lines[i]).bl1.Im;
					temp.LineUchastokDataTable.Rows[i]["b0"]			= ((LineParamClass)Lines[i]).bl0.Im;
					// A LineType outside 0 to 2 writes no Type, and the loader then cannot map
					// that row back to a type.
					if (((LineParamClass)Lines[i]).LineType == 0)
					{
						temp.LineUchastokDataTable.Rows[i]["Type"]		= "0 - Участок линии";
					}
					if (((LineParamClass)Lines[i]).LineType == 1)
					{
						temp.LineUchastokDataTable.Rows[i]["Type"]		= "1 - Участок взаимоиндукции";
					}
					if (((LineParamClass)Lines[i]).LineType == 2)
					{
						temp.LineUchastokDataTable.Rows[i]["Type"]		= "2 - Отпайка от линии";
					}
					temp.LineUchastokDataTable.Rows[i]["Visual"]		= ((LineParamClass)Lines[i]).Visual;
					temp.LineUchastokDataTable.Rows[i]["Opora1"]		= ((LineParamClass)Lines[i]).op1;
					temp.LineUchastokDataTable.Rows[i]["Opora2"]		= ((LineParamClass)Lines[i]).op2;
					temp.LineUchastokDataTable.Rows[i]["DeltaOpora"]	= ((LineParamClass)Lines[i]).delta;

					temp.LineUchastokDataTable.Rows[i]["Name_ng"]		= ((LineParamClass)Lines[i]).Name_ng;				
					temp.LineUchastokDataTable.Rows[i]["r_ng1"]			= ((LineParamClass)Lines[i]).zng1.Re;
					temp.LineUchastokDataTable.Rows[i]["x_ng1"]			= ((LineParamClass)Lines[i]).zng1.Im;
					temp.LineUchastokDataTable.Rows[i]["r_ng0"]			= ((LineParamClass)Lines[i]).zng0.Re;
					temp.LineUchastokDataTable.Rows[i]["x_ng0"]			= ((LineParamClass)Lines[i]).zng0.Im;

					// Each support pair becomes a new row linked through the Uchastok_Id value
					// that the new segment row holds. This method never sets that column, so the
					// link rests on the value the dataset gives the row when it is added, not on
					// an id stored in LineParamClass.
					for (int j = 0; j < ((LineParamClass)Lines[i]).Opory.Length; j++)
					{
						temp.OporaUchastokDataTable.Rows.Add();
						// Rows are only appended, so k is the index of the row just added.
						int k = temp.OporaUchastokDataTable.Rows.Count - 1;
						temp.OporaUchastokDataTable.Rows[k]["UchID"]		= temp.LineUchastokDataTable.Rows[i]["Uchastok_Id"].ToString();
						temp.OporaUchastokDataTable.Rows[k]["Op1"]			= ((LineParamClass)Lines[i]).Opory[j][0];
						temp.OporaUchastokDataTable.Rows[k]["Dlina1"]		= ((LineParamClass)Lines[i]).Opory[j][1];
					}
				}	
				// The true argument makes WriteXml also write the tables that are children of the
				// main table in the dataset.
				temp.MainLineDataTable.WriteXml(FileName, true);
			}
		}
		#endregion
	}
}
