/*
 * Edits the threshold through UDPFeedHandler.QueueThreshold, which sets it on the delivery server.
 * Apply does not close the form, so several values can be tried in turn.
 */
using System;
using System.Windows.Forms;
using RENBEMEX.MIS.Distributor.FeedHandler;

namespace RENBEMEX.MIS.UI
{
	/// <summary>
	/// Shows and sets the UDP broadcaster's queue threshold, the largest queue length of a
	/// profile. Without a broadcaster nothing can be set.
	/// </summary>
	public class FormThresholdConfig : System.Windows.Forms.Form
	{
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Label labelThreshold;
		private System.Windows.Forms.TextBox textBoxThreshold;
		private System.Windows.Forms.Button btnApply;
		private UDPFeedHandler m_Broadcaster;

		public FormThresholdConfig(UDPFeedHandler broadcaster)
		{
			InitializeComponent();
			m_Broadcaster = broadcaster;
			// A null broadcaster disables the box and the button, so btnApply_Click never runs
			// with m_Broadcaster null.
			if (m_Broadcaster != null)
				textBoxThreshold.Text = m_Broadcaster.QueueThreshold.ToString();
			else
				textBoxThreshold.Enabled = btnApply.Enabled = false;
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
			this.labelThreshold = new System.Windows.Forms.Label();
			this.textBoxThreshold = new System.Windows.Forms.TextBox();
			this.btnApply = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// labelThreshold
			// 
			this.labelThreshold.Location = new System.Drawing.Point(12, 15);
			this.labelThreshold.Name = "labelThreshold";
			this.labelThreshold.Size = new System.Drawing.Size(130, 20);
			this.labelThreshold.Text = "Queue Threshold :";
			this.labelThreshold.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// textBoxThreshold
			// 
			this.textBoxThreshold.Location = new System.Drawing.Point(150, 15);
			this.textBoxThreshold.Name = "textBoxThreshold";
			this.textBoxThreshold.Size = new System.Drawing.Size(120, 20);
			// 
			// btnApply
			// 
			this.btnApply.Location = new System.Drawing.Point(195, 48);
			this.btnApply.Name = "btnApply";
			this.btnApply.Size = new System.Drawing.Size(75, 23);
			this.btnApply.Text = "A&pply";
			this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
			// 
			// FormThresholdConfig
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(292, 85);
			this.Controls.Add(this.labelThreshold);
			this.Controls.Add(this.textBoxThreshold);
			this.Controls.Add(this.btnApply);
			this.MaximizeBox = false;
			this.ShowInTaskbar = false;
			this.Text = "Threshold Configuration";
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// A value that is not a positive integer is refused, and the threshold and the box go
		/// back to the old value.
		/// </summary>
		private void btnApply_Click(object sender, System.EventArgs e)
		{
			int threshold;
			// Surrounding spaces are trimmed. Inputs such as "0", "-5", "abc" or a value beyond
			// int range all fail and take the rejection path.
			if (int.TryParse(textBoxThreshold.Text.Trim(), out threshold) && threshold > 0)
			{
				m_Broadcaster.QueueThreshold = threshold;
				return;
			}
			// The box is reset from the broadcaster's current value instead of keeping the
			// rejected text.
			textBoxThreshold.Text = m_Broadcaster.QueueThreshold.ToString();
			MessageBox.Show("Please enter a positive integer value!!!", this.Text);
		}
	}
}
