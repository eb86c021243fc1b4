/*
 * Shows, in a single-column list, the subscriptions that include one subscriber, grouped by market
 * segment, and copies the list as tab-separated text on Ctrl+C. The second constructor passes its
 * list to ShowList, which filters and renders it once during construction. The parameterless
 * constructor leaves the list null and shows nothing. Setting SubscriberId later does not refresh
 * the view.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Collections;
using RENBEMEX.MIS.Distributor;
using System.Text;

namespace RENBEMEX.MIS.UI
{
    /// <summary>
    /// Description for FormInfoSubscription.
    /// </summary>
    public class FormInfoSubscription : System.Windows.Forms.Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ListView listViewSubscription;
        /// <summary>
        /// Holds InfoSubscription objects; ShowList casts each element, so an element of any other
        /// type throws.
        /// </summary>
        ArrayList m_SubscriptionList;
        int m_SubscriberId;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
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
            this.listViewSubscription = new System.Windows.Forms.ListView();
            this.SuspendLayout();
            // 
            // listViewSubscription
            // 
            this.listViewSubscription.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listViewSubscription.Location = new System.Drawing.Point(0, 0);
            this.listViewSubscription.Name = "listViewSubscription";
            this.listViewSubscription.Size = new System.Drawing.Size(292, 273);
            this.listViewSubscription.TabIndex = 1;
            this.listViewSubscription.UseCompatibleStateImageBehavior = false;
            this.listViewSubscription.View = System.Windows.Forms.View.Details;
            this.listViewSubscription.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.listViewSubscription_KeyPress);
            // 
            // FormInfoSubscription
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(292, 273);
            this.Controls.Add(this.listViewSubscription);
            this.KeyPreview = true;
            this.Name = "FormInfoSubscription";
            this.Text = "FormInfoSubscription";
            this.ResumeLayout(false);

        }
        #endregion
        public FormInfoSubscription()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }
        public int SubscriberId
        {
            get
            {
                return m_SubscriberId;
            }
            set
            {
                m_SubscriberId = value;
            }
        }
        public FormInfoSubscription(ArrayList subscriptionList, int SubId)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            m_SubscriptionList = subscriptionList;
            m_SubscriberId = SubId;
            ShowList();
        }
        private void ShowList()
        {
            // Clear removes the columns as well as the items, so the header is added again below.
            // Its width is the list's width at this moment and does not follow later resizes.
            listViewSubscription.Clear();
            ColumnHeader header      = new ColumnHeader();
            header.Text              = "Key Info";
            header.Width             = listViewSubscription.Width;


            InfoSubscription infoSubscription;
            ListViewItem listItem;

            // Keys are market segment ids in ascending order, and each value keeps the order its
            // entries had in the input list. For segments 5, 2, 5 the view shows the segment 2
            // entry first, then both segment 5 entries.
            SortedDictionary<int, List<string>> SortedList = new SortedDictionary<int, List<string>>();
            listViewSubscription.Columns.Add(header);
            for (int iCount = 0; iCount < m_SubscriptionList.Count; iCount++)
            {
                infoSubscription = (InfoSubscription)m_SubscriptionList[iCount];
                // Only subscriptions that report this subscriber are kept; all others are left out
                // of the view.
                if (infoSubscription.SubscriberAllReadyExists(this.SubscriberId))
                {
                    List<string> listInfo = null;
                    if (SortedList.ContainsKey(infoSubscription.MarketSegmentId))
                    {
                        listInfo = SortedList[infoSubscription.MarketSegmentId];
                        listInfo.Add(infoSubscription.ToString());
                        SortedList[infoSubscription.MarketSegmentId] = listInfo;
                    }
                    else
                    {
                        listInfo = new List<string>();
                        listInfo.Add(infoSubscription.ToString());
                        SortedList[infoSubscription.MarketSegmentId] = listInfo;
                    }
                }
            }
            // A SortedDictionary enumerates its values in key order, which is what produces the
            // grouping by segment.
            foreach (List<string> listInfos in SortedList.Values)
            {
                foreach (string strInfo in listInfos)
                {
                    listItem          = new ListViewItem();
                    listItem.Text     = strInfo ;

                    listViewSubscription.Items.Add(listItem);
                }
            }
        }
        private void listViewSubscription_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            // KeyChar 3 is the control character produced by Ctrl+C while the list has focus.
            if (e.KeyChar == 3)
            {
                StringBuilder sb = new StringBuilder();

                // Copy Header
                for (int i = 0; i < listViewSubscription.Columns.Count; i++)
                {
                    // Each header and cell is followed by a tab, so with one column the first line
                    // reads "Key Info\t" followed by a newline.
                    sb.Append(listViewSubscription.Columns[i].Text);
                    sb.Append("\t");
                }
                sb.Append(System.Environment.NewLine);

                // Copy Content 
                for (int iRow = 0; iRow < listViewSubscription.Items.Count; iRow++)
                {
                    for (int i = 0; i < listViewSubscription.Columns.Count; i++)
                    {
                        // Items are created with only their text, so SubItems[i] exists for each
                        // column only while the list has its single column.
                        sb.Append(listViewSubscription.Items[iRow].SubItems[i].Text);
                        sb.Append("\t");
                    }
                    sb.Append(System.Environment.NewLine);
                }
                // The whole clipboard content is replaced by the built text.
                Clipboard.Clear();
                Clipboard.SetText(sb.ToString());
            }
        }
    }
}
