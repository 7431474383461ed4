/*
 * Pins the request and answer formats of the album photo calls and the print-service calls. Each
 * test builds a request with a ServerAPILib encoder and checks its method, host string,
 * authorization header and XML or form body, then feeds hand-written answers to the matching
 * decoder. Answers turns requests into documents or bodies and wraps answer text, and Node reads
 * one element from such a document. Logged-in album calls carry token="tk" and logged-in print
 * calls the bare token; anonymous print calls carry anony="..." and use h=yxpuser in place of the
 * user name. The tests share no state.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Xml;
using Com.Zenvalor.Phoebe.NetLink;
using Com.Zenvalor.Phoebe.PhoebeGlobal;
using Xunit;

namespace Com.Zenvalor.Phoebe.ServerAPI.Tests
{
    public class PhotoAndPrintTests
    {
        /// <summary>
        /// Reads the text of the first node matching the XPath. A missing node makes
        /// SelectSingleNode return null, so the test fails with a NullReferenceException rather
        /// than an assertion message.
        /// </summary>
        private static string Node(XmlDocument document, string path)
        {
            return document.SelectSingleNode(path).InnerText;
        }

        /// <summary>
        /// A bare request with a fresh id and a null callback, for the print encoders that fill an
        /// existing RequestData and return a bool.
        /// </summary>
        private static RequestData Request()
        {
            return new RequestData(Guid.NewGuid(), null);
        }

        [Fact]
        public void ReorderThePhotosOfAnAlbum()
        {
            // The custom order is sent as given, not sorted: ids 13, 11, 12 become "13;11;12",
            // joined by semicolons.
            RequestData custom = ServerAPILib.EncodeModifyPhotosSeq(Guid.NewGuid(), null, 8812, PhotoSeqType.customed, new List<long> { 13, 11, 12 }, "alice", "tk");
            Assert.Equal("POST", custom.httpHead.HTTPMethod);
            Assert.Equal("photo.example/papi/user/alice/albumid/8812/seq", custom.httpHead.HTTPHost);
            Assert.Equal("token=\"tk\"", custom.httpHead.HTTPAuthorization);
            Assert.Equal("4", Node(Answers.Document(custom), "//photo/seqtype"));
            Assert.Equal("13;11;12", Node(Answers.Document(custom), "//photo/customseqtype"));

            // With a non-custom sequence type, customseqtype is left empty even though ids are
            // passed.
            RequestData byDesc = ServerAPILib.EncodeModifyPhotosSeq(Guid.NewGuid(), null, 8812, PhotoSeqType.descAsc, new List<long> { 13, 11 }, "alice", "tk");
            Assert.Equal("3", Node(Answers.Document(byDesc), "//photo/seqtype"));
            Assert.Equal("", Node(Answers.Document(byDesc), "//photo/customseqtype"));

            // This decoder reads only the code element: 1 gives Success and 0 gives Failed.
            Assert.Equal(ServerAPIStatus.Success, ServerAPILib.DecodeModifyPhotosSeq(Answers.Xml("<code>1</code>")));
            Assert.Equal(ServerAPIStatus.Failed, ServerAPILib.DecodeModifyPhotosSeq(Answers.Xml("<code>0</code>")));
        }

        [Fact]
        public void DescribePhotos()
        {
            // The description mixes angle brackets and non-ASCII text to prove that it survives
            // the XML round trip untouched.
            RequestData request = ServerAPILib.EncodeModifyPhotosDesc(Guid.NewGuid(), null, 8812, new List<string> { "11", "12" }, "Sunset <at> 西湖", "alice", "tk");
            Assert.Equal("photo.example/papi/user/alice/albumid/8812/update", request.httpHead.HTTPHost);
            XmlDocument document = Answers.Document(request);
            // Unlike the sequence call, these ids are joined with commas.
            Assert.Equal("11,12", Node(document, "//photo/id"));
            // The description must sit in a CDATA section, so "<at>" is carried literally instead
            // of being escaped or parsed as markup.
            Assert.IsType<XmlCDataSection>(document.SelectSingleNode("//photo/desc").FirstChild);
            Assert.Equal("Sunset <at> 西湖", Node(document, "//photo/desc"));

            // On success the decoder also returns the album's script URL from the photojs element.
            ModifyPhotoPropertiesResult described = ServerAPILib.DecodeModifyPhotosDesc(Answers.Xml("<code>1</code><photojs>http://s1.photo.example/alice/8812.js</photojs>"));
            Assert.Equal(ServerAPIStatus.Success, described.Status);
            Assert.Equal("http://s1.photo.example/alice/8812.js", described.PhotoJsURL);
        }

        [Fact]
        public void DeleteMoveAndCopyPhotos()
        {
            // Delete takes the ids already joined into one string and puts that string in a single
            // photos/photo/id element.
            RequestData delete = ServerAPILib.EncodeDeletePhoto(Guid.NewGuid(), null, 8812, "11,12", "alice", "tk");
            Assert.Equal("photo.example/papi/user/alice/albumid/8812/delete", delete.httpHead.HTTPHost);
            Assert.Equal("11,12", Node(Answers.Document(delete), "//photos/photo/id"));
            DeletePhotosResult deleted = ServerAPILib.DecodeDeletePhoto(Answers.Xml("<code>1</code><photojs>8812.js</photojs>"));
            Assert.Equal(ServerAPIStatus.Success, deleted.Status);
            Assert.Equal("8812.js", deleted.PhotoJsURL);
            // Code 20 shows that a code other than 1 reads as Failed.
            Assert.Equal(ServerAPIStatus.Failed, ServerAPILib.DecodeDeletePhoto(Answers.Xml("<code>20</code>")).Status);

            // Move and copy post to user-level paths rather than album paths, so both album ids
            // travel in the body.
            RequestData move = ServerAPILib.EncodeMovePhoto(Guid.NewGuid(), null, 8812, 8813, "11,12", "alice", "tk");
            Assert.Equal("POST", move.httpHead.HTTPMethod);
            Assert.Equal("photo.example/papi/user/alice/movephoto", move.httpHead.HTTPHost);
            Assert.Equal("8812", Node(Answers.Document(move), "//albums/album/srcalbumid"));
            Assert.Equal("8813", Node(Answers.Document(move), "//albums/album/destalbumid"));
            Assert.Equal("11,12", Node(Answers.Document(move), "//photos/photo/id"));
            // A move answer names two scripts and two albums, because both the source album and
            // the destination album change.
            MovePhotosResult moved = ServerAPILib.DecodeMovePhoto(Answers.Xml(
                "<code>1</code><srcphotojs>8812.js</srcphotojs><desphotojs>8813.js</desphotojs><srcalbum>Trip</srcalbum><desalbum>Home</desalbum>"));
            Assert.Equal(ServerAPIStatus.Success, moved.Status);
            Assert.Equal("8812.js", moved.SrcPhotoJsURL);
            Assert.Equal("8813.js", moved.DesPhotoJsURL);
            Assert.Equal("Trip", moved.SrcAlbum);
            Assert.Equal("Home", moved.DesAlbum);
            Assert.Equal(ServerAPIStatus.Failed, ServerAPILib.DecodeMovePhoto(Answers.Xml("<code>2</code>")).Status);

            RequestData copy = ServerAPILib.EncodeCopyPhoto(Guid.NewGuid(), null, 8812, 8813, "11", "alice", "tk");
            Assert.Equal("photo.example/papi/user/alice/copyphoto", copy.httpHead.HTTPHost);
            Assert.Equal("8813", Node(Answers.Document(copy), "//albums/album/destalbumid"));
            // A copy answer has one photojs but still reports both album names.
            CopyPhotosResult copied = ServerAPILib.DecodeCopyPhoto(Answers.Xml("<code>1</code><photojs>8813.js</photojs><srcalbum>Trip</srcalbum><desalbum>Home</desalbum>"));
            Assert.Equal(ServerAPIStatus.Success, copied.Status);
            Assert.Equal("8813.js", copied.PhotoJsURL);
            Assert.Equal("Trip", copied.SrcAlbum);
            Assert.Equal("Home", copied.DesAlbum);
            Assert.Equal(ServerAPIStatus.Failed, ServerAPILib.DecodeCopyPhoto(Answers.Xml("<code>0</code>")).Status);
        }

        [Fact]
        public void OrderPrints()
        {
            RequestData anonymous = Request();
            // The anonymous id is fetched with a GET and read back as plain text, not XML.
            Assert.True(ServerAPILib.EncodeGetAnonymousUser(anonymous));
            Assert.Equal("GET", anonymous.httpHead.HTTPMethod);
            Assert.Equal("print.example/printapi.do?action=genAnony&h=yxpuser", anonymous.httpHead.HTTPHost);
            Assert.Equal("anon-7c21", ServerAPILib.DecodeGetAnonymousUser(Answers.Text("anon-7c21", Encoding.UTF8)));
            // The same text, gzip-compressed, must decode to the same id, so the decoder has to
            // detect and inflate compressed answers.
            Assert.Equal("anon-7c21", ServerAPILib.DecodeGetAnonymousUser(Answers.Gzipped(Answers.Text("anon-7c21", Encoding.UTF8))));

            RequestData upload = Request();
            // The file is saved as print.dat but holds a PNG. The multipart filename and content
            // type come out as print.png and image/png, so they follow the image data, not the
            // extension.
            upload.RequestDataFiles.Add(new RequestFile { FileName = Pictures.Save("print.dat", 60, 40, ImageFormat.Png) });
            Assert.True(ServerAPILib.EncodeUploadSinglePhoto(upload, "alice", "tk"));
            Assert.Equal("POST", upload.httpHead.HTTPMethod);
            Assert.Equal("print.example/upload.do?u=alice&h=alice", upload.httpHead.HTTPHost);
            // This print call sends the bare token, not the token="..." form used by the album
            // calls.
            Assert.Equal("tk", upload.httpHead.HTTPAuthorization);
            Assert.True(upload.UsingFile);
            // The part header is compared byte for byte after decoding as GBK, including the CRLF
            // line ends and the blank line that ends the header.
            Assert.Equal("Content-Disposition: form-data; name=\"file1\"; filename=\"print.png\"\r\nContent-Type: image/png\r\n\r\n",
                Encoding.GetEncoding("gbk").GetString(upload.RequestDataFiles[0].ContentInfo));

            RequestData anonymousUpload = Request();
            anonymousUpload.RequestDataFiles.Add(new RequestFile { FileName = Pictures.Save("print2.dat", 60, 40, ImageFormat.Gif) });
            Assert.True(ServerAPILib.EncodeAnonymouseUploadSinglePhoto(anonymousUpload, "anon-7c21"));
            Assert.Equal("print.example/upload.do?h=yxpuser", anonymousUpload.httpHead.HTTPHost);
            Assert.Equal("anony=\"anon-7c21\"", anonymousUpload.httpHead.HTTPAuthorization);
            Assert.Contains("filename=\"print2.gif\"\r\nContent-Type: image/gif\r\n", Encoding.GetEncoding("gbk").GetString(anonymousUpload.RequestDataFiles[0].ContentInfo));
            RequestData jpeg = Request();
            jpeg.RequestDataFiles.Add(new RequestFile { FileName = Pictures.Save("print3.dat", 60, 40, ImageFormat.Jpeg) });
            // A JPEG gets the .jpg extension and the image/jpeg type.
            Assert.True(ServerAPILib.EncodeAnonymouseUploadSinglePhoto(jpeg, "anon-7c21"));
            Assert.Contains("filename=\"print3.jpg\"\r\nContent-Type: image/jpeg\r\n", Encoding.GetEncoding("gbk").GetString(jpeg.RequestDataFiles[0].ContentInfo));

            Assert.Equal("http://print.example/u/alice/1.jpg", ServerAPILib.DecodeUploadSinglePhoto(Answers.Text(
                "<?xml version=\"1.0\" encoding=\"utf-8\"?><result><image>http://print.example/u/alice/1.jpg</image></result>", Encoding.UTF8)));
            // An answer without an image element yields null rather than an exception.
            Assert.Null(ServerAPILib.DecodeUploadSinglePhoto(Answers.Text("<result><error>1</error></result>", Encoding.UTF8)));

            // The order text holds a space, a plus sign, quotes and angle brackets, to exercise
            // the form escaping.
            string order = "<order count=\"2\">a b+c</order>";
            RequestData send = Request();
            Assert.True(ServerAPILib.EncodeSendPrintPhotoInfo(send, "alice", "tk", order));
            Assert.Equal("POST", send.httpHead.HTTPMethod);
            Assert.Equal("print.example/printapi.do?action=addProducts090813&u=alice&h=alice", send.httpHead.HTTPHost);
            Assert.Equal("application/x-www-form-urlencoded", send.httpHead.HTTPContentType);
            // The order goes as one xml field. Escapes use lowercase hex, a space becomes %20 and
            // the plus becomes %2b, so the two cannot be confused.
            Assert.Equal("xml=%3corder%20count%3d%222%22%3ea%20b%2bc%3c%2forder%3e", Answers.Body(send));
            RequestData anonymousSend = Request();
            Assert.True(ServerAPILib.EncodeAnonymouesSendPrintPhotoInfo(anonymousSend, "anon-7c21", order));
            Assert.Equal("print.example/printapi.do?action=addProducts090813&h=yxpuser", anonymousSend.httpHead.HTTPHost);
            Assert.Equal("anony=\"anon-7c21\"", anonymousSend.httpHead.HTTPAuthorization);
            // Logged-in and anonymous orders send the same body; only the host query and the
            // authorization differ.
            Assert.Equal(Answers.Body(send), Answers.Body(anonymousSend));

            RequestData status = Request();
            // Status and product checks are GETs that append the print id as pphoto after the user
            // part of the query.
            Assert.True(ServerAPILib.EncodeGetOrderStatus(status, "alice", "tk", "p1"));
            Assert.Equal("GET", status.httpHead.HTTPMethod);
            Assert.Equal("print.example/printapi.do?action=getOrders090813&u=alice&h=alice&pphoto=p1", status.httpHead.HTTPHost);
            Assert.Equal("tk", status.httpHead.HTTPAuthorization);
            // status is reassigned inside each call, so every encoder fills a fresh request.
            Assert.True(ServerAPILib.EncodeAnonymouesGetOrderStatus(status = Request(), "anon-7c21", "p1"));
            Assert.Equal("print.example/printapi.do?action=getOrders090813&h=yxpuser&pphoto=p1", status.httpHead.HTTPHost);
            Assert.Equal("anony=\"anon-7c21\"", status.httpHead.HTTPAuthorization);
            Assert.True(ServerAPILib.EncodeCheckProducts(status = Request(), "alice", "tk", "p1"));
            Assert.Equal("print.example/printapi.do?action=checkProducts&u=alice&h=alice&pphoto=p1", status.httpHead.HTTPHost);
            Assert.True(ServerAPILib.EncodeAnonymouesCheckProducts(status = Request(), "anon-7c21", "p1"));
            Assert.Equal("print.example/printapi.do?action=checkProducts&h=yxpuser&pphoto=p1", status.httpHead.HTTPHost);
            Assert.Equal("anony=\"anon-7c21\"", status.httpHead.HTTPAuthorization);
        }

        [Fact]
        public void SendAUsageMessage()
        {
            // The relative path and its query are appended to the host as given, with no escaping.
            RequestData request = ServerAPILib.EncodePostUserMessage(Guid.NewGuid(), "stat/log?e=start&v=1.0", null);
            Assert.Equal("GET", request.httpHead.HTTPMethod);
            Assert.Equal("ephoto.example/stat/log?e=start&v=1.0", request.httpHead.HTTPHost);
            Assert.Equal(TransType.PostUserMessage, request.TransportType);
        }
    }
}
