/*
 * Loads the configuration of one oscillogram record into public fields: station and recorder
 * identifiers, channel counts, sampling frequency, timestamps, per-channel scale data in
 * AnalogChannel, and three optional integers that stay -1 when absent. The file constructor picks
 * one of two paths by file name. A file named locatlin.dat is read as key=value text through
 * GetParamLine. Any other file is read as comma-separated channel configuration, by
 * ReadCaptionFromComtrade and then ReadAnalogFromComtrade. Every reader first loads all lines into
 * the shared collection sc, which the helpers then index, and numeric fields are split by
 * ReadParam (commas) or ReadParam2 (single spaces).
 */
using System;
using System.IO;
using System.Collections.Specialized;



namespace OMP_Class
{
	/// <summary>
	/// Summary description for OscConfClass.
	/// </summary>
	public class OscConfClass
	{
        public string FileName;
        public string RealOscFileName;
        public string TimeOsc;
        BinaryReader br;
        /// <summary>
        /// The reader and the line list are fields rather than locals. sc keeps the lines of the
        /// last file read, and the helpers below index it directly, so it must be filled before
        /// they run.
        /// </summary>
        StreamReader sr;
        StringCollection sc;

        public string Name;//идентификатор станции
        public string ID;//идентификатор регистратора
        public int AnalogNum;//количество аналоговых каналов
        public int DiscretNum;//количество дискретных каналов
        public int f_scan;//введенная частота дискретизации Гц
        public int n_line;//число линий
        public DateTime FirstLine;//время первой линии
        public DateTime StartLine;//время операции
        public DateTime StartOsc; //время начала осциллограммы

        /// <summary>
        /// Assigned only from three space-separated integers in ReadConfig or ReadConfigByName;
        /// they stay -1 when the source has no such line.
        /// </summary>
        public int ARTimeP;
        public int KZTypeP;
        public int KZPhazeP;

        public string LineFileName;

        /// <summary>
        /// One entry per analog channel: the comma-separated path sizes it to AnalogNum, while the
        /// text paths always allocate 8 slots.
        /// </summary>
        public AnalogConfClass[] AnalogChannel;

        public PrisConfClass Pris;

        /// <summary>
        /// Builds an empty record: with AnalogNum 0 the channel array has length 0 and the loop
        /// body never runs, while f_scan still defaults to 1000.
        /// </summary>
        public OscConfClass()
        {
            LineFileName = "";
            RealOscFileName = "";
            TimeOsc = "";
            Name = "";
            ID = "";
            AnalogNum = 0;
            DiscretNum = 0;
            f_scan = 1000;
            n_line = 0;
            FirstLine = new DateTime();
            StartLine = new DateTime();
            Pris = new PrisConfClass();

            ARTimeP = -1;
            KZPhazeP = -1;
            KZTypeP = -1;

            AnalogChannel = new AnalogConfClass[AnalogNum];
            for (int i = 0; i < AnalogNum; i++)
            {
                AnalogChannel[i] = new AnalogConfClass();
            }

        }


		/// <summary>
		/// Dispatches on the bare file name, compared case-sensitively with ==, so a differently
		/// cased locatlin.dat takes the comma-separated branch.
		/// </summary>
		public OscConfClass(string fn)
		{
            FileName = fn;
            Pris = new PrisConfClass();

            if(Path.GetFileName(FileName)=="locatlin.dat")
            {
                LineFileName = "";
                RealOscFileName = "";
                TimeOsc = "";
                Name = "";
                ID = "";
                // The creation loop in ReadConfigByName runs to AnalogNum, so this 8 makes all
                // eight channel objects exist before MoveParam2 writes to slots up to 6.
                AnalogNum = 8;
                DiscretNum = 0;
                f_scan = 1000;
                n_line = 0;
                FirstLine = new DateTime();
                StartLine = new DateTime();
                Pris = new PrisConfClass();
                Pris.Ua = 1;
                Pris.Ub = 2;
                Pris.Uc = 3;
                Pris.Ia = 5;
                Pris.Ib = 6;
                Pris.Ic = 7;
                ARTimeP = -1;
                KZPhazeP = -1;
                KZTypeP = -1;

                ReadConfigByName();
            }
            else
            {
                // In this branch the configuration file itself is recorded as the oscillogram file
                // name, and LineFileName is not assigned.
                RealOscFileName = FileName;
                ReadFromComtrade();
            }
		}

