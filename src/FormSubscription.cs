/*
 * Fills a two-column list from the subscription list passed to the constructor, splitting each key
 * at its colons; the title shows the number of entries.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace RENBEMEX.MIS.UI
{
	/// <summary>
	/// The scrips one subscriber has subscribed, or for subscriber id 0 those of the UDP
	/// broadcaster; each entry of the list is a "segment:token" key.
	/// </summary>
	public class FormSubscription : System.Windows.Forms.Form
	{
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.ListView listViewSubscription;
		private System.Windows.Forms.ColumnHeader columnSegment;
		private System.Windows.Forms.ColumnHeader columnToken;

		public FormSubscription(int subscriberId, ArrayList subscriptionList)
		{
			InitializeComponent();
			// Id 0 is labelled as the UDP broadcaster rather than as a subscriber.
			this.Text = (subscriberId == 0 ? "UDP Broadcaster" : "Subscriber " + subscriberId.ToString()) + " Subscriptions [" + subscriptionList.Count.ToString() + "]";
			foreach (object subscription in subscriptionList)
			{
				// For "2:1234" the row shows 2 and 1234. A key with no colon fills only the
				// segment column, and anything after a second colon is dropped.
				string[] key = subscription.ToString().Split(':');
				ListViewItem item = new ListViewItem(key[0]);
				item.SubItems.Add(key.Length > 1 ? key[1] : "");
				listViewSubscription.Items.Add(item);
			}
		}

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
		private void InitializeComponent()
		{
			this.listViewSubscription = new System.Windows.Forms.ListView();
			this.columnSegment = new System.Windows.Forms.ColumnHeader();
			this.columnToken = new System.Windows.Forms.ColumnHeader();
			this.SuspendLayout();
			// 
			// listViewSubscription
			// 
			this.listViewSubscription.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.columnSegment,
			this.columnToken});
			this.listViewSubscription.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listViewSubscription.FullRowSelect = true;
			this.listViewSubscription.Name = "listViewSubscription";
			this.listViewSubscription.View = System.Windows.Forms.View.Details;
			// 
			// columnSegment
			// 
			this.columnSegment.Text = "MarketSegmentId";
			this.columnSegment.Width = 130;
			// 
			// columnToken
			// 
			this.columnToken.Text = "Token";
			this.columnToken.Width = 130;
			// 
			// FormSubscription
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(292, 273);
			this.Controls.Add(this.listViewSubscription);
			this.ShowInTaskbar = false;
			this.Text = "Subscriptions";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
