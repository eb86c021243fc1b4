/*
 * Shows the subscriber connections held by a TCP feed handler in a details table, with a dealer-id
 * prefix filter, function-key shortcuts that open detail windows, and Ctrl+C copying of the table
 * as tab-separated text. The constructor stores both feed handlers and fills the table through
 * ListAll; F6 reloads the full list, and the Get button runs ListFilter, which falls back to
 * ListAll when the filter box is blank. Both listing methods rebuild the columns from scratch and
 * write the subscriber totals into the title bar. Closing only hides the window, so the same
 * instance and its handler references survive to be shown again.
 */
namespace RENBEMEX.MIS.UI
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using RENBEMEX.MIS.Distributor.FeedHandler;
    using System.Drawing;
    using System.Collections;
    using System.Collections.Generic;
    using System.Text;

    /// <summary>
    /// The form only reads from the two feed handlers it is given; its Dispose releases just the
    /// designer container, not the handlers.
    /// </summary>
    public class FormConnections : Form
    {
        #region private variables
        /// <summary>
        /// Both listing methods clear and rebuild this view; its first column holds the subscriber
        /// id as text, which the key handler parses back to an int.
        /// </summary>
        private ListView listViewSubscriber;
        /// <summary>
        /// Dispose checks this for null before disposing it.
        /// </summary>
        private Container components = null;
        /// <summary>
        /// Source of the subscriber snapshot; when null, ListAll and ListFilter return without
        /// touching the table.
        /// </summary>
        private TCPFeedHandler m_tcpFeedHandler;
        #endregion

        #region private variables for UDPBroadcaster
        /// <summary>
        /// Read only by the F8, F10, F11 and F4 keys; F8, F10 and F4 return before touching it when
        /// the distributor type is NonUses, while F11 passes it straight to the threshold form.
        /// </summary>
        UDPFeedHandler m_Brodcaster;
        #endregion

        /// <summary>
        /// InitializeComponent has to run before ListAll, because ListAll reads the list view's
        /// width and adds rows to it.
        /// </summary>
        public FormConnections(TCPFeedHandler tcpFeedHandler, UDPFeedHandler udpFeedHandler)
        {
            this.InitializeComponent();
            m_tcpFeedHandler = tcpFeedHandler;
            m_Brodcaster = udpFeedHandler;
            this.ListAll();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// panel1 is the top strip with the dealer filter; panel2 fills the rest of the window and
        /// hosts the list view.
        /// </summary>
        private Panel panel1;
        private Panel panel2;
        private Label label1;
        private TextBox txtDealer;
        private Button btnSearch;

        /// <summary>
        /// KeyPreview is set so the form's KeyDown and KeyPress see F6 and Ctrl+C even while the
        /// list view has focus; the list view's own KeyDown handles the other function keys. The
        /// dealer box upper-cases what is typed, and because the prefix match in ListFilter is
        /// case-sensitive, dealer ids stored in lower case never match.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormConnections));
            listViewSubscriber = new System.Windows.Forms.ListView();
            panel1 = new System.Windows.Forms.Panel();
            btnSearch = new System.Windows.Forms.Button();
            txtDealer = new System.Windows.Forms.TextBox();
            label1 = new System.Windows.Forms.Label();
            panel2 = new System.Windows.Forms.Panel();
            panel1.SuspendLayout();
            panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // listViewSubscriber
            // 
            listViewSubscriber.Dock = System.Windows.Forms.DockStyle.Fill;
            listViewSubscriber.FullRowSelect = true;
            listViewSubscriber.Location = new System.Drawing.Point(0, 0);
            listViewSubscriber.Name = "listViewSubscriber";
            listViewSubscriber.Size = new System.Drawing.Size(660, 466);
            listViewSubscriber.TabIndex = 0;
            listViewSubscriber.UseCompatibleStateImageBehavior = false;
            listViewSubscriber.View = System.Windows.Forms.View.Details;
            listViewSubscriber.SelectedIndexChanged += new System.EventHandler(this.listViewSubscriber_SelectedIndexChanged);
            listViewSubscriber.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listViewSubscriber_KeyDown);
            // 
            // panel1
            // 
            panel1.Controls.Add(btnSearch);
            panel1.Controls.Add(txtDealer);
            panel1.Controls.Add(label1);
            panel1.Dock = System.Windows.Forms.DockStyle.Top;
            panel1.Location = new System.Drawing.Point(0, 0);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(660, 37);
            panel1.TabIndex = 1;
            // 
            // btnSearch
            // 
            btnSearch.Location = new System.Drawing.Point(279, 5);
            btnSearch.Name = "btnSearch";
            btnSearch.Size = new System.Drawing.Size(75, 23);
            btnSearch.TabIndex = 2;
            btnSearch.Text = "Get";
            btnSearch.UseVisualStyleBackColor = true;
            btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            // 
            // txtDealer
            // 
            txtDealer.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            txtDealer.Location = new System.Drawing.Point(71, 8);
            txtDealer.Name = "txtDealer";
            txtDealer.Size = new System.Drawing.Size(202, 20);
            txtDealer.TabIndex = 1;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(12, 12);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(53, 13);
            label1.TabIndex = 0;
            label1.Text = "Dealer Id:";
            // 
            // panel2
            // 
            panel2.Controls.Add(listViewSubscriber);
            panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            panel2.Location = new System.Drawing.Point(0, 37);
            panel2.Name = "panel2";
            panel2.Size = new System.Drawing.Size(660, 466);
            panel2.TabIndex = 2;
            // 
            // FormConnections
            // 
            AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            ClientSize = new System.Drawing.Size(660, 503);
            Controls.Add(panel2);
            Controls.Add(panel1);
            Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            KeyPreview = true;
            Name = "FormConnections";
            ShowInTaskbar = false;
            Text = "Connections";
            Closing += new System.ComponentModel.CancelEventHandler(this.FormConnections_Closing);
            KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.FormConnections_KeyPress);
            KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormConnections_KeyDown);
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            panel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Takes a fresh snapshot of subscribers, rebuilds the headers, adds one row per valid
        /// subscriber, then sets the title from the counts.
        /// </summary>
        private void ListAll()
        {
            if (m_tcpFeedHandler == null)
                return;
            RENBEMEX.MIS.Distributor.SubscriberQueue[] sqs = m_tcpFeedHandler.GetSubscriberList();

            // Each of the 14 headers gets a twelfth of the view width; at the designer width of
            // 660 that is 55 pixels each, so the columns span 770 pixels and the view scrolls
            // sideways.
            int columnCount = 12;
            // ListView.Clear removes columns as well as items, which is why every header is added
            // again on each call.
            listViewSubscriber.Clear();
            int subscriberCount = 0;
            int udpAliveSubscriber = 0;

            ColumnHeader column = new ColumnHeader();
            column.Text = "SubscriberId";
            column.Width = listViewSubscriber.Width / columnCount;
            listViewSubscriber.Columns.Add(column);

            column = new ColumnHeader();
            column.Text = "DealerId";
            column.Width = listViewSubscriber.Width / columnCount;
            listViewSubscriber.Columns.Add(column);

            column = new ColumnHeader();
            column.Text = "RemoteAddress";
            column.Width = listViewSubscriber.Width / columnCount;
            listViewSubscriber.Columns.Add(column);

            column = new ColumnHeader();
            column.Text = "RemotePort";
            column.Width = listViewSubscriber.Width / columnCount;
            listViewSubscriber.Columns.Add(column);

            column = new ColumnHeader();
            column.Text = "UDPAlive";
            column.Width = listViewSubscriber.Width / columnCount;
            listViewSubscriber.Columns.Add(column);

            column = new ColumnHeader();
            column.Text = "Scrips Subscribed";
            column.Width = listViewSubscriber.Width / columnCount;
            listViewSubscriber.Columns.Add(column);

            column = new ColumnHeader();
            column.Text = "RecordCount";
            column.Width = listViewSubscriber.Width / columnCount;
            listViewSubscriber.Columns.Add(column);

            column = new ColumnHeader();
            column.Text = "QueueCount";
            column.Width = listViewSubscriber.Width / columnCount;
            listViewSubscriber.Columns.Add(column);

            column = new ColumnHeader();
            column.Text = "RequestCount";
            column.Width = listViewSubscriber.Width / columnCount;
            listViewSubscriber.Columns.Add(column);

            column = new ColumnHeader();
            column.Text = "PacketsRecv";
            column.Width = listViewSubscriber.Width / columnCount;
            listViewSubscriber.Columns.Add(column);

            column = new ColumnHeader();
            column.Text = "PacketsDequeuedtoSend";
            column.Width = listViewSubscriber.Width / columnCount;
            listViewSubscriber.Columns.Add(column);

            column = new ColumnHeader();
            column.Text = "BytesRecv";
            column.Width = listViewSubscriber.Width / columnCount;
            listViewSubscriber.Columns.Add(column);

            column = new ColumnHeader();
            column.Text = "BytesSent";
            column.Width = listViewSubscriber.Width / columnCount;
            listViewSubscriber.Columns.Add(column);

            column = new ColumnHeader();
            column.Text = "BlockCount";
            column.Width = listViewSubscriber.Width / columnCount;
            listViewSubscriber.Columns.Add(column);

            subscriberCount = 0;
            udpAliveSubscriber = 0;

            // An exception from any subscriber stops the loop; rows added before it stay, the
            // error is published, and the title still shows the partial counts.
            try
            {

                for (int i = 0; i < sqs.Length; i++)
                {
                    RENBEMEX.MIS.Distributor.SubscriberQueue sq = sqs[i];
                    // Only live subscribers with a non-blank dealer id become rows and are
                    // counted; null, disposed or blank-dealer entries are skipped silently.
                    if (sq != null && !sq.isDisposed && sq.DealerId != null && sq.DealerId.Trim() != "")
                    {
                        ListViewItem item = new ListViewItem();
                        item.Text = sq.SubscriberId.ToString();
                        item.SubItems.Add(sq.DealerId);
                        item.SubItems.Add(sq.RemoteAddress.ToString());
                        item.SubItems.Add(sq.RemotePort.ToString());
                        item.SubItems.Add(sq.UDPAlive.ToString());
                        item.SubItems.Add(sq.SubscriptionList.Count.ToString());
                        // The UDPAlive count feeds the title and is subtracted from the total to
                        // give the TCP figure.
                        if (sq.UDPAlive == true)
                            udpAliveSubscriber += 1;

                        item.SubItems.Add(sq.RecordCount.ToString());
                        item.SubItems.Add(sq.Count().ToString());
                        item.SubItems.Add(sq.RequestQueue.Count.ToString());
                        item.SubItems.Add(sq.PacketsRecv.ToString());
                        item.SubItems.Add(sq.PacketsDequeued.ToString());
                        // Without client statistics the row has only 11 cells and the last three
                        // columns show empty; the Ctrl+C copy fills those cells with blanks.
                        if (sq.ClientStatistics != null)
                        {
                            item.SubItems.Add(sq.ClientStatistics.TotalByteRecv.ToString());
                            item.SubItems.Add(sq.ClientStatistics.TotalByteSend.ToString());
                            item.SubItems.Add(sq.ClientStatistics.BlockCount.ToString());
                        }
                        listViewSubscriber.Items.Add(item);

                        subscriberCount++;
                    }
                }
            }
            catch (Exception ex)
            {
                RENBEMEX.Common.ExceptionMgr.Publish(ex);
            }

            // Every listed subscriber not marked UDPAlive is counted as TCP, so 10 rows with 3
            // UDPAlive give a title of 10, 3 and 7.
            int tcpSubscriber = subscriberCount - udpAliveSubscriber;
            this.Text = "Connections [Subscribers : " + subscriberCount.ToString() + "] [UDPAlive Subscriber : " + udpAliveSubscriber.ToString() + "] [TCP Subscribers : " + tcpSubscriber.ToString() + "]";
        }

        /// <summary>
        /// F6 always reloads the unfiltered list, whatever is in the dealer box.
        /// </summary>
        private void FormConnections_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F6)
            {
                ListAll();
            }
        }

        /// <summary>
        /// Cancelling the close and hiding keeps this instance alive; when shown again it displays
        /// the last loaded data until F6 or Get is pressed.
        /// </summary>
        private void FormConnections_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
            Hide();
        }

        private void listViewSubscriber_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// F7 For Subscription Description
        /// F9 For Subscription Socket Information Screen
        /// F8 for UDP Subscriptiuon Description
        /// F10 Queue Information for UDP Broadcaster/DTH
        /// F11 for Threshold Configuration
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listViewSubscriber_KeyDown(object sender, KeyEventArgs e)
        {
            // With no row selected only F8, F10 and F11 go on, since those do not read the
            // selected row; F7, F9 and F3 all index SelectedItems[0].
            if (listViewSubscriber.SelectedItems.Count <= 0 && e.KeyCode != Keys.F8 && e.KeyCode != Keys.F10 && e.KeyCode != Keys.F11)
                return;
            int subscriberId;
            if (e.KeyCode == Keys.F7)
            {
                bool logMessageEnabled = false;
                // The first cell was written by SubscriberId.ToString(), so it parses back; ids of
                // zero or less open nothing.
                subscriberId = int.Parse(listViewSubscriber.SelectedItems[0].Text);
                if (subscriberId > 0)
                {
                    ArrayList subscriptionList = m_tcpFeedHandler.GetSubscriptionList(subscriberId, ref logMessageEnabled);
                    if (subscriptionList != null)
                    {
                        FormSubscription frmSubscription = new FormSubscription(subscriberId, subscriptionList);
                        // Setting the child's MdiParent to this form's own MdiParent makes it open
                        // as a sibling in the same MDI parent; if this form has none, the child
                        // opens as a top-level window.
                        frmSubscription.MdiParent = MdiParent;
                        frmSubscription.Show();
                    }
                }
            }
            else if (e.KeyCode == Keys.F9)
            {
                subscriberId = int.Parse(listViewSubscriber.SelectedItems[0].Text);
                if (subscriberId > 0)
                {
                    // The row holds only strings, so the live subscriber is looked up again by id,
                    // and a subscriber disposed since the last refresh is skipped.
                    RENBEMEX.MIS.Distributor.SubscriberQueue subscriberQueue = m_tcpFeedHandler.GetSubscriber(subscriberId);
                    if (subscriberQueue != null && !subscriberQueue.isDisposed)
                    {
                        FormSubscriberSocketInfo frmSubscriberSocketInfo = new FormSubscriberSocketInfo(subscriberQueue);
                        frmSubscriberSocketInfo.MdiParent = MdiParent;
                        frmSubscriberSocketInfo.Show();
                    }
                }
            }
            else if (e.KeyCode == Keys.F8)
            {
                // NonUses distribution means there is no UDP side to query, so the key does
                // nothing.
                if (RENBEMEX.Common.AppConfig.Instance.DistributionConfig.DistributorType == RENBEMEX.Common.FeedHandlerType.NonUses)
                    return;
                ArrayList subscriptionList = m_Brodcaster.GetSubscriptionList();
                if (subscriptionList != null)
                {
                    // Id 0 is passed because this list belongs to the UDP broadcaster rather than
                    // to one subscriber.
                    FormSubscription frmSubscription = new FormSubscription(0, subscriptionList);
                    frmSubscription.MdiParent = MdiParent;
                    frmSubscription.Show();
                }
            }
            else if (e.KeyCode == Keys.F10)
            {
                if (RENBEMEX.Common.AppConfig.Instance.DistributionConfig.DistributorType == RENBEMEX.Common.FeedHandlerType.NonUses)
                    return;
                Int32 minProfileIdQueCount = 0, maxProfileIdQueCount = 0;
                // The broadcaster fills both counts through ref parameters before the form is
                // built from them.
                m_Brodcaster.getUdpQueueCount(ref minProfileIdQueCount, ref maxProfileIdQueCount);
                FormQueueCount frmqueueCount = new FormQueueCount(minProfileIdQueCount, maxProfileIdQueCount);
                frmqueueCount.MdiParent = MdiParent;
                frmqueueCount.Show();
            }
            else if (e.KeyCode == Keys.F11)
            {
                // F11 needs no selection and no distributor-type check; the threshold form gets
                // the broadcaster as is.
                FormThresholdConfig frmThresholdConfig = new FormThresholdConfig(m_Brodcaster);
                frmThresholdConfig.MdiParent = MdiParent;
                frmThresholdConfig.Show();
            }
            else if (e.KeyCode == Keys.F3)
            { 
                //handling only Minimal profile connection info.
                if (!RENBEMEX.Common.Constants.ConstantsObj.Enable_Mini_Touchline)
                    return;
                // F3 works only when mini touchline is enabled; the list is fetched first, and the
                // selected row's id is parsed only when it is non-empty, with no check that the id
                // is positive.
                ArrayList subscriptionList = m_tcpFeedHandler.GetInfoSubscriptionList();
                if (subscriptionList != null && subscriptionList.Count > 0)
                {
                    subscriberId = int.Parse(listViewSubscriber.SelectedItems[0].Text);
                    FormInfoSubscription frmInfoSubscription = new FormInfoSubscription(subscriptionList, subscriberId);
                    frmInfoSubscription.MdiParent = MdiParent;
                    frmInfoSubscription.Show();
                }
            }
            else if (e.KeyCode == Keys.F4)
            {
                //handling only Normal profile UDP connection info.
                if (!RENBEMEX.Common.Constants.ConstantsObj.Enable_Mini_Touchline)
                    return;
                if (RENBEMEX.Common.AppConfig.Instance.DistributionConfig.DistributorType == RENBEMEX.Common.FeedHandlerType.NonUses)
                    return;
                ArrayList subscriptionList = m_Brodcaster.GetInfoSubscriptionList();
                if (subscriptionList != null && subscriptionList.Count > 0)
                {                    
                    // F4 ignores the selected row and always opens the view for the configured
                    // normal profile id.
                    FormInfoSubscription frmInfoSubscription = new FormInfoSubscription(subscriptionList, RENBEMEX.Common.Constants.ConstantsObj.NormalProfileId);
                    frmInfoSubscription.MdiParent = MdiParent;
                    frmInfoSubscription.Show();
                }
            }
        }

        private void FormConnections_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Character 3 is what Ctrl+C produces in KeyPress, so this copies the table rather
            // than relying on the list view's own copy behaviour.
            if (e.KeyChar == (char)3)
            {
                StringBuilder sb = new StringBuilder();
                string item;
                string[] cellParts;
                // A new one-element char array holds '\0', so each cell is cut at its first NUL
                // character, if any.
                char[] delimiter = new char[1];
                for (int i = 0; i < listViewSubscriber.Columns.Count; i++)
                {
                    sb.Append(listViewSubscriber.Columns[i].Text);
                    sb.Append("\t");
                }

                // The output is a header line then one line per row, cells separated by tabs and
                // lines ended by a bare newline.
                sb.Append("\n");
                for (int j = 0; j < listViewSubscriber.Items.Count; j++)
                {
                    for (int k = 0; k < listViewSubscriber.Columns.Count; k++)
                    {
                        // A row without client statistics has no cells for the last three
                        // columns; those are copied blank.
                        item = k < listViewSubscriber.Items[j].SubItems.Count ? listViewSubscriber.Items[j].SubItems[k].Text : "";
                        cellParts = item.Split(delimiter, StringSplitOptions.None);
                        sb.Append(cellParts[0]);
                        sb.Append("\t");
                    }

                    sb.Append("\n");
                }

                // The clipboard is cleared first so only the new text remains on it.
                Clipboard.Clear();

                Clipboard.SetText(sb.ToString());
            }
        }
        private void btnSearch_Click(object sender, EventArgs e)
        {
            //get and filter the list
            ListFilter();
        }

        /// <summary>
        /// Works like ListAll but keeps only subscribers whose dealer id starts with the typed
        /// text; a blank filter runs ListAll instead.
        /// </summary>
        private void ListFilter()
        {
            if (m_tcpFeedHandler == null)
                return;

            // The text box already upper-cases input, and Trim drops surrounding spaces, so " ab "
            // is used as "AB".
            string filter = txtDealer.Text.Trim();
            if (filter.Length == 0)
            {
                this.ListAll();
                return;
            }

            RENBEMEX.MIS.Distributor.SubscriberQueue[] sqs;

            int columnCount = 12;
            listViewSubscriber.Clear();
            int subscriberCount = 0;
            int udpAliveSubscriber = 0;

            ColumnHeader column = new ColumnHeader();
            column.Text = "SubscriberId";
            column.Width = listViewSubscriber.Width / columnCount;
            listViewSubscriber.Columns.Add(column);

            column = new ColumnHeader();
            column.Text = "DealerId";
            column.Width = listViewSubscriber.Width / columnCount;
            listViewSubscriber.Columns.Add(column);

            column = new ColumnHeader();
            column.Text = "RemoteAddress";
            column.Width = listViewSubscriber.Width / columnCount;
            listViewSubscriber.Columns.Add(column);

            column = new ColumnHeader();
            column.Text = "RemotePort";
            column.Width = listViewSubscriber.Width / columnCount;
            listViewSubscriber.Columns.Add(column);

            column = new ColumnHeader();
            column.Text = "UDPAlive";
            column.Width = listViewSubscriber.Width / columnCount;
            listViewSubscriber.Columns.Add(column);

            column = new ColumnHeader();
            column.Text = "Scrips Subscribed";
            column.Width = listViewSubscriber.Width / columnCount;
            listViewSubscriber.Columns.Add(column);

            column = new ColumnHeader();
            column.Text = "RecordCount";
            column.Width = listViewSubscriber.Width / columnCount;
            listViewSubscriber.Columns.Add(column);

            column = new ColumnHeader();
            column.Text = "QueueCount";
            column.Width = listViewSubscriber.Width / columnCount;
            listViewSubscriber.Columns.Add(column);

            column = new ColumnHeader();
            column.Text = "RequestCount";
            column.Width = listViewSubscriber.Width / columnCount;
            listViewSubscriber.Columns.Add(column);

            column = new ColumnHeader();
            column.Text = "PacketsRecv";
            column.Width = listViewSubscriber.Width / columnCount;
            listViewSubscriber.Columns.Add(column);

            column = new ColumnHeader();
            column.Text = "PacketsDequeuedtoSend";
            column.Width = listViewSubscriber.Width / columnCount;
            listViewSubscriber.Columns.Add(column);

            column = new ColumnHeader();
            column.Text = "BytesRecv";
            column.Width = listViewSubscriber.Width / columnCount;
            listViewSubscriber.Columns.Add(column);

            column = new ColumnHeader();
            column.Text = "BytesSent";
            column.Width = listViewSubscriber.Width / columnCount;
            listViewSubscriber.Columns.Add(column);

            column = new ColumnHeader();
            column.Text = "BlockCount";
            column.Width = listViewSubscriber.Width / columnCount;
            listViewSubscriber.Columns.Add(column);

            subscriberCount = 0;
            udpAliveSubscriber = 0;

            // The snapshot is taken after the headers are built, so even an empty result leaves a
            // table with headers.
            sqs = m_tcpFeedHandler.GetSubscriberList();

            // With no subscribers at all, the table is left with headers only.
            if (sqs.Length == 0)
            {
                // Returning here skips the try block, so the title is set directly to all zeros.
                this.Text = "Connections [Subscribers : 0] [UDPAlive Subscriber : 0] [TCP Subscribers : 0]";
                return;
            }

            try
            {
                ListViewItem item;
                List<RENBEMEX.MIS.Distributor.SubscriberQueue> list = new List<RENBEMEX.MIS.Distributor.SubscriberQueue>();

                for (int i = 0; i < sqs.Length; i++)
                {
                    RENBEMEX.MIS.Distributor.SubscriberQueue sq = sqs[i];
                    // StartsWith is a case-sensitive prefix match, so "AB" matches "AB12" and
                    // "ABC" but not "XAB" or "ab12".
                    if (sq != null && !String.IsNullOrEmpty(sq.DealerId) && sq.DealerId.StartsWith(filter))
                    {
                        list.Add(sq);
                    }
                }

                // When nothing matches, the method returns with an empty table.
                if (list.Count == 0)
                {
                    // The headers stay but the title is reset to zeros, because the counting code
                    // below is skipped.
                    this.Text = "Connections [Subscribers : 0] [UDPAlive Subscriber : 0] [TCP Subscribers : 0]";
                    return;
                }

                foreach (RENBEMEX.MIS.Distributor.SubscriberQueue sq in list)
                {
                    // This second check also drops disposed subscribers and dealer ids made only
                    // of spaces, so a prefix match can still yield fewer rows than the list holds.
                    if (sq != null && !sq.isDisposed && sq.DealerId != null && sq.DealerId.Trim() != "")
                    {
                        item = new ListViewItem();
                        item.Text = sq.SubscriberId.ToString();
                        item.SubItems.Add(sq.DealerId);
                        item.SubItems.Add(sq.RemoteAddress.ToString());
                        item.SubItems.Add(sq.RemotePort.ToString());
                        item.SubItems.Add(sq.UDPAlive.ToString());
                        item.SubItems.Add(sq.SubscriptionList.Count.ToString());
                        if (sq.UDPAlive == true)
                            udpAliveSubscriber += 1;

                        item.SubItems.Add(sq.RecordCount.ToString());
                        item.SubItems.Add(sq.Count().ToString());
                        item.SubItems.Add(sq.RequestQueue.Count.ToString());
                        item.SubItems.Add(sq.PacketsRecv.ToString());
                        item.SubItems.Add(sq.PacketsDequeued.ToString());

                        // As in ListAll, rows without client statistics have only 11 cells.
                        if (sq.ClientStatistics != null)
                        {
                            item.SubItems.Add(sq.ClientStatistics.TotalByteRecv.ToString());
                            item.SubItems.Add(sq.ClientStatistics.TotalByteSend.ToString());
                            item.SubItems.Add(sq.ClientStatistics.BlockCount.ToString());
                        }
                        listViewSubscriber.Items.Add(item);

                        subscriberCount++;
                    }
                }
            }
            catch (Exception ex)
            {
                RENBEMEX.Common.ExceptionMgr.Publish(ex);
            }

            // Computed as in ListAll, but over the filtered rows only, so the title reflects the
            // current filter.
            int tcpSubscriber = subscriberCount - udpAliveSubscriber;
            this.Text = "Connections [Subscribers : " + subscriberCount.ToString() + "] [UDPAlive Subscriber : " + udpAliveSubscriber.ToString() + "] [TCP Subscribers : " + tcpSubscriber.ToString() + "]";
        }
    }
}
