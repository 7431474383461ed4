/*
 * Checks the account and album calls in pairs. Each Encode call is checked for its method, host
 * path, Authorization head and XML body, which are read back through Answers. The matching Decode
 * call is then run on answers built as the service would send them, and the test checks how code
 * values map to ServerAPIStatus and how fields map to results. The last test covers the rules the
 * decoders share: unparsable bodies, common error codes, gzip and a GBK charset.
 */
using System;
using System.Text;
using System.Xml;
using Com.Zenvalor.Phoebe.NetLink;
using Com.Zenvalor.Phoebe.PhoebeGlobal;
using Xunit;

namespace Com.Zenvalor.Phoebe.ServerAPI.Tests
{
    public class AccountAndAlbumTests
    {
        /// <summary>
        /// Reads the first album element from the request's single text part, which the album
        /// encoders send as an XML body.
        /// </summary>
        private static XmlElement Album(RequestData request)
        {
            return (XmlElement)Answers.Document(request).GetElementsByTagName("album")[0];
        }

        [Fact]
        public void LogInAndOut()
        {
            // The < in the password checks that values are escaped or wrapped, so the body still
            // parses and the value reads back unchanged.
            RequestData login = ServerAPILib.EncodeLogin(Guid.NewGuid(), null, "alice", "pa<ss");
            Assert.Equal("POST", login.httpHead.HTTPMethod);
            Assert.Equal("photo.example/papi/clientlogin", login.httpHead.HTTPHost);
            // The login body is XML, with user and password under zenvalor/login.
            XmlDocument document = Answers.Document(login);
            Assert.Equal("alice", document.SelectSingleNode("/zenvalor/login/user").InnerText);
            Assert.Equal("pa<ss", document.SelectSingleNode("/zenvalor/login/password").InnerText);

            LoginResult loggedIn = ServerAPILib.DecodeLogin(Answers.Xml("<code>1</code><token>tk-7f3a</token>"));
            Assert.Equal(ServerAPIStatus.Success, loggedIn.Status);
            Assert.Equal("tk-7f3a", loggedIn.Token);
            // Code 1 is expected to map to Success and code 460 to PwdWrong.
            Assert.Equal(ServerAPIStatus.PwdWrong, ServerAPILib.DecodeLogin(Answers.Xml("<code>460</code>")).Status);

            RequestData logout = ServerAPILib.EncodeLogout(Guid.NewGuid(), null, "tk-7f3a");
            Assert.Equal("photo.example/papi/clientlogout", logout.httpHead.HTTPHost);
            // Logout carries the token only in the Authorization head, quoted as token="...".
            Assert.Equal("token=\"tk-7f3a\"", logout.httpHead.HTTPAuthorization);
            Assert.Equal(ServerAPIStatus.Success, ServerAPILib.DecodeLogout(Answers.Xml("<code>1</code>")));
        }

        [Fact]
        public void CreateAnAlbum()
        {
            RequestData withPassword = ServerAPILib.EncodeAddAlubum(Guid.NewGuid(), null, "Trip", "Summer 2009", AuthType.password, "pw1", "alice", "tk");
            Assert.Equal("POST", withPassword.httpHead.HTTPMethod);
            Assert.Equal("photo.example/papi/user/alice", withPassword.httpHead.HTTPHost);
            Assert.Equal("token=\"tk\"", withPassword.httpHead.HTTPAuthorization);
            XmlElement album = Album(withPassword);
            Assert.Equal("Trip", album["name"].InnerText);
            // The name is expected as a CDATA section rather than as escaped text.
            Assert.IsType<XmlCDataSection>(album["name"].FirstChild);
            Assert.Equal("Summer 2009", album["desc"].InnerText);
            // Auth goes out as the AuthType number: everybody is 0, password is 1 and friend is 2.
            Assert.Equal("1", album["auth"].InnerText);
            Assert.Equal("pw1", album["password"].InnerText);

            album = Album(ServerAPILib.EncodeAddAlubum(Guid.NewGuid(), null, "Trip", "", AuthType.friend, "pw1", "alice", "tk"));
            Assert.Equal("2", album["auth"].InnerText);
            // The password element is sent only with password auth; with friend auth it is left
            // out, even though a password was passed.
            Assert.Null(album["password"]);

            AddAlbumResult added = ServerAPILib.DecodeAddAlbum(Answers.Xml("<code>1</code><id>8812</id><albumjs>http://s1.photo.example/alice/albums.js</albumjs>"));
            Assert.Equal(ServerAPIStatus.Success, added.Status);
            Assert.Equal(8812, added.Id);
            Assert.Equal("http://s1.photo.example/alice/albums.js", added.AlbumJsURL);
            // Code 0 here, and codes 2 and 3 below, come back as Failed.
            Assert.Equal(ServerAPIStatus.Failed, ServerAPILib.DecodeAddAlbum(Answers.Xml("<code>0</code>")).Status);
        }