        void ReadConfig()
        {
            sr = new StreamReader(FileName, System.Text.Encoding.GetEncoding(1251));
            sc = new StringCollection();
            string s;
            while((s=sr.ReadLine())!=null)
            {
                sc.Add(s);
            }
            sr.Close();

            // Skips 8 leading characters and drops 2 trailing ones, since Length-10 equals
            // Length-8-2; a line shorter than 10 characters throws.
            LineFileName = sc[1].Substring(8,sc[1].Length-10);


            AnalogChannel = new AnalogConfClass[8];
            // MoveParam below writes to slots 0, 1, 2, 4, 5 and 6, so AnalogNum must be at least 7
            // here for those slots to hold objects.
            for (int i = 0; i < AnalogNum; i++)
            {
                AnalogChannel[i] = new AnalogConfClass();
            }
            MoveParam(sc[4],0,1,"Ua","A","кВ");
            MoveParam(sc[4],2,3,"Ub","B","кВ");
            MoveParam(sc[4],4,5,"Uc","C","кВ");
            MoveParam(sc[4],8,9,"Ia","A","A");
            MoveParam(sc[4],10,11,"Ib","B","A");
            MoveParam(sc[4],12,13,"Ic","C","A");

            // Takes the text after the 9th character; DateTransform then parses it by fixed
            // offsets.
            TimeOsc = sc[8].Substring(9,sc[8].Length-9);
            RealOscFileName = sc[10].Substring(9,sc[10].Length-9);

            DateTransform();
            
            // The three-integer line is read only when the file has exactly 13 lines; with any
            // other count the fields keep -1.
            if (sc.Count==13)
            {
                s = "";
                // Same normalization as MoveParam: points become commas, leading spaces are
                // dropped and each run of spaces collapses to one, so ReadParam2 can count fields
                // by single spaces.
                for (int i=0;i<sc[12].Length;i++)
                {
                    switch (sc[12][i].ToString())
                    {
                        case ".":
                            s+=",";
                            break;
                        case " ":

                            if (i > 0)
                            {
                                if (sc[12][i - 1].ToString() != " ")
                                {
                                    s += " ";
                                }
                            }
                            break;
                        default:
                            s += sc[12][i].ToString();
                            break;
                    }
                }
                // Drops the first 13 characters of the normalized line before splitting it into
                // fields.
                string s2 = s.Substring(13,s.Length-13);
                
                // Fields 0, 1 and 2 of the remainder; Convert.ToInt32 throws if a field is empty
                // or not an integer.
                ARTimeP=Convert.ToInt32(ReadParam2(s2,0).ToString());
                KZTypeP = Convert.ToInt32(ReadParam2(s2, 1).ToString());
                KZPhazeP = Convert.ToInt32(ReadParam2(s2, 2).ToString());


            }

        }

