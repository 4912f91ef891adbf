/*
 * Provides bitmap helpers for a WinForms program: proportional resizing, convolution and median
 * blurs, loading private fonts and bitmaps, byte conversions, GIF frame extraction, colour and
 * alpha adjustments, rounded shapes, and compositing text, numbers or images onto a background.
 * The pixel filters lock a bitmap as 32bpp ARGB, copy its bytes out, unlock it, compute into a
 * second buffer and write that into a new bitmap. InstallFont fills a shared PrivateFontCollection
 * that FindFont searches whenever AddLayerToImage gets a substituted font. BuildBitmapGroup pads
 * its argument lists and calls AddLayerToImage once per object, feeding each result back in as the
 * next background. ConvertToGrayScale, ConvertToD3DTexture and CreateRoundedBitmap dispose the
 * bitmap they are given, so callers must not use it afterwards.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace FenviDex
{
  public static class ImageProcessing
  {
    public enum Justification { Left, Center, Right }
    /// <summary>
    /// In AddLayerToImage, Stretch fills the max size without keeping aspect ratio, Zoom scales by
    /// the smaller of the two ratios, and None leaves the layer at its computed size, cropped to
    /// any max bounds.
    /// </summary>
    public enum Scaling { None, Stretch, Zoom }
    public enum FileTypes { png, bmp, jpeg, gif, jpg }

    /// <summary>
    /// Returns a GDI region handle, not a managed object; DrawPrettyForm releases it with
    /// DeleteObject once the Region has been built from it.
    /// </summary>
    [DllImport("Gdi32.dll", EntryPoint = "CreateRoundRectRgn")]
    private static extern IntPtr CreateRoundRectRgn
    (
        int nLeftRect,
        int nTopRect,
        int nRightRect,
        int nBottomRect,
        int nWidthEllipse,
        int nHeightEllipse
    );

    [DllImport("gdi32.dll")]
    private static extern bool DeleteObject(IntPtr hObject);

    /// <summary>
    /// Guards only ConvertBitmapToByteArray, so only conversions through that method are
    /// serialized.
    /// </summary>
    private static readonly object m_mutex = new object();

    /// <summary>
    /// Scales the image so its longer side equals canvasWidthLenght while keeping aspect ratio; the
    /// result is not padded to a square. For example 800x400 with 200 gives scale 4 and a 200x100
    /// bitmap. A source smaller than the canvas gets a scale below 1 and is enlarged.
    /// </summary>
    public static Bitmap CopyToSquareCanvas(this Bitmap sourceBitmap, int canvasWidthLenght)
    {
      float scale = 1.0F;

      // A square source takes the else branch, which gives the same result because both sides are
      // equal.
      if (sourceBitmap.Width > sourceBitmap.Height)
      {
        scale = (float)sourceBitmap.Width / (float)canvasWidthLenght;
      }
      else
      {
        scale = (float)sourceBitmap.Height / (float)canvasWidthLenght;
      }

      // The short side is truncated, so 801x400 with 200 gives scale 4.005 and a height of 99.875,
      // stored as 99.
      Bitmap destinationBitmap = sourceBitmap.Width > sourceBitmap.Height ?
                    new Bitmap(canvasWidthLenght, (int)(sourceBitmap.Height / scale)) :
                    new Bitmap((int)(sourceBitmap.Width / scale), canvasWidthLenght);

      using (Graphics graphics = Graphics.FromImage(destinationBitmap))
      {
        graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
        graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
        graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;

        // Maps the whole source rectangle onto the whole destination, so the drawing stretches to
        // the computed size.
        graphics.DrawImage(
            sourceBitmap,
            new Rectangle(0, 0, destinationBitmap.Width, destinationBitmap.Height),
            new Rectangle(0, 0, sourceBitmap.Width, sourceBitmap.Height),
            GraphicsUnit.Pixel);

        graphics.Flush();
      }

      return destinationBitmap;
    }

    /// <summary>
    /// Maps a blur choice to a kernel and factor for ConvolutionFilter, or to a window size for
    /// MedianFilter. The factor multiplies each weighted sum before clamping. A value that matches
    /// no case returns null.
    /// </summary>
    public static Bitmap ImageBlurFilter(this Bitmap sourceBitmap, BlurFilter blurType)
    {
      Bitmap blurredBitmap = null;
      switch (blurType)
      {
        case BlurFilter.Mean3x3:
          blurredBitmap = sourceBitmap.ConvolutionFilter(ImageMatrix.Mean3x3, 1.0 / 9.0);
          break;
        case BlurFilter.Mean5x5:
          blurredBitmap = sourceBitmap.ConvolutionFilter(ImageMatrix.Mean5x5, 1.0 / 25.0);
          break;
        case BlurFilter.Mean7x7:
          blurredBitmap = sourceBitmap.ConvolutionFilter(ImageMatrix.Mean7x7, 1.0 / 49.0);
          break;
        case BlurFilter.Mean9x9:
          blurredBitmap = sourceBitmap.ConvolutionFilter(ImageMatrix.Mean9x9, 1.0 / 81.0);
          break;
        case BlurFilter.GaussianBlur3x3:
          blurredBitmap = sourceBitmap.ConvolutionFilter(ImageMatrix.GaussianBlur3x3, 1.0 / 16.0);
          break;
        case BlurFilter.GaussianBlur5x5:
          blurredBitmap = sourceBitmap.ConvolutionFilter(ImageMatrix.GaussianBlur5x5, 1.0 / 159.0);
          break;
        case BlurFilter.MotionBlur5x5:
          blurredBitmap = sourceBitmap.ConvolutionFilter(ImageMatrix.MotionBlur5x5, 1.0 / 10.0);
          break;
        case BlurFilter.MotionBlur5x5At45Degrees:
          blurredBitmap = sourceBitmap.ConvolutionFilter(ImageMatrix.MotionBlur5x5At45Degrees, 1.0 / 5.0);
          break;
        case BlurFilter.MotionBlur5x5At135Degrees:
          blurredBitmap = sourceBitmap.ConvolutionFilter(ImageMatrix.MotionBlur5x5At135Degrees, 1.0 / 5.0);
          break;
        case BlurFilter.MotionBlur7x7:
          blurredBitmap = sourceBitmap.ConvolutionFilter(ImageMatrix.MotionBlur7x7, 1.0 / 14.0);
          break;
        case BlurFilter.MotionBlur7x7At45Degrees:
          blurredBitmap = sourceBitmap.ConvolutionFilter(ImageMatrix.MotionBlur7x7At45Degrees, 1.0 / 7.0);
          break;
        case BlurFilter.MotionBlur7x7At135Degrees:
          blurredBitmap = sourceBitmap.ConvolutionFilter(ImageMatrix.MotionBlur7x7At135Degrees, 1.0 / 7.0);
          break;
        case BlurFilter.MotionBlur9x9:
          blurredBitmap = sourceBitmap.ConvolutionFilter(ImageMatrix.MotionBlur9x9, 1.0 / 18.0);
          break;
        case BlurFilter.MotionBlur9x9At45Degrees:
          blurredBitmap = sourceBitmap.ConvolutionFilter(ImageMatrix.MotionBlur9x9At45Degrees, 1.0 / 9.0);
          break;
        case BlurFilter.MotionBlur9x9At135Degrees:
          blurredBitmap = sourceBitmap.ConvolutionFilter(ImageMatrix.MotionBlur9x9At135Degrees, 1.0 / 9.0);
          break;
        case BlurFilter.Median3x3:
          blurredBitmap = sourceBitmap.MedianFilter(3);
          break;
        case BlurFilter.Median5x5:
          blurredBitmap = sourceBitmap.MedianFilter(5);
          break;
        case BlurFilter.Median7x7:
          blurredBitmap = sourceBitmap.MedianFilter(7);
          break;
        case BlurFilter.Median9x9:
          blurredBitmap = sourceBitmap.MedianFilter(9);
          break;
        case BlurFilter.Median11x11:
          blurredBitmap = sourceBitmap.MedianFilter(11);
          break;
      }
      return blurredBitmap;
    }

    /// <summary>
    /// Leaves every pixel within filterOffset of an edge at zero bytes, so the output has a
    /// transparent black border. For a 3x3 kernel on 100x100, only rows and columns 1 to 98 are
    /// computed.
    /// </summary>
    private static Bitmap ConvolutionFilter(this Bitmap sourceBitmap, double[,] filterMatrix, double factor = 1, int bias = 0)
    {
      Rectangle r = new Rectangle(0, 0, sourceBitmap.Width, sourceBitmap.Height);

      // Forcing Format32bppArgb makes every pixel 4 bytes whatever the bitmap's own format, which
      // the offset arithmetic below depends on.
      BitmapData sourceData = sourceBitmap.LockBits(r, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);

      byte[] buffer = new byte[sourceData.Stride * sourceData.Height];
      byte[] resultBuffer = new byte[sourceData.Stride * sourceData.Height];

      // The bitmap is unlocked right after the copy, so all filtering works on the managed copy
      // and the source is not held locked.
      Marshal.Copy(sourceData.Scan0, buffer, 0, buffer.Length);
      sourceBitmap.UnlockBits(sourceData);

      double blue = 0.0;
      double green = 0.0;
      double red = 0.0;

      int filterWidth = filterMatrix.GetLength(1);
      int filterHeight = filterMatrix.GetLength(0);

      // Only the kernel width sets the offset used on both axes, so the kernel must be square with
      // an odd size.
      int filterOffset = (filterWidth - 1) / 2;
      int calcOffset = 0;

      int byteOffset = 0;

      for (int offsetY = filterOffset; offsetY < sourceBitmap.Height - filterOffset; offsetY++)
      {
        for (int offsetX = filterOffset; offsetX < sourceBitmap.Width - filterOffset; offsetX++)
        {
          blue = 0;
          green = 0;
          red = 0;

          // Finds the first byte of the centre pixel; with a stride of 400, pixel (2,3) starts at
          // 3*400+2*4 = 1208.
          byteOffset = offsetY * sourceData.Stride + offsetX * 4;
          for (int filterY = -filterOffset; filterY <= filterOffset; filterY++)
          {
            for (int filterX = -filterOffset; filterX <= filterOffset; filterX++)
            {
              // Moves to the neighbour at (filterX, filterY) by whole pixels across and whole
              // stride rows down.
              calcOffset = byteOffset + filterX * 4 + filterY * sourceData.Stride;

              // In 32bpp ARGB memory the bytes run blue, green, red, alpha, so offsets 0, 1 and 2
              // are the colour channels.
              blue += (double)(buffer[calcOffset]) * filterMatrix[filterY + filterOffset, filterX + filterOffset];
              green += (double)(buffer[calcOffset + 1]) * filterMatrix[filterY + filterOffset, filterX + filterOffset];
              red += (double)(buffer[calcOffset + 2]) * filterMatrix[filterY + filterOffset, filterX + filterOffset];
            }
          }

          // The factor is applied before the bias, so the bias is not scaled.
          blue = factor * blue + bias;
          green = factor * green + bias;
          red = factor * red + bias;

          // Clamps to 0..255 before the byte cast, so 270 becomes 255 and -3 becomes 0; the cast
          // then truncates, so 12.7 becomes 12.
          blue = (blue > 255 ? 255 : (blue < 0 ? 0 : blue));
          green = (green > 255 ? 255 : (green < 0 ? 0 : green));
          red = (red > 255 ? 255 : (red < 0 ? 0 : red));

          resultBuffer[byteOffset] = (byte)(blue);
          resultBuffer[byteOffset + 1] = (byte)(green);
          resultBuffer[byteOffset + 2] = (byte)(red);
          // Alpha is copied from the centre pixel unfiltered, so blurring never changes
          // transparency.
          resultBuffer[byteOffset + 3] = buffer[byteOffset + 3];
        }
      }

      // The result has the same width and 32bpp ARGB format, so its stride matches and one copy
      // fills it.
      Bitmap resultBitmap = new Bitmap(sourceBitmap.Width, sourceBitmap.Height);

      BitmapData resultData = resultBitmap.LockBits(new Rectangle(0, 0,
                               resultBitmap.Width, resultBitmap.Height),
                               ImageLockMode.WriteOnly,
                               PixelFormat.Format32bppArgb);

      Marshal.Copy(resultBuffer, 0, resultData.Scan0, resultBuffer.Length);
      resultBitmap.UnlockBits(resultData);

      return resultBitmap;
    }

    /// <summary>
    /// Replaces each pixel with the median of its matrixSize by matrixSize neighbourhood, comparing
    /// whole pixels as packed integers rather than per channel. The output pixel is always one of
    /// its actual neighbours. An even size such as 4 gives an offset of 1 and so a 3x3 window. Edge
    /// pixels within the offset stay zero bytes, as in ConvolutionFilter.
    /// </summary>
    public static Bitmap MedianFilter(this Bitmap sourceBitmap,
             int matrixSize)
    {
      BitmapData sourceData =
                 sourceBitmap.LockBits(new Rectangle(0, 0,
                 sourceBitmap.Width, sourceBitmap.Height),
                 ImageLockMode.ReadOnly,
                 PixelFormat.Format32bppArgb);

      byte[] pixelBuffer = new byte[sourceData.Stride *
                                    sourceData.Height];

      byte[] resultBuffer = new byte[sourceData.Stride *
                                     sourceData.Height];

      Marshal.Copy(sourceData.Scan0, pixelBuffer, 0,
                                     pixelBuffer.Length);

      sourceBitmap.UnlockBits(sourceData);

      int filterOffset = (matrixSize - 1) / 2;
      int calcOffset = 0;

      int byteOffset = 0;

      // One list is reused and cleared for each pixel instead of being allocated per pixel.
      List<int> neighbourPixels = new List<int>();

      for (int offsetY = filterOffset; offsetY <
        sourceBitmap.Height - filterOffset; offsetY++)
      {
        for (int offsetX = filterOffset; offsetX <
          sourceBitmap.Width - filterOffset; offsetX++)
        {
          byteOffset = offsetY * sourceData.Stride + offsetX * 4;

          neighbourPixels.Clear();

          for (int filterY = -filterOffset; filterY <= filterOffset; filterY++)
          {
            for (int filterX = -filterOffset; filterX <= filterOffset; filterX++)
            {
              calcOffset = byteOffset + filterX * 4 + filterY * sourceData.Stride;

              // Little-endian reading packs blue into the low byte and alpha into the high byte.
              // The sort below therefore orders pixels first by alpha as a signed byte, so alpha
              // 128 or more sorts below alpha 0, then by red, green and blue.
              neighbourPixels.Add(BitConverter.ToInt32(pixelBuffer, calcOffset));
            }
          }

          neighbourPixels.Sort();

          // For a 3x3 window there are 9 values and index 4 is the middle. GetBytes returns the
          // bytes in the order they were read, so each channel goes back to its place.
          byte[] middlePixel = BitConverter.GetBytes(neighbourPixels[neighbourPixels.Count / 2]);

          resultBuffer[byteOffset] = middlePixel[0];
          resultBuffer[byteOffset + 1] = middlePixel[1];
          resultBuffer[byteOffset + 2] = middlePixel[2];
          resultBuffer[byteOffset + 3] = middlePixel[3];
        }
      }

      Bitmap resultBitmap = new Bitmap(sourceBitmap.Width, sourceBitmap.Height);

      BitmapData resultData =
                 resultBitmap.LockBits(new Rectangle(0, 0,
                 resultBitmap.Width, resultBitmap.Height),
                 ImageLockMode.WriteOnly,
                 PixelFormat.Format32bppArgb);

      Marshal.Copy(resultBuffer, 0, resultData.Scan0,
                                  resultBuffer.Length);

      resultBitmap.UnlockBits(resultData);

      return resultBitmap;
    }

    #region Draw layers
    /// <summary>
    /// Holds the exact path strings already added, so another spelling of the same file's path
    /// would be loaded again.
    /// </summary>
    private static HashSet<string> m_loadedFonts = new HashSet<string>();
    /// <summary>
    /// Extensions are compared after lower-casing, so ".TTF" is accepted too.
    /// </summary>
    private static readonly string[] m_fontTypes = { ".ttf", ".otf" };
    /// <summary>
    /// Shared by InstallFont, which adds to it, and FindFont, which searches it; it stays alive for
    /// the whole process.
    /// </summary>
    private static PrivateFontCollection PrivateFontCollection = new PrivateFontCollection();

    /// <summary>
    /// When a requested family is not installed, GDI+ substitutes another, and Name then differs
    /// from OriginalFontName. This looks up the requested name in the private collection and
    /// rebuilds the font with the same size number, but always in pixel units. With no match the
    /// given font is returned unchanged.
    /// </summary>
    public static Font FindFont(Font font)
    {
      foreach (FontFamily f in PrivateFontCollection.Families)
      {
        if (f.Name.Equals(font.OriginalFontName, StringComparison.InvariantCultureIgnoreCase))
        {
          return new Font(f, font.Size, font.Style, GraphicsUnit.Pixel);
        }
      }
      return font;
    }

    /// <summary>
    /// Success is judged by the family count growing. A file whose family is already in the
    /// collection leaves the count unchanged and is reported as an error. Failures inside the inner
    /// try are logged and passed to ErrorHandling; anything thrown outside it is dropped silently.
    /// </summary>
    public static void InstallFont(string location)
    {
      try
      {
        if (!string.IsNullOrEmpty(location) && File.Exists(location))
        {
          string type = Path.GetExtension(location).ToLower();

          if (m_fontTypes.Contains(type) && !m_loadedFonts.Contains(location))
          {
            try
            {
              int size = PrivateFontCollection.Families.Length;

              //Insert font into the PrivateFontCollection.
              PrivateFontCollection.AddFontFile(location);

              if (size != PrivateFontCollection.Families.Length)
              {
                m_loadedFonts.Add(location);
              }
              else
              {
                throw new Exception("Could not add font to collection, it may not be supported.");
              }
            }
            catch (Exception ex)
            {
              string error = "Could not install font " + location;
              GlobalLog.Log(error + " Exception: " + ex.ToString(), false);
              ErrorHandling.HandleException(ex, error);
            }
          }
        }
      }
      catch (Exception)
      {
      }
    }

    /// <summary>
    /// Tries the resolved working-directory path first, then an embedded resource looked up by the
    /// original location string. It returns null when neither is found. A resource object that is
    /// not a Bitmap makes the cast throw.
    /// </summary>
    public static Bitmap LoadBitmap(string location, bool useEmbeddedResources = true)
    {
      Bitmap newImage = null;
      string path = FileManager.ConvertToWorkingDirectoryPath(FileManager.GetRelativeFilePath(location, false, false));

      if (path != null && File.Exists(path))
      {
        // A bitmap built from a path keeps that file open for its lifetime.
        // Mono: libgdiplus opens a path itself, without MONO_IOMAP's mapping of the backslashes
        // the program joins paths with (StartupPath + "\" + ...), so the file is opened as a
        // stream, which the bitmap keeps open in the same way.
        newImage = new Bitmap(File.OpenRead(path));
      }
      else if (useEmbeddedResources)
      {
        object o = FileManager.GetObjectFromResource(location);

        if (o != null)
        {
          newImage = (Bitmap)o;
        }
      }

      return newImage;
    }

    /// <summary>
    /// Gives the byte size of the bitmap as 32bpp ARGB, not in its own format; 10x5 gives a stride
    /// of 40 and 200 bytes. Stride is read after UnlockBits, from the BitmapData object that still
    /// holds it.
    /// </summary>
    public static int GetBitmapByteSize(Bitmap bitmap)
    {
      Rectangle rect = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
      BitmapData bmpData = bitmap.LockBits(rect, ImageLockMode.ReadOnly,
      PixelFormat.Format32bppArgb);

      bitmap.UnlockBits(bmpData);

      return bmpData.Stride * bitmap.Height;
    }

    /// <summary>
    /// Returns encoded image bytes from ImageConverter, not raw pixels. A null bitmap gives a new
    /// 8-byte array instead of null.
    /// </summary>
    public static byte[] ConvertBitmapToByteArray(Bitmap bitmap)
    {
      lock (m_mutex)
      {
        if (bitmap == null)
        {
          return new byte[8];
        }
        return new ImageConverter().ConvertTo(bitmap, typeof(byte[])) as byte[];
      }
    }

    /// <summary>
    /// Unlike GetBitmapByteSize, this locks in the bitmap's own format, so the bytes are its native
    /// pixel layout, including any row padding inside the stride.
    /// </summary>
    public static byte[] ConvertBitmapToByteArrayMarshal(Bitmap bitmap)
    {
      Rectangle rect = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
      BitmapData bmpData = bitmap.LockBits(rect, ImageLockMode.ReadOnly,
      bitmap.PixelFormat);

      // Get the address of the first line.
      IntPtr ptr = bmpData.Scan0;

      // Declare an array to hold the bytes of the bitmap.
      int byteCount = bmpData.Stride * bitmap.Height;
      byte[] pixels = new byte[byteCount];

      // Copy the RGB values into the array.
      System.Runtime.InteropServices.Marshal.Copy(ptr, pixels, 0, byteCount);

      bitmap.UnlockBits(bmpData);

      return pixels;
    }

    /// <summary>
    /// Selecting the frame changes the gif's active frame for every later user of that Image; the
    /// frame is then drawn at the top-left of a new bitmap the size of the gif.
    /// </summary>
    public static Bitmap SingleBitmapFromGif(Image gif, FrameDimension dimension, int index)
    {
      //Change the Current Image of the GIF File to the Image thats in currentIndex.
      gif.SelectActiveFrame(dimension, index);
      Bitmap currentFrame = new Bitmap(gif.Size.Width, gif.Size.Height);
      using (Graphics g = Graphics.FromImage(currentFrame)) { g.DrawImage(gif, new Point(0, 0)); }
      return currentFrame;
    }

    /// <summary>
    /// Returns null for a null image, an image with no frame dimensions, or a zero frame count. The
    /// last frame is left active on the gif afterwards.
    /// </summary>
    public static Bitmap[] BitmapsFromGIF(Image gif, FrameDimension dimension)
    {
      if (gif != null && gif.FrameDimensionsList.Length > 0)
      {
        //Gets the Number of Frames inside of the GIF File.
        int numberOfFrames = gif.GetFrameCount(dimension);
        if (numberOfFrames > 0)
        {
          Bitmap[] gifFrames = new Bitmap[numberOfFrames];

          //Loop to go through Frames
          for (int i = 0; i < numberOfFrames; i++)
          {
            //Change the Current Image of the GIF File to the Image thats in currentIndex.
            gif.SelectActiveFrame(dimension, i);
            gifFrames[i] = SingleBitmapFromGif(gif, dimension, i);
          }
          return gifFrames;
        }
      }

      return null;
    }

    /// <summary>
    /// Each matrix row is one input channel, so every output R, G and B becomes .3R + .59G + .11B.
    /// For example (200,100,50) becomes 124.5 in each channel. Alpha passes through unchanged, and
    /// the original is disposed before the new bitmap is returned.
    /// </summary>
    public static Bitmap ConvertToGrayScale(Bitmap original)
    {
      //create a blank bitmap the same size as original
      Bitmap newBitmap = new Bitmap(original.Width, original.Height);

      //get a graphics object from the new image
      using (Graphics g = Graphics.FromImage(newBitmap))
      {
        //create the grayscale ColorMatrix
        ColorMatrix colorMatrix = new ColorMatrix(
           new float[][]
          {
             new float[] {.3f, .3f, .3f, 0, 0},
             new float[] {.59f, .59f, .59f, 0, 0},
             new float[] {.11f, .11f, .11f, 0, 0},
             new float[] {0, 0, 0, 1, 0},
             new float[] {0, 0, 0, 0, 1},
          });

        //create some image attributes
        using (ImageAttributes attributes = new ImageAttributes())
        {
          //set the color matrix attribute
          attributes.SetColorMatrix(colorMatrix);

          //draw the original image on the new image
          //using the grayscale color matrix
          g.DrawImage(original, new Rectangle(0, 0, original.Width, original.Height),
             0, 0, original.Width, original.Height, GraphicsUnit.Pixel, attributes);
        }
      }
      original.Dispose();
      return newBitmap;
    }

    /// <summary>
    /// Scales the blue, green and red bytes in place and leaves alpha alone; 0.5 turns 200 into
    /// 100. The bitmap is locked ReadWrite in 32bpp ARGB, so changes reach it on unlock. The ref
    /// parameter is never reassigned.
    /// </summary>
    public static unsafe void ApplyBrightness(ref Bitmap bitmap, float brightness)
    {
      if (bitmap == null) { return; } // Nothing to do.

      Rectangle r = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
      BitmapData bitmapData = bitmap.LockBits(r, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);

      // Get the address of the first line.
      byte* ptr = (byte*)bitmapData.Scan0;

      int byteCount = bitmapData.Stride * bitmap.Height;
      for (int i = 0; i < byteCount; i += 4)
      {
        ptr[i] = (byte)(ptr[i] * brightness);
        ptr[i + 1] = (byte)(ptr[i + 1] * brightness);
        ptr[i + 2] = (byte)(ptr[i + 2] * brightness);
        ptr[i + 3] = ptr[i + 3];
      }

      bitmap.UnlockBits(bitmapData);
    }

    public static unsafe void ApplyTransparency(ref Bitmap bitmap, int opacity)
    {
      if (bitmap == null) { return; } // Nothing to do.

      // Maps a percentage to a byte alpha: 50 gives 127.5, truncated to 127, and 100 gives 255.
      byte alpha = (byte)(opacity / 100f * 255);

      Rectangle r = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
      BitmapData bitmapData = bitmap.LockBits(r, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);

      // Get the address of the first line.
      byte* ptr = (byte*)bitmapData.Scan0;

      int byteCount = bitmapData.Stride * bitmap.Height;
      // Starting at index 3 and stepping by 4 visits only the alpha byte of each pixel.
      for (int i = 3; i < byteCount; i += 4)
      {
        // Fully transparent pixels stay transparent, and every other pixel gets the same absolute
        // alpha rather than a scaled one.
        if (ptr[i] != 0)
        {
          ptr[i] = alpha;
        }
      }

      bitmap.UnlockBits(bitmapData);
    }

    /// <summary>
    /// Copies the image to the top-left of a canvas sized by GlobalFunctions.NextPowerOfTwo on each
    /// axis, leaving the rest transparent. The input bitmap is disposed.
    /// </summary>
    public static Bitmap ConvertToD3DTexture(Bitmap bitmap)
    {
      var nearestWidth = GlobalFunctions.NextPowerOfTwo(bitmap.Width);
      var nearestHeight = GlobalFunctions.NextPowerOfTwo(bitmap.Height);

      Bitmap texture = new Bitmap(nearestWidth, nearestHeight);

      Graphics graphics = Graphics.FromImage(texture);
      graphics.DrawImage(bitmap, new Point(0, 0));
      graphics.Dispose();
      bitmap.Dispose();

      return texture;
    }

    /// <summary>
    /// cornerRadius is passed as the arc's width and height, so it acts as the diameter and the
    /// visible radius is half of it. GraphicsPath joins the four arcs with straight edges. The
    /// texture brush tiles from the origin, so the source lines up with the destination. The input
    /// is disposed.
    /// </summary>
    public static Bitmap CreateRoundedBitmap(Bitmap bitmap, int cornerRadius = 20)
    {
      Bitmap destination = new Bitmap(bitmap.Width, bitmap.Height);

      using (System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath())
      {
        path.AddArc(0, 0, cornerRadius, cornerRadius, 180, 90);
        path.AddArc(destination.Width - cornerRadius, 0, cornerRadius, cornerRadius, 270, 90);
        path.AddArc(destination.Width - cornerRadius, destination.Height - cornerRadius, cornerRadius, cornerRadius, 0, 90);
        path.AddArc(0, destination.Height - cornerRadius, cornerRadius, cornerRadius, 90, 90);

        using (Graphics graphics = Graphics.FromImage(destination))
        {
          graphics.Clear(Color.Transparent);
          graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
          graphics.FillPath(new TextureBrush(bitmap), path);
        }
      }

      bitmap.Dispose();

      return destination;
    }

    /// <summary>
    /// Clips the control to a rounded rectangle of its current size, so later resizes are not
    /// clipped to match. The ellipse sizes are the corner width and height passed to GDI.
    /// </summary>
    public static void DrawPrettyForm(Control control, Bitmap bitmap = null, ImageLayout layout = ImageLayout.Stretch, int widthEllipse = 20, int heightEllipse = 20)
    {
      IntPtr ptrRR =
          CreateRoundRectRgn(0, 0, control.Width, control.Height, widthEllipse, heightEllipse);
      control.Region = Region.FromHrgn(ptrRR);
      if (bitmap != null)
      {
        control.BackgroundImage = bitmap;
        control.BackgroundImageLayout = layout;
      }
      DeleteObject(ptrRR);
    }
    #endregion

    #region Render form
    /// <summary>
    /// Flags that combine; All (15) equals all four corner bits together.
    /// </summary>
    [Flags]
    public enum RectangleCorners { None = 0, TopLeft = 1, TopRight = 2, BottomLeft = 4, BottomRight = 8, All = 15 }

    /// <summary>
    /// Makes a glow by drawing the text at every offset in a (glowSize+1) by (glowSize+1) grid;
    /// glowSize 2 gives 9 draws from (0,0) to (2,2). The main text then goes on top at the grid
    /// centre, (1,1). With glowSize 0 only the main text is drawn, at the origin. A null glow brush
    /// becomes black.
    /// </summary>
    public static void DrawText(Graphics graphics, string text, Font font, Brush color, Brush glowColor, int glowSize)
    {
      if (glowSize > 0)
      {
        if (glowColor == null)
        {
          glowColor = new SolidBrush(Color.Black);
        }
        for (int i = 0; i <= glowSize; i++)
        {
          for (int j = 0; j <= glowSize; j++)
          {
            graphics.DrawString(text, font, glowColor, new PointF(i, j));
          }
        }
      }

      graphics.DrawString(text, font, color, new PointF(glowSize / 2f, glowSize / 2f));
    }

    /// <summary>
    /// Overlays the new Bitmap, text or number on top of the passed in background. The new layer can be Scaled (stretched/zoomed) to fit.
    /// </summary>
    /// <param name="newLayer">New image, text or number</param>
    /// <param name="font">Font for the drawn text</param>
    /// <param name="brush">Brush to use for the drawn text</param>
    /// <param name="setWidth">The new layer size is defaulted to the number/text size or object size. Specify a custom width here</param>
    /// <param name="setHeight">The new layer size is defaulted to the number/text size or object size. Specify a custom height here</param>
    /// <param name="bg">Background Bitmap, new layer will output to this bitmap</param>
    /// <param name="bgWidth">Specify background width. Only required if the background bitmap is null</param>
    /// <param name="bgHeight">Specify background height. Only required if the background bitmap is null</param>
    /// <param name="stringStartX">Inserts space between the starting left edge and the new layer.</param>
    /// <param name="stringStartY">Inserts space between the starting top edge and the new layer.</param>
    /// <param name="overrideWidth">The final width of the returned layer will extend (not stretch) to this width</param>
    /// <param name="overrideHeight">The final height of the returned layer will extend (not stretch) to this height</param>
    /// <param name="maxWidth">New layer will be scaled if this width is exceeded</param>
    /// <param name="maxHeight">New layer will be scaled if this height is exceeded</param>
    /// <param name="scaling">Determines how the new layer will be scaled. Zoom preserves aspect ratio unlike Stretch</param>
    /// <returns>A bitmap containing the old background with the new layer</returns>
    public static Bitmap AddLayerToImage(object newLayer, Font font, Brush brush, int setWidth = 0, int setHeight = 0,
        Bitmap bg = null, int bgWidth = 0, int bgHeight = 0, float stringStartX = 0, float stringStartY = 0,
        int overrideWidth = 0, int overrideHeight = 0, int maxWidth = 0, int maxHeight = 0, Scaling scaling = Scaling.None
        , Brush outlineBrush = null, int outlineSize = 0)
    {
      // With neither a layer nor a background there is nothing to draw, so the result is null.
      if (newLayer == null && bg == null) { return null; }
      if (font != null && !font.Name.Equals(font.OriginalFontName, StringComparison.InvariantCultureIgnoreCase))
      {
        font = FindFont(font);
      }

      // When scaling is requested and any bound is given, the canvas size comes from the layer
      // alone and the max clamps below are skipped, so the scaling step does the fitting.
      bool forceExtend = scaling != Scaling.None && (maxWidth > 0 || maxHeight > 0 || overrideWidth > 0 || overrideHeight > 0);

      // A 1x1 bitmap serves only to get a Graphics for measuring text before the real layer
      // exists.
      Bitmap tempbmp = new Bitmap(1, 1);
      Graphics g = Graphics.FromImage(tempbmp);

      SizeF layerSize;
      // A null layer counts as a Bitmap. Types for which IsNumeric returns true are drawn as their
      // ToString text.
      Type newLayerType = (newLayer != null ? newLayer.GetType() : typeof(Bitmap));
      string layerData = null;

      if (newLayerType.IsNumeric())
      {
        newLayerType = typeof(string);
        if (newLayer != null)
        {
          layerData = newLayer.ToString();
        }
      }
      else if (newLayerType == typeof(string))
      {
        layerData = (string)newLayer;
      }

      // A null layer with a background yields a layer of the given background size, so the result
      // is only the background on a canvas.
      if (newLayer == null)//blank background
      {
        if (bg != null)
        {
          layerSize = new SizeF(bgWidth, bgHeight);
        }
        else
        {
          return null;
        }
      }
      else if (newLayerType == typeof(string))//string
      {
        if (font != null)
        {
          // Dividing by DPI/96 turns the measurement into 96-DPI pixels, matching the resolution
          // set on the layer below; at 144 DPI a 150-pixel width becomes 100.
          layerSize = g.MeasureString(layerData, font);
          float dpiScaleX = g.DpiX / 96f;
          float dpiScaleY = g.DpiY / 96f;
          layerSize.Width /= dpiScaleX;
          layerSize.Height /= dpiScaleY;
        }
        else
        {
          layerSize = new Size(setWidth, setHeight);
        }
      }
      else if (newLayerType == typeof(Bitmap))//image
      {
        layerSize = new SizeF(((Bitmap)newLayer).Width, ((Bitmap)newLayer).Height);
      }
      else
      {
        // Other object types get only the given size and no layer is drawn for them.
        layerSize = new SizeF(setWidth, setHeight);//should not be here
      }

      // A non-zero setWidth or setHeight replaces the measured size; measured sizes are truncated,
      // so 40.9 becomes 40.
      int w = setWidth == 0 ? (int)layerSize.Width : setWidth;
      int h = setHeight == 0 ? (int)layerSize.Height : setHeight;
      // A zero background size defaults to the layer size.
      bgWidth = bgWidth == 0 ? w : bgWidth;
      bgHeight = bgHeight == 0 ? h : bgHeight;

      if (forceExtend)
      {
        bgWidth = w;
        bgHeight = h;
      }

      Bitmap layer = null;

      if (newLayerType == typeof(Bitmap) && newLayer != null)//object is image
      {
        // Copies the caller's bitmap, so disposing the layer at the end leaves newLayer intact.
        layer = new Bitmap((Bitmap)newLayer);
      }
      else if (font != null && w > 0 && h > 0 && newLayerType == typeof(string))//if string and we have a font, create layer with text
      {
        // Built from the blank temp bitmap, so the text layer starts transparent at w x h.
        layer = new Bitmap(tempbmp, w, h);
        layer.SetResolution(96, 96);
        g.Dispose();
        g = Graphics.FromImage(layer);
        g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
        g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBilinear;
        g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;

        DrawText(g, layerData, font, brush, outlineBrush, outlineSize);
      }

      int finalWidth;
      int finalHeight;

      finalWidth = overrideWidth;
      finalHeight = overrideHeight;

      //check overrides and use them, but if the new layer exceeds our override canvas, adjust to fit.
      if (overrideWidth == 0 | forceExtend)
      {
        finalWidth = (bgWidth > w) ? bgWidth : w;
        if (!forceExtend && ((int)stringStartX + w) > bgWidth)
        {
          finalWidth += (int)stringStartX + w - bgWidth;
        }
      }
      if (overrideHeight == 0 | forceExtend)
      {
        finalHeight = (bgHeight > h) ? bgHeight : h;
        if (!forceExtend && ((int)stringStartY + h) > bgHeight)
        {
          finalHeight += (int)stringStartY + h - bgHeight;
        }
      }

      //check bounds
      if (!forceExtend)
      {
        if (maxWidth > 0 && finalWidth > maxWidth)
        {
          finalWidth = maxWidth;
        }
        if (maxHeight > 0 && finalHeight > maxHeight)
        {
          finalHeight = maxHeight;
        }
      }

      // A zero dimension cannot make a bitmap, so null is returned.
      if (finalWidth == 0 || finalHeight == 0)
      {
        return null;
      }

      Bitmap resizedLayer = new Bitmap(finalWidth, finalHeight);
      g.Dispose();
      g = Graphics.FromImage(resizedLayer);

      if (layer != null)
      {
        // The layer is drawn at the origin here; the start offsets are applied only when
        // compositing onto the final bitmap.
        g.DrawImage(layer, 0, 0, w, h);
      }

      Bitmap resizedOrStretchedLayer = resizedLayer;

      //check scaling
      if (maxWidth == 0) { maxWidth = (overrideWidth > 0 ? overrideWidth : resizedLayer.Width); }
      if (maxHeight == 0) { maxHeight = (overrideHeight > 0 ? overrideHeight : resizedLayer.Height); }
      // Scaling.None matches no case, so the canvas is kept as is.
      if (resizedOrStretchedLayer.Width > maxWidth || resizedOrStretchedLayer.Height > maxHeight || overrideWidth > 0 || overrideHeight > 0)
      {
        RectangleF destRect;
        switch (scaling)
        {
          case Scaling.Stretch://stretch
            destRect = new RectangleF(new Point(0, 0), new SizeF(maxWidth, maxHeight));
            finalWidth = maxWidth;
            finalHeight = maxHeight;
            resizedOrStretchedLayer = new Bitmap(maxWidth, maxHeight);
            g.Dispose();
            g = Graphics.FromImage(resizedOrStretchedLayer);
            g.DrawImage(resizedLayer, destRect);
            resizedLayer.Dispose();
            break;
          case Scaling.Zoom://scale

            // For a 200x100 canvas and max 100x100 the ratios are 0.5 and 1, so the scale is 0.5.
            // The layer is drawn at 100x50 inside a 100x100 bitmap, and the final size becomes
            // 100x50.
            float ratioWidth = (float)(maxWidth) / (float)(resizedLayer.Width);
            float ratioHeight = (float)(maxHeight) / (float)(resizedLayer.Height);
            float scale = Math.Min(ratioWidth, ratioHeight);

            int newWidth = (int)(resizedLayer.Width * scale);
            int newHeight = (int)(resizedLayer.Height * scale);

            finalWidth = newWidth;
            finalHeight = newHeight;

            resizedOrStretchedLayer = new Bitmap(maxWidth, maxHeight);
            g.Dispose();
            g = Graphics.FromImage(resizedOrStretchedLayer);
            g.DrawImage(resizedLayer, 0, 0, finalWidth, finalHeight);
            resizedLayer.Dispose();
            break;
        }
      }
      // If the computed size is smaller than the background in either dimension, both dimensions
      // are replaced by the background's.
      if (bg != null)
      {
        if (finalWidth < bg.Width || finalHeight < bg.Height)
        {
          finalWidth = bg.Width;
          finalHeight = bg.Height;
        }
      }
      Bitmap newBmp = new Bitmap(finalWidth, finalHeight);
      g.Dispose();
      g = Graphics.FromImage(newBmp);

      //draw bg first, and save the page.
      if (bg != null)
      {
        // The background is drawn first at its own size at the origin, then the layer goes on top
        // at the start offsets.
        g.DrawImage(bg, 0, 0, bg.Width, bg.Height);
      }

      int startX = (int)stringStartX;
      int startY = (int)stringStartY;

      g.DrawImage(resizedOrStretchedLayer, new Point(startX, startY));

      // When no scaling ran, resizedOrStretchedLayer is resizedLayer, so this also disposes it. bg
      // and newLayer stay owned by the caller.
      if (tempbmp != null) { tempbmp.Dispose(); }
      if (layer != null) { layer.Dispose(); }
      if (resizedOrStretchedLayer != null) { resizedOrStretchedLayer.Dispose(); }

      g.Flush();
      g.Dispose();
      return newBmp;
    }

    /// <summary>
    /// Composites objects in order: the first onto bg, then each later one onto the previous
    /// result, which is disposed once replaced. bg itself is never disposed here.
    /// </summary>
    public static Bitmap BuildBitmapGroup(Bitmap bg, List<object> objects, List<int> startXCoords, List<int> startYCoords, List<System.Drawing.Color> colors,
        List<Font> fonts, List<Point> sizes, List<Point> maxSizes, List<Scaling> scaling, List<System.Drawing.Color> outlineColors, List<int> outlineSizes)
    {
      // An empty object list becomes one empty string, so the first call still has something to
      // draw on bg.
      if (objects == null || objects.Count == 0)
      {
        objects = new List<object>()
        {
          ""
        };
      }
      if (fonts == null || fonts.Count == 0)
      {
        fonts = Enumerable.Repeat<Font>(null, objects.Count).ToList();
      }
      // The default is a single zero, so with no X coordinates the guard in the loop skips every
      // object after the first.
      if (startXCoords == null || startXCoords.Count == 0)
      {
        startXCoords = new List<int>()
        {
          0
        };
      }
      if (startYCoords == null || startYCoords.Count == 0)
      {
        startYCoords = Enumerable.Repeat<int>(0, objects.Count).ToList();
      }
      if (sizes == null || sizes.Count == 0)
      {
        sizes = Enumerable.Repeat<Point>(new Point(0, 0), objects.Count).ToList();
      }
      if (maxSizes == null || maxSizes.Count == 0)
      {
        maxSizes = Enumerable.Repeat<Point>(new Point(0, 0), objects.Count).ToList();
      }
      if (scaling == null || scaling.Count == 0)
      {
        scaling = Enumerable.Repeat<Scaling>(Scaling.None, objects.Count).ToList();
      }
      if (outlineColors == null || outlineColors.Count == 0)
      {
        outlineColors = Enumerable.Repeat<System.Drawing.Color>(System.Drawing.Color.Transparent, objects.Count).ToList();
      }
      if (outlineSizes == null || outlineSizes.Count == 0)
      {
        outlineSizes = Enumerable.Repeat<int>(0, objects.Count).ToList();
      }

      // A colors list shorter than objects is replaced by the first color repeated once per
      // object, or Transparent when it is null or empty.
      if (colors == null || colors.Count < objects.Count)
      {
        //fill with the first element
        var col = colors == null || colors.Count == 0 ? System.Drawing.Color.Transparent : colors[0];
        colors = new List<System.Drawing.Color>();
        for (int i = 0; i < objects.Count; i++)
        {
          colors.Add(col);
        }
      }
      // The first canvas takes the background's size, or sizes[0] when there is no background.
      int w = bg != null ? bg.Width : sizes[0].X;
      int h = bg != null ? bg.Height : sizes[0].Y;

      // sizes goes in as the override size and maxSizes as the max bounds; setWidth and setHeight
      // stay zero, so layers keep their measured size.
      Bitmap newBitmap = AddLayerToImage(objects[0], fonts[0], new SolidBrush(colors[0]),
          0, 0, bg, w, h,
          startXCoords[0], startYCoords[0],
          sizes[0].X, sizes[0].Y, maxSizes[0].X, maxSizes[0].Y, scaling[0], new SolidBrush(outlineColors[0]), outlineSizes[0]);

      // Given lists other than colors are indexed by i without padding, so each must hold at least
      // as many entries as objects; only startXCoords is checked.
      for (int i = 1; i < objects.Count; i++)
      {
        // A null or empty entry becomes a space, so it is measured as text instead of taking the
        // null-layer path, which returns null when there is no background.
        if (objects[i] == null || (objects[i] is string && ((string)objects[i]).Length == 0))
        {
          objects[i] = " ";
        }

        // When the previous step returned null, this object's own size serves as the background
        // size.
        int bitmapWidth = newBitmap == null ? sizes[i].X : newBitmap.Width;
        int bitmapHeight = newBitmap == null ? sizes[i].Y : newBitmap.Height;

        if (startXCoords != null && i < startXCoords.Count)
        {
          /*
          layer is the first element, and might return null, in that case the first new layer would have no bg
          so if layer is null, we use our background settings for the next objects */
          Bitmap previous = newBitmap;
          newBitmap = AddLayerToImage(objects[i], fonts[i], new SolidBrush(colors[i]), 0, 0, newBitmap,
              bitmapWidth, bitmapHeight, startXCoords[i], startYCoords[i], sizes[i].X, sizes[i].Y,
              maxSizes[i].X, maxSizes[i].Y, scaling[i], new SolidBrush(outlineColors[i]), outlineSizes[i]);
          if (previous != null) { previous.Dispose(); }
        }
      }
      return newBitmap;
    }

    #endregion

    /// <summary>
    /// radius is the true corner radius, so each arc box is 2*radius wide. Corners left out of the
    /// flags are drawn as two lines meeting at the square corner. For x 0, width 100 and radius 10,
    /// the top-left arc box is (0,0,20,20) and the top edge runs from 10 to 90.
    /// </summary>
    public static GraphicsPath CreateRoundedRectangle(int x, int y, int width, int height, int radius, RectangleCorners corners = RectangleCorners.All)
    {
      int rightPos = x + width;
      int bottomPos = y + height;

      int outerLeftPos = x;
      int outerTopPos = y;
      int outerRightPos = rightPos - radius;
      int outerBottomPos = bottomPos - radius;

      int innerLeftPos = x + radius;
      int innerTopPos = y + radius;

      int arcSize = radius * 2;
      int outerArcRightPos = rightPos - arcSize;
      int outerArcBottomPos = bottomPos - arcSize;

      GraphicsPath path = new GraphicsPath();
      path.StartFigure();

      //Top left corner
      if ((RectangleCorners.TopLeft & corners) == RectangleCorners.TopLeft)
      {
        path.AddArc(outerLeftPos, outerTopPos, arcSize, arcSize, 180, 90);
      }
      else
      {
        path.AddLine(outerLeftPos, innerTopPos, outerLeftPos, outerTopPos);
        path.AddLine(outerLeftPos, outerTopPos, innerLeftPos, outerTopPos);
      }

      path.AddLine(innerLeftPos, outerTopPos, outerRightPos, outerTopPos);

      // Top right corner
      if ((RectangleCorners.TopRight & corners) == RectangleCorners.TopRight)
      {
        path.AddArc(outerArcRightPos, outerTopPos, arcSize, arcSize, 270, 90);
      }
      else
      {
        path.AddLine(outerRightPos, outerTopPos, rightPos, outerTopPos);
        path.AddLine(rightPos, outerTopPos, rightPos, innerTopPos);
      }

      path.AddLine(rightPos, innerTopPos, rightPos, outerBottomPos);

      // Bottom right corner
      if ((RectangleCorners.BottomRight & corners) == RectangleCorners.BottomRight)
      {
        path.AddArc(outerArcRightPos, outerArcBottomPos, arcSize, arcSize, 0, 90);
      }
      else
      {
        path.AddLine(rightPos, outerBottomPos, rightPos, bottomPos);
        path.AddLine(rightPos, bottomPos, outerRightPos, bottomPos);
      }

      path.AddLine(outerRightPos, bottomPos, innerLeftPos, bottomPos);

      // Bottom left corner
      if ((RectangleCorners.BottomLeft & corners) == RectangleCorners.BottomLeft)
      {
        path.AddArc(outerLeftPos, outerArcBottomPos, arcSize, arcSize, 90, 90);
      }
      else
      {
        path.AddLine(innerLeftPos, bottomPos, outerLeftPos, bottomPos);
        path.AddLine(outerLeftPos, bottomPos, outerLeftPos, outerBottomPos);
      }

      path.AddLine(outerLeftPos, outerBottomPos, outerLeftPos, innerTopPos);

      // Closing the figure joins the last left-edge line back to the start of the first corner.
      path.CloseFigure();

      return path;
    }
  }
}
