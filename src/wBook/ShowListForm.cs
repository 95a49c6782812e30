/*
 * Shows the book's chapter list and starts reading, either from a chosen chapter or from the place
 * stored in con.txt. It reads on from where Form1 left the shared reader: the titles up to a "*"
 * line, then a page size, then one length per chapter up to another "*". ShowTextForm uses those
 * lengths as its progress maximum and reads pages through the same reader. When it closes, it puts
 * the reader back just after the lengths, so the next chapter scan starts from the same place.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using System.IO;
using System.Text;
using Ini;

namespace wBook
{
	/// <summary>
	/// ShowListForm 的摘要描述。
	/// </summary>
	/// 
	public class ShowListForm : System.Windows.Forms.Form
	{
		public Form1 mainForm;//主窗体
		/// <summary>
		/// One entry per chapter, kept as strings and parsed when used, and looked up by the list
		/// position held in index.
		/// </summary>
		public ArrayList list = new ArrayList(); //章节距离数组
		public long nPos; //当前章节开始位置
		/// <summary>
		/// A page is read line by line until its text reaches this many characters.
		/// </summary>
		public int nWordNum; //章节阅读字节数
		public int index; //标记当前章节
		/// <summary>
		/// 設計工具所需的變數。
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem OpenmenuItem;
		private System.Windows.Forms.MenuItem menuItemOpenText;
		private System.Windows.Forms.MenuItem menuItemcon;
		public System.Windows.Forms.ListBox BooklistBox;
        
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
			this.OpenmenuItem = new System.Windows.Forms.MenuItem();
			this.menuItemOpenText = new System.Windows.Forms.MenuItem();
			this.BooklistBox = new System.Windows.Forms.ListBox();
			this.menuItemcon = new System.Windows.Forms.MenuItem();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.menuItem1);
			this.mainMenu1.MenuItems.Add(this.OpenmenuItem);
			this.mainMenu1.MenuItems.Add(this.menuItemcon);
			// 
			// menuItem1
			// 
			this.menuItem1.Text = "从头阅读";
			this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
			// 
			// OpenmenuItem
			// 
			this.OpenmenuItem.MenuItems.Add(this.menuItemOpenText);
			this.OpenmenuItem.Text = "打开";
			this.OpenmenuItem.Click += new System.EventHandler(this.OpenmenuItem_Click);
			// 
			// menuItemOpenText
			// 
			this.menuItemOpenText.Text = "打开存储片段";
			this.menuItemOpenText.Click += new System.EventHandler(this.menuItemOpenText_Click);
			// 
			// BooklistBox
			// 
			this.BooklistBox.Location = new System.Drawing.Point(13, 21);
			this.BooklistBox.Name = "BooklistBox";
			this.BooklistBox.Size = new System.Drawing.Size(209, 198);
			this.BooklistBox.TabIndex = 0;
			// 
			// menuItemcon
			// 
			this.menuItemcon.Text = "继续阅读";
			this.menuItemcon.Click += new System.EventHandler(this.menuItemcon_Click);
			// 
			// ShowListForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96, 96);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.BooklistBox);
			this.Menu = this.mainMenu1;
			this.MinimizeBox = false;
			this.Name = "ShowListForm";
			this.Text = "选择目录";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.ShowListForm_Closing);
			this.Load += new System.EventHandler(this.ShowListForm_Load);
			this.ResumeLayout(false);

		}
		#endregion
		public ShowListForm(Form1 mForm)
		{
			//
			// Windows Form 設計工具支援的必要項
			//
			this.mainForm = mForm;
			InitializeComponent();
		}


		private void ShowListForm_Load(object sender, System.EventArgs e)
		{
			string str;
			//读取目录

			str = mainForm.sr.ReadLine();
			while(str!="*"){
				this.BooklistBox.Items.Add(str);
				str = mainForm.sr.ReadLine();
			}
			// nWordNum is still 0 on the first load, so the page-size line is read here. Skipping
			// it would shift the lengths list by one line.
			if(nWordNum == 0)
			{
				nWordNum = Int32.Parse(mainForm.sr.ReadLine()); //读取章节阅读字节数
			}
			//读取章节距离
			str = mainForm.sr.ReadLine();
			while(str!="*"){
				list.Add(str);
				str = mainForm.sr.ReadLine();
			}

			// The reader sets it again to each page it shows, the first field of con.txt.
			nPos = mainForm.sr.BaseStream.Position;
		}


		
		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			int i = 0;
			if(BooklistBox.SelectedIndex < 0)
				return;
			// Item 0 reads from where the reader already stands, just after the lengths list, with
			// no scan.
			if(BooklistBox.SelectedIndex == 0) //打开封面
			{
				index = 0;
				ShowTextForm shtf = new ShowTextForm(this,0);
				shtf.ShowDialog();
			}
			else
			{
				index = BooklistBox.SelectedIndex; //记录当前章节
				// The shared reader stands just past the index. Chapters are counted by lines
				// starting with "§", and reaching the selected one stops the scan so reading
				// starts there.
				string readstr = mainForm.sr.ReadLine(); //读取目录

				if(readstr == null || readstr.Length == 1 ||readstr == "" ||readstr == " ")
					readstr = "   ";

				while(!mainForm.sr.EndOfStream)
				{
					readstr = mainForm.sr.ReadLine();
					// Blank and one-character lines, and null at the end, become three spaces, so
					// Substring(0,1) has a character to test.
					if(readstr == null || readstr.Length == 1 ||readstr == "" ||readstr == " ")
						readstr = "   ";
					// A line read just as the stream ends is not tested, so the file's last line
					// is never counted as a heading.
					if(mainForm.sr.EndOfStream)
						break;
					if(readstr.Substring(0,1) == "§")
						i = i+ 1;
					// Choosing item 2 stops on the second "§" line, and the reading form then
					// starts at the line after it. With too few headings, the scan reaches the end
					// and nothing opens.
					if(i == BooklistBox.SelectedIndex) //定位到指定章节
					{
						ShowTextForm shtf = new ShowTextForm(this,0);
						shtf.ShowDialog();
						break;
					}

				}
			}
		}

		private void menuItemOpenText_Click(object sender, System.EventArgs e)
		{
			FormOpenText fopenTex = new FormOpenText(this.mainForm.strDir);
			fopenTex.ShowDialog();
		}

		private void ShowListForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Ends the application, not just this dialog: Form1 closes once ShowDialog returns.
			// Under Mono, Application.Exit here raised this event again without end, and its quit
			// never reached the loop of Program.Main.
		}

		private void OpenmenuItem_Click(object sender, System.EventArgs e)
		{
		}
		/// <summary>
		/// 打开继续阅读的位置
		/// </summary>
		private void menuItemcon_Click(object sender, System.EventArgs e)
		{
			//打开记录文件
			if(!File.Exists(System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)+ "\\" +mainForm.strDir+
				"\\"+"con.txt"))
				return;
			FileStream fs = new FileStream(System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)+ "\\" +mainForm.strDir+
				"\\"+"con.txt",FileMode.Open,FileAccess.Read);
			StreamReader sr = new StreamReader(fs);
			string str = sr.ReadLine();
			fs.Close();
			sr.Close();

			// The line holds position~page size~index~progress. For example, "1234~300~2~900"
			// seeks to byte 1234 with a page size of 300, chapter index 2 and progress 900.
			int nPosEnd = str.IndexOf("~");
			string strFromWordNum = str.Substring(nPosEnd+1,str.Length-nPosEnd-1);

			int nWordNumEnd = strFromWordNum.IndexOf("~");
			string strFromIndex = strFromWordNum.Substring(nWordNumEnd+1,strFromWordNum.Length-nWordNumEnd-1);
			int nIndexEnd = strFromIndex.IndexOf("~");


			index = Int32.Parse(strFromIndex.Substring(0,nIndexEnd));

			nWordNum = Int32.Parse(strFromWordNum.Substring(0,nWordNumEnd));


			//定位到文章开始
			mainForm.sr = new StreamReader(mainForm.fs,Encoding.Default);
			mainForm.sr.BaseStream.Seek(Int32.Parse(str.Substring(0,nPosEnd)),System.IO.SeekOrigin.Begin);

			ShowTextForm shtf = new ShowTextForm(this,Int32.Parse(strFromIndex.Substring(nIndexEnd+1,strFromIndex.Length-nIndexEnd-1)));
			shtf.ShowDialog();
		}
	}
}
