/*
 * Builds a DataSet with one table, OporaUchastokDataTable. Its rows carry an auto-numbered key, a
 * string Op1, a double Dlina1 and an integer UchID, all mapped as XML attributes.
 */
using System;
using System.Data;

namespace Data
{
    public class OporaDataSet : DataSet
    {
        public DataTable OporaUchastokDataTable;
        
        public OporaDataSet()
        {
            OporaUchastokDataTable = new DataTable();
            OporaUchastokDataTable.TableName = "OporaUchastokDataTable";

            // Key column numbered 1, 2, 3 and so on for successive new rows; it is required and
            // unique.
            DataColumn dc = new DataColumn("OporaUchastok_Id",
     typeof(Int32),"", System.Data.MappingType.Attribute);
            dc.AutoIncrement = true;
            dc.AllowDBNull = false;
            dc.AutoIncrementSeed = 1;
            dc.AutoIncrementStep = 1;
            dc.Unique = true;
            OporaUchastokDataTable.Columns.Add(dc);
            DataColumn dc1 = new DataColumn("Op1", typeof(string), "", System.Data.MappingType.Attribute);
            dc1.DefaultValue = "1";
            OporaUchastokDataTable.Columns.Add(dc1);
            // The string default "0" is converted to the double 0.0, and UchID below gets the
            // integer 0 the same way.
            DataColumn dc2 = new DataColumn("Dlina1", typeof(double), "", System.Data.MappingType.Attribute);
            dc2.DefaultValue = "0";
            OporaUchastokDataTable.Columns.Add(dc2);
            DataColumn dc3 = new DataColumn("UchID", typeof(Int32), "", System.Data.MappingType.Attribute);
            dc3.DefaultValue = "0";
            OporaUchastokDataTable.Columns.Add(dc3);
            
            Tables.Add(OporaUchastokDataTable);

        }


    }
}
