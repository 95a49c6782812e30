using System;
using System.Windows.Forms;

namespace wBook
{
	/// <summary>
	/// 程标的摘要描述。
	/// </summary>
	static class  Program
	{
		/// <summary>
		/// 应用程序的主進入點。
		/// </summary>
		[MTAThread]
		static  void Main()
		{
            // Form1 opens the book file, and closing the chapter list ends the whole application.
            Application.Run(new Form1());
		}
	}
}
