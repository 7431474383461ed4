namespace Com.Zenvalor.Phoebe.ServerAPI
{
    /// <summary>
    /// Status codes from several sources share one enum; the values never collide.
    /// </summary>
    public enum ServerAPIStatus
    {
        /// <summary>
        /// 509509 marks a local parse failure, kept apart from the server's 509.
        /// </summary>
        LocalXMLParseException = 509509,
        Null = -2,
        /// <summary>
        /// Success is 999, not 0; 0 means the photo is too large.
        /// </summary>
        Success = 999,
        Failed = -1,
        /// <summary>
        /// 400 to 510 are server and HTTP style codes.
        /// </summary>
        RequestError = 400, //http请求错误
        UserMigratedError = 401,
        UserForbiddenError = 403,
        HostNameNotFound = 404,
        ServerInternalError = 500,
        AccessDeniedMostlyCausedByTokenExpired = 506,   //服务器拒绝了操作，一般是因为token过期导致的
        DataOperationError = 507,
        NoSuchMethodError = 508,    //方法不存在
        XMLParseException = 509,  //服务器端触发的解析xml错误
        IllegalKeywordException = 510, //keyword不能包含^和& 

        /// <summary>
        /// 上传照片时的errorCode
        /// </summary>

        UploadPhotoErrorPhotoSizeLimitExceeded = 0, //照片大小超出限制
        /// <summary>
        /// Upload codes are small integers and out of order; match by name, not by range.
        /// </summary>
        UploadPhotoErrorInvalidContentType = 1, //非法的上传数据格式
        UploadPhotoErrorIOErrorInLocalFileUpload = 2, //本地io异常
        UploadPhotoErrorSizeLimitExceed = 3, //上传数据超出限制
        UploadPhotoErrorUnsupportedEncoding = 4,    //不支持的编码
        UploadPhotoErrorPackageFormatError = 6,
        UploadPhotoErrorFileFormatError = 12,    // File format error
        UploadPhotoErrorSIDError = 13,       // Get SID error
        UploadPhotoErrorTheTemporaryUploadFileNotFound = 14,    // Could not find temporary file
        UploadPhotoErrorMD5Error = 15,
        UploadPhotoErrorUFSInsertError = 16,    // Insert into UFS error
        UploadPhotoErrorCacheCommitError = 17,  //上传过程中暂存出错
        /// <summary>
        /// Catch-all upload error code.
        /// </summary>
        UploadPhotoErrorUnknownException = 10000,    //未知的异常  
        UploadPhotoErrorAlbumNotExist = 5, //相册不存在
        UploadPhotoErrorAlbumSizeLimitExceeded = 7, //超过相册容量限制
        UploadPhotoErrorPhotoCountDayLimitExceeded = 8,	   //今日照片张数上限
        UploadPhotoErrorPhotoSizeDayLimitExceeded = 9,      //今日照片大小上限
        UploadPhotoErrorPhotoCountMonthLimitExceeded = 10,  //本月照片张数上限
        UploadPhotoErrorPhotoSizeMonthLimitExceeded = 11,    //本月照片大小上限
        UploadPhotoErrorRolePermissionError = 18,  //角色权限错误
        UploadPhotoErrorheadPortraitFileSizeError = 19,       //头像文件长宽错误
        UploadPhotoErrorPhotoNotExsit = 20,       //照片不存在
        UploadPhotoErrorPhotoKeyWordError = 21,
        UploadPhotoErrorTotalSpaceLimitExceeded = 22,   //总空间超容量
        UploadPhotoErrorNewUserSizeMonthLimitExceeded = 23, //新用户超月容量
        UploadPhotoErrorAccountForbidden = 24,  //账号状态禁用(ex.账号欠费或其他原因被冻结)
        /// <summary>
        /// 本地验证用户名密码的ErroCode
        /// </summary>
        UrlExpErrorOrParamValueIllegal = 401401,
        /// <summary>
        /// 412 to 460 come from local credential checks.
        /// </summary>
        PwdWrongTimesExceedSix = 412,  //密码错误次数超过6次
        AccountNoExsit = 420, //账号不存在
        AccountLocked = 422, //账号被锁
        PwdWrong = 460, // 密码错误


        /// <summary>
        /// 500500 is kept apart from ServerInternalError 500.
        /// </summary>
        UrsServerInternalError = 500500,
        UrsServerMaintenance = 503, // URS服务器维护中
        LoginUnknownError = 504,     // 其他情况的未知错误

        /// <summary>
        /// Six-digit values avoid colliding with the three-digit codes.
        /// </summary>
        UserNotExsit = 404404, //User not Exsit..
        NoDefined =404405,
    }
}
