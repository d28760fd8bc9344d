/*
 * Finds cover art for a track by trying a fixed chain of web sources in turn: Last.fm album
 * search, Last.fm track search, iTunes search by album, iTunes search by song, NetEase music
 * search, then a Google image query. The chain stops at the first source that returns true. All
 * sources append to one shared URL list, which is then downloaded in order until coverNum images
 * have loaded. Each image goes into Imagelist and, when saveToFile is set and coverPath is not
 * empty, is also written to disk with its path added to ImageDirlist. Success requires at least
 * one saved file.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using Newtonsoft.Json.Linq;
using ZALRELIN.Device;
using ZALRELIN.Common;
namespace ZALRELIN.UI.ID3Match
{
    /// <summary>
    /// Collects cover images for the artist, album and song given to the constructor; results are
    /// read from Imagelist and ImageDirlist after the task finishes.
    /// </summary>
    class CoverQueryTask : AsyncTask
    {
        /// <summary>
        /// The Google query is built as this prefix, then the artist, the album and the words
        /// "Album cover", then the suffix below.
        /// </summary>
        private const string kGoogleImageSearchHear = @"http://ajax.googleapis.com/ajax/services/search/images?v=2.0&q=";
        private const string kGoolgleSearchExp = @"&rsz=8&imgsz=medium|large|xlarge&filetype:jpg";
        private const string LASTFMKEY = "YOUR_LASTFM_API_KEY";

        /// <summary>
        /// Placeholders: {0} is the API key and {1} the album name; the track query takes the
        /// artist as {1} and the song as {2}. Both ask for five JSON results.
        /// </summary>
        private const string LASTFMGETALBUMINFOAPI = "http://ws.audioscrobbler.com/2.0/?method=album.search&api_key={0}&album={1}&limit=5&format=json";
        private const string LASTFMGETTRACKINTOAPI = "http://ws.audioscrobbler.com/2.0/?method=track.search&api_key={0}&artist={1}&track={2}&&limit=5&format=json";
        private const string LastFMDefaultImageURL = "http://cdn.last.fm/flatness/catalogue/noimage/2/default_album_medium.png";

        /// <summary>
        /// Returns the live list, which SaveImageToLocal fills; it is not a copy.
        /// </summary>
        public List<Image> Imagelist
        {
            get { return this.imagelist; }
        }
        public List<String> ImageDirlist
        {
            get { return this.imageDirlist; }
        }
        List<Image> imagelist = new List<Image>();
        List<string> imageDirlist = new List<string>();

        string artist;
        string albumName;
        bool saveToFile;
        string coverPath;
        int coverNum;
        /// <summary>
        /// Not assigned in this class, so it stays 0 and saved files get a random number as the
        /// first part of their name.
        /// </summary>
        int trackID;
        string songName;
        /// <summary>
        /// coverNum caps how many images are kept, and saveToFile with a non-empty coverPath
        /// decides whether they are written to disk.
        /// </summary>
        public CoverQueryTask(string artist, string albumName, string songName, string coverPath, int coverNum = 1, bool saveToFile = true)
        {
            this.artist = artist;
            this.albumName = albumName;
            this.coverNum = coverNum;
            this.coverPath = coverPath;
            this.saveToFile = saveToFile;
            this.songName = songName;
        }
        /// <summary>
        /// Each source runs only when every earlier one returned false, and all of them share
        /// imageurllist. The Google step has no try/catch of its own, so an exception there reaches
        /// the catch below and the task fails without downloading anything.
        /// </summary>
        protected override bool OnWork(object workUserState)
        {
            bool success = false;
            List<String> imageurllist = new List<string>();
            try
            {
                // from album
                success = this.GetAlbumImageFromLastFm(imageurllist);
                if (!success)
                {
                    // from track name
                    success = this.GetImageFromLastFm(imageurllist);
                }
                if (!success)
                {
                    //get image url from iTunes Download
                    success = this.GetAlbumImageFromiTunesAPIByAlbum(imageurllist);
                }
                if (!success)
                {
                    //get image url from iTunes Download
                    success = this.GetAlbumImageFromiTunesAPIBySongName(imageurllist);
                }
                if (!success)
                {
                    success = this.GetAlbumImgFromNetEasy(imageurllist);
                }
                if (!success)
                {
                    // from google image
                    success = this.GetImageURLsFromGoogle(imageurllist);
                }
                if (success)
                {
                    // Success now depends on saved files, not on URLs found; with saveToFile false
                    // no file is saved and the task returns false even after downloading images.
                    success = SaveImageToLocal(imageurllist);
                }
            }
            catch (Exception ex)
            {
                Loger.Write(ex);
                success = false;
            }
            return success;
        }



        #region iTunes API Query
        /// <summary>
        /// Searches iTunes albums by name and keeps one artwork URL per result, preferring
        /// artworkUrl100 over artworkUrl60. Parse or network errors are logged and the method
        /// returns whether any URL was collected.
        /// </summary>
        private bool GetAlbumImageFromiTunesAPIByAlbum(List<string> imageurllist)
        {
            try
            {
                if (String.IsNullOrEmpty(this.albumName))
                {
                    return false;
                }
                string url = string.Format("https://itunes.apple.com/search?term={0}&entity=album&limit=5", albumName);
                if (String.IsNullOrEmpty(url))
                {
                    return false;
                }
                var json = JObject.Parse(HttpHelper.Instance.Get(url));
                if (json == null)
                {
                    return false;
                }
                if (json["results"] == null)
                {
                    return false;
                }

                JArray array = (JArray)json.SelectToken("results");
                if (array.Count == 0)
                {
                    return false;
                }
                foreach (JObject o in array)
                {
                    if (!string.IsNullOrEmpty((string)o["artworkUrl100"]))
                    {
                        imageurllist.Add((string)o["artworkUrl100"]);
                    }
                    else if (!string.IsNullOrEmpty((string)o["artworkUrl60"]))
                    {
                        imageurllist.Add((string)o["artworkUrl60"]);
                    }
                }



            }
            catch (Exception ex)
            {
                Loger.Write(ex);
            }
            return imageurllist.Count > 0;
        }
        /// <summary>
        /// Searches iTunes tracks by songName and collects artwork URLs the same way as the album
        /// search. The guard on the first line checks albumName.
        /// </summary>
        private bool GetAlbumImageFromiTunesAPIBySongName(List<string> imageurllist)
        {
            try
            {
                if (String.IsNullOrEmpty(this.albumName))
                {
                    return false;
                }
                string url = string.Format("https://itunes.apple.com/search?term={0}&entity=musicTrack&limit=5", songName);
                if (String.IsNullOrEmpty(url))
                {
                    return false;
                }
                var json = JObject.Parse(HttpHelper.Instance.Get(url));
                if (json == null)
                {
                    return false;
                }
                if (json["results"] == null)
                {
                    return false;
                }

                JArray array = (JArray)json.SelectToken("results");
                if (array.Count == 0)
                {
                    return false;
                }
                foreach (JObject o in array)
                {
                    if (!string.IsNullOrEmpty((string)o["artworkUrl100"]))
                    {
                        imageurllist.Add((string)o["artworkUrl100"]);
                    }
                    else if (!string.IsNullOrEmpty((string)o["artworkUrl60"]))
                    {
                        imageurllist.Add((string)o["artworkUrl60"]);
                    }
                }



            }
            catch (Exception ex)
            {
                Loger.Write(ex);
            }
            return imageurllist.Count > 0;
        }
        #endregion


        /// <summary>
        /// Posts a form search for songName (offset 0, limit 50, type 1) and takes album picUrl
        /// values from the results. Any error, including the empty string Post returns on failure,
        /// is swallowed and leaves the list as it was.
        /// </summary>
        private bool GetAlbumImgFromNetEasy(List<string> imageurllist)
        {
            try
            {
                string _param = $"s={songName}&offset={0}&limit={50}&type={1}";
                string url = "http://music.163.com/api/search/pc/";
                byte[] data = System.Text.Encoding.UTF8.GetBytes(_param);
                var jsonData = JObject.Parse(Post(url, data, 10000));
                JArray array = (JArray)((JObject)jsonData.SelectToken("result")).SelectToken("songs");
                var count = 0;
                foreach (JObject jobject in array)
                {
                    // Stops after two songs that had an album picture.
                    if (count >= 2 /* 最多两首，如果比较精准，也就两三张了 */)
                        break;

                    if (jobject["album"] != null)
                    {

                        JObject jalbum = ((JObject)jobject["album"]);
                        JArray jsonartists = (JArray)jalbum.SelectToken("artists");
                        if (jalbum["picUrl"] != null)
                        {
                            imageurllist.Add(jalbum["picUrl"].ToString());
                            count++;
                        }
                    }
                }
            }
            catch
            {

            }
            return imageurllist.Count > 0;
        }


        /// <summary>
        /// Sends data as a form-encoded POST with a 163 music referer and an appver cookie. It
        /// returns the response body only for HTTP 200; an empty url, any exception or any other
        /// status gives string.Empty. The response and request stream are closed in finally on
        /// every path.
        /// </summary>
        public string Post(string url, byte[] data, int timeout)
        {
            if (string.IsNullOrEmpty(url))
            {
                return string.Empty;
            }
            Stream stream = null;
            HttpWebResponse response = null;
            try
            {
                var request = HttpWebRequest.Create(url) as HttpWebRequest;
                request.Timeout = timeout;
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                request.Referer = "http://music.163.com/";
                Cookie cookie = new Cookie("appver", "1.5.0.75771");
                cookie.Domain = "music.163.com";
                CookieContainer container = new CookieContainer();
                request.CookieContainer = container;
                request.CookieContainer.Add(cookie);
                if (data != null)
                {
                    request.ContentLength = data.Length;
                    stream = request.GetRequestStream();
                    stream.Write(data, 0, data.Length);
                }
                response = request.GetResponse() as HttpWebResponse;
                if (response != null && response.StatusCode == HttpStatusCode.OK)
                {
                    using (StreamReader sr = new StreamReader(response.GetResponseStream()))
                    {
                        return sr.ReadToEnd();
                    }
                }
            }
            catch
            {
                return string.Empty;
            }
            finally
            {
                if (response != null)
                {
                    response.Close();
                    response = null;
                }
                if (stream != null)
                {
                    stream.Close();
                    stream = null;
                }
            }
            return string.Empty;
        }

        #region last.fm API Query
        /// <summary>
        /// 通过歌手和歌曲名获取图片
        /// </summary>
        /// <param name="imageurllist"></param>
        /// <returns></returns>
        private bool GetImageFromLastFm(List<string> imageurllist)
        {
            try
            {
                if (String.IsNullOrEmpty(this.artist) || String.IsNullOrEmpty(this.songName))
                {
                    return false;
                }
                string url = string.Format(LASTFMGETTRACKINTOAPI, LASTFMKEY, artist, songName);
                if (String.IsNullOrEmpty(url))
                {
                    return false;
                }
                var json = JObject.Parse(HttpHelper.Instance.Get(url));
                if (json == null)
                {
                    return false;
                }
                if (json["results"] == null)
                {
                    return false;
                }
                JObject results = (JObject)json["results"];
                if (results["trackmatches"] == null)
                {
                    return false;
                }
                JArray array = (JArray)((JObject)results["trackmatches"]).SelectToken("track");
                if (array.Count == 0)
                {
                    return false;
                }

                foreach (JObject o in array)
                {
                    if (o["image"] != null)
                    {
                        JArray images = (JArray)o.SelectToken("image");
                        if (images.Count == 0)
                        {
                            return false;
                        }
                        foreach (JObject img in images)
                        {
                            if (!string.IsNullOrEmpty((string)img["#text"]) && img["size"].ToString() == "large")
                            {
                                imageurllist.Add((string)img["#text"]);
                            }
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                Loger.Write(ex);
            }
            return imageurllist.Count > 0;
        }
        /// <summary>
        /// 通过专辑名获取图片
        /// </summary>
        /// <param name="imageurllist"></param>
        /// <returns></returns>
        private bool GetAlbumImageFromLastFm(List<string> imageurllist)
        {
            try
            {
                if (String.IsNullOrEmpty(this.albumName))
                {
                    return false;
                }
                string url = string.Format(LASTFMGETALBUMINFOAPI, LASTFMKEY, albumName);
                if (String.IsNullOrEmpty(url))
                {
                    return false;
                }
                var json = JObject.Parse(HttpHelper.Instance.Get(url));
                if (json == null)
                {
                    return false;
                }
                JObject results = (JObject)json["results"];
                if (results["albummatches"] == null)
                {
                    return false;
                }
                JArray array = (JArray)((JObject)results["albummatches"]).SelectToken("album");
                if (array.Count == 0)
                {
                    return false;
                }

                foreach (JObject album in array)
                {
                    if ((album["name"] != null) && (album["artist"] != null))
                    {
                        if (album["image"] != null)
                        {
                            JArray images = (JArray)album.SelectToken("image");
                            if (images.Count == 0)
                            {
                                return false;
                            }
                            foreach (JObject img in images)
                            {
                                if (!string.IsNullOrEmpty((string)img["#text"]) && img["size"].ToString() == "large")
                                {
                                    imageurllist.Add((string)img["#text"]);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Loger.Write(ex);
            }
            return imageurllist.Count > 0;
        }

        #endregion
        /// <summary>
        /// Needs both artist and album. A missing responseData.results gives null and false. Parse
        /// and network exceptions are not caught here.
        /// </summary>
        private bool GetImageURLsFromGoogle(List<string> imageurllist)
        {
            if (String.IsNullOrEmpty(this.artist) || String.IsNullOrEmpty(this.albumName))
            {
                return false;
            }
            string url = string.Format("{0}{1} {2} Album cover {3}", kGoogleImageSearchHear, this.artist, this.albumName, kGoolgleSearchExp);
            if (String.IsNullOrEmpty(url))
            {
                return false;
            }
            JArray array = (JArray)JObject.Parse(HttpHelper.Instance.Get(url)).SelectToken("responseData.results");
            if (array == null)
            {
                return false;
            }
            foreach (JObject o in array)
            {
                if (o["url"] != null)
                {
                    imageurllist.Add((string)o["url"]);
                }
            }
            return imageurllist.Count > 0;
        }

        /// <summary>
        /// Downloads the URLs in order. Every image that loads is added to Imagelist and counts
        /// toward coverNum, whether or not its file was saved. For example, with coverNum 1 the
        /// first image that loads ends the loop. A failure on one URL is logged and the loop moves
        /// to the next one.
        /// </summary>
        private bool SaveImageToLocal(List<String> imageurllist)
        {
            int count = 0;
            for (int i = 0; i < imageurllist.Count; i++)
            {
                try
                {
                    Image image = GetImageFromUrl(imageurllist[i]);
                    if (image != null)
                    {
                        if (this.saveToFile && !string.IsNullOrEmpty(coverPath))
                        {
                            // The cover folder is created on first use.
                            DirectoryInfo di = new DirectoryInfo(coverPath);
                            if (!di.Exists)
                            {
                                di.Create();
                            }
                            Bitmap bitmap = new Bitmap(image);
                            Random ran = new Random();
                            // Names the file "<trackID or random number>_<URL index>.jpg", so two
                            // images from the same run differ by index.
                            string fullName = Path.Combine(coverPath, string.Format("{0}_{1}", trackID > 0 ? trackID : ran.Next(), i) + ".jpg");
                            try
                            {
                                bitmap.Save(fullName);
                            }
                            catch
                            {
                                // A failed save removes any partial file, and only files that
                                // exist afterwards are listed in ImageDirlist.
                                DeleteTempFile(fullName);
                            }
                            if (File.Exists(fullName))
                            {
                                this.imageDirlist.Add(fullName);
                            }
                        }
                        this.Imagelist.Add(image);
                        count++;
                        if (count >= coverNum)
                        {
                            break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(string.Format("Save image exception:{0}", ex));
                }
                OnProgress(i / imageurllist.Count);
            }
            return imageDirlist.Count > 0;
        }
        /// <summary>
        /// Tries to delete the file up to three times, sleeping 100 ms after each attempt, and
        /// gives up silently if it still exists.
        /// </summary>
        private void DeleteTempFile(string temFileName)
        {
            int count = 0;
            while (System.IO.File.Exists(temFileName))
            {
                if (count >= 3)
                    break;
                try
                {
                    File.Delete(temFileName);
                }
                catch { }
                count++;

                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Waits up to 10 seconds for the response and 20 seconds for reads. Download or decode
        /// failures are logged and return null. A malformed URL throws from WebRequest.Create,
        /// which is outside the try, so the exception reaches the caller.
        /// </summary>
        public static System.Drawing.Image GetImageFromUrl(string url)
        {
            HttpWebRequest httpWebRequest = WebRequest.Create(url) as HttpWebRequest;
            httpWebRequest.Timeout = 10000;
            httpWebRequest.ReadWriteTimeout = 20000;
            try
            {
                using (HttpWebResponse httpWebReponse = httpWebRequest.GetResponse() as HttpWebResponse)
                {
                    using (Stream responseStream = httpWebReponse.GetResponseStream())
                    {
                        // GDI+ needs the source stream to stay open for the Image's lifetime, so the
                        // image is decoded from an in-memory copy that is left open.
                        MemoryStream memoryStream = new MemoryStream();
                        responseStream.CopyTo(memoryStream);
                        memoryStream.Position = 0;
                        return Image.FromStream(memoryStream);
                    }
                }
            }
            catch (Exception ex)
            {
                //fail
                Trace.WriteLine(string.Format("ArtworkQueryTask GetImageFromUrl except :{0}", ex.Message));
            }
            return null;
        }

    }
}
