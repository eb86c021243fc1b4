/*
 * Shows name/value pairs in a WinForms DataGrid through a two-column DataTable, and keeps a
 * Hashtable from each name to its DataRow so values can be set and read by name. The constructor
 * creates and binds the table and styles the grid. It also hooks RowChanged, so added rows and
 * edited cells raise HashGridChangeEvent with the row's name and value as strings.
 */
using System;
using System.Data;
using System.Collections;
using System.Windows.Forms;

namespace RENBEMEX.MIS.UI
{
	public class HashDataGrid
	{
		private DataGrid m_DataGrid;
		private DataTable m_DataTable;
		private DataGridTextBoxColumn lNameColumn;
		private DataGridTextBoxColumn lValueColumn;
        
		/// <summary>
		/// DataTable refuses a DataType change once a column holds data, so call this before any
		/// Add.
		/// </summary>
		public void SetDataTypes(Type nameDataType, Type valueDataType)

		{
			m_DataTable.Columns[0].DataType = nameDataType;
			m_DataTable.Columns[1].DataType = valueDataType;
		}

		public Hashtable m_HashTable = new Hashtable();

		public delegate void HashDBGridChangeDelegate(string name, string value);
		private HashDBGridChangeDelegate HashDBGridChange;

		public HashDataGrid(DataGrid dataGrid)
		{
			m_DataGrid = dataGrid;
			m_DataGrid.RowHeadersVisible = false;

			m_DataTable = new DataTable("HashDataGrid");
			m_DataTable.Columns.Add("Name", typeof(string));
			m_DataTable.Columns.Add("Value", typeof(string));

			m_DataGrid.DataSource = m_DataTable;

			DataGridTableStyle tableStyle = new DataGridTableStyle();
			tableStyle.AllowSorting = false;
			// The style applies only because this matches the table name given above.
			tableStyle.MappingName = "HashDataGrid";
			tableStyle.RowHeadersVisible = false;
            tableStyle.AllowSorting= false;

			// Hiding the new-row line keeps users from adding rows that m_HashTable would not
			// know.
			m_DataTable.DefaultView.AllowNew = false;
			m_DataTable.DefaultView.ApplyDefaultSort = false;
			
			lNameColumn = new DataGridTextBoxColumn();
			lNameColumn.MappingName = "Name";
			lNameColumn.HeaderText = "Name";
			lNameColumn.Width = 450;

			lValueColumn = new DataGridTextBoxColumn();
			lValueColumn.MappingName = "Value";
			lValueColumn.HeaderText = "Value";
            lValueColumn.Width = 216;

			tableStyle.GridColumnStyles.Add(lNameColumn);
			tableStyle.GridColumnStyles.Add(lValueColumn);

			m_DataGrid.TableStyles.Add(tableStyle);

			m_DataTable.RowChanged += new DataRowChangeEventHandler(DataRowChanged);
		}

		public bool ReadOnly
		{
			get
			{
				return m_DataGrid.ReadOnly;
			}
			set
			{
				m_DataGrid.ReadOnly = value;
			}
		}

		public DataGridTextBoxColumn NameColumn
		{
			get
			{
				return lNameColumn;
			}
		}

		public DataGridTextBoxColumn ValueColumn
		{
			get
			{
				return lValueColumn;
			}
		}

		/// <summary>
		/// DBNull cells reach handlers as empty strings through ToString.
		/// </summary>
		private void DataRowChanged(object sender, DataRowChangeEventArgs e)
		{
			if( HashDBGridChange != null )
				HashDBGridChange( e.Row[0].ToString(), e.Row[1].ToString() );
		}

		public event HashDBGridChangeDelegate HashGridChangeEvent
		{
			add
			{
				HashDBGridChange += value;
			}
			remove
			{
				HashDBGridChange -= value;
			}
		}

		public void Add(string name, string value)
		{
			// The row is filled before the name is claimed and added to the table after, so a
			// value the column refuses claims nothing, and a repeated name adds no row.
			DataRow row = m_DataTable.NewRow();
			row.ItemArray = new object[]{name, value};
			m_HashTable.Add(name, row);
			m_DataTable.Rows.Add(row);
		}

		/// <summary>
		/// An unknown name makes the Hashtable return null, so the indexer throws; a known name
		/// updates the cell and raises HashGridChangeEvent.
		/// </summary>
		public void Set(string name, string value)
		{
			((DataRow)m_HashTable[name])[1] = value;
		}

		/// <summary>
		/// The value is converted, so it reads from the default string column as well as from an
		/// int one set by SetDataTypes.
		/// </summary>
		public int Get(string name)
		{
			// The stored value is parsed, so "42" gives 42, while non-numeric text throws
			// FormatException.
			return Convert.ToInt32(((DataRow)m_HashTable[name])[1]);
		}
    }
}
