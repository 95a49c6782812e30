using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace wBook
{
	/// <summary>
	/// Summary description for ShowPianDuanText.
	/// </summary>
	public class ShowPianDuanText : System.Windows.Forms.Form
	{
		private string str;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.TextBox textBox1;

		/// <summary>
		/// Shows one saved passage. The text is stored here and set in Load, where it replaces the
		/// designer placeholder "textBox1".
		/// </summary>
		public ShowPianDuanText(string strText)
		{
			//
			// Required for Windows Form Designer support
			//
			str = strText;
			InitializeComponent();
		}

		private void ShowPianDuanText_Load(object sender, System.EventArgs e)
		{
			this.textBox1.Text = str;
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
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// textBox1
			// 
			this.textBox1.Location = new System.Drawing.Point(0, 3);
			this.textBox1.Multiline = true;
			this.textBox1.Name = "textBox1";
			this.textBox1.Size = new System.Drawing.Size(237, 250);
			this.textBox1.TabIndex = 0;
			this.textBox1.Text = "textBox1";
			// 
			// ShowPianDuanText
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96, 96);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.textBox1);
			this.Menu = this.mainMenu1;
			this.Name = "ShowPianDuanText";
			this.Text = "存储片段";
			this.Load += new System.EventHandler(this.ShowPianDuanText_Load);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
