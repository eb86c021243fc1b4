/*
 * Lets the user browse the stores of an InternalStore. The left list names each store, clicking
 * one fills the right list with that store's item keys, and double-clicking an item shows its raw
 * bytes as hex. List items carry their Store or StoreItem in Tag, which the handlers cast back, so
 * the lists must only hold items added by ListStores and ListStoreContents. A second
 * ListStoreContents overload fills a DataTable bound to a grid, choosing typed columns by the
 * store's class. Closing only hides the window.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using RENBEMEX.ODIN.MISServer.Left.MISPackets;
using RENBEMEX.ODIN.MISServer.Left.Storage;

namespace RENBEMEX.MIS.UI
{
	/// <summary>
	/// Summary description for FormStoreContents.
	/// </summary>
	public class FormStoreContents : System.Windows.Forms.Form 
	{
        private System.Windows.Forms.Splitter splitter1;
        private System.Windows.Forms.ColumnHeader colHeader;
        private System.ComponentModel.Container components;
        private ListView listViewStores;
        private DataGrid dataGridStoreItems;
        private ListView listViewStoreContents;
        private ColumnHeader colHead;
        /// <summary>
        /// Kept from the constructor; the store list is read once, so stores added later do not
        /// appear.
        /// </summary>
        private InternalStore m_Store;

        /// <summary>
        /// A single table bound once to dataGridStoreItems. The overload below rebuilds its columns
        /// and rows in place, so the grid follows without being rebound.
        /// </summary>
        DataTable m_DataStoreItemContents = new DataTable();
        public FormStoreContents(InternalStore store)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
            dataGridStoreItems.DataSource = m_DataStoreItemContents;
            m_Store        = store; 
            // Must run after InitializeComponent, which creates listViewStores.
            ListStores(m_Store);
		}
        public void ListStores(InternalStore internalStore)
        {
            ListView stores = listViewStores;
            Store[] foreStores = internalStore.GetStores();
            foreach (Store store in foreStores)
            {
                String sItem = store.Name;
                // Items.Add returns the item it added, so Tag can be set on it; the click handler
                // relies on Tag being a Store.
                ListViewItem lvItemStore = stores.Items.Add(new ListViewItem(sItem));
                lvItemStore.Tag = store;
            }
        }
        public void ListStoreContents(Store store)
        {
            ListView listContents = listViewStoreContents;
            listContents.Items.Clear();
            // A null array from GetAllData is treated as an empty store, and null entries are
            // skipped.
            StoreItem[] items = store.GetAllData();
            if (items != null)
            {
                foreach (StoreItem item in items)
                {
                    if (item != null)
                    {
                        // The item key is the visible text, while the StoreItem itself travels in
                        // Tag for the double-click handler.
                        ListViewItem lvItemStore = listContents.Items.Add(new ListViewItem(item.Key));
                        lvItemStore.Tag = item;
                    }
                }
            }
        }
        public void ListStoreContents(Store store, DataGrid grid)
        {
            // Rows are emptied before the columns are removed, and then the columns are rebuilt
            // for the new store type.
            m_DataStoreItemContents.Clear();
            m_DataStoreItemContents.Columns.Clear();
            m_DataStoreItemContents.Rows.Clear();
           
            // This branch sets the column layout. Scrip stores show token and segment, news and
            // broadcast-index stores show timestamp and segment, and any other store gets one text
            // column from ToString.
            if (store is ScripStore)
            {
                m_DataStoreItemContents.Columns.Add("Token", typeof(int));
                m_DataStoreItemContents.Columns.Add("SegmentId", typeof(int));
                ScripStoreItem scripStoreItem;
                StoreItem[] storeItems  = store.GetAllData();
                foreach (StoreItem storeItem in storeItems)
                {
                    // The cast assumes every item of a ScripStore is a ScripStoreItem; any other
                    // item type throws InvalidCastException.
                    scripStoreItem = (ScripStoreItem)storeItem;
                    m_DataStoreItemContents.Rows.Add(new object[] { scripStoreItem.Token,  
                                                                    scripStoreItem.MarketSegmentID });
                }
            }
            else if (store is NewsStore)
            {
                m_DataStoreItemContents.Columns.Add("TimeStamp", typeof(int));
                m_DataStoreItemContents.Columns.Add("SegmentId", typeof(int));
                NewsStoreItem         newsStoreItem;
                StoreItem[] storeItems = store.GetAllData();
                foreach (StoreItem storeItem in storeItems)
                {
                    newsStoreItem = (NewsStoreItem)storeItem;
                    m_DataStoreItemContents.Rows.Add(new object[] { newsStoreItem.TimeStamp,  
                                                                    newsStoreItem.MarketSegmentID });
                }
            }
            else if (store is BCastIndicesStore)
            {
                m_DataStoreItemContents.Columns.Add("TimeStamp", typeof(int));
                m_DataStoreItemContents.Columns.Add("SegmentId", typeof(int));
                BCastIndicesStoreItem bcastIndicesStoreItem;
                StoreItem[] storeItems = store.GetAllData();
                foreach (StoreItem storeItem in storeItems)
                {
                    bcastIndicesStoreItem = (BCastIndicesStoreItem)storeItem;
                    m_DataStoreItemContents.Rows.Add(new object[] { bcastIndicesStoreItem.TimeStamp,  
                                                                    bcastIndicesStoreItem.MarketSegmentID });
                }
            }
            else
            {
                m_DataStoreItemContents.Columns.Add("Items", typeof(string));
                StoreItem[] storeItems = store.GetAllData();
                foreach (StoreItem storeItem in storeItems)
                {
                    m_DataStoreItemContents.Rows.Add(new object[] { storeItem.ToString() });
                }
            }
        }
        protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormStoreContents));
            this.listViewStores         = new System.Windows.Forms.ListView();
            this.colHeader              = new System.Windows.Forms.ColumnHeader();
            this.splitter1              = new System.Windows.Forms.Splitter();
            this.dataGridStoreItems     = new System.Windows.Forms.DataGrid();
            this.listViewStoreContents  = new System.Windows.Forms.ListView();
            this.colHead                = new System.Windows.Forms.ColumnHeader();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridStoreItems)).BeginInit();
            this.SuspendLayout();
            // 
            // listViewStores
            // 
            this.listViewStores.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { this.colHeader });
            this.listViewStores.Dock = System.Windows.Forms.DockStyle.Left;
            this.listViewStores.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.listViewStores.FullRowSelect = true;
            this.listViewStores.Name = "listViewStores";
            this.listViewStores.Size = new System.Drawing.Size(121, 397);
            this.listViewStores.TabIndex = 0;
            this.listViewStores.View = System.Windows.Forms.View.Details;
            this.listViewStores.Click += new System.EventHandler(this.listViewStores_SelectedIndexChanged);
            this.listViewStores.ItemActivate += new System.EventHandler(this.listViewStores_SelectedIndexChanged);
            // 
            // colHeader
            // 
            this.colHeader.Text = "Stores";
            this.colHeader.Width = 107;
            // 
            // splitter1
            // 
            this.splitter1.Location = new System.Drawing.Point(121, 0);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(3, 397);
            this.splitter1.TabIndex = 1;
            this.splitter1.TabStop = false;
            // 
            // dataGridStoreItems
            // 
            this.dataGridStoreItems.BackgroundColor = System.Drawing.Color.White;
            this.dataGridStoreItems.CaptionVisible = false;
            this.dataGridStoreItems.DataMember = "";
            this.dataGridStoreItems.GridLineStyle = System.Windows.Forms.DataGridLineStyle.None;
            this.dataGridStoreItems.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dataGridStoreItems.Location = new System.Drawing.Point(168, 184);
            this.dataGridStoreItems.Name = "dataGridStoreItems";
            this.dataGridStoreItems.ReadOnly = true;
            this.dataGridStoreItems.RowHeadersVisible = false;
            this.dataGridStoreItems.Size = new System.Drawing.Size(56, 40);
            this.dataGridStoreItems.TabIndex = 3;
            this.dataGridStoreItems.Visible = false;
            this.dataGridStoreItems.DoubleClick += new System.EventHandler(this.dataGridStoreItems_DoubleClick);
            this.dataGridStoreItems.Navigate += new System.Windows.Forms.NavigateEventHandler(this.dataGridStoreItems_Navigate);
            // 
            // listViewStoreContents
            // 
            this.listViewStoreContents.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { this.colHead });
            this.listViewStoreContents.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listViewStoreContents.Location = new System.Drawing.Point(124, 0);
            this.listViewStoreContents.Name = "listViewStoreContents";
            this.listViewStoreContents.Size = new System.Drawing.Size(380, 397);
            this.listViewStoreContents.TabIndex = 4;
            this.listViewStoreContents.View = System.Windows.Forms.View.Details;
            this.listViewStoreContents.DoubleClick += new System.EventHandler(this.listViewStoreContents_DoubleClick);
            // 
            // colHead
            // 
            this.colHead.Text = "Store Items";
            this.colHead.Width = 301;
            // 
            // FormStoreContents
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(504, 397);
            this.Controls.AddRange(new System.Windows.Forms.Control[] { this.listViewStoreContents,
                                                                        this.dataGridStoreItems,
                                                                        this.splitter1,
                                                                        this.listViewStores});
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FormStoreContents";
            this.Text = "Store Contents";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.FormStoreContents_Closing);
            this.Load += new System.EventHandler(this.FormStoreContents_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridStoreItems)).EndInit();
            this.ResumeLayout(false);

        }

        private void listViewStoreContents_DoubleClick(object sender, EventArgs e)
        {
            ListView listStoreItems = (ListView)sender;
            if (listStoreItems.SelectedItems.Count > 0)
            {
                ListViewItem storeItem = listStoreItems.SelectedItems[0];
                if (storeItem != null)
                {
                    StoreItem item = (StoreItem)storeItem.Tag;
                    ShowStoreItemContents(item);
                }
            }
        }
        private void ShowStoreItemContents(StoreItem storeItem)
        {
            byte[] storeItemData = storeItem.GetData();
            if(storeItemData != null)
            {
                // BitConverter.ToString writes each byte as two uppercase hex digits separated by
                // dashes, so bytes 1 and 171 show as "01-AB". A null data array shows nothing.
                MessageBox.Show(BitConverter.ToString(storeItemData), "StoreItem Contents[Hex]");
            }
        }
        private void listViewStores_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Wired to both Click and ItemActivate, so a single click and an activation each
            // refresh the contents list.
            ListView listStoreItems = (ListView)sender;
            if (listStoreItems.SelectedItems.Count > 0)
            {
                ListViewItem storeItem = listStoreItems.SelectedItems[0];
                if (storeItem != null)
                {
                    Store store = (Store)storeItem.Tag;
                    // The text is rebuilt from store.Name each time, so the count is replaced
                    // rather than appended; a store named News holding 12 items shows "News[12]".
                    String sItem = store.Name + "["+ store.Count.ToString()+ "]" ;
                    storeItem.Text = sItem;
                    ListStoreContents(store);
                }
            }
        }
		private void FormStoreContents_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
            // Cancelling the close and hiding keeps the instance and its listed stores for the
            // next show.
            e.Cancel = true;
            this.Hide();
		}
        #endregion

        private void FormStoreContents_Load(object sender, System.EventArgs e)
        {
        }

        private void button1_Click(object sender, System.EventArgs e)
        {
            
        }

        private void dataGridStoreItems_Navigate(object sender, System.Windows.Forms.NavigateEventArgs ne)
        {

        }

        private void dataGridStoreItems_DoubleClick(object sender, System.EventArgs e)
        {
          
        }
    }
}
