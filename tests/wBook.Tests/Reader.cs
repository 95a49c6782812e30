using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using wBook;

/// <summary>
/// Drives wBook as a reader does: the book goes into the program's own file at byte 21504, Form1
/// runs as Program.Main runs it, and each step acts on the next form of its kind to come up, from
/// a WinForms timer, so that the dialogs that ShowDialog and MessageBox.Show open are answered.
/// </summary>
static class Reader
{
	public static readonly string Exe = typeof(Form1).Assembly.Location;
	public static readonly long Built = new FileInfo(Exe).Length;
	/// <summary>The book's folder for con.txt and the saved passages.</summary>
	public static readonly string Dir = Path.Combine(Path.GetDirectoryName(Exe), "wBook");

	public class Step
	{
		public Func<Form, bool> Fits;
		public Action<Form> Act;
	}

	public static Step On<T>(Action<T> act) where T : Form
	{
		return new Step { Fits = f => f is T, Act = f => act((T)f) };
	}

	/// <summary>Hands the text of the next message box to act and closes the box.</summary>
	public static Step Message(Action<string> act)
	{
		return new Step
		{
			Fits = f => f.GetType().Name == "MessageBoxForm",
			Act = f =>
			{
				act((string)f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f));
				f.Close();
			}
		};
	}

	/// <summary>A click on Form1, which opens the chapter list.</summary>
	public static void ClickForm(Form1 f)
	{
		typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(f, new object[] { EventArgs.Empty });
	}

	public static Step Enter()
	{
		return On<Form1>(ClickForm);
	}

	/// <summary>Picks entry n of the chapter list and chooses 从头阅读.</summary>
	public static Step Pick(int n)
	{
		return On<ShowListForm>(f =>
		{
			f.BooklistBox.SelectedIndex = n;
			f.Menu.MenuItems[0].PerformClick();
		});
	}

	public static T Get<T>(Form f, string name) where T : Control
	{
		return (T)f.Controls[name];
	}

	/// <summary>
	/// Writes book into the program's file, then runs Form1 through the steps until the program
	/// ends; any exception that a form throws fails the run.
	/// </summary>
	public static Form1 Read(string book, params Step[] steps)
	{
		using (FileStream f = new FileStream(Exe, FileMode.Open, FileAccess.Write))
		{
			f.SetLength(21504);
			f.Seek(0, SeekOrigin.End);
			byte[] text = Encoding.UTF8.GetBytes(book);
			f.Write(text, 0, text.Length);
		}
		if (Directory.Exists(Dir))
			Directory.Delete(Dir, true);

		Queue<Step> queue = new Queue<Step>(steps);
		Exception error = null;
		Form1 form = null;
		Thread ui = new Thread(() =>
		{
			ThreadExceptionEventHandler fail = (s, e) => error = error ?? e.Exception;
			Application.ThreadException += fail;
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
			bool busy = false;
			timer.Interval = 50;
			timer.Tick += (s, e) =>
			{
				// The top form of this run: a run that failed may have left forms of its thread.
				Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => !f.InvokeRequired);
				if (busy || top == null || !top.Visible)
					return;
				// After a failure the forms close from the top down, which ends the program.
				if (error != null)
					top.Close();
				else if (queue.Count > 0 && queue.Peek().Fits(top))
				{
					Step step = queue.Dequeue();
					busy = true;
					top.BeginInvoke((MethodInvoker)(() =>
					{
						busy = false;
						try
						{
							step.Act(top);
						}
						catch (Exception x)
						{
							error = error ?? x;
						}
					}));
				}
			};
			timer.Start();
			try
			{
				form = new Form1();
				Application.Run(form);
			}
			catch (Exception e)
			{
				error = error ?? e;
			}
			finally
			{
				timer.Dispose();
				Application.ThreadException -= fail;
				if (form != null && form.fs != null)
					form.fs.Close();
			}
		});
		ui.IsBackground = true;
		ui.Start();
		bool ended = ui.Join(20000);
		if (!ended && form != null)
			form.fs.Close();
		if (error != null)
			throw new Exception("a form threw", error);
		Assert.True(ended, "the program did not end; steps left: " + queue.Count);
		Assert.Empty(queue);
		return form;
	}
}
