/*
 * Lets the user start or stop round-robin on the InfoDistributor passed to the constructor. Start
 * and Stop each call SetRoundRobinState with the run flag first and the override checkbox's state
 * second, then hide the dialog. Cancel and the close box hide it without touching the distributor.
 * Because closing is cancelled, the same instance is reused and the checkbox keeps its last state
 * between showings.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using RENBEMEX.MIS.Distributor;

namespace RENBEMEX.MIS.UI
{
	public class FormRoundRobin : System.Windows.Forms.Form
	{

		/// <summary>
		/// Set once by the constructor and used by Start and Stop; it is not checked for null.
		/// </summary>
		private RENBEMEX.MIS.Distributor.InfoDistributor m_InfoDistributor;

		private CheckBox chkOverrideMarketEvents;
		private System.Windows.Forms.Button btnStart;
		private System.Windows.Forms.Button btnStop;
		private System.Windows.Forms.Button btnCancel;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public FormRoundRobin(RENBEMEX.MIS.Distributor.InfoDistributor distro)
		{
			m_InfoDistributor = distro;

			InitializeComponent();
		}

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
			this.chkOverrideMarketEvents = new System.Windows.Forms.CheckBox();
			this.btnStart = new System.Windows.Forms.Button();
			this.btnStop = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// chkOverrideMarketEvents
			// 
			this.chkOverrideMarketEvents.Location = new System.Drawing.Point(16, 64);
			this.chkOverrideMarketEvents.Name = "chkOverrideMarketEvents";
			this.chkOverrideMarketEvents.Size = new System.Drawing.Size(288, 24);
			this.chkOverrideMarketEvents.TabIndex = 0;
			this.chkOverrideMarketEvents.Text = "Override Market Events. ";
			// 
			// btnStart
			// 
			this.btnStart.Location = new System.Drawing.Point(16, 32);
			this.btnStart.Name = "btnStart";
			this.btnStart.Size = new System.Drawing.Size(88, 24);
			this.btnStart.TabIndex = 1;
			this.btnStart.Text = "Start";
			this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
			// 
			// btnStop
			// 
			this.btnStop.Location = new System.Drawing.Point(120, 32);
			this.btnStop.Name = "btnStop";
			this.btnStop.Size = new System.Drawing.Size(88, 24);
			this.btnStop.TabIndex = 1;
			this.btnStop.Text = "Stop";
			this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(224, 32);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(88, 24);
			this.btnCancel.TabIndex = 1;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// FormRoundRobin
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(322, 103);
			this.ControlBox = false;
			this.Controls.Add(this.btnStart);
			this.Controls.Add(this.chkOverrideMarketEvents);
			this.Controls.Add(this.btnStop);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormRoundRobin";
			this.Text = "Round Robin";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.FormRoundRobin_Closing);
			this.ResumeLayout(false);

		}
		#endregion

		private void btnStart_Click(object sender, EventArgs e)
		{
			// Both branches differ only in the second argument, which equals
			// chkOverrideMarketEvents.Checked; e.g. Start with the box ticked calls
			// SetRoundRobinState(true, true).
			if( chkOverrideMarketEvents.Checked )
			{
				m_InfoDistributor.SetRoundRobinState( true,true );
			}
			else
			{
				m_InfoDistributor.SetRoundRobinState( true,false );
			}
			this.Hide();
		}

		private void btnStop_Click(object sender, EventArgs e)
		{
			// Mirrors Start with false as the first argument; e.g. Stop with the box clear calls
			// SetRoundRobinState(false, false).
			if( chkOverrideMarketEvents.Checked )
			{
				m_InfoDistributor.SetRoundRobinState( false,true );
			}
			else
			{
				m_InfoDistributor.SetRoundRobinState( false,false );
			}
			this.Hide();

		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			this.Hide();
		}

		private void FormRoundRobin_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{	 
			// Cancelling keeps the instance for reuse, and hiding leaves the round-robin state as
			// it was.
			e.Cancel = true;
			this.Hide();
		}
	}
}
