using System.IO;
using ComplexClass;
using OMP_Class;
using Xunit;

namespace Tests
{
    /// <summary>The line description file: MainLineClass.SaveXML and its readers.</summary>
    public class LineFileTests
    {
        [Fact]
        public void SavedLineReadsBackTheSame()
        {
            string dir = Osc.TempDir();
            string file = Osc.TapLine(dir);
            MainLineClass line = new MainLineClass(file);
            ((LineParamClass)line.Lines[2]).Opory = new[] { new[] { "12", "0,25" }, new[] { "13", "0,5" } };
            line.SysLeft.Name = "ПС А";
            line.Ua = 2;
            line.Ub = 0;
            line.Uc = 1;
            line.Ia = 5;
            line.Ib = 3;
            line.Ic = 4;
            line.SaveXML(file);

            MainLineClass back = new MainLineClass(file);
            Assert.Equal("ПС А", back.SysLeft.Name);
            Assert.Equal(new[] { 2, 0, 1, 5, 3, 4 }, new[] { back.Ua, back.Ub, back.Uc, back.Ia, back.Ib, back.Ic });
            Assert.Equal(3, back.Lines.Count);
            LineParamClass tap = (LineParamClass)back.Lines[1], end = (LineParamClass)back.Lines[2];
            Assert.Equal(new[] { 0, 2, 0 }, new[] { ((LineParamClass)back.Lines[0]).LineType, tap.LineType, end.LineType });
            Assert.Equal(400, tap.zng1.Re);
            Assert.Equal(1e6, tap.zng0.Im);
            Assert.Empty(tap.Opory);
            Assert.Equal(new[] { "13", "0,5" }, end.Opory[1]);
            // the relations: the line holds its sections, each section its own towers
            LineDataSet rows = new LineDataSet();
            rows.MainLineDataTable.ReadXml(file);
            Assert.Equal(3, rows.MainLineDataTable.Rows[0].GetChildRows("MainLineDataTable").Length);
            Assert.Equal(2, rows.LineUchastokDataTable.Rows[2].GetChildRows("LineUchastokDataTable").Length);
            rows.LineUchastokDataTable.Rows[0].Delete();
            Assert.Equal(2, rows.OporaUchastokDataTable.Select().Length);

            OmpClass omp = new OmpClass(file, null, false);
            Assert.Equal(new[] { 20.0, 10, 30 }, System.Array.ConvertAll(omp.Line, l => l.Dlina));
            Assert.Equal(2, omp.Line[1].LineType);
            Assert.Equal(0.4, omp.Line[2].zl1.Im);
            Assert.Equal(1.2, omp.Line[0].zl0.Im);
            Assert.Equal(10, omp.SysLeft.z1.Im);
            Assert.Equal(30, omp.SysRight.z0.Im);

            // a new line saves too, and reads back with its defaults
            new MainLineClass().SaveXML(file);
            MainLineClass fresh = new MainLineClass(file);
            Assert.Single(fresh.Lines);
            Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, new[] { fresh.Ua, fresh.Ub, fresh.Uc, fresh.Ia, fresh.Ib, fresh.Ic });
        }

        [Fact]
        public void EmptyNameOrMissingFileGivesNothing()
        {
            string dir = Osc.TempDir();
            string cwd = Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(dir);
            try
            {
                new MainLineClass().SaveXML("");
            }
            finally
            {
                Directory.SetCurrentDirectory(cwd);
            }
            Assert.Empty(Directory.GetFileSystemEntries(dir));
            Assert.Null(new OmpClass(Path.Combine(dir, "none.xml"), null, false).Line);
        }
    }
}
