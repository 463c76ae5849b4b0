/*
 * Builds an in-memory ADO.NET DataSet named OporaClassDataSet holding one table, OporaDataTable.
 * The table has an auto-numbered integer key, integer Type and U columns, a string Name, and seven
 * double columns X1 to X7. All columns are created in the constructor and use
 * MappingType.Attribute, so XML written from the set stores each value as an attribute of the row
 * element.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
namespace Data 
{
    public class OporaClassDataSet : DataSet
    {
        /// <summary>
        /// Public reference to the same table that is added to Tables, so callers can reach it
        /// without looking it up by name.
        /// </summary>
        public DataTable OporaDataTable;
        public OporaClassDataSet()
        {
            DataSetName = "OporaClassDataSet";
            OporaDataTable = new DataTable();
            OporaDataTable.TableName = "OporaDataTable";
            // Key column: the first new row gets 1 and the next gets 2. Unique and AllowDBNull
            // false reject duplicate or null ids.
            DataColumn dc1 = new DataColumn("Id", System.Type.GetType("System.Int32"), "", System.Data.MappingType.Attribute);
            dc1.AutoIncrement = true;
            dc1.Unique = true;
            dc1.AllowDBNull = false;
            dc1.AutoIncrementSeed = 1;
            dc1.AutoIncrementStep = 1;
            OporaDataTable.Columns.Add(dc1);

            DataColumn dcObTypeId = new DataColumn("Type", System.Type.GetType("System.Int32"), "", System.Data.MappingType.Attribute);
            dcObTypeId.DefaultValue = 0;
            OporaDataTable.Columns.Add(dcObTypeId);

            // The integer default 0 is converted to the column's string type, so a new row gets
            // the text "0" as its Name.
            DataColumn dcName = new DataColumn("Name", System.Type.GetType("System.String"), "", System.Data.MappingType.Attribute);
            dcName.DefaultValue = 0;
            OporaDataTable.Columns.Add(dcName);
            DataColumn dcU = new DataColumn("U", System.Type.GetType("System.Int32"), "", System.Data.MappingType.Attribute);
            dcU.DefaultValue = 0;
            OporaDataTable.Columns.Add(dcU);
            // X1 through X7 each default to 0, converted to 0.0 for the double type, so unset
            // values in a new row are 0.0 rather than DBNull.
            DataColumn dcX1 = new DataColumn("X1", System.Type.GetType("System.Double"), "", System.Data.MappingType.Attribute);
            dcX1.DefaultValue = 0;
            OporaDataTable.Columns.Add(dcX1);  
            DataColumn dcX2 = new DataColumn("X2", System.Type.GetType("System.Double"), "", System.Data.MappingType.Attribute);
            dcX2.DefaultValue = 0;
            OporaDataTable.Columns.Add(dcX2);
            DataColumn dcX3 = new DataColumn("X3", System.Type.GetType("System.Double"), "", System.Data.MappingType.Attribute);
            dcX3.DefaultValue = 0;
            OporaDataTable.Columns.Add(dcX3);
            DataColumn dcX4 = new DataColumn("X4", System.Type.GetType("System.Double"), "", System.Data.MappingType.Attribute);
            dcX4.DefaultValue = 0;
            OporaDataTable.Columns.Add(dcX4);
            DataColumn dcX5 = new DataColumn("X5", System.Type.GetType("System.Double"), "", System.Data.MappingType.Attribute);
            dcX5.DefaultValue = 0;
            OporaDataTable.Columns.Add(dcX5);
            DataColumn dcX6 = new DataColumn("X6", System.Type.GetType("System.Double"), "", System.Data.MappingType.Attribute);
            dcX6.DefaultValue = 0;
            OporaDataTable.Columns.Add(dcX6);
            DataColumn dcX7 = new DataColumn("X7", System.Type.GetType("System.Double"), "", System.Data.MappingType.Attribute);
            dcX7.DefaultValue = 0;
            OporaDataTable.Columns.Add(dcX7);

            // Registers the finished table in the set.
            Tables.Add(OporaDataTable);


            
    }

    }

}
