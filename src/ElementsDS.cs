/*
 * Holds catalogue rows in DataTables whose typed rows expose each column through a casting getter,
 * and loads them with adapters that build a provider-neutral connection from the "Elements"
 * connection-string entry. ImageTable is created with the DataSet and registered in its Tables.
 * FolderTable is built fresh by FolderTableAdapter.GetData and belongs to no DataSet. Each fill
 * runs one fixed SELECT on a connection of its own, and the selected column names match the
 * columns declared in the table constructors.
 */
using System;
using System.Collections;
using System.Configuration;
using System.Data;
using System.Data.Common;

namespace AdobePhotoElementsMetatagger
{
    /// <summary>
    /// Typed DataSet over the Elements catalogue: its pictures (ImageTable) and its tag tree
    /// (FolderTable).
    /// </summary>
    internal class ElementsDS : DataSet
    {
        /// <summary>
        /// Created with the DataSet and never replaced, so ImageTable always returns the same table
        /// the constructor added to Tables.
        /// </summary>
        ImageTableDataTable _imageTable = new ImageTableDataTable();

        internal ImageTableDataTable ImageTable
        {
            get { return _imageTable; }
        }

        public ElementsDS()
        {
            // Only ImageTable is registered here; FolderTableDataTable instances stay outside this
            // DataSet.
            Tables.Add(_imageTable);
        }

        internal class ImageTableDataTable : DataTable
        {
            public ImageTableDataTable() : base("ImageTable")
            {
                // These names must match ImageTableAdapter's SELECT, since DbDataAdapter.Fill maps
                // result columns to existing columns by name; no primary key is set, so filling
                // the same table twice appends a second copy of every row.
                Columns.Add("fImageOriginalFileName", typeof(string));
                Columns.Add("fImageOriginalFilePath", typeof(string));
                Columns.Add("fMediaFullPath", typeof(string));
                Columns.Add("fFolderInfoArray", typeof(byte[]));
            }

            /// <summary>
            /// DataTable itself is not enumerable, so this public method is what lets foreach walk
            /// the rows, as the tests do; the items are ImageTableRow objects because of
            /// NewRowFromBuilder.
            /// </summary>
            public IEnumerator GetEnumerator()
            {
                return Rows.GetEnumerator();
            }

            protected override Type GetRowType()
            {
                return typeof(ImageTableRow);
            }

            /// <summary>
            /// Overriding both GetRowType and NewRowFromBuilder makes NewRow and DbDataAdapter.Fill
            /// create ImageTableRow instances, so casting a row taken from Rows to ImageTableRow
            /// succeeds.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new ImageTableRow(builder);
            }
        }

        internal class ImageTableRow : DataRow
        {
            internal ImageTableRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// Each getter casts the stored object directly, so a column holding DBNull throws
            /// InvalidCastException instead of returning null.
            /// </summary>
            public string fImageOriginalFileName
            {
                get { return (string)this["fImageOriginalFileName"]; }
            }

            public string fImageOriginalFilePath
            {
                get { return (string)this["fImageOriginalFilePath"]; }
            }

            public string fMediaFullPath
            {
                get { return (string)this["fMediaFullPath"]; }
            }

            /// <summary>
            /// The picture's tag ids: 100 little-endian 32-bit integers, a 0 ending the list.
            /// </summary>
            public byte[] fFolderInfoArray
            {
                get { return (byte[])this["fFolderInfoArray"]; }
            }
        }

        internal class FolderTableDataTable : DataTable
        {
            public FolderTableDataTable() : base("FolderTable")
            {
                Columns.Add("fFolderId", typeof(int));
                Columns.Add("fFolderName", typeof(string));
                Columns.Add("fParentFolderId", typeof(int));
            }

            protected override Type GetRowType()
            {
                return typeof(FolderTableRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new FolderTableRow(builder);
            }
        }

        internal class FolderTableRow : DataRow
        {
            internal FolderTableRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int fFolderId
            {
                get { return (int)this["fFolderId"]; }
            }

            public string fFolderName
            {
                get { return (string)this["fFolderName"]; }
            }

            /// <summary>
            /// 0 for a root tag.
            /// </summary>
            public int fParentFolderId
            {
                get { return (int)this["fParentFolderId"]; }
            }
        }
    }
}

namespace AdobePhotoElementsMetatagger.ElementsDSTableAdapters
{
    /// <summary>
    /// Fills tables from the catalogue named by the "Elements" entry in App.config, through that
    /// entry's provider: OleDb for the real Jet catalogue, SQLite for the stand-in.
    /// </summary>
    internal abstract class ElementsTableAdapter
    {
        /// <summary>
        /// Returns the number of rows Fill added. The "Elements" entry must exist and its provider
        /// must be registered with DbProviderFactories. The connection reaches the adapter closed;
        /// Fill opens it for the query and closes it again, and the using blocks dispose both
        /// objects even when the query fails.
        /// </summary>
        protected int FillTable(DataTable dataTable, string selectText)
        {
            ConnectionStringSettings entry = ConfigurationManager.ConnectionStrings["Elements"];
            DbProviderFactory factory = DbProviderFactories.GetFactory(entry.ProviderName);
            using (DbConnection connection = factory.CreateConnection())
            using (DbDataAdapter adapter = factory.CreateDataAdapter())
            {
                connection.ConnectionString = entry.ConnectionString;
                adapter.SelectCommand = connection.CreateCommand();
                adapter.SelectCommand.CommandText = selectText;
                return adapter.Fill(dataTable);
            }
        }
    }

    internal class ImageTableAdapter : ElementsTableAdapter
    {
        /// <summary>
        /// The caller supplies the table, such as ElementsDS.ImageTable, so the rows land inside
        /// that DataSet.
        /// </summary>
        public int Fill(ElementsDS.ImageTableDataTable dataTable)
        {
            return FillTable(dataTable, "SELECT fImageOriginalFileName, fImageOriginalFilePath, fMediaFullPath, fFolderInfoArray FROM ImageTable");
        }
    }

    internal class FolderTableAdapter : ElementsTableAdapter
    {
        /// <summary>
        /// Builds a new table on each call and drops the row count, so every call reads the
        /// catalogue again.
        /// </summary>
        public ElementsDS.FolderTableDataTable GetData()
        {
            ElementsDS.FolderTableDataTable dataTable = new ElementsDS.FolderTableDataTable();
            FillTable(dataTable, "SELECT fFolderId, fFolderName, fParentFolderId FROM FolderTable");
            return dataTable;
        }
    }
}
