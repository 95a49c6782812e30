/*
 * Runs the whole reader through Reader.Read for each job: opening a book, the password, the
 * chapter list, paging, saved passages and the bookmark. Each test passes a queue of steps, and
 * each step acts on the next form of its type to come up. Most values are caught into locals and
 * asserted after Read returns. Read rewrites the book into the program and deletes the book folder
 * each time, so any file a test needs, such as con.txt or a passage, is written from inside the
 * first Form1 step.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using wBook;
using static Reader;

/// <summary>
/// Each job of the reader, from the program's start, on the sample book that ships with it: a
/// cover and three chapters, pages of 40 characters.
/// </summary>
public class JobTests
{
	/// <summary>
	/// Read from beside the test assembly, so Book.txt must be copied to the test output folder.
	/// </summary>
	static readonly string Book = File.ReadAllText(Path.Combine(Path.GetDirectoryName(Exe), "Book.txt"));

	static string Text(Form reader)
	{
		return Get<TextBox>(reader, "ShowBooktextBox").Text;
	}

	/// <summary>
	/// The reading position is read from the ProgressBar named ReadtrackBar, and the tests below
	/// compare it with the chapter lengths in the list.
	/// </summary>
	static int Bar(Form reader)
	{
		return Get<ProgressBar>(reader, "ReadtrackBar").Value;
	}

	[Fact]
	public void OpenBookShowsItsDetails()
	{
		// Read cuts the program's file to 21504 bytes before appending the book, so a larger build
		// would lose its own code; this check fails first and gives the size.
		Assert.True(Built <= 21504, "wBook.exe is " + Built + " bytes, past the book's offset");
		Read(Book, On<Form1>(f =>
		{
			Assert.Equal("书名：山中小记", Get<Label>(f, "labelBookName").Text);
			Assert.Equal("作者：无名氏", Get<Label>(f, "labelZuozhe").Text);
			Assert.Equal("备注：wBook 的示例书", Get<Label>(f, "labelBeizhu").Text);
			// The sample book's no line means no password, so the box stays hidden.
			Assert.False(Get<TextBox>(f, "passTextBox").Visible);
			// Read deleted this folder beforehand, so its presence shows that opening the book
			// made it.
			Assert.True(Directory.Exists(Dir));
			f.Close();
		}));
	}

	[Fact]
	public void EnterChecksThePasswordAndListsTheChapters()
	{
		string message = null;
		// The newlines on both sides keep the replace to the whole no line, which becomes the
		// password line.
		Read(Book.Replace("\nno\n", "\npwd:secret\n"),
			On<Form1>(f =>
			{
				Assert.True(Get<TextBox>(f, "passTextBox").Visible);
				// With the box still empty, the click raises the message box that the next step
				// reads.
				ClickForm(f);
			}),
			Message(text => message = text),
			// A wrong password opens nothing, so Form1 is still on top for the right one.
			On<Form1>(f =>
			{
				Get<TextBox>(f, "passTextBox").Text = "wrong";
				// Had this raised a message box, the next step would not fit it and the run would
				// stall until Read's time limit.
				ClickForm(f);
			}),
			On<Form1>(f =>
			{
				Get<TextBox>(f, "passTextBox").Text = "secret";
				ClickForm(f);
			}),
			On<ShowListForm>(f =>
			{
				Assert.Equal(new[] { "封面", "第一回 入山", "第二回 夜雨", "第三回 下山" }, f.BooklistBox.Items.Cast<string>());
				Assert.Equal(40, f.nWordNum);
				// One length per list entry, cover first; chapter 1's 88 is the bound the paging
				// tests check.
				Assert.Equal(new[] { "37", "88", "81", "52" }, f.list.Cast<string>());
				f.Close();
			}));
		Assert.Equal("请输入密码", message);
	}

	[Fact]
	public void ReadOpensTheCoverAndEachChapter()
	{
		string cover = null, first = null, second = null;
		Read(Book, Enter(),
			// With no entry picked nothing opens, and the reader is left where it was.
			Pick(-1),
			Pick(0), On<ShowTextForm>(f => { cover = Text(f); f.Close(); }),
			Pick(1), On<ShowTextForm>(f => { first = Text(f); f.Close(); }),
			Pick(2), On<ShowTextForm>(f => { second = Text(f); f.Close(); }),
			On<ShowListForm>(f => f.Close()));
		Assert.StartsWith("山中小记\r\n无名氏 著\r\n", cover);
		Assert.StartsWith("清早出门，", first);
		// The first page fills at least one 40-character page.
		Assert.True(first.Length >= 40);
		Assert.StartsWith("天黑以后下起雨来，", second);
	}

	[Fact]
	public void NextPageGoesOnToTheNextHeadingAndStops()
	{
		string page = null, last = null;
		int bar = 0;
		Read(Book, Enter(), Pick(1),
			On<ShowTextForm>(f =>
			{
				// Menu item 0 is next page; the second page reaches the end of chapter 1 and ends
				// with the next heading.
				f.Menu.MenuItems[0].PerformClick();
				page = Text(f);
				bar = Bar(f);
				// A second click at the chapter's end leaves the page unchanged.
				f.Menu.MenuItems[0].PerformClick();
				last = Text(f);
				f.Close();
			}),
			On<ShowListForm>(f => f.Close()));
		Assert.StartsWith("我在屋前的石头上坐下，", page);
		Assert.EndsWith("\r\n§第二回 夜雨", page);
		Assert.Equal(page, last);
		Assert.Equal(88, bar);
	}

	[Fact]
	public void PreviousPageStepsBackOnePage()
	{
		int bar = 0;
		string page = null;
		Read(Book, Enter(), Pick(1),
			On<ShowTextForm>(f =>
			{
				f.Menu.MenuItems[0].PerformClick();
				f.Menu.MenuItems[1].PerformClick();
				bar = Bar(f);
				page = Text(f);
				f.Close();
			}),
			On<ShowListForm>(f => f.Close()));
		// Written as one 40-character page back from 94, giving 54.
		Assert.Equal(94 - 40, bar);
		Assert.True(page.Length >= 40);
		// Stepped back from the end of the page shown, not from where the reader's read-ahead ended.
		Assert.Contains("屋里没有人。", page);
	}

	[Fact]
	public void SavePassageWritesTheSelectionToTheNextFreeFile()
	{
		string saved = null, unselected = null;
		Read(Book,
			On<Form1>(f =>
			{
				// File 1 is already taken, so the selection must go to file 2.
				File.WriteAllText(Path.Combine(Dir, "1"), "旧的片段");
				ClickForm(f);
			}),
			Pick(1),
			On<ShowTextForm>(f =>
			{
				Get<TextBox>(f, "ShowBooktextBox").Select(0, 4);
				f.Menu.MenuItems[2].MenuItems[0].PerformClick();
			}),
			Message(text => saved = text),
			On<ShowTextForm>(f =>
			{
				// An empty selection only raises a message, so file 3 must not appear.
				Get<TextBox>(f, "ShowBooktextBox").Select(0, 0);
				f.Menu.MenuItems[2].MenuItems[0].PerformClick();
			}),
			Message(text => unselected = text),
			On<ShowTextForm>(f => f.Close()),
			On<ShowListForm>(f => f.Close()));
		Assert.Equal("保存成功", saved);
		Assert.Equal("清早出门", File.ReadAllText(Path.Combine(Dir, "2")));
		Assert.Equal("请选择要保存的部分", unselected);
		Assert.False(File.Exists(Path.Combine(Dir, "3")));
	}

	[Fact]
	public void BookmarkOnCloseAndContinueReading()
	{
		int continued = 0;
		string con = Path.Combine(Dir, "con.txt");
		string mark = null, first = null, kept = null, page = null, again = null;
		Read(Book, Enter(),
			// With no bookmark yet, continue reading opens nothing.
			On<ShowListForm>(f => f.Menu.MenuItems[2].PerformClick()),
			Pick(1),
			On<ShowTextForm>(f => f.Close()),
			On<ShowListForm>(f =>
			{
				// Closing the text form on chapter 1 has just written the bookmark.
				mark = File.ReadAllText(con).Trim();
				f.Menu.MenuItems[2].PerformClick();
			}),
			On<ShowTextForm>(f =>
			{
				continued = Bar(f);
				first = Text(f);
				f.Menu.MenuItems[0].PerformClick();
				f.Close();
			}),
			On<ShowListForm>(f => { kept = File.ReadAllText(con); f.Close(); }));
		// The first field is left out here and compared across the two runs below.
		Assert.Equal(new[] { "40", "1", "69" }, mark.Split('~').Skip(1));
		// Continuing puts the bar at the bookmark's last field.
		Assert.Equal(69, continued);
		Assert.StartsWith("清早出门，", first);

		// Opened again, the book goes on from the page it was closed on, and keeps that place
		// when the reader is closed with no page turned.
		Read(Book,
			On<Form1>(f => { File.WriteAllText(con, kept); ClickForm(f); }),
			On<ShowListForm>(f => f.Menu.MenuItems[2].PerformClick()),
			On<ShowTextForm>(f => { page = Text(f); f.Close(); }),
			On<ShowListForm>(f => { again = File.ReadAllText(con); f.Close(); }));
		Assert.StartsWith("我在屋前的石头上坐下，", page);
		// Only the first field must match after a close with no page turned.
		Assert.Equal(kept.Split('~')[0], again.Split('~')[0]);
	}

	[Fact]
	public void SavedPassagesListOpenAndDelete()
	{
		string[] listed = null, left = null;
		string shown = null;
		Read(Book,
			On<Form1>(f =>
			{
				// Each passage has two lines, and the list shows only the first.
				for (int i = 1; i <= 3; i++)
					File.WriteAllText(Path.Combine(Dir, i.ToString()), "片段" + i + "\n第二行" + i);
				ClickForm(f);
			}),
			On<ShowListForm>(f => f.Menu.MenuItems[1].MenuItems[0].PerformClick()),
			On<FormOpenText>(f =>
			{
				ListBox box = Get<ListBox>(f, "OpenTextlistBox");
				listed = box.Items.Cast<string>().ToArray();
				box.SelectedIndex = 0;
				f.Menu.MenuItems[0].PerformClick();
			}),
			On<ShowPianDuanText>(f => { shown = Get<TextBox>(f, "textBox1").Text; f.Close(); }),
			On<FormOpenText>(f =>
			{
				ListBox box = Get<ListBox>(f, "OpenTextlistBox");
				box.SelectedIndex = 1;
				f.Menu.MenuItems[1].PerformClick();
				left = box.Items.Cast<string>().ToArray();
				f.Close();
			}),
			On<ShowListForm>(f => f.Close()));
		Assert.Equal(new[] { "片段1", "片段2", "片段3" }, listed);
		// The shown text has its newline turned into CRLF and ends with one.
		Assert.Equal("片段1\r\n第二行1\r\n", shown);
		Assert.Equal(new[] { "片段1", "片段3" }, left);
		// Deleting passage 2 moves file 3 down to 2, so the numbers keep no gap.
		Assert.Equal("片段3\n第二行3", File.ReadAllText(Path.Combine(Dir, "2")));
		Assert.False(File.Exists(Path.Combine(Dir, "3")));
	}

	[Fact]
	public void ClosingTheChapterListQuits()
	{
		// Closing the list disposes Form1, which ends Application.Run and lets Read return.
		Form1 form = Read(Book, Enter(), On<ShowListForm>(f => f.Close()));
		Assert.True(form.IsDisposed);
	}

	// The progress bar past the chapter's stored length: both threw before their mend. The chapter
	// scan's mend is the read test's picks of chapters 1 and 2.

	[Fact]
	public void ContinueAfterReadingAChapterToItsEndKeepsTheBarWithinTheChapter()
	{
		int continued = 0;
		Read(Book, Enter(), Pick(1),
			On<ShowTextForm>(f => { f.Menu.MenuItems[0].PerformClick(); f.Close(); }),
			On<ShowListForm>(f => f.Menu.MenuItems[2].PerformClick()),
			On<ShowTextForm>(f => { continued = Bar(f); f.Close(); }),
			On<ShowListForm>(f => f.Close()));
		// After paging to the end, continuing keeps the bar at chapter 1's length.
		Assert.Equal(88, continued);
	}

	[Fact]
	public void PreviousPageAfterPagingPastTheEndKeepsTheBarWithinTheChapter()
	{
		int bar = 0;
		Read(Book, Enter(), Pick(3),
			On<ShowTextForm>(f =>
			{
				f.Menu.MenuItems[0].PerformClick();
				f.Menu.MenuItems[1].PerformClick();
				bar = Bar(f);
				f.Close();
			}),
			On<ShowListForm>(f => f.Close()));
		// Chapter 3's length in the list is 52, and previous page stays at that bound.
		Assert.Equal(52, bar);
	}
}