        [Fact]
        public void DeleteAnAlbum()
        {
            // Deleting posts only the album id, to the user's path ending in /delete.
            RequestData request = ServerAPILib.EncodeDeleteAlubum(Guid.NewGuid(), null, 8812, "alice", "tk");
            Assert.Equal("photo.example/papi/user/alice/delete", request.httpHead.HTTPHost);
            Assert.Equal("8812", Album(request)["id"].InnerText);

            DeleteAlbumResult deleted = ServerAPILib.DecodeDeleteAlbum(Answers.Xml("<code>1</code><albumjs>albums.js</albumjs>"));
            Assert.Equal(ServerAPIStatus.Success, deleted.Status);
            Assert.Equal("albums.js", deleted.AlbumJsURL);
            Assert.Equal(ServerAPIStatus.Failed, ServerAPILib.DecodeDeleteAlbum(Answers.Xml("<code>2</code>")).Status);
        }

        [Fact]
        public void EditAnAlbum()
        {
            // The fourth argument is the cover photo id; the tests pass 0 where the edit type is
            // not updatecover.
            RequestData meta = ServerAPILib.EncodeModifyAlbumProperties(Guid.NewGuid(), null, EditType.updatemeta, 0, 8812,
                "New name", "New desc", AuthType.everybody, "pw2", "alice", "tk");
            Assert.Equal("photo.example/papi/user/alice/update", meta.httpHead.HTTPHost);
            XmlElement album = Album(meta);
            Assert.Equal("8812", album["id"].InnerText);
            Assert.Equal("updatemeta", album["edittype"].InnerText);
            Assert.Equal("New name", album["name"].InnerText);
            Assert.Equal("New desc", album["desc"].InnerText);
            Assert.Equal("0", album["auth"].InnerText);
            Assert.Equal("pw2", album["password"].InnerText);

            // With updatecover, the id 5501 goes in an element named updatecover, and name is left
            // out even though one was passed.
            album = Album(ServerAPILib.EncodeModifyAlbumProperties(Guid.NewGuid(), null, EditType.updatecover, 5501, 8812,
                "New name", "New desc", AuthType.everybody, "pw2", "alice", "tk"));
            Assert.Equal("updatecover", album["edittype"].InnerText);
            Assert.Equal("5501", album["updatecover"].InnerText);
            Assert.Null(album["name"]);

            // updateauth accepts a null name and desc and still sends auth and password.
            album = Album(ServerAPILib.EncodeModifyAlbumProperties(Guid.NewGuid(), null, EditType.updateauth, 0, 8812,
                null, null, AuthType.password, "pw3", "alice", "tk"));
            Assert.Equal("1", album["auth"].InnerText);
            Assert.Equal("pw3", album["password"].InnerText);

            ModifyAlbumPropertiesResult modified = ServerAPILib.DecodeModifyAlbumProperties(Answers.Xml("<code>1</code><albumjs>albums.js</albumjs>"));
            Assert.Equal(ServerAPIStatus.Success, modified.Status);
            Assert.Equal("albums.js", modified.AlbumJsURL);

            // This separate cover call is a GET whose album and photo ids travel in the path, so
            // it needs no body.
            RequestData cover = ServerAPILib.EncodeUpdateAlbumCover(Guid.NewGuid(), null, "alice", "8812", "5501", "tk");
            Assert.Equal("GET", cover.httpHead.HTTPMethod);
            Assert.Equal("photo.example/papi/user/alice/updatecover/albumid/8812/photoid/5501", cover.httpHead.HTTPHost);
            Assert.Equal(ServerAPIStatus.Success, ServerAPILib.DecodeUpdateAlbumCover(Answers.Xml("<code>1</code>")));
            Assert.Equal(ServerAPIStatus.Failed, ServerAPILib.DecodeUpdateAlbumCover(Answers.Xml("<code>3</code>")));
        }

