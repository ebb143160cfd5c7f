using System.IO;
using System.Text;
using Ionic.Zlib;
using Ralratia;
using Xunit;

public class ExcelReaderTests
{
	// Writes a table in the game's table form (gzip of "rows\tcols\tcell...", "_nil" for an empty cell)
	// into the output's Resources folder, where Resources.Load finds it.
	static string Table(string name, string text)
	{
		string dir = Path.Combine(System.AppContext.BaseDirectory, "Resources");
		Directory.CreateDirectory(dir);
		using (FileStream file = File.Create(Path.Combine(dir, name + ".bytes")))
		using (GZipStream gz = new GZipStream(file, CompressionMode.Compress))
		{
			byte[] b = Encoding.UTF8.GetBytes(text);
			gz.Write(b, 0, b.Length);
		}
		return name;
	}

	[Fact]
	public void ReadsCellsByRowAndColumn()
	{
		ExcelReader reader = new ExcelReader();
		Assert.True(reader.LoadAsset(Table("ExcelReaderTest", "2\t3\tName\tHP\tRate\tKnight\t2.1\t_nil")));

		Assert.Equal(2, reader.RowsCount);
		Assert.Equal(3, reader.ColumnsCount);
		Assert.Equal("Knight", reader.GetString(1, 0));
		Assert.Equal(3, reader.GetInt(1, 1));       // integers are rounded up
		Assert.Null(reader.GetString(1, 2));        // "_nil" is an empty cell
		Assert.Equal(0, reader.GetFloat(1, 2));
		Assert.Equal(string.Empty, reader.GetString(5, 0)); // past the last row
	}
}