        /// <summary>
        /// Returns the value of the first line that starts with ParamName. If text follows the name
        /// on that line, the rest is the value, e.g. the line "FileName=rec01" with ParamName
        /// "FileName=" gives "rec01". If the line is just the name, the next line is the value. No
        /// match returns an empty string.
        /// </summary>
        string GetParamLine(StringCollection scx,string ParamName)
        {
            string res = "";
            string tmp = "";

            for (int i=0;i<scx.Count;i++)
            {
                // Lines shorter than the name cannot match and are skipped before Substring, which
                // would throw on them.
                if (sc[i].Length >= ParamName.Length)
                {
                    tmp = sc[i].Substring(0, ParamName.Length);

                    if (tmp == ParamName)
                    {
                        if (sc[i].Length > ParamName.Length)
                        {
                            res = sc[i].Substring(ParamName.Length, sc[i].Length - ParamName.Length);
                            break;
                        }
                        else
                        {
                            // A bare name on the last line has no following line, so the search
                            // moves on. An empty next line gives an empty value.
                            if (i + 1 >= sc.Count) continue;
                            string s = sc[i + 1].Length > 0 ? sc[i + 1][0].ToString() : "";
                            // A following line that starts with ';' is not taken, and the search
                            // continues with later lines.
                            if (s != ";")
                            {
                                res = sc[i + 1];
                                break;
                            }
                        }     

                    }
                }


            }

            return res;


        }

        /// <summary>
        /// Produces the same fields as ReadConfig but finds them by key through GetParamLine, so
        /// line order in the file does not matter: FileSRC=, ScaleK=, DateTime=, FileName= and the
        /// optional CurrentPoint=. Missing FileSRC, ScaleK or DateTime values make the steps below
        /// throw.
        /// </summary>
        void ReadConfigByName()
        {
            sr = new StreamReader(FileName, System.Text.Encoding.GetEncoding(1251));
            sc = new StringCollection();
            string s;
            while((s=sr.ReadLine())!=null)
            {
                sc.Add(s);
            }
            sr.Close();

            string ss = GetParamLine(sc,"FileSRC=");
            // Drops the last two characters of the value; a value shorter than 2 characters
            // throws.
            LineFileName = ss.Substring(0,ss.Length-2);


            // Allocates eight slots, but only the first AnalogNum get objects; the constructor
            // sets AnalogNum to 8 before calling this.
            AnalogChannel = new AnalogConfClass[8];
            for (int i = 0; i < AnalogNum; i++)
            {
                AnalogChannel[i] = new AnalogConfClass();
            }
// берем 3 напряжения
            ss = GetParamLine(sc,"ScaleK=");
            string s2 = "";
            // Normalizes the scale line: points become commas, leading spaces are dropped and runs
            // of spaces shrink to one, e.g. "  1.5   20" becomes "1,5 20".
            for (int i = 0; i < ss.Length; i++)
            {
                switch (ss[i].ToString())
                {
                    case ".":
                        s2 += ",";
                        break;
                    case " ":

                        if (i > 0)
                        {
                            if (ss[i - 1].ToString() != " ")
                            {
                                s2 += " ";
                            }
                        }
                        break;
                    default:
                        s2 += ss[i].ToString();
                        break;
                }
            }
            
            // The pairs (0,1), (2,3), (4,5), (8,9), (10,11) and (12,13) fill channel slots 0, 1,
            // 2, 4, 5 and 6 through pos1/2, so slots 3 and 7 keep their defaults.
            MoveParam2(s2,0,1,"Ua","A","кВ");
            MoveParam2(s2,2,3,"Ub","B","кВ");
            MoveParam2(s2,4,5,"Uc","C","кВ");
            MoveParam2(s2,8,9,"Ia","A","A");
            MoveParam2(s2,10,11,"Ib","B","A");
            MoveParam2(s2,12,13,"Ic","C","A");

            TimeOsc = GetParamLine(sc,"DateTime=");
            RealOscFileName = GetParamLine(sc,"FileName=");

            // Must follow the DateTime= read, because DateTransform parses TimeOsc and then
            // rewrites it.
            DateTransform();

            // Optional key: an empty value leaves ARTimeP, KZTypeP and KZPhazeP at -1.
            ss = GetParamLine(sc,"CurrentPoint=");
            if (ss!="")
            {
                s2 = "";
                for (int i=0;i<ss.Length;i++)
                {
                    switch (ss[i].ToString())
                    {
                        case ".":
                            s2+=",";
                            break;
                        case " ":

                            if (i > 0)
                            {
                                if (ss[i - 1].ToString() != " ")
                                {
                                    s2 += " ";
                                }
                            }
                            break;
                        default:
                            s2 += ss[i].ToString();
                            break;
                    }
                }
                
                ARTimeP=Convert.ToInt32(ReadParam2(s2,0).ToString());
                KZTypeP = Convert.ToInt32(ReadParam2(s2, 1).ToString());
                KZPhazeP = Convert.ToInt32(ReadParam2(s2, 2).ToString());


            }
        }


