/*
 * Converts stored upload paths between a client form and a server form, and classifies files by
 * extension. Paths are cut at an 'Uploads' folder named with AppConfig.UploadFolderGUID. The
 * client form looks for a backslash-separated prefix and returns forward slashes; the server form
 * does the reverse. GetAbsoluteUploadURLForServer joins the server form onto a web root.
 * GetUploadTypeForFile and GetIconForFile test extensions in the same order.
 */
using ModelsSharedProject.DataModels.Custom.Enums;
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Web;

namespace ModelsSharedProject.DataModels.Custom.Helpers
{
    public static class FileTypeHelper
    {
        /// <summary>
        /// Depends on GetRelativeUrlForServer, so the same precondition holds: the URL needs text
        /// both before and after the uploads prefix.
        /// </summary>
        public static string GetAbsoluteUploadURLForServer(string webRoot, string _url)
        {
            var _ConvertedUrl = GetUploadsRelativeUrlForServer(_url);
            _ConvertedUrl = Path.Combine(webRoot, _ConvertedUrl);
            return _ConvertedUrl;
        }

        public static string GetUploadsRelativeUrlForClient(string Url)
        {
            String uploadsFolderPrefix = "Uploads\\" + AppConfig.UploadFolderGUID + "\\";
            return GetRelativeUrlForClient(Url, uploadsFolderPrefix);
        }

        public static string GetUploadsRelativeUrlForServer(string Url)
        {
            String uploadsFolderPrefix = "Uploads/" + AppConfig.UploadFolderGUID + "/";
            return GetRelativeUrlForServer(Url, uploadsFolderPrefix);
        }



        public static string GetRelativeUrlForClient(string Url, string delim)
        {
            // Keeps only the segment between the first and second occurrences of delim and
            // re-attaches delim in front. Because empty entries are dropped, delim needs non-empty
            // text before and after it; a URL that starts with delim leaves one entry, and index 1
            // throws IndexOutOfRangeException.
            var arrayList = Url.Split(new string[] { delim }, StringSplitOptions.RemoveEmptyEntries);
            var reqUrl = arrayList[1];
            return (delim + reqUrl).Replace("\\", "/");
        }

        public static string GetRelativeUrlForServer(string Url, string delim)
        {
            var arrayList = Url.Split(new string[] { delim }, StringSplitOptions.RemoveEmptyEntries);
            var reqUrl = arrayList[1];
            return (delim + reqUrl).Replace("/", "\\");
        }

        public static UploadTypes GetUploadTypeForFile(String file)
        {
            var extension = Path.GetExtension(file);
            // Uses Contains on the lowercased extension, so '.docx', '.xlsx' and '.pptx' count as
            // documents. Anything unmatched, including a file with no extension, falls through to
            // Scribble.
            if (extension.ToLower().Contains(".pdf") || extension.ToLower().Contains(".doc") || extension.ToLower().Contains(".ppt") || extension.ToLower().Contains(".xls") || extension.ToLower().Contains(".txt"))
            {
                return UploadTypes.Document;
            }
            else if (extension.ToLower().Contains(".mp3") || extension.ToLower().Contains(".wav"))
            {
                return UploadTypes.AudioNote;
            }
            else if (extension.ToLower().Contains(".mp4"))
            {
                return UploadTypes.VideoNote;
            }
            else if (extension.ToLower().Contains(".png") || extension.ToLower().Contains(".jpg") || extension.ToLower().Contains(".bmp") || extension.ToLower().Contains(".tiff"))
            {
                return UploadTypes.Image;
            }
            else
            {
                return UploadTypes.Scribble;
            }
        }

        /// <summary>
        /// Uses the same extension order as GetUploadTypeForFile, but an unmatched extension
        /// returns an empty string instead of a fallback icon.
        /// </summary>
        public static String GetIconForFile(String file)
        {
            var extension = Path.GetExtension(file);
            var icon = "";
            if (extension.ToLower().Contains(".pdf"))
            {
                icon = "pdf_icon.png";
            }
            else if (extension.ToLower().Contains(".doc"))
            {
                icon = "msword_icon.png";
            }
            else if (extension.ToLower().Contains(".ppt"))
            {
                icon = "mspowerpoint_icon.png";
            }
            else if (extension.ToLower().Contains(".xls"))
            {
                icon = "msexcel_icon.png";
            }
            else if (extension.ToLower().Contains(".txt"))
            {
                icon = "text_file_icon.png";
            }
            else if (extension.ToLower().Contains(".mp3") || extension.ToLower().Contains(".wav"))
            {
                icon = "mp3_icon.png";
            }
            else if (extension.ToLower().Contains(".mp4"))
            {
                icon = "video_icon.png";
            }
            else if (extension.ToLower().Contains(".png") || extension.ToLower().Contains(".jpg") || extension.ToLower().Contains(".bmp") || extension.ToLower().Contains(".tiff"))
            {
                icon = "picture_icon.png";
            }
            return icon;
        }
    }
}
