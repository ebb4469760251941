using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;

namespace RTF
{
	/// <summary>
	/// Writes Rich Text Format documents.
	/// </summary>
	public class RichTextFormat
	{
		private const int TwipsPerInch = 1440;

		/// <summary>
		/// A complete RTF document holding the image as one picture: the PNG bytes in hex, with the size in pixels
		/// and the display size in twips.
		/// </summary>
		public string GetImageRtf(Bitmap image)
		{
			byte[] png;
			using (MemoryStream stream = new MemoryStream())
			{
				image.Save(stream, ImageFormat.Png);
				png = stream.ToArray();
			}

			StringBuilder rtf = new StringBuilder(png.Length * 2 + png.Length / 32 + 160);
			rtf.Append(@"{\rtf1\ansi{\pict\pngblip");
			rtf.AppendFormat(@"\picw{0}\pich{1}", image.Width, image.Height);
			rtf.AppendFormat(@"\picwgoal{0}\pichgoal{1} ", ToTwips(image.Width, image.HorizontalResolution), ToTwips(image.Height, image.VerticalResolution));
			for (int i = 0; i < png.Length; i++)
			{
				// a line break every 64 bytes keeps the lines short; readers ignore it inside the hex data
				if (i % 64 == 0)
				{
					rtf.Append("\r\n");
				}
				rtf.Append(png[i].ToString("x2"));
			}
			rtf.Append("\r\n}}");
			return rtf.ToString();
		}

		private static int ToTwips(int pixels, float dpi)
		{
			return (int)Math.Round(pixels * TwipsPerInch / (dpi > 0 ? dpi : 96f));
		}
	}
}