        /// <summary>
        /// Reads with code page 866, where the text paths use 1251. ReadCaptionFromComtrade must
        /// run first, because ReadAnalogFromComtrade sizes and indexes the array by the AnalogNum
        /// it sets.
        /// </summary>
        void ReadFromComtrade()
        {
            sr = new StreamReader(FileName, System.Text.Encoding.GetEncoding(866));
            sc = new StringCollection();
            string s;
            while((s=sr.ReadLine())!=null)
            {
                sc.Add(s);
            }
            sr.Close();
            ReadCaptionFromComtrade();
            ReadAnalogFromComtrade();
        }
        /// <summary>
        /// Returns the pos-th comma-separated field, zero-based and untrimmed. It counts the commas
        /// seen so far, copies characters only while that count equals pos, and stops at the next
        /// comma. E.g. "5,Ua,A,,kV" gives "kV" for pos 4, "" for pos 3, and "" for pos 9 because
        /// the line has fewer fields.
        /// </summary>
        string ReadParam(string line,int pos)
        {
            string res="";

            int ipos = 0;

            for (int i = 0; i < line.Length; i++)
            {
                if (ipos == pos)
                {
                    if (line[i].ToString() == ",")
                    {
                        break;
                    }
                    else
                    {
                        res += line[i].ToString();
                    }
                }
                if (line[i].ToString() == ",")
                {
                    ipos++;
                }
               
            }

            return res;
        }
        /// <summary>
        /// Uses the same counting as ReadParam with a single space as the separator, so the input
        /// must be normalized first or runs of spaces create empty fields; e.g. "1,5 20" with pos 1
        /// gives "20".
        /// </summary>
        string ReadParam2(string line,int pos)
        {
            string res="";

            int ipos = 0;

            for (int i = 0; i < line.Length; i++)
            {
                if (ipos == pos)
                {
                    if (line[i].ToString() == " ")
                    {
                        break;
                    }
                    else
                    {
                        res += line[i].ToString();
                    }
                }
                if (line[i].ToString() == " ")
                {
                    ipos++;
                }

            }

            return res;
        }
        
