/*
 * Defines a DataSet with one table whose rows hold an auto-numbered Id, a string Type and three
 * doubles F, R0 and D; the constructor builds and registers the table, and the public field
 * exposes it.
 */
using System;
using System.Data;

namespace Data
{
    public class ProvodClassDataSet : DataSet
    {
        public DataTable ProvodDataTable;

        public ProvodClassDataSet()
        {
            DataSetName = "ProvodClassDataSet";
            ProvodDataTable = new DataTable();
            ProvodDataTable.TableName = "ProvodDataTable";

            // Ids start at 1 and rise by 1 for each added row; Attribute mapping writes each
            // column as an XML attribute of its row element.
            var id = new DataColumn("Id", System.Type.GetType("System.Int32"), "", MappingType.Attribute);
            id.AutoIncrement = true;
            id.Unique = true;
            id.AllowDBNull = false;
            id.AutoIncrementSeed = 1;
            id.AutoIncrementStep = 1;
            ProvodDataTable.Columns.Add(id);

            var type = new DataColumn("Type", System.Type.GetType("System.String"), "", MappingType.Attribute);
            type.DefaultValue = 0;
            ProvodDataTable.Columns.Add(type);

            // A default of 0 means new rows that omit F, R0 or D get 0 rather than DBNull.
            var f = new DataColumn("F", System.Type.GetType("System.Double"), "", MappingType.Attribute);
            f.DefaultValue = 0;
            ProvodDataTable.Columns.Add(f);

            var r0 = new DataColumn("R0", System.Type.GetType("System.Double"), "", MappingType.Attribute);
            r0.DefaultValue = 0;
            ProvodDataTable.Columns.Add(r0);

            var d = new DataColumn("D", System.Type.GetType("System.Double"), "", MappingType.Attribute);
            d.DefaultValue = 0;
            ProvodDataTable.Columns.Add(d);

            Tables.Add(ProvodDataTable);
        }
    }
}
