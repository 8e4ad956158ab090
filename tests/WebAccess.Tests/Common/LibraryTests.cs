using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using Obnevio.Imaging;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.OutlookStorage;
using OpenMcdf;
using Web.Util;
using Xunit;

namespace WebAccess.Tests.Common
{
    public class LibraryTests
    {
        [Fact]
        public void OutlookMessageIsRead()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".msg");
            try
            {
                using (RootStorage root = RootStorage.Create(path))
                {
                    WriteString(root, 0x0037, "Quarterly report");
                    WriteString(root, 0x0C1A, "Ann Smith");
                    WriteString(root, 0x0C1E, "EX");
                    WriteString(root, 0x0C1F, "/O=ORG/CN=ANN");
                    WriteString(root, 0x007D, "Subject: x\r\nX-Priority: 1 (Highest)\r\n");
                    WriteProperties(root, 32, 0x00390040, new DateTime(2020, 5, 1, 12, 0, 0, DateTimeKind.Utc).ToFileTimeUtc());
                    AddRecipient(root, 0, "Bob", 1);
                    AddRecipient(root, 1, "Carol", 2);
                    Storage attach = root.CreateStorage("__attach_version1.0_#00000000");
                    WriteString(attach, 0x3707, "budget.xlsx");
                }

                Message msg = new Message(path);
                Assert.Equal("Quarterly report", msg.Subject);
                Assert.Equal("Ann Smith", msg.From);
                Assert.Null(msg.FromEmail);
                msg.AllowEXAddress = true;
                Assert.Equal("/O=ORG/CN=ANN", msg.FromEmail);
                Assert.Equal("1", msg.XPriority);
                Assert.Equal(new DateTime(2020, 5, 1, 12, 0, 0, DateTimeKind.Utc), msg.TimeSent.Value.ToUniversalTime());
                Assert.Null(msg.TimeReceived);
                Assert.Equal(2, msg.Recipients.Count);
                Assert.Equal("Carol", msg.RecipientsCC);
                Assert.Equal("", msg.RecipientsBCC);
                Assert.Equal("budget.xlsx", Assert.Single(msg.AllAttachments).Filename);
                msg.Dispose();
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void DiffFindsChangedInsertedAndDeletedLines()
        {
            SimpleDiff.DiffItem[] diff = SimpleDiff.DiffText("a\nb\nc\nd", "a\nB\nc\nd\ne");
            Assert.Equal(2, diff.Length);
            Assert.Equal(1, diff[0].StartA);
            Assert.Equal(1, diff[0].deletedA);
            Assert.Equal(1, diff[0].insertedB);
            Assert.Equal(4, diff[1].StartB);
            Assert.Equal(0, diff[1].deletedA);
            Assert.Equal(1, diff[1].insertedB);

            Assert.Empty(SimpleDiff.DiffText("a \nB", "a\nb", true, false, true));
            Assert.Single(SimpleDiff.DiffText("a \nB", "a\nb"));
        }

        [Fact]
        public void SanitizerKeepsFormattingAndDropsScript()
        {
            HtmlSanitizer sanitizer = new HtmlSanitizer();
            Assert.Equal("<b>bold</b> text", sanitizer.Sanitize("<b onclick=\"x()\">bold</b><script>alert(1)</script> text"));
            Assert.Equal("<a>link</a>", sanitizer.Sanitize("<a href=\"java&#115;cript:alert(1)\">link</a>"));
            Assert.Equal("<a href=\"http://example.com/\">ok</a>", sanitizer.Sanitize("<A HREF='http://example.com/'>ok</A>"));
            Assert.Equal("1 &lt; 2 <br />", sanitizer.Sanitize("1 < 2 <br/><iframe src=x></iframe><!-- c -->"));
        }

        [Fact]
        public void BitmapsAreResizedAndRotated()
        {
            byte[] png;
            using (Bitmap source = new Bitmap(40, 20))
            using (MemoryStream stream = new MemoryStream())
            {
                source.SetPixel(0, 0, Color.Red);
                source.Save(stream, ImageFormat.Png);
                png = stream.ToArray();
            }

            using (LfiBitmapSource image = new LfiWriteableBitmap(png))
            using (LfiBitmapSource rotated = new LfiRotatedBitmap(image, 90, LfiRotationOptions.DefaultQualityRotation))
            using (LfiBitmapSource resized = new LfiResizedBitmap(rotated, 10, 20, LfiResizeOptions.HighQuality))
            {
                Assert.Equal(40, image.PixelWidth);
                Assert.Equal(20, rotated.PixelWidth);
                Assert.Equal(40, rotated.PixelHeight);
                using (Bitmap turned = Encode(rotated))
                using (Bitmap saved = Encode(resized))
                {
                    Assert.Equal(Color.Red.ToArgb(), turned.GetPixel(19, 0).ToArgb());
                    Assert.Equal(new Size(10, 20), saved.Size);
                }
                Assert.Throws<NotSupportedException>(() => new LfiBitmapEncoder(LfiContainerFormat.Png) { Frames = { new LfiBitmapFrame(resized) } }.Save(new byte[8]));
            }
        }

        [Fact]
        public void LongPollQueueHandsOutMessagesOnceAndWakesListeners()
        {
            LongPollMessageQueue queue = new LongPollMessageQueue();
            int woken = 0;
            Action listener = () => woken++;
            queue.RegisterListener(listener);
            queue.SendMessage(new LongPollMessage { Key = "ScanMessage", Message = "ContentsModified" });
            queue.UnregisterListener(listener);
            queue.SendMessage(new LongPollMessage { Key = "ScanMessage", Message = "KeepAlive" });

            Assert.Equal(1, woken);
            List<LongPollMessage> messages = queue.GetMessages();
            Assert.Equal(new[] { "ContentsModified", "KeepAlive" }, messages.ConvertAll(m => m.Message));
            Assert.Empty(queue.GetMessages());
        }

        private static Bitmap Encode(LfiBitmapSource image)
        {
            MemoryStream output = new MemoryStream();
            new LfiBitmapEncoder(LfiContainerFormat.Png) { Frames = { new LfiBitmapFrame(image) } }.Save(output);
            return new Bitmap(new MemoryStream(output.ToArray()));
        }

        private static void WriteString(Storage storage, int id, string value)
        {
            using (CfbStream stream = storage.CreateStream("__substg1.0_" + id.ToString("X4") + "001F"))
            {
                byte[] data = Encoding.Unicode.GetBytes(value);
                stream.Write(data, 0, data.Length);
            }
        }

        private static void WriteProperties(Storage storage, int headerSize, int tag, long value)
        {
            using (CfbStream stream = storage.CreateStream("__properties_version1.0"))
            {
                byte[] data = new byte[headerSize + 16];
                BitConverter.GetBytes(tag).CopyTo(data, headerSize);
                BitConverter.GetBytes(value).CopyTo(data, headerSize + 8);
                stream.Write(data, 0, data.Length);
            }
        }

        private static void AddRecipient(RootStorage root, int index, string name, int type)
        {
            Storage recipient = root.CreateStorage("__recip_version1.0_#" + index.ToString("X8"));
            WriteString(recipient, 0x3001, name);
            WriteProperties(recipient, 8, 0x0C150003, type);
        }
    }
}
