/*
 * Checks the list calls. Album and photo lists are read from script answers, and the tests check
 * image-host rewriting and re-sorting by the chosen order. Public picture groups and a group's
 * pictures are read from JSON, including escapes, character references, long ids and cut-off
 * bodies. The last test checks the ordered insertion index that InsertId returns. Answers are
 * built with the Answers helper as the bytes the caller would receive.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using Com.Zenvalor.Phoebe.NetLink;
using Com.Zenvalor.Phoebe.PhoebeGlobal;
using Xunit;

namespace Com.Zenvalor.Phoebe.ServerAPI.Tests
{
    public class ListTests
    {
        /// <summary>
        /// Script bodies are encoded as GB18030 with no charset in the head, so the list decoders
        /// have to read them correctly without one.
        /// </summary>
        private static readonly Encoding GB18030 = Encoding.GetEncoding("GB18030");

        /// <summary>
        /// Album list script: g_a$s holds the server's order and g_a$joe holds the albums. For ids
        /// 1, 2 and 3, the counts are 5, 9, 1, the create times are 1000, 3000, 2000, the update
        /// times are 3000, 2000, 1000 and the names are Trip, Home, Pets; these values give the
        /// orders checked below.
        /// </summary>
        private const string AlbumsJs =
            "var g_a$s=\"2;1;3;\";\r\n" +
            "var g_a$joe=[{id:1,name:\"Trip\",s:3,desc:\"d\",st:0,au:0,count:5,t:1000,ut:3000,curl:\"12/photo/c1.jpg\",surl:\"12/photo/s1.jpg\",dmt:0,alc:0,comm:\"\",comdmt:0,kw:\"\",purl:\"\"}," +
            "{id:2,name:\"Home 家\",s:1,desc:\"\",st:4,au:1,count:9,t:3000,ut:2000,curl:\"http://7/photo/c2.jpg\",surl:\"\",dmt:5,alc:1,comm:\"c\",comdmt:6,kw:\"k\",purl:\"p\"}," +
            "{id:3,name:\"Pets\",s:3,desc:\"\",st:1,au:2,count:1,t:2000,ut:1000,curl:\"img3.ph.img.example/photo/c3.jpg\",surl:\"\",dmt:0,alc:0,comm:\"\",comdmt:0,kw:\"\",purl:\"\"}];";

        /// <summary>
        /// Photo list script for ids 11, 12 and 13: the descs are beach, city, apple and the upload
        /// times are 500, 900, 100, so sorting ascending by either gives 13;11;12.
        /// </summary>
        private const string PhotosJs =
            "var g_p$s=\"12;11;13;\";\r\n" +
            "var g_p$joe=[{id:11,s:3,ourl:\"12/photo/o11.jpg\",ow:1600,oh:1200,murl:\"12/photo/m11.jpg\",surl:\"12/photo/s11.jpg\",turl:\"12/photo/t11.jpg\",qurl:\"12/photo/q11.jpg\",desc:\"beach\",t:500,com:\"nice\",comdmt:7,exif:\"Make:'Canon',\",kw:\"sea\"}," +
            "{id:12,s:2,ourl:\"4/photo/o12.jpg\",ow:800,oh:600,murl:\"\",surl:\"\",turl:\"\",qurl:\"\",desc:\"city\",t:900,com:\"\",comdmt:0,exif:\"\",kw:\"\"}," +
            "{id:13,s:3,ourl:\"12/photo/o13.jpg\",ow:640,oh:480,murl:\"\",surl:\"\",turl:\"\",qurl:\"\",desc:\"apple\",t:100,com:\"\",comdmt:0,exif:\"\",kw:\"\"}];";

        private static ResponseData Script(string js)
        {
            return Answers.Text(js, GB18030);
        }

        [Fact]
        public void ListAUsersAlbums()
        {
            RequestData request = ServerAPILib.EncodeAlubumList(Guid.NewGuid(), null, "alice", "tk");
            Assert.Equal("GET", request.httpHead.HTTPMethod);
            // The list itself is fetched by GET from the blog host rather than the papi path, and
            // the token is still sent.
            Assert.Equal("pp.blog.example/user/alice", request.httpHead.HTTPHost);
            Assert.Equal("token=\"tk\"", request.httpHead.HTTPAuthorization);

            // customed keeps the server's Sort string, and AlbumInfos follow the order of the
            // array rather than the Sort order.
            GetAlbumsListResult list = ServerAPILib.DecodeGetAlbumsList(Script(AlbumsJs), AlbumSeqType.customed);
            Assert.Equal(ServerAPIStatus.Success, list.decodeJsStatus);
            Assert.Equal("2;1;3;", list.Sort);
            Assert.Equal(3, list.AlbumInfos.Length);
            AlbumInfo trip = list.AlbumInfos[0];
            Assert.Equal(1, trip.Id);
            Assert.Equal("Trip", trip.Name);
            Assert.Equal(5, trip.Count);
            Assert.Equal(3000, trip.Ut);
            Assert.Equal("img12.ph.img.example/photo/c1.jpg", trip.Curl);
            Assert.Equal("img12.ph.img.example/photo/s1.jpg", trip.Surl);
            AlbumInfo home = list.AlbumInfos[1];
            Assert.Equal("Home 家", home.Name);
            // An st of 4 maps to PhotoSeqType.customed by its number.
            Assert.Equal(PhotoSeqType.customed, home.St);
            Assert.Equal("img7.bimg.img.example/photo/c2.jpg", home.Curl);
            Assert.Equal("", home.Surl);
            Assert.Equal("p", home.Purl);
            Assert.Equal("img3.ph.img.example/photo/c3.jpg", list.AlbumInfos[2].Curl);

            // Other orders rebuild Sort from the albums: photoNumDesc by counts 9, 5, 1 gives
            // 2;1;3;, and createTimeAsc by times 1000, 2000, 3000 gives 1;3;2;.
            Assert.Equal("2;1;3;", ServerAPILib.DecodeGetAlbumsList(Script(AlbumsJs), AlbumSeqType.photoNumDesc).Sort);
            Assert.Equal("1;3;2;", ServerAPILib.DecodeGetAlbumsList(Script(AlbumsJs), AlbumSeqType.createTimeAsc).Sort);
            // lastModifyTimeDesc by 3000, 2000, 1000 gives 1;2;3;, and sorting by name descending,
            // Trip, Pets, Home, gives 1;3;2;.
            Assert.Equal("1;2;3;", ServerAPILib.DecodeGetAlbumsList(Script(AlbumsJs), AlbumSeqType.lastModifyTimeDesc).Sort);
            Assert.Equal("1;3;2;", ServerAPILib.DecodeGetAlbumsList(Script(AlbumsJs), AlbumSeqType.albumNameDesc).Sort);
            // Ascending by name, Home, Pets, Trip, gives 2;3;1;, here also through a gzipped body.
            Assert.Equal("2;3;1;", ServerAPILib.DecodeGetAlbumsList(Answers.Gzipped(Script(AlbumsJs)), AlbumSeqType.albumNameAsc).Sort);

            // A script with only the order string still succeeds for customed, and AlbumInfos is
            // left null.
            GetAlbumsListResult sortOnly = ServerAPILib.DecodeGetAlbumsList(Script("var g_a$s=\"3;1;\";"), AlbumSeqType.customed);
            Assert.Equal(ServerAPIStatus.Success, sortOnly.decodeJsStatus);
            Assert.Equal("3;1;", sortOnly.Sort);
            Assert.Null(sortOnly.AlbumInfos);
            Assert.Equal(ServerAPIStatus.Failed, ServerAPILib.DecodeGetAlbumsList(Script("<html>gone</html>"), AlbumSeqType.customed).decodeJsStatus);
            // A script that computes its value, here with a call to join, is refused by the
            // evaluator, so decoding fails and Sort stays null.
            GetAlbumsListResult computed = ServerAPILib.DecodeGetAlbumsList(Script("var g_a$s=[\"2\",\"1\"].join(\";\");"), AlbumSeqType.customed);
            Assert.Equal(ServerAPIStatus.Failed, computed.decodeJsStatus);
            Assert.Null(computed.Sort);
        }

        [Fact]
        public void ListThePhotosOfAnAlbum()
        {
            RequestData own = ServerAPILib.EncodeGetPrivateAlbumPhotoIndex(Guid.NewGuid(), null, 8812, "alice", "tk");
            Assert.Equal("photo.example/papi/user/alice/albumindex/8812", own.httpHead.HTTPHost);
            Assert.Equal("token=\"tk\"", own.httpHead.HTTPAuthorization);
            // Another user's private album is requested with the password and the capchakey value
            // sent in the XML body.
            RequestData other = ServerAPILib.EncodeGetOtherPrivateAlbumPhotoIndexUrl(Guid.NewGuid(), null, 8812, "bob", "pw", "cap-1");
            Assert.Equal("photo.example/papi/user/bob/othalbumindex/8812", other.httpHead.HTTPHost);
            XmlDocument document = Answers.Document(other);
            Assert.Equal("8812", document.GetElementsByTagName("id")[0].InnerText);
            Assert.Equal("pw", document.GetElementsByTagName("password")[0].InnerText);
            Assert.Equal("cap-1", document.GetElementsByTagName("capchakey")[0].InnerText);

            GetPrivateAlbumPhotoIndexResult index = ServerAPILib.DecodeGetPrivateAlbumPhotoIndex(Answers.Xml("<code>1</code><photojs>http://s1.photo.example/bob/8812.js</photojs>"));
            Assert.Equal(ServerAPIStatus.Success, index.Status);
            Assert.Equal("http://s1.photo.example/bob/8812.js", index.PhotoJs);

            // customed keeps both Sort and the array order; photo paths get the same host
            // rewriting as album covers, with 12 giving the ph form and 4 the bimg form.
            GetPhotosListResult list = ServerAPILib.DecodeGetPhotosList(Script(PhotosJs), PhotoSeqType.customed);
            Assert.Equal(ServerAPIStatus.Success, list.decodeJsStatus);
            Assert.Equal("12;11;13;", list.Sort);
            PhotoInfo beach = list.PhotoInfos[0];
            Assert.Equal(11, beach.Id);
            Assert.Equal(1600, beach.Ow);
            Assert.Equal(1200, beach.Oh);
            Assert.Equal("img12.ph.img.example/photo/o11.jpg", beach.Ourl);
            Assert.Equal("img12.ph.img.example/photo/q11.jpg", beach.Qurl);
            Assert.Equal("beach", beach.Desc);
            Assert.Equal("nice", beach.Comm);
            Assert.Equal(7, beach.Comdmt);
            // exif is kept as raw text, quotes and trailing comma included.
            Assert.Equal("Make:'Canon',", beach.Exif);
            Assert.Equal("sea", beach.Kw);
            Assert.Equal("img4.bimg.img.example/photo/o12.jpg", list.PhotoInfos[1].Ourl);

            // Sorting by desc, apple, beach, city, gives 13;11;12;, and sorting by upload time,
            // 100, 500, 900, gives the same.
            Assert.Equal("13;11;12;", ServerAPILib.DecodeGetPhotosList(Script(PhotosJs), PhotoSeqType.descAsc).Sort);
            Assert.Equal("13;11;12;", ServerAPILib.DecodeGetPhotosList(Script(PhotosJs), PhotoSeqType.uploadTimeAsc).Sort);
            // With an order other than customed, a script that has only the order string is
            // expected to fail, unlike the album case above.
            Assert.Equal(ServerAPIStatus.Failed, ServerAPILib.DecodeGetPhotosList(Script("var g_p$s=\"1;\";"), PhotoSeqType.uploadTimeDesc).decodeJsStatus);
        }

        [Fact]
        public void BrowsePublicPictureGroups()
        {
            // The path joins the folder codes of the listed types with underscores, in list order,
            // followed by the two numbers as given; a null list gives all.
            RequestData request = ServerAPILib.EncodeGetPPAppmtTypePicGroupIndex(Guid.NewGuid(), null, new List<PicType> { PicType.View, PicType.Pet, PicType.SelfPhoto }, 2, 20);
            Assert.Equal("GET", request.httpHead.HTTPMethod);
            Assert.Equal("pp.blog.example/js/pub/folder_subscription/11_30_184/2_20.html", request.httpHead.HTTPHost);
            Assert.Equal("pp.blog.example/js/pub/folder_subscription/all/1_10.html",
                ServerAPILib.EncodeGetPPAppmtTypePicGroupIndex(Guid.NewGuid(), null, null, 1, 10).httpHead.HTTPHost);

            string json = ("{'pictureItemArray':[{'createTime':'2009-08-13 10:20:30','nickname':'\\u5f20\\u4e09','liked':3,'recommended':true," +
                "'usernameWithSuffix':'zhang@mail.example','commentCount':4,'pictureGroupSize':12,'location3':'Hangzhou','username':'zhang'," +
                "'title':'&#35199;&#28246; at dusk','location2':'Zhejiang','selected':false,'pic480Url':'http:\\/\\/img1.pp.example\\/480\\/a.jpg'," +
                "'pic75Url':'http:\\/\\/img1.pp.example\\/75\\/a.jpg','userId':123456789012,'folderName':'View','pictureGroupLink':'http:\\/\\/pp.blog.example\\/zhang\\/1.html'," +
                "'folderLink':'http:\\/\\/pp.blog.example\\/folder\\/11','pic240Url':'http:\\/\\/img1.pp.example\\/240\\/a.jpg','clickCount':77," +
                "'pictureGroupId':9001,'cameraBrand':'Canon','cameraModel':'EOS 5D','folderId':11}," +
                "{'createTime':'2009-08-14 08:00:00','nickname':'lee','liked':0,'recommended':false,'usernameWithSuffix':'lee@mail.example','commentCount':0," +
                "'pictureGroupSize':1,'location3':'','username':'lee','title':'Night','location2':'','selected':true,'pic480Url':'b480.jpg','pic75Url':'b75.jpg'," +
                "'userId':42,'folderName':'City','pictureGroupLink':'g.html','folderLink':'f.html','pic240Url':'b240.jpg','clickCount':5,'pictureGroupId':9002," +
                "'cameraBrand':'','cameraModel':'','folderId':'24'}],'totalRecordNumber':57}").Replace('\'', '"');

            GetPPAppmtTypePicGroupIndexResult groups = ServerAPILib.DecodeGetPPAppmtTypePicGroupIndex(Answers.Text(json, Encoding.UTF8));
            Assert.Equal(ServerAPIStatus.Success, groups.Status);
            Assert.Equal(57, groups.TotalRecordNumber);
            Assert.Equal(2, groups.PictureItems.Count);
            PicGroupItem first = groups.PictureItems[0];
            Assert.Equal(new DateTime(2009, 8, 13, 10, 20, 30), first.CreatTime);
            Assert.Equal("张三", first.NickName);
            Assert.Equal(3, first.Liked);
            Assert.True(first.Recommended);
            Assert.Equal("zhang@mail.example", first.UserNameWithSuffix);
            Assert.Equal(4, first.CommentCount);
            Assert.Equal(12, first.PictrueGroupSize);
            Assert.Equal("Hangzhou", first.Location3);
            Assert.Equal("zhang", first.UserName);
            // Numeric references in title become characters, and the plain text around them is
            // kept.
            Assert.Equal("西湖 at dusk", first.Title);
            Assert.Equal("Zhejiang", first.Location2);
            Assert.False(first.Selected);
            // Escaped slashes are read back as plain slashes.
            Assert.Equal("http://img1.pp.example/480/a.jpg", first.Pic480Url);
            Assert.Equal("http://img1.pp.example/75/a.jpg", first.Pic75Url);
            // userId needs a long, because 123456789012 is over Int32.MaxValue.
            Assert.Equal(123456789012, first.UserID);
            Assert.Equal("View", first.FolderName);
            Assert.Equal("http://pp.blog.example/zhang/1.html", first.PictureGroupLink);
            Assert.Equal("http://pp.blog.example/folder/11", first.FolderLink);
            Assert.Equal("http://img1.pp.example/240/a.jpg", first.Pic240Url);
            Assert.Equal(77, first.ClickCount);
            Assert.Equal(9001, first.PictureGroupId);
            Assert.Equal("Canon", first.CameraBrand);
            Assert.Equal("EOS 5D", first.CameraModel);
            // Type is expected to match folderName here: View for the first item and City for the
            // second.
            Assert.Equal("View", first.Type);
            PicGroupItem second = groups.PictureItems[1];
            Assert.Equal("lee", second.NickName);
            Assert.True(second.Selected);
            Assert.Equal(9002, second.PictureGroupId);
            Assert.Equal("City", second.Type);

            Assert.Equal(57, ServerAPILib.DecodeGetPPAppmtTypePicGroupIndex(Answers.Gzipped(Answers.Text(json, Encoding.UTF8))).TotalRecordNumber);
            // Cutting the text at 300 characters leaves JSON that does not parse, so the status is
            // LocalXMLParseException and PictureItems stays null.
            GetPPAppmtTypePicGroupIndexResult cut = ServerAPILib.DecodeGetPPAppmtTypePicGroupIndex(Answers.Text(json.Substring(0, 300), Encoding.UTF8));
            Assert.Equal(ServerAPIStatus.LocalXMLParseException, cut.Status);
            Assert.Null(cut.PictureItems);
        }

        [Fact]
        public void BrowseThePicturesOfAGroup()
        {
            RequestData request = ServerAPILib.EncodeGetPPAppmtTypePicIndex(Guid.NewGuid(), null, 9001);
            // The group id goes into the page path.
            Assert.Equal("pp.blog.example/pub/picture_group_item/9001.html", request.httpHead.HTTPHost);

            string json = ("{'data':[{'pictureGroupItemId':70001,'pictureGroupId':9001,'pic480Url':'http:\\/\\/img1.pp.example\\/480\\/p1.jpg'," +
                "'pic75Url':'http:\\/\\/img1.pp.example\\/75\\/p1.jpg','pic240Url':'http:\\/\\/img1.pp.example\\/240\\/p1.jpg','cameraBrand':'\\u4f73\\u80fd','cameraModel':'EOS 5D'}," +
                "{'pictureGroupItemId':70002,'pictureGroupId':9001,'pic480Url':'p2_480.jpg','pic75Url':'p2_75.jpg','pic240Url':'p2_240.jpg','cameraBrand':'Nikon','cameraModel':'D90'}]," +
                "'result':true,'createTime':'2009-08-13 10:20:30'}").Replace('\'', '"');

            // result and createTime at the top level become Result and CreatTime, alongside the
            // items read from data.
            GetPPAppmtTypePicIndexResult pictures = ServerAPILib.DecodeGetPPAppmtTypePicIndex(Answers.Text(json, Encoding.UTF8));
            Assert.Equal(ServerAPIStatus.Success, pictures.Status);
            Assert.True(pictures.Result);
            Assert.Equal(new DateTime(2009, 8, 13, 10, 20, 30), pictures.CreatTime);
            Assert.Equal(2, pictures.PictureItems.Count);
            PicItem first = pictures.PictureItems[0];
            Assert.Equal(70001, first.PictureGroupItemId);
            Assert.Equal(9001, first.PictureGroupId);
            Assert.Equal("http://img1.pp.example/480/p1.jpg", first.Pic480Url);
            Assert.Equal("http://img1.pp.example/75/p1.jpg", first.Pic75Url);
            Assert.Equal("http://img1.pp.example/240/p1.jpg", first.Pic240Url);
            Assert.Equal("佳能", first.CameraBrand);
            Assert.Equal("EOS 5D", first.CameraModel);
            Assert.Equal(70002, pictures.PictureItems[1].PictureGroupItemId);
            Assert.Equal("D90", pictures.PictureItems[1].CameraModel);

            // A cut at 120 characters, inside the first item, also gives LocalXMLParseException
            // and no items.
            GetPPAppmtTypePicIndexResult cut = ServerAPILib.DecodeGetPPAppmtTypePicIndex(Answers.Text(json.Substring(0, 120), Encoding.UTF8));
            Assert.Equal(ServerAPIStatus.LocalXMLParseException, cut.Status);
            Assert.Null(cut.PictureItems);
        }

        [Fact]
        public void InsertIdFindsTheIndexInOrder()
        {
            // InsertId gives the index where a value would go to keep the list in order, ascending
            // when the flag is true. For example, 4 in 1, 3, 5 goes at 2; 4 in 5, 3, 1 descending
            // goes at 1; and 9 goes past the end at 3.
            Assert.Equal(2, ServerAPILib.InsertId(new List<long> { 1, 3, 5 }, 4, true));
            Assert.Equal(1, ServerAPILib.InsertId(new List<long> { 5, 3, 1 }, 4, false));
            Assert.Equal(3, ServerAPILib.InsertId(new List<long> { 1, 3, 5 }, 9, true));
            // Strings follow the same rule: dog goes at 2 ascending and at 1 descending, and a
            // value equal to an element, cat, goes before it at 1.
            Assert.Equal(2, ServerAPILib.InsertId(new List<string> { "apple", "cat", "egg" }, "dog", true));
            Assert.Equal(1, ServerAPILib.InsertId(new List<string> { "egg", "cat", "apple" }, "dog", false));
            Assert.Equal(1, ServerAPILib.InsertId(new List<string> { "apple", "cat", "egg" }, "cat", true));
        }
    }
}
