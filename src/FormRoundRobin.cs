using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using RENBEMEX.MIS.Distributor;

namespace RENBEMEX.MIS.UI
{
	/// <summary>
	/// Dialog that switches round-robin distribution on or off; the check box is passed as the
	/// second argument in both cases.
	/// </summary>
	public class FormRoundRobin : System.Windows.Forms.Form
	{

		private RENBEMEX.MIS.Distributor.InfoDistributor m_InfoDistributor;

		private CheckBox checkBox1;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.Button button3;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// The distributor is supplied by the caller and is used, not owned, by this form.
		/// </summary>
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
			this.checkBox1 = new System.Windows.Forms.CheckBox();
			this.button1 = new System.Windows.Forms.Button();
			this.button2 = new System.Windows.Forms.Button();
			this.button3 = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// checkBox1
			// 
			this.checkBox1.Location = new System.Drawing.Point(16, 64);
			this.checkBox1.Name = "checkBox1";
			this.checkBox1.Size = new System.Drawing.Size(288, 24);
			this.checkBox1.TabIndex = 0;
			this.checkBox1.Text = "Override Market Events. ";
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(16, 32);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(88, 24);
			this.button1.TabIndex = 1;
			this.button1.Text = "Start";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// button2
			// 
			this.button2.Location = new System.Drawing.Point(120, 32);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(88, 24);
			this.button2.TabIndex = 1;
			this.button2.Text = "Stop";
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// button3
			// 
			this.button3.Location = new System.Drawing.Point(224, 32);
			this.button3.Name = "button3";
			this.button3.Size = new System.Drawing.Size(88, 24);
			this.button3.TabIndex = 1;
			this.button3.Text = "Cancel";
			this.button3.Click += new System.EventHandler(this.button3_Click);
			// 
			// FormRoundRobin
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(322, 103);
			this.ControlBox = false;
			this.Controls.Add(this.button1);
			this.Controls.Add(this.checkBox1);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.button3);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormRoundRobin";
			this.Text = "Round Robin";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.FormRoundRobin_Closing);
			this.ResumeLayout(false);

		}
		#endregion

		private void button1_Click(object sender, EventArgs e)
		{
			// Start passes true as the first argument; the check box decides the override flag.
			if( checkBox1.Checked )
			{
				m_InfoDistributor.SetRoundRobinState( true,true );
			}
			else
			{
				m_InfoDistributor.SetRoundRobinState( true,false );
			}
			this.Hide();
		}

		private void button2_Click(object sender, EventArgs e)
		{
			// Stop passes the same override flag as Start, only with false as the first argument.
			if( checkBox1.Checked )
			{
				m_InfoDistributor.SetRoundRobinState( false,true );
			}
			else
			{
				m_InfoDistributor.SetRoundRobinState( false,false );
			}
			this.Hide();

		}

		private void button3_Click(object sender, EventArgs e)
		{
			this.Hide();
		}

		/// <summary>
		/// Closing is cancelled and the form hidden so the same instance can be shown again.
		/// </summary>
		private void FormRoundRobin_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{	 
			e.Cancel = true;
			this.Hide();
		}
	}
}