        [Fact]
        public void AlbumIndexAndSpace()
        {
            RequestData own = ServerAPILib.EncodeGetAlbumIndexUrl(Guid.NewGuid(), null, "alice", "tk");
            Assert.Equal("photo.example/papi/user/alice/userindex", own.httpHead.HTTPHost);
            Assert.Equal("token=\"tk\"", own.httpHead.HTTPAuthorization);
            // Another user's index needs no token, so no Authorization head is set.
            RequestData other = ServerAPILib.EncodeGetOtherAlbumIndexUrl(Guid.NewGuid(), null, "bob");
            Assert.Equal("photo.example/papi/user/bob/othuserindex", other.httpHead.HTTPHost);
            Assert.Null(other.httpHead.HTTPAuthorization);

            GetAlbumIndexUrlResult index = ServerAPILib.DecodeGetAlbumIndexUrl(Answers.Xml("<code>1</code><albumjs>http://s1.photo.example/bob/albums.js</albumjs><albumseq>5</albumseq>"));
            Assert.Equal(ServerAPIStatus.Success, index.Status);
            Assert.Equal("http://s1.photo.example/bob/albums.js", index.AlbumIndexUrl);
            // An albumseq of 5 maps to albumNameAsc by the enum's number; when albumseq is
            // missing, the order falls back to customed.
            Assert.Equal(AlbumSeqType.albumNameAsc, index.SeqType);
            Assert.Equal(AlbumSeqType.customed, ServerAPILib.DecodeGetAlbumIndexUrl(Answers.Xml("<code>1</code><albumjs>a.js</albumjs>")).SeqType);

            Assert.Equal("photo.example/papi/user/alice/uploadinfo", ServerAPILib.EncodeGetSpaceUseInfo(Guid.NewGuid(), null, "alice", "tk").httpHead.HTTPHost);
            GetSpaceUseInfoResult space = ServerAPILib.DecodeGetSapceUseInfo(Answers.Xml(
                "<code>1</code><totalspace>1024.5</totalspace><usedspace>24.5</usedspace><remainingspace>1000</remainingspace><newUser>true</newUser><exceedUser>false</exceedUser>"));
            Assert.Equal(ServerAPIStatus.Success, space.Status);
            Assert.Equal(1024.5, space.TotalSpace);
            Assert.Equal(24.5, space.UsedSpace);
            Assert.Equal(1000, space.RemainingSpace);
            Assert.True(space.NewUser);
            Assert.False(space.ExceedUser);
            // Code 1 alone is not enough: an answer missing usedspace and the other fields is
            // reported as LocalXMLParseException.
            Assert.Equal(ServerAPIStatus.LocalXMLParseException, ServerAPILib.DecodeGetSapceUseInfo(Answers.Xml("<code>1</code><totalspace>1024</totalspace>")).Status);
        }

        [Fact]
        public void DecodersShareTheirRules()
        {
            // A body that is not XML, or one that is empty, gives LocalXMLParseException instead
            // of throwing.
            Assert.Equal(ServerAPIStatus.LocalXMLParseException, ServerAPILib.DecodeLogin(Answers.Text("<html>502 Bad Gateway", Encoding.UTF8)).Status);
            Assert.Equal(ServerAPIStatus.LocalXMLParseException, ServerAPILib.DecodeLogout(Answers.Text("", Encoding.UTF8)));
            // Codes 506 and 508 map to the same statuses in different decoders.
            Assert.Equal(ServerAPIStatus.AccessDeniedMostlyCausedByTokenExpired, ServerAPILib.DecodeAddAlbum(Answers.Xml("<code>506</code>")).Status);
            Assert.Equal(ServerAPIStatus.NoSuchMethodError, ServerAPILib.DecodeLogout(Answers.Xml("<code>508</code>")));

            // With ContentEncoding set to gzip, the body is unpacked before it is parsed.
            LoginResult gzipped = ServerAPILib.DecodeLogin(Answers.Gzipped(Answers.Xml("<code>1</code><token>tk-gz</token>")));
            Assert.Equal(ServerAPIStatus.Success, gzipped.Status);
            Assert.Equal("tk-gz", gzipped.Token);

            ResponseData gbk = Answers.Text("<?xml version=\"1.0\" encoding=\"gbk\"?><zenvalor><code>1</code><albumjs>相册.js</albumjs></zenvalor>", Encoding.GetEncoding("gbk"));
            // Answers.Text sets no charset, so it is set here to match the GBK declaration; the
            // decoder must read the bytes as GBK for the non-ASCII file name to come back intact.
            gbk.httpHead.CharacterSet = "GBK";
            Assert.Equal("相册.js", ServerAPILib.DecodeDeleteAlbum(gbk).AlbumJsURL);
        }
    }
}
