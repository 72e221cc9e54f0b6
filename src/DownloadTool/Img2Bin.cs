/*
 * Converts in both directions between image files and the device's icon set image. Img2BinConvert
 * loads every bitmap first, then builds the header, entry table, optional name table and RGB565
 * pixels in a memory stream. It patches the total length at offset 0 and writes the file in one
 * call, so a failing image leaves no output file. Bin2IconList checks the header and each entry
 * against the stored length and decodes every icon. Only then does it clear and refill the icon
 * list, so on error the list keeps its old contents.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;

namespace DownloadTool
{
    /// <summary>
    /// Icon set image (.bfs) as the device stores it, little endian:
    /// 0-3 total length (header included), 4-5 icon count, 6 parameter byte (bit 0: names follow the table), 7 reserved, 8-9 version,
    /// then per icon: width (2), height (2), offset of its pixels (4); then, with bit 0, per icon: name length (1), name (UTF-8);
    /// then the pixels of each icon, row by row, RGB565 (2 bytes each).
    /// </summary>
    public static class Img2Bin
    {
        /// <summary>
        /// Header fields: length 4, count 2, parameter 1, reserved 1, version 2.
        /// </summary>
        const int HeaderLen = 10;
        const int EntryLen = 8;

        /// <summary>Writes the images of files into the image file named by fileInErrorOut; on error it names the file that failed</summary>
        public static bool Img2BinConvert(string[] files, string[] names, ushort version, ref string fileInErrorOut)
        {
            string outFile = fileInErrorOut;
            using (MemoryStream ms = new MemoryStream())
            using (BinaryWriter w = new BinaryWriter(ms))
            {
                Bitmap[] images = new Bitmap[files.Length];
                try
                {
                    for (int i = 0; i < files.Length; i++)
                    {
                        // Tracks the image being loaded, so the catch can report which file
                        // failed.
                        fileInErrorOut = files[i];
                        images[i] = new Bitmap(files[i]);
                    }
                    // Placeholder for the total length, overwritten once the stream is complete.
                    w.Write(0);
                    w.Write((ushort)files.Length);
                    w.Write((byte)(names != null ? 1 : 0));
                    w.Write((byte)0);
                    w.Write(version);
                    byte[][] nameBytes = new byte[files.Length][];
                    // First pixel offset comes after the header, entries and names; two icons
                    // named "ab" and "c" give 10 + 2*8 + (1+2) + (1+1) = 31.
                    int offset = HeaderLen + EntryLen * files.Length;
                    for (int i = 0; names != null && i < files.Length; i++)
                    {
                        nameBytes[i] = Encoding.UTF8.GetBytes(names[i] ?? "");
                        // The name length is stored in one byte, so longer names are cut to 255
                        // bytes.
                        if (nameBytes[i].Length > 255)
                            Array.Resize(ref nameBytes[i], 255);
                        offset += 1 + nameBytes[i].Length;
                    }
                    foreach (Bitmap bmp in images)
                    {
                        w.Write((ushort)bmp.Width);
                        w.Write((ushort)bmp.Height);
                        w.Write(offset);
                        // Two bytes per pixel, so a 16x16 icon moves the next offset by 512.
                        offset += bmp.Width * bmp.Height * 2;
                    }
                    for (int i = 0; names != null && i < files.Length; i++)
                    {
                        w.Write((byte)nameBytes[i].Length);
                        w.Write(nameBytes[i]);
                    }
                    foreach (Bitmap bmp in images)
                    {
                        for (int y = 0; y < bmp.Height; y++)
                            for (int x = 0; x < bmp.Width; x++)
                                w.Write(MainVar.Color_to_RGB565(bmp.GetPixel(x, y)));
                    }
                    w.Seek(0, SeekOrigin.Begin);
                    w.Write((int)ms.Length);
                    // From here on, a failure names the output file instead of the last image.
                    fileInErrorOut = outFile;
                    File.WriteAllBytes(outFile, ms.ToArray());
                    return true;
                }
                catch (Exception ex)
                {
                    fileInErrorOut += ": " + ex.Message;
                    return false;
                }
                finally
                {
                    // Bitmaps are released on success and failure alike; slots never loaded stay
                    // null and are skipped.
                    foreach (Bitmap bmp in images)
                        if (bmp != null)
                            bmp.Dispose();
                }
            }
        }

        /// <summary>Replaces the icons of iconList by those of the image file (bytes past its total length are ignored; a total length of 0 is a device without icons)</summary>
        public static bool Bin2IconList(string file, IconList iconList, out string error, out ushort version)
        {
            error = "";
            version = 0;
            Bitmap[] images = new Bitmap[0];
            try
            {
                byte[] data = File.ReadAllBytes(file);
                int length = BitConverter.ToInt32(data, 0);
                int count = BitConverter.ToUInt16(data, 4);
                if (length == 0)
                {
                    iconList.Clear();
                    return true;
                }
                // Rejects a length too short for the entry table or longer than the file; the
                // exception message is the file name.
                if (length < HeaderLen + EntryLen * count || length > data.Length)
                    throw new InvalidDataException(file);
                bool hasNames = (data[6] & 1) != 0;
                version = BitConverter.ToUInt16(data, 8);
                int namePos = HeaderLen + EntryLen * count;
                images = new Bitmap[count];
                string[] names = new string[count];
                for (int i = 0; i < count; i++)
                {
                    int entry = HeaderLen + EntryLen * i;
                    int width = BitConverter.ToUInt16(data, entry);
                    int height = BitConverter.ToUInt16(data, entry + 2);
                    int pos = BitConverter.ToInt32(data, entry + 4);
                    // Each pixel block must end within the stored length; a 16x16 icon at offset
                    // 100 needs a length of at least 612.
                    if (pos < 0 || pos + width * height * 2 > length)
                        throw new InvalidDataException(file);
                    images[i] = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                    for (int y = 0; y < height; y++)
                        for (int x = 0; x < width; x++, pos += 2)
                            images[i].SetPixel(x, y, MainVar.RGB565_to_Color(BitConverter.ToUInt16(data, pos)));
                    names[i] = "";
                    if (hasNames)
                    {
                        // Names are read in step with the icons, each after its one-byte length,
                        // with namePos moving forward.
                        names[i] = Encoding.UTF8.GetString(data, namePos + 1, data[namePos]);
                        namePos += 1 + data[namePos];
                    }
                }
                // Cleared only after every icon has decoded, so a bad file leaves the list as it
                // was.
                iconList.Clear();
                for (int i = 0; i < count; i++)
                    iconList.AddItem(images[i], names[i]);
                return true;
            }
            catch (Exception ex)
            {
                // The list does not hold these bitmaps yet, so they are released here.
                foreach (Bitmap bmp in images)
                    if (bmp != null)
                        bmp.Dispose();
                error = ex.Message;
                return false;
            }
        }
    }
}
