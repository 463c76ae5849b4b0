using ComplexClass;

namespace OMP_Class
{
    /// <summary>
    /// This class holds one line section in memory, and its fields mirror the columns of
    /// LineUchastokDataTable. All complex values start at zero, so a new instance adds no impedance
    /// until it is filled in.
    /// </summary>
    public class LineParamClass
    {
        #region Параметры участка линии
        /// <summary>
        /// Параметры линии 
        /// </summary>
        public Complex zl1, zl0;

        public Complex bl1, bl0;

        /// <summary>
        /// Длина участка линии в км
        /// </summary>
        public double Dlina;

        /// <summary>
        /// Номер участка линии
        /// </summary>
        public int Num;

        /// <summary>
        /// Имя участка
        /// </summary>
        public string Name;

        /// <summary>
        /// 0 - основной участок линии
        /// 2 - начало линии
        /// 1 - конец линии
        /// </summary>
        public int LineType;

        /// <summary>
        /// Видим (1), не видим (0) - на схеме видем ли данный участок линии
        /// </summary>
        public int Visual;
        /// <summary>
        /// These are the section's end substation names. They start as "ПС1" and "ПС2", which
        /// differ from the table defaults "ПС 1" and "ПС 2".
        /// </summary>
        public string PS1, PS2; // Имена ПС, к которым относится участок (для заполнеия schrLine

        /// <summary>
        /// Имя нагрузки на данном уысатке
        /// </summary>
        public string Name_ng;
        /// <summary>
        /// Нулевая и прямая последовательности нагрузки в начале участка
        /// </summary>
        public Complex zng0, zng1;

        /// <summary>
        /// These are the section's first and last tower numbers as ints, default 1 and 2. The table
        /// keeps them as strings in Opora1 and Opora2.
        /// </summary>
        public int op1, op2;

        /// <summary>
        /// Дельта между опорами участка(чтобы не писать их в таблицу, т.к. опоры большие, а так просто будет храниться значение)
        /// </summary>
        public int delta;

        /// <summary>
        /// Массив с опорами
        /// </summary>
        public string[][] Opory;

        #endregion

        #region Конструктор
        
        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public LineParamClass()
        {
            //Обнуляем комплексы
            zl0 = new Complex(0, 0, true);
            zl1 = new Complex(0, 0, true);
            zng0 = new Complex(0, 0, true);
            zng1 = new Complex(0, 0, true);
            bl1 = new Complex(0, 0, true);
            bl0 = new Complex(0, 0, true);

            // A new section has zero length and number 0. LineType 0 marks it as a main section,
            // and Visual 1 makes it shown.
            Dlina = 0;
            Num = 0;
            Name = "Участок 1";
            Name_ng = "";
            LineType = 0;
            Visual = 1;
            PS1 = "ПС1";
            PS2 = "ПС2";

            op1 = 1;
            op2 = 2;

            // The default spacing of 200 matches the DeltaOpora column default. Opory starts
            // empty, as a loaded section with no towers has it.
            delta = 200;
            Opory = new string[0][];

        }
        #endregion
    }
}
