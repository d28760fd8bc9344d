/*
 * Builds the on-device and extracted-copy locations of one WeChat message attachment and fills in
 * its type details. From records the extracted file and thumbnail paths, size, extension and media
 * and MIME types. It then calls GetAttachmentInfo, which derives device-relative paths from the
 * account folder, an MD5 of the chat id and the local message id. Message kinds with no attachment
 * return before any path is set.
 */
using System.IO;
using System.Data.SQLite;
using System.Text;

using ZALRELIN.Common;
using ZALRELIN.Common.Data;
using ZALRELIN.Device;
using ZALRELIN.Data;
using ZALRELIN.Device.SocialApp;
using ZALRELIN.Device.Base;

namespace ZALRELIN.AppData.WeChat
{
	internal class BaseWeChatAttachmentRecord : DataRecord
	{
		#region Public Fields

		public int id;
		public string devfilepath;
		public string devthumbpath;
		public string localpath;
		/// <summary>
		/// Sanitized thumbnail path. GetAttachmentInfo reads it in its default case, so it must be
		/// set before that call.
		/// </summary>
		public string localthumb;
		public string extension;
		public string fileName;
		public long fileSize;
		public string mimeType;
		public MediaType mediaType;
		public bool isdeleted;

		#endregion

		#region Public Methods

		public void GetAttachmentInfo(string accdir, string chatid, int localid, 
			SocialAppWeChatAttachmentType msgtype, string extension)
		{
			string thumb = string.Empty;

			switch (msgtype)
			{
                case SocialAppWeChatAttachmentType.Normal:
					return;
                case SocialAppWeChatAttachmentType.Notice:
					return;
                case SocialAppWeChatAttachmentType.PublicNews:
					return;
                case SocialAppWeChatAttachmentType.Location:
					return;
                case SocialAppWeChatAttachmentType.RedPack:
					return;
				default:
					break;
			}

			string dirname = string.Empty;
			// The per-chat folder name is the MD5 of the chat id in UTF-8, so every attachment of
			// one chat shares a folder.
			string name = HashHelper.ComputeMD5(chatid, Encoding.UTF8, false);

			switch (msgtype)
			{
                case SocialAppWeChatAttachmentType.Image:
					// Example: an image with localid 12 gives 12.pic and 12.pic_thum under
					// Documents/<accdir>/Img/<md5 of chatid>/. This overwrites any fileName set by
					// From.
					fileName = localid + ".pic";
					thumb = localid + ".pic_thum";
					dirname = "Img";
					break;
                case SocialAppWeChatAttachmentType.Video:
					fileName = localid + ".mp4";
					thumb = localid + ".video_thum";
					dirname = "Video";
					break;
                case SocialAppWeChatAttachmentType.Audio:
					fileName = localid + ".aud";
					dirname = "Audio";
					break;
                case SocialAppWeChatAttachmentType.File:
					fileName = localid + "." + extension;
					thumb = localid + ".pic_thum";
					dirname = "OpenData";
					break;
				default:
					{
						// Other kinds keep the fileName From gave them. They get an OpenData
						// thumbnail only when a local thumbnail was found; otherwise dirname stays
						// empty.
						if (!string.IsNullOrEmpty(localthumb))
						{
							thumb = localid + ".pic_thum";
							dirname = "OpenData";
						}
						break;
					}
			}

			if (!string.IsNullOrEmpty(fileName))
			{
				devfilepath = UnixPath.Combine("Documents", accdir, dirname, name, fileName);
			}

			if(!string.IsNullOrEmpty(thumb))
			{
				devthumbpath = UnixPath.Combine("Documents", accdir, dirname, name, thumb);
			}

			#region set attachment info

			if (!string.IsNullOrEmpty(fileName))
			{
                // Lookup failures are swallowed, leaving mediaType and mimeType as they were.
                try
                {
					// This assigns the parameter, which hides the field of the same name, so the
					// extension field keeps the value From set.
					extension = UnixPath.GetExtensionWithoutDot(devfilepath);
                    mediaType = MediaTypeHelper.MediaTypeByExtension(extension);
                    mimeType = MimeTypes.MimeTypeByExtension(extension);
                }
                catch
                {
                }
			}
			else
			{
				mediaType = MediaType.Unknown;
			}

			#endregion
		}

		#region Local file
		public void From(string accdir, string chatid, int localid, 
			SocialAppWeChatAttachmentType msgtype, string filepath, string thumbpath)
		{
			#region get local file and local thumb file

			if (!string.IsNullOrEmpty(filepath))
			{
				fileName = UnixPath.GetFileName(filepath);
                // Invalid file-name characters become spaces; fileName above still comes from the
                // unsanitized path.
                localpath = UnixPath.ReplaceFileNameInvalidChars(filepath, ' ');
                extension = UnixPath.GetExtensionWithoutDot(localpath);
                mimeType = MimeTypes.MimeTypeByExtension(extension);
                mediaType = MediaTypeHelper.MediaTypeByExtension(extension);

                // fileSize is left unchanged when the sanitized path does not exist.
                if (File.Exists(localpath))
                {
                    FileInfo finfo = new FileInfo(localpath);
                    fileSize = finfo.Length;
                }
			}

			if (!string.IsNullOrEmpty(thumbpath))
			{
                localthumb = UnixPath.ReplaceFileNameInvalidChars(thumbpath, ' ');
			}

			#endregion

            // Runs last because it reads localthumb and the extension set above.
            GetAttachmentInfo(accdir, chatid, localid, msgtype, extension);
		}
		#endregion

		#endregion
	}
}
