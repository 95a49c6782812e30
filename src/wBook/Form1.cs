/*
 * Starts the reader by opening the program's own assembly file and reading the book's header lines
 * from a fixed offset. It asks for a password when the header has one. The open stream and reader
 * stay in public fields, because the list form and the reading form keep reading from the same
 * place. It also makes a folder named after the assembly file, where con.txt and the saved
 * passages go. A click on the form opens the chapter list as a modal dialog and closes this form
 * once that dialog returns.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Text;
using Ini;
using System.Reflection;
namespace wBook
{
	/// <summary>
	/// 读取文件格式
	/// </summary>
	/// <remarks>
	/// 读取文件格式
	/// </remarks>

	public class Form1 : System.Windows.Forms.Form
	{
		/// <summary>
		/// 設計工具所需的變數。
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.Label labelBookName;
		private System.Windows.Forms.Label labelZuozhe;
		private System.Windows.Forms.TextBox passTextBox;
		private System.Windows.Forms.Label labelBeizhu;
		private System.Windows.Forms.Label labelPass;

		private System.Windows.Forms.MainMenu mainMenu2;
		/// <summary>
		/// ShowListForm and ShowTextForm replace sr with new readers but keep reading this same
		/// stream.
		/// </summary>
		public FileStream fs; //文件流对象
		public StreamReader sr; //文本读取对象
		public string strDir; //设置文件名称目录
		private string strPass; //密码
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
			this.labelBookName = new System.Windows.Forms.Label();
			this.labelZuozhe = new System.Windows.Forms.Label();
			this.passTextBox = new System.Windows.Forms.TextBox();
			this.labelBeizhu = new System.Windows.Forms.Label();
			this.labelPass = new System.Windows.Forms.Label();
			this.mainMenu2 = new System.Windows.Forms.MainMenu();
			this.SuspendLayout();
			// 
			// labelBookName
			// 
			this.labelBookName.Location = new System.Drawing.Point(3, 18);
			this.labelBookName.Name = "labelBookName";
			this.labelBookName.Size = new System.Drawing.Size(221, 32);
			// 
			// labelZuozhe
			// 
			this.labelZuozhe.Location = new System.Drawing.Point(3, 60);
			this.labelZuozhe.Name = "labelZuozhe";
			this.labelZuozhe.Size = new System.Drawing.Size(221, 27);
			// 
			// passTextBox
			// 
			this.passTextBox.Location = new System.Drawing.Point(28, 167);
			this.passTextBox.Name = "passTextBox";
			this.passTextBox.Size = new System.Drawing.Size(157, 21);
			this.passTextBox.TabIndex = 2;
			// 
			// labelBeizhu
			// 
			this.labelBeizhu.Location = new System.Drawing.Point(3, 87);
			this.labelBeizhu.Name = "labelBeizhu";
			this.labelBeizhu.Size = new System.Drawing.Size(221, 45);
			// 
			// labelPass
			// 
			this.labelPass.Location = new System.Drawing.Point(19, 143);
			this.labelPass.Name = "labelPass";
			this.labelPass.Size = new System.Drawing.Size(79, 21);
			this.labelPass.Text = "输入密码：";
			// 
			// Form1
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96, 96);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.labelPass);
			this.Controls.Add(this.labelBeizhu);
			this.Controls.Add(this.passTextBox);
			this.Controls.Add(this.labelZuozhe);
			this.Controls.Add(this.labelBookName);
			this.Menu = this.mainMenu1;
			this.MinimizeBox = false;
			this.Name = "Form1";
			this.Text = "wBook阅读器";
			this.Click += new System.EventHandler(this.Form1_Click);
			this.Load += new System.EventHandler(this.Form1_Load);
			this.ResumeLayout(false);

		}
		#endregion

		public Form1()
		{
			//
			// Windows Form 設計工具支援的必要項
			//
			InitializeComponent();
		}

		private void Form1_Load(object sender, System.EventArgs e)
		{
			#region 读取文本到列表
			//--------------------------------------------------
			//读取当前文件，通过获得当前进程要执行的文件名
			string strFileName = Assembly.GetExecutingAssembly().Location;
			//获得文本书内容的信息
			fs = new FileStream(strFileName,FileMode.Open,FileAccess.Read);
			//读取文本
			sr  = new StreamReader(fs,Encoding.Default);
			//定位到文本信息储存地
			sr.BaseStream.Seek(21504,System.IO.SeekOrigin.Current);

			//读取基本信息
			labelBookName.Text = "书名："+sr.ReadLine();
			this.labelZuozhe.Text = "作者："+sr.ReadLine();
			this.labelBeizhu.Text = "备注："+sr.ReadLine();
			//调整标记语句的显示位置
			labelBookName.Left= 1;
			labelBookName.Top = 10;
			labelZuozhe.Left = 1;
			labelZuozhe.Top = 30;
			labelBeizhu.Left = 1;
			labelBeizhu.Top = 50;

			passTextBox.Left = 81;
			passTextBox.Top = 100;
			labelPass.Left = 1;
			labelPass.Top = 100;

			//密码判断，有密码显示输入框，无密码不显示
			string passstr = sr.ReadLine();
            // A line beginning with "no" means there is no password. Otherwise the password is the
            // text after the fourth character, e.g. "1234abc" gives "abc".
            if (passstr.Substring(0, 2) != "no")
			{
				this.passTextBox.Visible = true;
				this.labelPass.Visible = true;
				strPass = passstr.Substring(4,passstr.Length - 4);
			}
			else
			{
				this.passTextBox.Visible = false;
				this.labelPass.Visible = false;
			}
			#endregion 读取文本到列表

			strDir = Path.GetFileName(strFileName);
			// Drops the extension, so "book.exe" gives "book", and the folder goes beside the
			// assembly.
			strDir = strDir.Substring(0,strDir.LastIndexOf("."));
			if(!Directory.Exists(System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)
				+ "\\"+strDir))
			{
				//创建文件夹
				Directory.CreateDirectory(System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)
					+ "\\"+strDir);
			}
		}


		//单击窗体后，查看文本的列表
		private void Form1_Click(object sender, System.EventArgs e)
		{
			if(this.passTextBox.Visible) //输入密码
			{
				if(this.passTextBox.Text!="")
				{
					// A wrong non-empty password does nothing and leaves the form open for another
					// try.
					if(this.passTextBox.Text == strPass)
					{
						ShowListForm showlist = new ShowListForm(this);
						showlist.ShowDialog();
						// Closing the main form ends Application.Run, so leaving the list ends the
						// program.
						this.Close();
						return ;
					}
				}
				else
				{
					MessageBox.Show("请输入密码");
					return ;
				}
			}
			else //显示列表
			{
				ShowListForm showlist = new ShowListForm(this);
				showlist.ShowDialog();
				this.Close();
			}
		}
	}
}
