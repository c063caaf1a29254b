/*
 * Lets the user pick a CV document on Android and hands back its name and bytes through a
 * callback. SelectDocumentPicker starts a system picker from MainActivity and subscribes a
 * one-shot handler to the activity's DocumentClicked event. When the activity raises that event,
 * OnActivityResult checks the request and result codes, builds a name with GetFileName, validates
 * it, and reads the content with GetFileBytes. Each path through OnActivityResult ends in a
 * callback carrying either Name and CvBytes or an Error code.
 */
using System;
using Android.App;
using Xamarin.Forms;
using JobseekerApp;
using Android.Content;
using System.IO;
using Android.Provider;
using Android.Database;
using JobseekerApp.Model;
using System.Collections.Generic;
using Android.OS;
using static JobseekerApp.Model.Enums.Utils;
using Android.Net;
using Android.Graphics;

namespace JobseekerApp.Droid.Service
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using Android.App;
	using Android.Content;
	using Android.Content.PM;
	using Android.Database;
	using Android.Media;
	using Android.Net;
	using Android.OS;
	using Android.Provider;
	using Android.Widget;
	using Java.IO;
	using Xamarin.Forms;
	using Android.Util;
	using JobseekerApp.Extensions;
	using JobseekerApp.Helpers;
	using JobseekerApp.Model;
	using JobseekerApp.ServiceInterfaces;
	using JobseekerApp.Utils;
	using MimeTypes = Model.Enums.Utils.MimeTypes;

	/// <summary>
	/// Android side of IDataStorage; the document picker is the path that returns files.
	/// </summary>
	public class DataStorage : IDataStorage
    {
        #region IDataStorage implementation

        public void SelectDropboxFile(EventHandler<CloudChooserResult> callBack)
        {
            // Dropbox picking is not offered on this platform, so callers get
            // NotSupportedException and never receive a callback.
            throw new NotSupportedException();
        }

        public void SelectDocumentPicker(EventHandler<CloudChooserResult> callback)
        {
            var currentActivity = Forms.Context as MainActivity;
            // Without a MainActivity there is no event to carry the picker result, so the caller
            // gets UnknownError at once.
            if (currentActivity == null)
            {
                callback(this, new CloudChooserResult { Error = ResponseObjects.ErrorCodes.CVErrorCode.UnknownError });
                return;
            }

            var intent = new Intent(Intent.ActionGetContent);
            intent.AddCategory(Intent.CategoryOpenable);

            // The wildcard type keeps the picker open to any document, and ExtraMimeTypes then
            // narrows the choice to the five CV formats: txt, doc, docx, pdf and rtf.
            intent.SetType("*/*");

            string[] mimetypes = { MimeTypes.txt.ToMimeTypeAndroid(), MimeTypes.doc.ToMimeTypeAndroid(),
                MimeTypes.docx.ToMimeTypeAndroid(), MimeTypes.pdf.ToMimeTypeAndroid(),
                MimeTypes.rtf.ToMimeTypeAndroid()
            };

            intent.PutExtra(Intent.ExtraMimeTypes, mimetypes);
            intent.AddCategory(Intent.CategoryOpenable);
            EventHandler<ActivityResult> handler = null;
            handler = (s, result) =>
            {
                // Each pick's handler takes one result and is removed, so a later pick runs only
                // its own callback.
                currentActivity.DocumentClicked -= handler;
                OnActivityResult(result.RequestCode, result.ResultCode, result.Data, callback);
            };

            // The handler is subscribed before StartActivityForResult, so it is already in place
            // when the activity raises the result.
            currentActivity.DocumentClicked += handler;
            currentActivity.StartActivityForResult(intent, MainActivity.DocumentRequestCode);
        }

        /// <summary>
        /// Turns one picker result into one callback. A file comes back only for an Ok result with
        /// data and DocumentRequestCode. A Canceled result gives Cancelled, and a name failing
        /// IsValidCVFile gives UnsupportedFiletype. Anything else, including a null byte read or a
        /// logged exception, gives UnknownError.
        /// </summary>
        private void OnActivityResult(int requestCode, Result resultCode, Intent data, EventHandler<CloudChooserResult> callback)
        {
            try
            {
                if (data != null && requestCode == MainActivity.DocumentRequestCode && resultCode == Result.Ok)
                {
                    var uri = data.Data;
                    // The name is checked before any bytes are read, so an unsupported file is
                    // never loaded into memory.
                    var name = GetFileName(uri);

                    if (!ValidationUtils.IsValidCVFile(name))
                    {
                        callback(this, new CloudChooserResult { Error = ResponseObjects.ErrorCodes.CVErrorCode.UnsupportedFiletype });
                        return;
                    }

                    byte[] cvBytes = GetFileBytes(uri);

                    // GetFileBytes returns null when reading fails; that case falls through to the
                    // UnknownError callback below.
                    if (cvBytes != null)
                    {
                        callback(this, new CloudChooserResult { Name = name, CvBytes = cvBytes });
                        return;
                    }
                }
                else if (requestCode == MainActivity.DocumentRequestCode && resultCode == Result.Canceled)
                {
                    callback(this, new CloudChooserResult { Error = ResponseObjects.ErrorCodes.CVErrorCode.Cancelled });
                    return;
                }

                callback(this, new CloudChooserResult { Error = ResponseObjects.ErrorCodes.CVErrorCode.UnknownError });
            }
            catch (Exception ex)
            {
                AnalyticsHelper.LogError(new ErrorDetails { Exception = ex, Message = ex.Message });
                callback(this, new CloudChooserResult { Error = ResponseObjects.ErrorCodes.CVErrorCode.UnknownError });
            }
        }

        /// <summary>
        /// Builds a file name for the content URI. It uses the provider's display-name column when
        /// the query gives a cursor, otherwise the last path segment. If that name has no
        /// extension, one is added from the MIME type column or, failing that, from the last dot in
        /// the URI path. Any exception is logged and gives an empty string.
        /// </summary>
        private string GetFileName(Android.Net.Uri uri)
        {
            var fileName = string.Empty;
            var fileMimeType = string.Empty;

            try
            {
                var currentActivity = Forms.Context as Context;

                using (var cursor = currentActivity.ContentResolver.Query(uri, null, null, null, null))
                {
                    if (cursor != null)
                    {
                        var columnNames = cursor.GetColumnNames();
                        var dataIndex = cursor.GetColumnIndex(Android.Provider.MediaStore.MediaColumns.DisplayName);
                        var mimeTypeIndex = cursor.GetColumnIndex(Android.Provider.MediaStore.MediaColumns.MimeType);

                        // Only the first row is read; a column that is missing (index -1) leaves
                        // the empty default in place.
                        cursor.MoveToFirst();

                        if (dataIndex != -1)
                            fileName = cursor.GetString(dataIndex);

                        cursor.MoveToFirst();

                        if (mimeTypeIndex != -1)
                            fileMimeType = cursor.GetString(mimeTypeIndex);

                    }
                    else
                        fileName = uri.Path.Substring(uri.Path.LastIndexOf("/") + 1);
                }

                var ext = System.IO.Path.GetExtension(fileName);

                if (ext == string.Empty)//Cannot find file extension, then get extension from MimeType instead
                {
                    if (fileMimeType != string.Empty)
                    {
                        // For example, display name "resume" with MIME type application/pdf
                        // becomes "resume.pdf", since ext takes the enum member's name.
                        switch (fileMimeType)
                        {
                            case "application/msword"://doc
                                ext = MimeTypes.doc.ToString();
                                break;
                            case "application/vnd.openxmlformats-officedocument.wordprocessingml.document"://docx
                                ext = MimeTypes.docx.ToString();
                                break;
                            case "text/plain"://txt
                                ext = MimeTypes.txt.ToString();
                                break;
                            case "application/pdf"://pdf
                                ext = MimeTypes.pdf.ToString();
                                break;
                            case "application/rtf"://rtf
                                ext = MimeTypes.rtf.ToString();
                                break;
                        }

                        fileName = fileName + "." + ext;
                    }
                    else if (uri.Path.Contains(".")) //no ext -Cannot find using MimeType
                    {
                        // For example, path "/docs/cv.rtf" gives ".rtf", which is appended only if
                        // the name does not already end with it.
                        var tempExt = uri.Path.Substring(uri.Path.LastIndexOf("."));
                        if (!fileName.EndsWith(tempExt))
                            fileName += tempExt;
                    }
                }
            }
            catch (Exception ex)
            {
                AnalyticsHelper.LogError(new ErrorDetails { Exception = ex, Message = ex.Message });
                return string.Empty;
            }

            return fileName;
        }

        /// <summary>
        /// Copies the whole content stream into memory and returns it as an array. On an exception
        /// it logs the error and returns whatever cvBytes holds, which is null unless the copy had
        /// already finished.
        /// </summary>
        private byte[] GetFileBytes(Android.Net.Uri uri)
        {
            byte[] cvBytes = null;
            try
            {
                var currentActivity = Forms.Context as Context;
                using (var ips = currentActivity.ContentResolver.OpenInputStream(uri))
                {
                    using (var ms = new MemoryStream())
                    {
                        ips.CopyTo(ms);

                        cvBytes = ms.ToArray();
                    }
                }

                return cvBytes;
            }
            
            catch (Exception ex)
            {
                AnalyticsHelper.LogError(new ErrorDetails { Exception = ex, Message = ex.Message });
                return cvBytes;
            }
        }

        public byte[] LoadTemporaryFile(String filePath)
        {
            return new byte[] { };

        }
        #endregion
    }

    /// <summary>
    /// Carries one activity result (request code, result code and returned intent) from
    /// MainActivity's DocumentClicked event to the handler set up in SelectDocumentPicker.
    /// </summary>
    public class ActivityResult
    {
        public int RequestCode { get; set; }

        public Result ResultCode { get; set; }

        public Intent Data { get; set; }
    }
}
