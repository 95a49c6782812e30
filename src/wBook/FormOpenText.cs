/*
 * Lists and manages the passages saved as files named 1, 2, 3 and so on in the book's folder
 * beside the assembly. Each list entry is the first line of its file, and list position k matches
 * file k+1, so the numbering has to stay gapless. Open shows a whole file in a ShowPianDuanText
 * dialog. Delete removes one file and renumbers the files after it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using System.IO;
using Ini;

namespace wBook
{
	/// <summary>
	/// FormOpenText 的摘要描述。
	/// </summary>
	public class FormOpenText : System.Windows.Forms.Form
	{
		/// <summary>
		/// 設計工具所需的變數。
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.ListBox OpenTextlistBox;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;
		private string strDir;
		/// <summary>
		/// 清除任何使用中的資源。
		/// </summary>
		protected override void  Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form 設計工具產生的程式碼
		/// <summary>
		/// 此為設計工具支援所必須的方法 - 請勿使用程式碼編輯器修改
		/// 這個方法的內容。
		/// </summary>
		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.OpenTextlistBox = new System.Windows.Forms.ListBox();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.menuItem1);
			this.mainMenu1.MenuItems.Add(this.menuItem2);
			// 
			// menuItem1
			// 
			this.menuItem1.Text = "打开";
			this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
			// 
			// OpenTextlistBox
			// 
			this.OpenTextlistBox.Location = new System.Drawing.Point(3, 14);
			this.OpenTextlistBox.Name = "OpenTextlistBox";
			this.OpenTextlistBox.Size = new System.Drawing.Size(234, 226);
			this.OpenTextlistBox.TabIndex = 0;
			// 
			// menuItem2
			// 
			this.menuItem2.Text = "删除";
			this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
			// 
			// FormOpenText
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96, 96);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.OpenTextlistBox);
			this.Menu = this.mainMenu1;
			this.Name = "FormOpenText";
			this.Text = "打开";
			this.Load += new System.EventHandler(this.FormOpenText_Load);
			this.ResumeLayout(false);

		}
		#endregion
		public FormOpenText(string str)
		{
			//
			// Windows Form 設計工具支援的必要項
			//
			this.strDir = str;
			InitializeComponent();
		}

		private void FormOpenText_Load(object sender, System.EventArgs e)
		{
			int i=1;
			// Stops at the first missing number, so any file after a gap is not listed.
			while(File.Exists(System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)
				+ "\\" +strDir+"\\" + i))
			{
				FileStream fs = new FileStream(System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)+ "\\" +strDir+ "\\" + i,
					FileMode.Open,FileAccess.Read);
				StreamReader sr = new StreamReader(fs);

				this.OpenTextlistBox.Items.Add(sr.ReadLine());
				fs.Close();
				sr.Close();
				i = i+1;
			}
		}

		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			if(this.OpenTextlistBox.SelectedIndex < 0)
				return;
			// List position 0 is file 1, so the file number is the position plus one.
			int i = this.OpenTextlistBox.SelectedIndex+1;
			FileStream fs = new FileStream(System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)+ "\\" +strDir+ "\\" + i,
				FileMode.Open,FileAccess.Read);
			StreamReader sr = new StreamReader(fs);

			string str = "";
			while(!sr.EndOfStream)
			{
				// Each line gets "\r\n" back, so the text box shows the same line breaks as the
				// file.
				str+=sr.ReadLine()+"\r\n";
			}
			fs.Close();
			sr.Close();

			ShowPianDuanText sp = new ShowPianDuanText(str);
			sp.ShowDialog();
		}

		private void menuItem2_Click(object sender, System.EventArgs e)
		{
			if(this.OpenTextlistBox.SelectedIndex < 0)
				return;
			int i = this.OpenTextlistBox.SelectedIndex+1;
			this.OpenTextlistBox.Items.RemoveAt(this.OpenTextlistBox.SelectedIndex);
			File.Delete(System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)+
				"\\"+strDir+"\\"+i);

			// Shifts each later file down by one to keep the numbers contiguous. Deleting 2 out of
			// files 1–4 moves 3 to 2 and 4 to 3, which matches the list after RemoveAt.
			while(File.Exists(System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)+
				"\\"+strDir+"\\"+(i+1)))
			{
				File.Move(
					System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)
					+ "\\"+strDir+"\\"+(i+1),
					System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)
					+"\\"+strDir+"\\"+i);
				i+=1;
			}
		}
	}
}
