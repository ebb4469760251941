using System;
using System.Drawing;
using System.IO;

namespace ELDENIA.Arena.UI.Visualization
{
    /// <summary>
    /// Image loading that does not tie the image to its stream.
    /// </summary>
    public static class ImageHelper
    {
        /// <summary>
        /// The image held in the stream, read from its start into a copy; the stream stays open and
        /// may be closed or read again afterwards. Null for a null stream or data that is no image.
        /// </summary>
        public static Image FromStreamSafe(Stream stream)
        {
            if (stream == null)
            {
                return null;
            }
            try
            {
                if (stream.CanSeek)
                {
                    stream.Position = 0L;
                }
                // The image reads its data from the copy for as long as it lives (animated and
                // vector images included), so the caller's stream is free.
                MemoryStream copy = new MemoryStream();
                stream.CopyTo(copy);
                copy.Position = 0L;
                return Image.FromStream(copy);
            }
            catch (ArgumentException)
            {
                return null;
            }
        }
    }
}
