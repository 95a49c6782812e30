/*
 * Checks that IniFile writes a value, overwrites it, keeps sections apart, and reads a key never
 * written as an empty string.
 */
using System.IO;
using Ini;
using Xunit;

public class IniFileTests
{
	[Fact]
	public void WritesAndReadsValues()
	{
		string path = Path.Combine(Path.GetTempPath(), "wBook-key.ini");
		// Deleting the temp file first keeps an earlier run's values out.
		File.Delete(path);
		IniFile ini = new IniFile(path);

		ini.IniWriteValue("read", "chapter", "2");
		Assert.Equal("2", ini.IniReadValue("read", "chapter"));

		ini.IniWriteValue("read", "chapter", "3");
		ini.IniWriteValue("font", "size", "12");
		Assert.Equal("3", ini.IniReadValue("read", "chapter"));
		Assert.Equal("12", ini.IniReadValue("font", "size"));

		Assert.Equal("", ini.IniReadValue("read", "page"));
	}
}