        void ReadCaptionFromComtrade()
        {
            Name=ReadParam(sc[0],0);
            ID=ReadParam(sc[0],1);
            
            string s = ReadParam(sc[1],1);
            AnalogNum=Convert.ToInt32(s.Substring(0,s.Length-1));
            s=ReadParam(sc[1],2);
            DiscretNum=Convert.ToInt32(s.Substring(0,s.Length-1));

            // The offset 2+AnalogNum+DiscretNum+2 skips two lines after the channel lines, e.g.
            // with 8 analog and 16 discrete channels it reads sc[28]. Field 0 becomes f_scan and
            // field 1 becomes n_line.
            f_scan = Convert.ToInt32(ReadParam(sc[2 + AnalogNum + DiscretNum + 2], 0));

            n_line=Convert.ToInt32(ReadParam(sc[2+AnalogNum+DiscretNum+2],1));

            // The date field is cut at fixed positions as mm, dd and yyyy at offsets 0, 3 and 6.
            // The time field is cut as hh, mi and ss at 0, 3 and 6, with six fraction digits at 9;
            // e.g. a fraction of "123456" gives 123456/1000 = 123 ms by integer division.
            s=ReadParam(sc[2+AnalogNum+DiscretNum+3],0);
            int mm=Convert.ToInt32(s.Substring(0,2));
            int dd=Convert.ToInt32(s.Substring(3,2));
            int yyyy=Convert.ToInt32(s.Substring(6,4));
            s=ReadParam(sc[2+AnalogNum+DiscretNum+3],1);
            int hh=Convert.ToInt32(s.Substring(0,2));
            int mi=Convert.ToInt32(s.Substring(3,2));
            int ss=Convert.ToInt32(s.Substring(6,2));
            int ms=Convert.ToInt32(s.Substring(9,6))/1000;

            FirstLine=new DateTime(yyyy,mm,dd,hh,mi,ss,ms);
        
            // The next line, parsed with the same layout, gives StartLine.
            s=ReadParam(sc[2+AnalogNum+DiscretNum+4],0);
            mm=Convert.ToInt32(s.Substring(0,2));
            dd=Convert.ToInt32(s.Substring(3,2));
            yyyy=Convert.ToInt32(s.Substring(6,4));
            s=ReadParam(sc[2+AnalogNum+DiscretNum+4],1);
            hh=Convert.ToInt32(s.Substring(0,2));
            mi=Convert.ToInt32(s.Substring(3,2));
            ss=Convert.ToInt32(s.Substring(6,2));
            ms=Convert.ToInt32(s.Substring(9,6))/1000;

            StartLine=new DateTime(yyyy,mm,dd,hh,mi,ss,ms);

        }
        /// <summary>
        /// Line i+2 describes channel i. Field 3 is skipped; fields 5 and 6 go to mst and delta,
        /// field 7 is rescaled into deltaFi, and fields 8 and 9 go to MIN and MAX.
        /// </summary>
        void ReadAnalogFromComtrade()
        {
            AnalogChannel = new AnalogConfClass[AnalogNum];
            string s="";

            for (int i=0;i<AnalogNum;i++)
            {
                AnalogChannel[i]=new AnalogConfClass();
                AnalogChannel[i].Num=Convert.ToInt32(ReadParam(sc[i+2],0));
                AnalogChannel[i].Name=ReadParam(sc[i+2],1);
                AnalogChannel[i].Phaze=ReadParam(sc[i+2],2);
                AnalogChannel[i].EdIzmer=ReadParam(sc[i+2],4);
                s=ReadParam(sc[i+2],5);
                s = s.Replace(".", ",");
                AnalogChannel[i].mst=Convert.ToDouble(s);
                s=ReadParam(sc[i+2],6);
                s = s.Replace(".", ",");
                AnalogChannel[i].delta=Convert.ToDouble(s);
                s=ReadParam(sc[i+2],7);
                s = s.Replace(".", ",");
                // Divides by 1000, then by 10, then multiplies by 180: a field of 100 gives
                // 100/1000/10*180 = 1.8.
                AnalogChannel[i].deltaFi = Convert.ToDouble(s) / 1000 / 10 * 180.0;
                AnalogChannel[i].MIN=Convert.ToInt32(ReadParam(sc[i+2],8));
                AnalogChannel[i].MAX=Convert.ToInt32(ReadParam(sc[i+2],9));
            }
        }

