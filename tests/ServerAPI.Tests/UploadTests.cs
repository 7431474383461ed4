/*
 * Checks how ServerAPILib builds multipart photo uploads and reads their answers. Upload makes a
 * request for album 8812 whose callback appends every reported ErrorCode to _errors. After
 * encoding, RequestDataFiles holds the generated files, which Sizes and Answers.Parts read back
 * with the form fields. Tests check the part names in order, each file's pixel size and MD5, the
 * text fields and the hosts for the plain, sync, quick, sized, watermarked and anonymous cases.
 * They also check the decoders for upload, MD5 and finish-batch answers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Com.Zenvalor.Phoebe.NetLink;
using Com.Zenvalor.Phoebe.PhoebeGlobal;
using Xunit;

namespace Com.Zenvalor.Phoebe.ServerAPI.Tests
{
    public class UploadTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so this list starts empty in every test. It
        /// collects the failures that encoders report through the callback.
        /// </summary>
        private readonly List<ErrorCode> _errors = new List<ErrorCode>();

        private RequestData Upload(string photo)
        {
            // The callback only records the code, so a test can assert both that a call failed and
            // why.
            RequestData request = new RequestData(Guid.NewGuid(), new Callback((guid, errorCode, requestData) => _errors.Add(errorCode)));
            request.RequestDataFiles.Add(new RequestFile { FileName = photo });
            request.aid = 8812;
            return request;
        }

        private static Size[] Sizes(RequestData request)
        {
            // Reads the pixel size of each file the encoder left in RequestDataFiles, in part
            // order.
            return request.RequestDataFiles.Select(f => Pictures.SizeOf(f.FileName)).ToArray();
        }

        [Fact]
        public void UploadAPhotoToAnAlbum()
        {
            RequestData request = Upload(Pictures.Save("beach.jpg", 1000, 800, ImageFormat.Jpeg));
            Assert.True(ServerAPILib.EncodeUploadPhoto(request, "alice", "tk", false, false, null));
            Assert.Empty(_errors);
            Assert.Equal("POST", request.httpHead.HTTPMethod);
            Assert.Equal("upload.photo.example/alice/app/upload", request.httpHead.HTTPHost);
            Assert.Equal("token=\"tk\"", request.httpHead.HTTPAuthorization);
            Assert.True(request.UsingFile);
            // Without SendOf the original is not uploaded: only the four resized parts go, and
            // md5notupload names "of".
            Assert.Equal(new[] { "mf", "sf", "tf", "qf" }, Answers.FileParts(request));
            // 1000x800 becomes 750x600, 240x192 and 130x104 by fitting its boxes, plus a square
            // 75x75.
            Assert.Equal(new[] { new Size(750, 600), new Size(240, 192), new Size(130, 104), new Size(75, 75) }, Sizes(request));
            Dictionary<string, string> parts = Answers.Parts(request);
            Assert.Equal("8812", parts["aid"]);
            // wh reports the source size, 1000;800, even though the original is not sent.
            Assert.Equal("1000;800", parts["wh"]);
            Assert.Equal(Pictures.Md5(request.RequestDataFiles[0].FileName), parts["ofmd5"]);
            string[] md5Names = { "mfmd5", "sfmd5", "tfmd5", "qfmd5" };
            for (int i = 0; i < 4; i++)
            {
                Assert.Equal(Pictures.Md5(request.RequestDataFiles[i].FileName), parts[md5Names[i]]);
            }
            // With no description of its own, the photo is described by its file name without the
            // extension, beach.
            Assert.Equal("true", parts["filename2desc"]);
            Assert.Equal("beach", parts["photodesc"]);
            Assert.Equal("phoebe", parts["sitefrom"]);
            Assert.Equal("", parts["exif"]);
            Assert.Equal("of", parts["md5notupload"]);
        }

        [Fact]
        public void QuickSyncAndSizedUploads()
        {
            string photo = Pictures.Save("quick.jpg", 1000, 800, ImageFormat.Jpeg);
            RequestData quick = Upload(photo);
            // Quick mode reports the mf size, 750;600, as wh and drops md5notupload.
            Assert.True(ServerAPILib.EncodeUploadPhoto(quick, "alice", "tk", false, true, null));
            Assert.Equal(new[] { "mf", "sf", "tf", "qf" }, Answers.FileParts(quick));
            Assert.Equal("750;600", Answers.Parts(quick)["wh"]);
            Assert.False(Answers.Parts(quick).ContainsKey("md5notupload"));

            RequestData sync = Upload(photo);
            // A sync upload goes to the uploadsync path and carries the pid set on the request.
            sync.pid = 990001;
            Assert.True(ServerAPILib.EncodeUploadPhoto(sync, "alice", "tk", true, false, null));
            Assert.Equal("upload.photo.example/alice/app/uploadsync", sync.httpHead.HTTPHost);
            Assert.Equal("990001", Answers.Parts(sync)["pid"]);

            RequestData sized = Upload(photo);
            // With SendOf and a Width and Height set, the original is sent first. It is scaled to
            // exactly 500x300, even though that changes its 5:4 shape, and the other four parts
            // are unchanged.
            sized.Width = 500;
            sized.Height = 300;
            sized.SendOf = true;
            Assert.True(ServerAPILib.EncodeUploadPhoto(sized, "alice", "tk", false, false, null));
            Assert.Equal(new[] { "of", "mf", "sf", "tf", "qf" }, Answers.FileParts(sized));
            Assert.Equal(new[] { new Size(500, 300), new Size(750, 600), new Size(240, 192), new Size(130, 104), new Size(75, 75) }, Sizes(sized));
            Assert.Equal(Pictures.Md5(sized.RequestDataFiles[0].FileName), Answers.Parts(sized)["ofmd5"]);

            RequestData larger = Upload(photo);
            // A requested size larger than the source enlarges the original to 1200x900.
            larger.Width = 1200;
            larger.Height = 900;
            larger.SendOf = true;
            Assert.True(ServerAPILib.EncodeUploadPhoto(larger, "alice", "tk", false, false, null));
            Assert.Equal(new Size(1200, 900), Sizes(larger)[0]);
            Assert.Empty(_errors);
        }

        [Fact]
        public void WatermarksShowInTheThumbnails()
        {
            string photo = Pictures.Save("marked.jpg", 1000, 800, ImageFormat.Jpeg);
            RequestData text = Upload(photo);
            // SendOf keeps the original in the list, so the mark is checked at full size too.
            text.SendOf = true;
            Assert.True(ServerAPILib.EncodeUploadPhoto(text, "alice", "tk", false, false,
                new WaterMarkParam { WatermarkType = WATERMARKTYPE.WATERMARK_TEXT, WordOrPicPath = "alice@photo" }));
            Assert.Equal(new Size(1000, 800), Sizes(text)[0]);
            foreach (RequestFile file in text.RequestDataFiles)
            {
                Size size = Pictures.SizeOf(file.FileName);
                // A text mark must land in the bottom quarter of the right half of every file,
                // while the top-left quarter stays the plain fill.
                Assert.True(Pictures.MarkedPixels(file.FileName, new Rectangle(size.Width / 2, size.Height * 3 / 4, size.Width / 2, size.Height / 4)) > 0, file.FileName);
                Assert.Equal(0, Pictures.MarkedPixels(file.FileName, new Rectangle(0, 0, size.Width / 2, size.Height / 2)));
            }

            // A solid red 200x100 mark, far from the blue fill, so its pixels are easy to find.
            string mark = Path.Combine(Pictures.Folder, "mark.png");
            using (Bitmap bitmap = new Bitmap(200, 100))
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.Clear(Color.Red);
                bitmap.Save(mark, ImageFormat.Png);
            }
            RequestData image = Upload(photo);
            image.SendOf = true;
            Assert.True(ServerAPILib.EncodeUploadPhoto(image, "alice", "tk", false, false,
                new WaterMarkParam { WatermarkType = WATERMARKTYPE.WATERMARK_IMAGE, WordOrPicPath = mark }));
            using (Bitmap of = new Bitmap(image.RequestDataFiles[0].FileName))
            {
                // At 1000x800 the mark sits in the bottom-right corner. Pixel (900, 750) is red,
                // and everything left of 790 and above 690 is untouched.
                Assert.True(of.GetPixel(900, 750).R > 200 && of.GetPixel(900, 750).B < 60);
                Assert.Equal(0, Pictures.MarkedPixels(image.RequestDataFiles[0].FileName, new Rectangle(0, 0, 790, 690)));
            }
            // Index 4 is qf, the 75x75 square. The mark is scaled into its lower corner, and the
            // top 30 rows stay plain.
            using (Bitmap qf = new Bitmap(image.RequestDataFiles[4].FileName))
            {
                Assert.True(qf.GetPixel(70, 70).R > 200 && qf.GetPixel(70, 70).B < 60);
                Assert.Equal(0, Pictures.MarkedPixels(image.RequestDataFiles[4].FileName, new Rectangle(0, 0, 75, 30)));
            }
            Assert.Empty(_errors);
        }

        [Fact]
        public void UploadRefusesWhatItCannotSend()
        {
            string notAPicture = Path.Combine(Pictures.Folder, "notes.jpg");
            // Text in a .jpg file is refused as a parameter error, and a missing file as an IO
            // error. Both calls return false, and the callback records the codes in call order.
            File.WriteAllText(notAPicture, "shopping list: milk, eggs");
            Assert.False(ServerAPILib.EncodeUploadPhoto(Upload(notAPicture), "alice", "tk", false, false, null));
            Assert.False(ServerAPILib.EncodeUploadPhoto(Upload(Path.Combine(Pictures.Folder, "missing.jpg")), "alice", "tk", false, false, null));
            Assert.Equal(new[] { ErrorCode.ERROR_UPLOADPHOTO_PARAGRAMERROR, ErrorCode.ERROR_UPLOADPHOTO_FILEIOERROR }, _errors.ToArray());
        }

        [Fact]
        public void UploadWithoutLogin()
        {
            RequestData request = Upload(Pictures.Save("anonymous.png", 1000, 800, ImageFormat.Png));
            // The anonymous upload sends only the original, mf and tf, with sitefrom in the query
            // instead of in a field.
            Assert.True(ServerAPILib.EncodeAnonymousUpload(request));
            Assert.Equal("POST", request.httpHead.HTTPMethod);
            Assert.Equal("upload.photo.example/anony/app/upload?sitefrom=phoebe", request.httpHead.HTTPHost);
            Assert.Equal(new[] { "of", "mf", "tf" }, Answers.FileParts(request));
            Assert.Equal(new[] { new Size(1000, 800), new Size(750, 600), new Size(130, 104) }, Sizes(request));
            Dictionary<string, string> parts = Answers.Parts(request);
            Assert.Equal("1000;800", parts["wh"]);
            Assert.Equal(Pictures.Md5(request.RequestDataFiles[0].FileName), parts["ofmd5"]);
            Assert.Equal(Pictures.Md5(request.RequestDataFiles[2].FileName), parts["tfmd5"]);

            AnonymousUploadPhotosResult uploaded = ServerAPILib.DecodeAnonymousUploadPhoto(Answers.Xml(
                "<code>999</code><ow>1000</ow><oh>800</oh><ourl>http://12/photo/o.jpg</ourl><murl>12/photo/m.jpg</murl><turl>img9.ph.img.example/photo/t.jpg</turl>"));
            Assert.Equal(ServerAPIStatus.Success, uploaded.Status);
            Assert.Equal(1000, uploaded.Ow);
            Assert.Equal(800, uploaded.Oh);
            Assert.Equal("img12.ph.img.example/photo/o.jpg", uploaded.Ourl);
            Assert.Equal("img12.ph.img.example/photo/m.jpg", uploaded.Murl);
            Assert.Equal("img9.ph.img.example/photo/t.jpg", uploaded.Turl);
            // Code 7 maps to the album size limit status.
            Assert.Equal(ServerAPIStatus.UploadPhotoErrorAlbumSizeLimitExceeded, ServerAPILib.DecodeAnonymousUploadPhoto(Answers.Xml("<code>7</code>")).Status);
        }

        [Fact]
        public void ReadTheUploadsAnswer()
        {
            // The logged-in answer adds an id and the sf and square URLs, and all of its URLs are
            // expanded the same way.
            UploadPhotosResult uploaded = ServerAPILib.DecodeUploadPhoto(Answers.Xml(
                "<code>999</code><id>990001</id><ow>1000</ow><oh>800</oh><ourl>12/photo/o.jpg</ourl><murl>12/photo/m.jpg</murl>" +
                "<surl>12/photo/s.jpg</surl><turl>12/photo/t.jpg</turl><squareurl>12/photo/q.jpg</squareurl>"));
            Assert.Equal(ServerAPIStatus.Success, uploaded.Status);
            Assert.Equal(990001, uploaded.Id);
            Assert.Equal(1000, uploaded.Ow);
            Assert.Equal(800, uploaded.Oh);
            Assert.Equal("img12.ph.img.example/photo/o.jpg", uploaded.Ourl);
            Assert.Equal("img12.ph.img.example/photo/m.jpg", uploaded.Murl);
            Assert.Equal("img12.ph.img.example/photo/s.jpg", uploaded.Surl);
            Assert.Equal("img12.ph.img.example/photo/t.jpg", uploaded.Turl);
            Assert.Equal("img12.ph.img.example/photo/q.jpg", uploaded.SquareUrl);
            // Code 22 maps to the total space limit, and an unmapped code such as 77 maps to the
            // unknown exception status.
            Assert.Equal(ServerAPIStatus.UploadPhotoErrorTotalSpaceLimitExceeded, ServerAPILib.DecodeUploadPhoto(Answers.Xml("<code>22</code>")).Status);
            Assert.Equal(ServerAPIStatus.UploadPhotoErrorUnknownException, ServerAPILib.DecodeUploadPhoto(Answers.Xml("<code>77</code>")).Status);
            // Code 999 with the URL elements missing is a parse failure, not a success.
            Assert.Equal(ServerAPIStatus.LocalXMLParseException, ServerAPILib.DecodeUploadPhoto(Answers.Xml("<code>999</code><id>1</id>")).Status);
        }

        [Fact]
        public void SkipKnownPhotosAndFinishABatch()
        {
            RequestData check = ServerAPILib.EncodeCheckMd5Exsit(Guid.NewGuid(), null, new List<string> { "aa11", "bb22", "cc33" });
            Assert.Equal("POST", check.httpHead.HTTPMethod);
            Assert.Equal("upload.photo.example/anony/md5exist", check.httpHead.HTTPHost);
            // The MD5 list is posted as a plain comma-joined body, not as XML.
            Assert.Equal("aa11,bb22,cc33", Answers.Body(check));
            // The decoder returns the values the server already knows, in answer order.
            Assert.Equal(new[] { "aa11", "cc33" }, ServerAPILib.DecodeMd5List(Answers.Xml(
                "<code>1</code><md5s><md5><value>aa11</value></md5><md5><value>cc33</value></md5></md5s>")));
            // An empty md5s list gives null, not an empty array, so callers must check for null.
            Assert.Null(ServerAPILib.DecodeMd5List(Answers.Xml("<code>1</code><md5s></md5s>")));

            RequestData finish = ServerAPILib.EncodeDisplayUploadInfoOnBlog(Guid.NewGuid(), null, "alice", "tk", new List<long> { 990001, 990002 });
            Assert.Equal("POST", finish.httpHead.HTTPMethod);
            Assert.Equal("upload.photo.example/alice/finishbatch?sitefrom=phoebe", finish.httpHead.HTTPHost);
            Assert.Equal("token=\"tk\"", finish.httpHead.HTTPAuthorization);
            Assert.Equal(TransType.DisplayUploadInfoOnBlog, finish.TransportType);
            // Photo ids are sent comma-joined in a photoids form field.
            Assert.Equal("990001,990002", Answers.Parts(finish)["photoids"]);
        }
    }
}
