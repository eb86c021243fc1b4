/*
 * Shows a read-only grid of labelled values describing one subscriber connection's delivery
 * statistics, read from a SubscriberQueue's ClientStatistics. The constructor fills the grid once
 * through HashDataGrid.Add, keying each row by its label, and keeps the statistics object.
 * Pressing F5 calls UpdateValues, which rewrites some of those rows through Set using the same
 * labels. KeyPreview lets the form's KeyDown handler see F5 even while the grid has focus.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RENBEMEX.MIS.DeliveryAgent;
using RENBEMEX.MIS.Distributor;

namespace RENBEMEX.MIS.UI
{
	public class FormSubscriberSocketInfo : System.Windows.Forms.Form
	{
		private System.Windows.Forms.DataGrid dataGridInfo;
		private System.ComponentModel.Container components;
		/// <summary>
		/// Stays null when the queue or its statistics were null at construction; UpdateValues
		/// checks this before touching the grid.
		/// </summary>
		private HashDataGrid hashDataGrid;
		/// <summary>
		/// Kept so that F5 rereads the current values from the same statistics object instead of
		/// reusing the text captured at open.
		/// </summary>
		private DeliveryClientStatistics m_ClientStatistics = null;

		public FormSubscriberSocketInfo(SubscriberQueue subscriberQueue)
		{
			InitializeComponent();
			try
			{
				// If either is null, the grid stays empty and both fields stay null, so F5 later
				// does nothing.
				if(subscriberQueue != null && subscriberQueue.ClientStatistics != null)
				{
					hashDataGrid = new HashDataGrid(dataGridInfo);
					// Appends the remote address and port in brackets to the designer title.
					this.Text = this.Text + "[" + subscriberQueue.RemoteAddress + ":" + subscriberQueue.RemotePort.ToString() + "]";

					m_ClientStatistics = subscriberQueue.ClientStatistics;
					hashDataGrid.Add("TotalByteRecv", subscriberQueue.ClientStatistics.TotalByteRecv.ToString());
					hashDataGrid.Add("TotalByteSend", subscriberQueue.ClientStatistics.TotalByteSend.ToString());
					hashDataGrid.Add("BlockCount", subscriberQueue.ClientStatistics.BlockCount.ToString());
					hashDataGrid.Add("SendCount", subscriberQueue.ClientStatistics.SendCount.ToString());
					// Queue and async-status rows are added only when those objects exist at the
					// moment the form opens.
					if(m_ClientStatistics.ClientReplyQueue != null)
					{
						hashDataGrid.Add("Buffer Queue Count", subscriberQueue.ClientStatistics.ClientReplyQueue.Count.ToString());
						hashDataGrid.Add("Buffer Queue Size", subscriberQueue.ClientStatistics.ClientReplyQueue.Size.ToString());
					}
					if(m_ClientStatistics.SendSocketAsyncStatus != null)
					{
						hashDataGrid.Add("Buffer BytesProcessed", subscriberQueue.ClientStatistics.SendSocketAsyncStatus.BytesProcessed.ToString());
						hashDataGrid.Add("Buffer BytesRemaining", m_ClientStatistics.SendSocketAsyncStatus.BytesRemaining.ToString());
						hashDataGrid.Add("Buffer AsyncStatusCompleted", subscriberQueue.ClientStatistics.SendSocketAsyncStatus.AsyncStatusCompleted.ToString());
						// This row, Buffer Queue Size and the Last rows are not refreshed by
						// UpdateValues, so they keep the values read at open.
						if(m_ClientStatistics.SendSocketAsyncStatus.AsyncResult != null)
						{
							hashDataGrid.Add("Socket AsyncStatus Completed", m_ClientStatistics.SendSocketAsyncStatus.AsyncResult.IsCompleted.ToString());
						}
					}
					hashDataGrid.Add("LastCount", subscriberQueue.ClientStatistics.LastCount.ToString());
					hashDataGrid.Add("LastSize", subscriberQueue.ClientStatistics.LastSize.ToString());
					hashDataGrid.Add("LastElapsedTime", subscriberQueue.ClientStatistics.LastElapsedTime.ToString());
				}
			}
			catch(Exception ex)
			{
				// Any exception while reading statistics is published and swallowed, so the form
				// still opens with whatever rows were added before the failure.
				RENBEMEX.Common.ExceptionMgr.Publish(ex);
			}
		}

		private void FormSubscriberSocketInfo_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if(e.KeyCode == Keys.F5)
			{
				this.UpdateValues();
			}
		}

		private void dataGridInfo_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if(e.KeyCode == Keys.F5)
			{
				this.UpdateValues();
			}
		}

		/// <summary>
		/// Each label passed to Set must match the label used in Add exactly for the row to be
		/// updated.
		/// </summary>
		private void UpdateValues()
		{
			if(m_ClientStatistics == null || hashDataGrid == null)
			{
				return;
			}
			hashDataGrid.Set("TotalByteRecv", m_ClientStatistics.TotalByteRecv.ToString());
			hashDataGrid.Set("TotalByteSend", m_ClientStatistics.TotalByteSend.ToString());
			hashDataGrid.Set("BlockCount", m_ClientStatistics.BlockCount.ToString());
			hashDataGrid.Set("SendCount", m_ClientStatistics.SendCount.ToString());
			if(m_ClientStatistics.ClientReplyQueue != null)
			{
				hashDataGrid.Set("Buffer Queue Count", m_ClientStatistics.ClientReplyQueue.Count.ToString());
			}
			if(m_ClientStatistics.SendSocketAsyncStatus != null)
			{
				hashDataGrid.Set("Buffer BytesProcessed", m_ClientStatistics.SendSocketAsyncStatus.BytesProcessed.ToString());
				hashDataGrid.Set("Buffer BytesRemaining", m_ClientStatistics.SendSocketAsyncStatus.BytesRemaining.ToString());
				hashDataGrid.Set("Buffer AsyncStatusCompleted", m_ClientStatistics.SendSocketAsyncStatus.AsyncStatusCompleted.ToString());
			}
		}
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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
			this.dataGridInfo = new System.Windows.Forms.DataGrid();
			((System.ComponentModel.ISupportInitialize)(this.dataGridInfo)).BeginInit();
			this.SuspendLayout();
			// 
			// dataGridInfo
			// 
			this.dataGridInfo.CaptionVisible = false;
			this.dataGridInfo.DataMember = "";
			this.dataGridInfo.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dataGridInfo.FlatMode = true;
			this.dataGridInfo.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dataGridInfo.Name = "dataGridInfo";
			this.dataGridInfo.ReadOnly = true;
			this.dataGridInfo.Size = new System.Drawing.Size(337, 331);
			this.dataGridInfo.TabIndex = 0;
			this.dataGridInfo.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dataGridInfo_KeyDown);
			// 
			// FormSubscriberSocketInfo
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.ClientSize = new System.Drawing.Size(337, 331);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
			this.dataGridInfo});
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.Name = "FormSubscriberSocketInfo";
			this.ShowInTaskbar = false;
			this.Text = "Subscriber Socket Information";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormSubscriberSocketInfo_KeyDown);
			((System.ComponentModel.ISupportInitialize)(this.dataGridInfo)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion
	}
}