        /// <summary>
        /// Normalizes the raw line itself, turning points into commas and collapsing spaces, then
        /// fills one channel from fields pos1 and pos2. The slot is pos1/2, so pos1 values 0, 2, 4,
        /// 8, 10 and 12 map to slots 0, 1, 2, 4, 5 and 6. The pos1 field times 1000 goes to mst,
        /// e.g. "0,35" gives 350, and the pos2 field goes unscaled to deltaFi.
        /// </summary>
        void MoveParam(string ss,int pos1,int pos2,string Name,string Phaze,string EdIzmer)
        {
            string s = "";
            for (int i=0;i<ss.Length;i++)
            {
                switch (ss[i].ToString())
                {
                    case ".":
                        s+=",";
                        break;
                    case " ":

                        if (i > 0)
                        {
                            if (ss[i - 1].ToString() != " ")
                            {
                                s += " ";
                            }
                        }
                        break;
                    default:
                        s += ss[i].ToString();
                        break;
                }
            }
            string s1;
            s1 = ReadParam2(s,pos1);
            AnalogChannel[pos1 / 2].mst=Convert.ToDouble(s1)*1000;
            s1= ReadParam2(s,pos2);
            AnalogChannel[pos1 / 2].deltaFi=Convert.ToDouble(s1);
            AnalogChannel[pos1 / 2].Name=Name;
            AnalogChannel[pos1 / 2].Phaze=Phaze;
            AnalogChannel[pos1 / 2].EdIzmer = EdIzmer;
        }
        /// <summary>
        /// Works like MoveParam but expects s to be normalized already by the caller, as
        /// ReadConfigByName does.
        /// </summary>
        void MoveParam2(string s,int pos1,int pos2,string Name,string Phaze,string EdIzmer)
        {
            string s1;
            s1 = ReadParam2(s,pos1);
            AnalogChannel[pos1 / 2].mst=Convert.ToDouble(s1)*1000;
            s1= ReadParam2(s,pos2);
            AnalogChannel[pos1 / 2].deltaFi=Convert.ToDouble(s1);
            AnalogChannel[pos1 / 2].Name=Name;
            AnalogChannel[pos1 / 2].Phaze=Phaze;
            AnalogChannel[pos1 / 2].EdIzmer=EdIzmer;
        }

        /// <summary>
        /// Parses TimeOsc at fixed offsets: dd at 0, mm at 3, a two-digit year at 6 with 2000
        /// added, hh at 9, mi at 12, ss at 15 and three millisecond digits at 18. It sets StartOsc
        /// from these, then rewrites TimeOsc in the current culture's short date and long time
        /// formats. The string must be at least 21 characters long.
        /// </summary>
        void DateTransform()
        {
            string s = TimeOsc.Substring(6, 2);
            int yyyy = 2000 + Convert.ToInt32(s);
            s = TimeOsc.Substring(3, 2);
            int mm = Convert.ToInt32(s);
            s = TimeOsc.Substring(0, 2);
            int dd = Convert.ToInt32(s);
            s = TimeOsc.Substring(9, 2);
            int hh = Convert.ToInt32(s);
            s = TimeOsc.Substring(12, 2);
            int mi = Convert.ToInt32(s);
            s = TimeOsc.Substring(15, 2);
            int ss = Convert.ToInt32(s);
            s = TimeOsc.Substring(18, 3);
            int ms = Convert.ToInt32(s);
            StartOsc = new DateTime(yyyy, mm, dd, hh, mi, ss, ms);
            // Pads the milliseconds to three digits: 45 gives ".045" and 7 gives ".007", while
            // values of 100 or more are appended as they are.
            if (StartOsc.Millisecond > 99)
            {
                TimeOsc = StartOsc.ToShortDateString() + " " + StartOsc.ToLongTimeString() + "." + StartOsc.Millisecond.ToString();
            }
            else
            {
                if (StartOsc.Millisecond > 9)
                {
                    TimeOsc = StartOsc.ToShortDateString() + " " + StartOsc.ToLongTimeString() + ".0" + StartOsc.Millisecond.ToString();

                }
                else
                {
                    TimeOsc = StartOsc.ToShortDateString() + " " + StartOsc.ToLongTimeString() + ".00" + StartOsc.Millisecond.ToString();
                }
            }
        }
    }


    /// <summary>
    /// Six integer settings whose defaults are 1, 2, 3 and 5, 6, 7, the same values the
    /// locatlin.dat branch assigns again.
    /// </summary>
    public class PrisConfClass
    {
        public int Ua;
        public int Ub;
        public int Uc;
        public int Ia;
        public int Ib;
        public int Ic;
        public PrisConfClass()
        {
            Ua = 1;
            Ub = 2;
            Uc = 3;
            Ia = 5;
            Ib = 6;
            Ic = 7;
        }

    }
}
