/*
 * A read-only dialog that shows the two numbers given to its constructor as a snapshot; it never
 * refreshes them.
 */
using System;
using System.Windows.Forms;

namespace RENBEMEX.MIS.UI
{
	/// <summary>
	/// The smallest and the largest queue count of the UDP broadcaster's profiles.
	/// </summary>
	public class FormQueueCount : System.Windows.Forms.Form
	{
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Label labelMin;
		private System.Windows.Forms.Label labelMax;
		private System.Windows.Forms.Label labelMinValue;
		private System.Windows.Forms.Label labelMaxValue;

		public FormQueueCount(int minProfileIdQueCount, int maxProfileIdQueCount)
		{
			InitializeComponent();
			// Values are shown as given. With no profiles, getUdpQueueCount leaves its ref
			// arguments untouched, so whatever the caller started with is shown.
			labelMinValue.Text = minProfileIdQueCount.ToString();
			labelMaxValue.Text = maxProfileIdQueCount.ToString();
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
			this.labelMin = new System.Windows.Forms.Label();
			this.labelMax = new System.Windows.Forms.Label();
			this.labelMinValue = new System.Windows.Forms.Label();
			this.labelMaxValue = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// labelMin
			// 
			this.labelMin.Location = new System.Drawing.Point(12, 15);
			this.labelMin.Name = "labelMin";
			this.labelMin.Size = new System.Drawing.Size(150, 20);
			this.labelMin.Text = "Minimum Queue Count :";
			this.labelMin.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// labelMax
			// 
			this.labelMax.Location = new System.Drawing.Point(12, 45);
			this.labelMax.Name = "labelMax";
			this.labelMax.Size = new System.Drawing.Size(150, 20);
			this.labelMax.Text = "Maximum Queue Count :";
			this.labelMax.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// labelMinValue
			// 
			this.labelMinValue.Location = new System.Drawing.Point(170, 15);
			this.labelMinValue.Name = "labelMinValue";
			this.labelMinValue.Size = new System.Drawing.Size(100, 20);
			this.labelMinValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labelMaxValue
			// 
			this.labelMaxValue.Location = new System.Drawing.Point(170, 45);
			this.labelMaxValue.Name = "labelMaxValue";
			this.labelMaxValue.Size = new System.Drawing.Size(100, 20);
			this.labelMaxValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// FormQueueCount
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(292, 80);
			this.Controls.Add(this.labelMin);
			this.Controls.Add(this.labelMax);
			this.Controls.Add(this.labelMinValue);
			this.Controls.Add(this.labelMaxValue);
			this.MaximizeBox = false;
			this.ShowInTaskbar = false;
			this.Text = "UDP Queue Count";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
