// Stand-in for the PdfiumViewer package: the members Program calls, drawn by the PDFium of bblanchon.PDFium.Linux.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Runtime.InteropServices;

namespace PdfiumViewer
{
    public enum PdfPrintMode { AdjustForMargin }

    public class PdfDocument : IDisposable
    {
        [DllImport("pdfium")] static extern void FPDF_InitLibrary();
        [DllImport("pdfium")] static extern IntPtr FPDF_LoadMemDocument(IntPtr data, int size, string password);
        [DllImport("pdfium")] static extern void FPDF_CloseDocument(IntPtr document);
        [DllImport("pdfium")] static extern int FPDF_GetPageCount(IntPtr document);
        [DllImport("pdfium")] static extern IntPtr FPDF_LoadPage(IntPtr document, int index);
        [DllImport("pdfium")] static extern void FPDF_ClosePage(IntPtr page);
        [DllImport("pdfium")] static extern IntPtr FPDFBitmap_Create(int width, int height, int alpha);
        [DllImport("pdfium")] static extern void FPDF_RenderPageBitmap(IntPtr bitmap, IntPtr page, int x, int y, int width, int height, int rotate, int flags);
        [DllImport("pdfium")] static extern IntPtr FPDFBitmap_GetBuffer(IntPtr bitmap);
        [DllImport("pdfium")] static extern void FPDFBitmap_Destroy(IntPtr bitmap);

        static PdfDocument() { FPDF_InitLibrary(); }

        // PDFium reads these pinned bytes until the document is closed.
        GCHandle data;
        IntPtr document;

        public static PdfDocument Load(Stream stream)
        {
            byte[] bytes = new BinaryReader(stream).ReadBytes((int)stream.Length);
            var pdf = new PdfDocument { data = GCHandle.Alloc(bytes, GCHandleType.Pinned) };
            pdf.document = FPDF_LoadMemDocument(pdf.data.AddrOfPinnedObject(), bytes.Length, null);
            // When PDFium cannot open the data, this stub throws an IOException, where
            // PdfiumViewer throws its own PdfException.
            if (pdf.document == IntPtr.Zero)
            {
                pdf.Dispose();
                throw new IOException("Not a readable PDF document.");
            }
            return pdf;
        }

        /// <summary>
        /// The mode argument is ignored, and printing always runs from the first page to the last,
        /// whatever page range the printer settings ask for.
        /// </summary>
        public PrintDocument CreatePrintDocument(PdfPrintMode mode)
        {
            var printDocument = new PrintDocument();
            int index = 0;
            printDocument.PrintPage += (sender, e) =>
            {
                Rectangle bounds = e.MarginBounds;
                int width = (int)(bounds.Width * e.Graphics.DpiX / 100), height = (int)(bounds.Height * e.Graphics.DpiY / 100);
                IntPtr page = FPDF_LoadPage(document, index), bitmap = FPDFBitmap_Create(width, height, 1);
                // 0x801: annotations, rendered for printing.
                FPDF_RenderPageBitmap(bitmap, page, 0, 0, width, height, 0, 0x801);
                using (var image = new Bitmap(width, height, width * 4, PixelFormat.Format32bppArgb, FPDFBitmap_GetBuffer(bitmap)))
                    e.Graphics.DrawImage(image, bounds);
                FPDFBitmap_Destroy(bitmap);
                FPDF_ClosePage(page);
                e.HasMorePages = ++index < FPDF_GetPageCount(document);
            };
            return printDocument;
        }

        public void Dispose()
        {
            FPDF_CloseDocument(document);
            data.Free();
        }
    }
}
