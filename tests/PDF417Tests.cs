using System;
using System.Collections.Generic;
using System.Linq;
using Net.PelriNex;
using PelriNex.BarcodeFonts2D;
using Xunit;
using ZXing;
using ZXing.PDF417;

public class PDF417Tests
{
	// Turns the font text back into module rows (letter - 'A': top = 4, middle = 2, bottom = 1),
	// paints them with a quiet zone, each module 2 pixels wide and each row 3 modules tall, and
	// reads the symbol back with ZXing.
	static string ReadBack(string fontText)
	{
		string[] lines = fontText.Split('\n', StringSplitOptions.RemoveEmptyEntries);
		int modules = lines[0].Length, rows = lines.Length * 3, quiet = 4, width = (modules + 2 * quiet) * 2, height = (rows + 2 * quiet) * 6;
		byte[] pixels = Enumerable.Repeat((byte)255, width * height).ToArray();
		for (int r = 0; r < rows; r++)
		{
			for (int m = 0; m < modules; m++)
			{
				if (((lines[r / 3][m] - 'A') & (4 >> r % 3)) == 0) continue;
				for (int y = (r + quiet) * 6; y < (r + quiet + 1) * 6; y++)
				{
					pixels[y * width + (m + quiet) * 2] = 0;
					pixels[y * width + (m + quiet) * 2 + 1] = 0;
				}
			}
		}
		var source = new RGBLuminanceSource(pixels, width, height, RGBLuminanceSource.BitmapFormat.Gray8);
		var hints = new Dictionary<DecodeHintType, object> { { DecodeHintType.PURE_BARCODE, true } };
		return new PDF417Reader().decode(new BinaryBitmap(new ZXing.Common.HybridBinarizer(source)), hints)?.Text;
	}

	// Plain text, a run of 13 or more digits (numeric compaction), a run of 6 or more bytes above
	// 127 (byte compaction), single bytes and a control character inside text (byte shift), fixed
	// columns and error level, and a truncated symbol.
	[Theory]
	[InlineData("Hello, World", 0, -1, 0)]
	[InlineData("Order 12345678901234567890 shipped", 0, -1, 0)]
	[InlineData("\u00e9\u00e8\u00ea\u00eb\u00fc\u00ff\u00e0 bytes", 0, -1, 0)]
	[InlineData("caf\u00e9 \u00fcber\u0001", 0, -1, 0)]
	[InlineData("Fixed columns and level", 5, 4, 0)]
	[InlineData("Truncated symbol", 0, -1, 1)]
	public void EncodeReadsBack(string message, int cols, int errorLevel, int truncate)
	{
		Assert.Equal(message, ReadBack(new PDF417(message, cols, errorLevel, truncate).Encode()));
	}

	// The level asked for is kept where the grid has no room for more, and raised where it has
	// (executeBar's second pass); each line is 17 x columns + 69 letters, or + 35 when truncated.
	[Theory]
	[InlineData(4, 2, 0, 2)]
	[InlineData(30, 0, 1, 5)]
	public void ColumnsLevelAndWidth(int cols, int errorLevel, int truncate, int levelInUse)
	{
		var pdf417 = new PDF417("Hello, World", cols, errorLevel, truncate);
		Assert.Equal(cols, pdf417.GetColumns());
		Assert.Equal(levelInUse, pdf417.GetErrorLevel());
		string[] lines = pdf417.Encode().Split('\n', StringSplitOptions.RemoveEmptyEntries);
		Assert.All(lines, line => Assert.Equal(17 * cols + (truncate == 1 ? 35 : 69), line.Length));
	}

	// Too long for one symbol: 3000 letters overflow text compaction, 1200 bytes byte compaction,
	// and digits after 1000 letters numeric compaction.
	public static TheoryData<string> TooLong => new() { new string('x', 3000), new string('\u00e9', 1200), new string('x', 1000) + new string('7', 1500) };

	[Theory]
	[MemberData(nameof(TooLong))]
	public void TooLongIsReported(string message)
	{
		var pdf417 = new PDF417(message, 0, -1, 0);
		Assert.Equal(1, pdf417.LengthExceeded());
		Assert.Equal("", pdf417.Encode());
	}

	// The default symbol, Verify's stand-in for an empty message, its dropping of characters above
	// 255, and its cut at 2710 characters.
	[Fact]
	public void VerifyRules()
	{
		Assert.Equal("12345678", ReadBack(new PDF417().Encode()));
		Assert.Equal("00000000", ReadBack(new PDF417("", 0, -1, 0).Encode()));
		Assert.Equal("Hi!", ReadBack(new PDF417("Hi\u4e2d!", 0, -1, 0).Encode()));
		Assert.Equal(new string('7', 2710), ReadBack(new PDF417(new string('7', 2800), 0, -1, 0).Encode()));
	}

	// The COM entry point, called through its interface as a macro does.
	[Fact]
	public void EncodeThroughComInterface()
	{
		PDF417COMLibraryInterface library = new PDF417COMLibrary();
		Assert.Equal(new PDF417("Hello, World", 0, -1, 0).Encode(), library.Encode_PDF417("Hello, World", 0, -1, 0));
		Assert.Equal("", library.Encode_PDF417(new string('x', 3000), 0, -1, 0));
	}
}
