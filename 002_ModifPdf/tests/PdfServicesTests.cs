/*
 * Runs the PDF services end to end against real files. Each test builds small input PDFs or BMPs
 * in a private temporary folder, makes one service call, then reopens the result to check page
 * widths, heights or rotation. Pages are told apart only by width, so the sequence of widths in an
 * output shows which source pages it holds and in what order. The failure tests also check that no
 * output file is left behind.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ModifPdf.Core.Services;
using ModifPdf.Services;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using Xunit;

namespace ModifPdf.Core.Tests
{
    public class PdfServicesTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets its own folder and can
        /// reuse file names such as in.pdf; Dispose then deletes the folder with all its contents.
        /// </summary>
        private readonly string _dir = Directory.CreateTempSubdirectory("modifpdf-").FullName;

        public void Dispose() => Directory.Delete(_dir, true);

        /// <summary>
        /// Writes a PDF whose pages are told apart by their widths in points; the first page gets
        /// the given /Rotate value.
        /// </summary>
        private string MakePdf(string name, int[] widths, int firstRotate = 0)
        {
            string path = Path.Combine(_dir, name);
            using (var doc = new PdfDocument())
            {
                foreach (int width in widths)
                {
                    PdfPage page = doc.AddPage();
                    page.Width = XUnit.FromPoint(width);
                    page.Height = XUnit.FromPoint(500);
                }
                // Needs at least one width, since it indexes page 0. Only the first page gets the
                // rotation, so tests can see whether the other pages are left alone.
                doc.Pages[0].Rotate = firstRotate;
                doc.Save(path);
            }
            return path;
        }

        private static PdfPage[] Pages(string path)
        {
            // Import mode is enough to read page sizes and /Rotate values.
            using var doc = PdfReader.Open(path, PdfDocumentOpenMode.Import);
            return doc.Pages.Cast<PdfPage>().ToArray();
        }

        private static double[] Widths(string path) => Pages(path).Select(p => p.Width.Point).ToArray();

        /// <summary>
        /// Writes a white 24-bit BMP of the given size whose header gives the resolution in DPI.
        /// </summary>
        private string MakeBmp(string name, int width, int height, int dpi)
        {
            string path = Path.Combine(_dir, name);
            // BMP rows are padded to a multiple of 4 bytes: 10 pixels take 30 bytes, stored as 32,
            // while 300 pixels take 900, which stays unchanged.
            int rowSize = (width * 3 + 3) / 4 * 4;
            // BMP stores resolution per meter, so 150 DPI becomes 5906 and 72 DPI becomes 2835.
            int pixelsPerMeter = (int)Math.Round(dpi / 0.0254);
            using (var writer = new BinaryWriter(File.Create(path)))
            {
                writer.Write((byte)'B'); writer.Write((byte)'M');
                // File size, a reserved field, then the pixel-data offset 54, which is the 14-byte
                // file header plus the 40-byte info header.
                writer.Write(54 + rowSize * height); writer.Write(0); writer.Write(54);
                writer.Write(40); writer.Write(width); writer.Write(height);
                writer.Write((short)1); writer.Write((short)24); writer.Write(0);
                writer.Write(rowSize * height); writer.Write(pixelsPerMeter); writer.Write(pixelsPerMeter);
                // Zero colours used and zero important; then every pixel byte is 255, which makes
                // the image white.
                writer.Write(0); writer.Write(0);
                writer.Write(Enumerable.Repeat((byte)255, rowSize * height).ToArray());
            }
            return path;
        }

        [Fact]
        public void ImagesToPdf_GivesOnePagePerImageSizedByPixelsAndResolution()
        {
            var images = new List<string> { MakeBmp("wide.bmp", 300, 150, 150), MakeBmp("square.bmp", 100, 100, 72) };
            // The out folder does not exist yet, so the call has to create it.
            string output = Path.Combine(_dir, "out", "images.pdf");

            new PdfImageConvertService().ImagesToPdf(images, output);

            PdfPage[] pages = Pages(output);
            // 300 px at 150 DPI is 300 / 150 * 72 = 144 points, and 100 px at 72 DPI is 100
            // points. Rounding to one decimal absorbs the fact that 5906 per meter is about 150.01
            // DPI, not exactly 150.
            Assert.Equal(new[] { 144.0, 100.0 }, pages.Select(p => Math.Round(p.Width.Point, 1)));
            // 150 px at 150 DPI gives 72 points.
            Assert.Equal(new[] { 72.0, 100.0 }, pages.Select(p => Math.Round(p.Height.Point, 1)));
        }

        [Fact]
        public void ImagesToPdf_RefusesNoImageAndMissingImage()
        {
            var service = new PdfImageConvertService();
            string output = Path.Combine(_dir, "images.pdf");

            Assert.Throws<ArgumentException>(() => service.ImagesToPdf(new List<string>(), output));
            var images = new List<string> { MakeBmp("a.bmp", 10, 10, 72), Path.Combine(_dir, "missing.png") };
            Assert.Throws<FileNotFoundException>(() => service.ImagesToPdf(images, output));
            // Neither the empty list nor the missing second image may leave a partial PDF behind.
            Assert.False(File.Exists(output));
        }

        [Fact]
        public void MergePdfFiles_KeepsOrderAndCreatesOutputFolder()
        {
            string a = MakePdf("a.pdf", new[] { 100, 200 });
            string b = MakePdf("b.pdf", new[] { 300 });
            string output = Path.Combine(_dir, "out", "new", "fusion.pdf");

            PdfMergeService.MergePdfFiles(new[] { b, a }, output);

            // b is passed first, so its single 300-wide page comes before a's pages of width 100
            // and 200.
            Assert.Equal(new[] { 300.0, 100.0, 200.0 }, Widths(output));
        }

        [Fact]
        public void MergePdfFiles_RefusesFewerThanTwoFiles()
        {
            string a = MakePdf("a.pdf", new[] { 100 });

            Assert.Throws<InvalidOperationException>(() =>
                PdfMergeService.MergePdfFiles(new[] { a }, Path.Combine(_dir, "fusion.pdf")));
        }

        [Fact]
        public void ExtractPages_KeepsOrderAndDuplicates()
        {
            string input = MakePdf("in.pdf", new[] { 100, 200, 300 });
            string output = Path.Combine(_dir, "extrait.pdf");

            // Page numbers are 1-based, and page 3 is listed twice, so it appears twice.
            new PdfSplitService().ExtractPages(input, new[] { 3, 1, 3 }, output);

            Assert.Equal(new[] { 300.0, 100.0, 300.0 }, Widths(output));
        }

        [Fact]
        public void ExtractRange_IsInclusiveAtBothEnds()
        {
            string input = MakePdf("in.pdf", new[] { 100, 200, 300, 400 });
            string output = Path.Combine(_dir, "plage.pdf");

            new PdfSplitService().ExtractRange(input, 2, 3, output);

            Assert.Equal(new[] { 200.0, 300.0 }, Widths(output));
        }

        [Fact]
        public void Extract_RefusesPageOutOfRangeAndReversedRange()
        {
            var service = new PdfSplitService();
            string input = MakePdf("in.pdf", new[] { 100, 200, 300 });
            string output = Path.Combine(_dir, "extrait.pdf");

            // Page 4 of a three-page file fails even though page 1 is valid. A reversed range
            // throws ArgumentException, not the out-of-range exception.
            Assert.Throws<ArgumentOutOfRangeException>(() => service.ExtractPages(input, new[] { 1, 4 }, output));
            Assert.Throws<ArgumentException>(() => service.ExtractRange(input, 3, 2, output));
            Assert.False(File.Exists(output));
        }

        [Fact]
        public void RotatePages_AddsAngleAndWrapsPast360()
        {
            string input = MakePdf("in.pdf", new[] { 100, 200 }, firstRotate: 270);
            string output = Path.Combine(_dir, "pivot.pdf");

            new PdfRotateService().RotatePages(input, new[] { 1 }, PdfRotation.Rotate180, output);

            // Page 1 gets 270 + 180 = 450, which wraps to 90; page 2 is not listed and keeps 0.
            Assert.Equal(new[] { 90, 0 }, Pages(output).Select(p => p.Rotate));
        }

        [Fact]
        public void RotatePages_RefusesPageOutOfRange()
        {
            string input = MakePdf("in.pdf", new[] { 100, 200 });
            string output = Path.Combine(_dir, "pivot.pdf");

            // Page numbers start at 1, so 0 is out of range.
            Assert.Throws<ArgumentOutOfRangeException>(() =>
                new PdfRotateService().RotatePages(input, new[] { 0 }, PdfRotation.Rotate90, output));
            Assert.False(File.Exists(output));
        }
    }
}
