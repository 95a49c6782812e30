/*
 * Shows one chapter a page at a time from the shared reader, with a progress bar measured against
 * the chapter length in ShowListForm.list. Before each forward page it stores the byte position in
 * ShowListForm.nPos. On closing, it writes that position, the page size, the chapter index and the
 * progress to con.txt, which the continue option reads back. Closing also returns the reader to
 * just after the lengths list, so the chapter list can scan again. Selected text can be saved as
 * the next numbered passage file.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using System.IO;
using System.Text;
using Ini;
namespace wBook
{
	/// <summary>
	/// ShowTextForm 的摘要描述。
	/// </summary>
	public class ShowTextForm : System.Windows.Forms.Form
	{
		private ShowListForm ListForm; //传递的ShowListForm对象
		/// <summary>
		/// Grows by each page's length, counting the "\r\n" added per line, and starts from ReadBar
		/// when continuing.
		/// </summary>
		private int nWord = 0; //记录当前阅读的字符数
		/// <summary>
		/// Once set, Next does nothing for the rest of this dialog.
		/// </summary>
		private bool endFlag = false; //下一页翻页变量，阅读到一章末尾
		/// <summary>
		/// Holds nWord as it stood before the latest forward page.
		/// </summary>
		private int iMark = 0; 
		private int ReadBar=0; //保存继续阅读时选择章节的记录量
		/// <summary>
		/// 設計工具所需的變數。
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.TextBox ShowBooktextBox;
		private System.Windows.Forms.MenuItem menuItemNext;
		private System.Windows.Forms.MenuItem menuItemPre;
		private System.Windows.Forms.ProgressBar ReadtrackBar;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItemSaveTex;

		/// <summary>
		/// 所有配檔案
		/// </summary>
		private IniFile ini = new IniFile(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)+ 
			"\\key.ini");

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
			this.menuItemNext = new System.Windows.Forms.MenuItem();
			this.menuItemPre = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItemSaveTex = new System.Windows.Forms.MenuItem();
			this.ShowBooktextBox = new System.Windows.Forms.TextBox();
			this.ReadtrackBar = new System.Windows.Forms.ProgressBar();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.menuItemNext);
			this.mainMenu1.MenuItems.Add(this.menuItemPre);
			this.mainMenu1.MenuItems.Add(this.menuItem1);
			// 
			// menuItemNext
			// 
			this.menuItemNext.Text = "下一页";
			this.menuItemNext.Click += new System.EventHandler(this.menuItemNext_Click);
			// 
			// menuItemPre
			// 
			this.menuItemPre.Text = "上一页";
			this.menuItemPre.Click += new System.EventHandler(this.menuItemPre_Click);
			// 
			// menuItem1
			// 
			this.menuItem1.MenuItems.Add(this.menuItemSaveTex);
			this.menuItem1.Text = "编辑";
			this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
			// 
			// menuItemSaveTex
			// 
			this.menuItemSaveTex.Text = "保存片段";
			this.menuItemSaveTex.Click += new System.EventHandler(this.menuItemSaveTex_Click);
			// 
			// ShowBooktextBox
			// 
			this.ShowBooktextBox.Location = new System.Drawing.Point(3, 3);
			this.ShowBooktextBox.Multiline = true;
			this.ShowBooktextBox.Name = "ShowBooktextBox";
			this.ShowBooktextBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.ShowBooktextBox.Size = new System.Drawing.Size(221, 228);
			this.ShowBooktextBox.TabIndex = 0;
			this.ShowBooktextBox.Text = "textBox1";
			// 
			// ReadtrackBar
			// 
			this.ReadtrackBar.Location = new System.Drawing.Point(3, 251);
			this.ReadtrackBar.Name = "ReadtrackBar";
			this.ReadtrackBar.Size = new System.Drawing.Size(25, 14);
			// 
			// ShowTextForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96, 96);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.ReadtrackBar);
			this.Controls.Add(this.ShowBooktextBox);
			this.Menu = this.mainMenu1;
			this.MinimizeBox = false;
			this.Name = "ShowTextForm";
			this.Text = "阅读";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.ShowTextForm_Closing);
			this.Load += new System.EventHandler(this.ShowTextForm_Load);
			this.ResumeLayout(false);

		}
		#endregion

		//ReadBar:继续阅读时进度条位置
		public ShowTextForm(ShowListForm lform,int iBar)
		{
			//
			// Windows Form 設計工具支援的必要項
			//
			this.ListForm = lform;
			ReadBar = iBar;
			InitializeComponent();
		}

		/// <summary>
		/// Where the shared reader stands in the book. The reader reads ahead, so the stream stands
		/// past it: the place is found from the bytes of the text left to read, and the reader starts
		/// again there, with the stream at the same place.
		/// </summary>
		private long ReaderPosition()
		{
			string rest = ListForm.mainForm.sr.ReadToEnd();
			ListForm.mainForm.sr = new StreamReader(ListForm.mainForm.fs,Encoding.Default);
			// For example, a 10000-byte file with 2500 bytes left to read puts the stream at 7500.
			return ListForm.mainForm.sr.BaseStream.Seek(-Encoding.Default.GetByteCount(rest),System.IO.SeekOrigin.End);
		}

		private void ShowTextForm_Load(object sender, System.EventArgs e)
		{
			this.ShowBooktextBox.Left = 0;
			this.ShowBooktextBox.Top = 0;
			this.ShowBooktextBox.Width = this.Width - 10;
			this.ShowBooktextBox.Height = this.Height - 15;

			this.ReadtrackBar.Left = 0;
			this.ReadtrackBar.Top  = this.Height - 15;
			this.ReadtrackBar.Width = this.Width - 10;
			this.ReadtrackBar.Height = 15;

			// The maximum is the stored length of the current chapter. ReadBar is kept within it,
			// since a value above Maximum throws.
			this.ReadtrackBar.Maximum = Int32.Parse(ListForm.list[ListForm.index].ToString());
			this.ReadtrackBar.Value = Math.Min(ReadBar,this.ReadtrackBar.Maximum);
			// Taken before reading, as in menuItemNext_Click, so con.txt points at this page.
			ListForm.nPos = ReaderPosition();
			string str = "";
			// With a page size of 300 and lines of 120 characters, each pass adds 122, so reading
			// stops after three lines at 366.
			while(str.Length<ListForm.nWordNum)
			{
				str = str + ListForm.mainForm.sr.ReadLine() + "\r\n";
			}
			this.ShowBooktextBox.Text = str;

			// Continuing with ReadBar 900 and a 366-character page gives 1266, and a fresh start
			// gives 366.
			nWord = nWord + str.Length + ReadBar;
			iMark = 0;
		}

		private void ShowTextForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// CreateText replaces any earlier con.txt, so only the latest place is kept.
			StreamWriter sPositon = File.CreateText(System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)+ "\\"
				+ListForm.mainForm.strDir+"\\"+"con.txt");
			
			if(this.ReadBar == 0)
			{
				//写入记录信息章节距离+当前读的字符数+当前读的章节+读到一章中的位置
				sPositon.WriteLine(ListForm.nPos +"~"+ListForm.nWordNum+
					"~"+ListForm.index+"~"+nWord);
			}
			else
			{
				sPositon.WriteLine(ListForm.nPos +"~"+ListForm.nWordNum+
					"~"+ListForm.index+"~"+nWord);
			}
			sPositon.Close();
			//定位到生成索引的位置
			ListForm.mainForm.sr = new StreamReader(ListForm.mainForm.fs,Encoding.Default);
			// Rereads from the start of the header. The first loop skips the header lines and
			// titles up to "*", then the page size is skipped, then the lengths, which leaves the
			// reader where ShowListForm_Load left it.
			ListForm.mainForm.sr.BaseStream.Seek(21504,System.IO.SeekOrigin.Begin);

			string str = ListForm.mainForm.sr.ReadLine();

			//跳到章节距离数组
			while(str!="*"){
				str = ListForm.mainForm.sr.ReadLine();
			}

			ListForm.mainForm.sr.ReadLine(); //跳过当前章节阅读字符数
			str = ListForm.mainForm.sr.ReadLine();
			while(str!="*"){
				str = ListForm.mainForm.sr.ReadLine();
			}

		}

		private void menuItemNext_Click(object sender, System.EventArgs e)
		{
			if(this.endFlag == true)
				return;
			string str="";
			string strfolow = "";
			this.ListForm.nPos = ReaderPosition();
			while(str.Length<ListForm.nWordNum)
			{
				strfolow = ListForm.mainForm.sr.ReadLine();
				// Null at the end also becomes three spaces, so the loop still ends once the page
				// is long enough.
				if(strfolow == null || strfolow.Length == 1 ||strfolow == "" ||strfolow == " ")
					strfolow = "   ";
				if(strfolow.Substring(0,1)!="§")
					str = str + strfolow + "\r\n";
				else
				{
					// The heading is shown under the page and consumed, and endFlag stops any
					// further pages. The next chapter is reached only from the list.
					this.ShowBooktextBox.Text = str+"\r\n"+strfolow;
					this.iMark = nWord;
					nWord = nWord + str.Length;
					this.ReadtrackBar.Maximum = Int32.Parse(ListForm.list[ListForm.index].ToString());
					if(this.nWord<=ReadtrackBar.Maximum)
						this.ReadtrackBar.Value = this.nWord;
					else
						this.ReadtrackBar.Value = this.ReadtrackBar.Maximum;
					this.endFlag = true;

					return;
				}
			}

			this.ShowBooktextBox.Text = str;
			this.iMark = nWord;
			nWord = nWord + str.Length;
			this.ReadtrackBar.Maximum = Int32.Parse(ListForm.list[ListForm.index].ToString());
			if(this.nWord<=ReadtrackBar.Maximum)
				this.ReadtrackBar.Value = this.nWord;
			else
				this.ReadtrackBar.Value = this.ReadtrackBar.Maximum;
		}

		private void menuItemPre_Click(object sender, System.EventArgs e)
		{
			// Called first so the new reader has an empty buffer and the seek below takes effect.
			// The first line read may start partway through a line.
			ReaderPosition();
			// Steps back nWordNum * 4 bytes from where the reader stood as an estimate of one page. A
			// target before offset 0 makes Seek throw.
			this.ListForm.mainForm.sr.BaseStream.Seek(
				this.ListForm.mainForm.sr.BaseStream.Position - this.ListForm.nWordNum * 4
				,System.IO.SeekOrigin.Begin);

			string str="";
			while(str.Length<ListForm.nWordNum)
			{
				str = str + ListForm.mainForm.sr.ReadLine() + "\r\n";
			}

			this.ShowBooktextBox.Text = str;
			this.ReadtrackBar.Maximum =  Int32.Parse(ListForm.list[ListForm.index].ToString());

			// Floored at 0, and the bar kept within Maximum, to keep the bar value valid.
			if(this.nWord - ListForm.nWordNum >= 0)
				this.nWord = this.nWord - ListForm.nWordNum;
			else
				this.nWord = 0;
			// With a page size of 300, nWord 500 becomes 200 and nWord 100 becomes 0.
			this.ReadtrackBar.Value = Math.Min(this.nWord,this.ReadtrackBar.Maximum);
		}

		private void menuItemSaveTex_Click(object sender, System.EventArgs e)
		{
			if(this.ShowBooktextBox.SelectedText!="")
			{
				int i = 0;
				StreamWriter sr;
				// Takes the lowest unused number from 1, so with 1 and 2 present it writes 3. This
				// keeps the files gapless, which FormOpenText needs.
				do
				{
					i = i+1;
				}
				while(File.Exists(System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)+
					"\\"+this.ListForm.mainForm.strDir+"\\"+i));

				sr = File.CreateText(System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)+
					"\\"+this.ListForm.mainForm.strDir+"\\"+i);
				sr.Write(this.ShowBooktextBox.SelectedText);
				sr.Close();
				MessageBox.Show("保存成功");
			}
			else
				MessageBox.Show("请选择要保存的部分");
		}

		private void menuItem1_Click(object sender, System.EventArgs e)
		{
		
		}
	}
}
