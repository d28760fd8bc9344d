/*
 * Identifies a song from a stream of WAV audio and turns the match into ID3 tag values. A static
 * constructor runs Init, which starts the Gracenote SDK, sets up its log file, registers or
 * restores a user, and sets the default music locale. GetTag and QueryAllMatchMediaInfo then
 * fingerprint the stream, start an album lookup and block on a shared AutoResetEvent until
 * MusicIDFileEvents reports completion or a timeout passes. GetTag merges the result into a
 * caller's tag through FillAllTag or FillNoneField, while QueryAllMatchMediaInfo builds new tags,
 * one per album. GNSDKQueryTask runs GetTag as an AsyncTask and receives progress through the
 * event delegate.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GracenoteSDK;
using System.Windows.Forms;
using System.Diagnostics;
using System.Threading;
using ZALRELIN.Common;
using ZALRELIN.Device;
using TunesGo;


namespace ZALRELIN.UI.ID3Match
{
	/// <summary>
	/// Static SDK state is shared by every query: the user object, the init flags and one
	/// completion event, so Init must succeed before any lookup can run.
	/// </summary>
	[System.Reflection.Obfuscation]
    public class GNSDKHelper
    {
        /// <summary>
        /// Passed both to user registration and to every GnUser rebuilt from the serialized user
        /// file.
        /// </summary>
        public const string clientId = "YOUR_CLIENT_ID";
        public const string clientIdTag = "YOUR_CLIENT_ID_TAG";
        /// <summary>
        /// Set only by GetUser and read by both query methods when they build a GnMusicIdFile.
        /// </summary>
        private static GnUser gnuser;
        /// <summary>
        /// Becomes true only when Init reaches its last step without an exception; the query
        /// methods test it and retry Init while it is false.
        /// </summary>
        private static bool isInit = false;
        private static bool hasInited = false;
        /// <summary>
        /// Starts as online and is not reassigned here, so GetUser registers online users and Init
        /// applies online lookup to the user.
        /// </summary>
        private static GracenoteSDK.GnLookupMode lookupMode = GracenoteSDK.GnLookupMode.kLookupModeOnline;
        /// <summary>
        /// Created unsignaled; MusicIdFileComplete sets it and the query methods wait on it, and
        /// one Set releases a single waiter or stays signaled until the next WaitOne.
        /// </summary>
        private static AutoResetEvent autoReset = new AutoResetEvent(false);

        /// <summary>
        /// Field initializers run first, so isInit is false here and Init always runs on first use
        /// of the class; Init catches its own exceptions, so type initialization does not fail.
        /// </summary>
        static GNSDKHelper()
        {
            if (!isInit)
            {
                Init();
            }
        }

        static void Init()
        {
            try
            {
                // Set before any SDK call, so it is true even when a later step throws.
                hasInited = true;
                string gnsdkLicensePath = Path.Combine(GNSDKLibPath, "license.txt");

                // The license file is read from the SDK library folder under the application path,
                // not from the per-user config folder.
                GracenoteSDK.GnManager manager = new GracenoteSDK.GnManager(GNSDKLibPath, gnsdkLicensePath, GnLicenseInputMode.kLicenseInputModeFilename);
                GracenoteSDK.GnLog log = new GracenoteSDK.GnLog(GNSDKLogPath, null);
                GracenoteSDK.GnLogFilters filters = new GracenoteSDK.GnLogFilters();
                // Only errors and warnings reach the log file at GNSDKLogPath.
                log.Filters(filters.Error().Warning());//SDK log file

                GracenoteSDK.GnLogColumns columns = new GracenoteSDK.GnLogColumns();
                log.Columns(columns.All());

                GracenoteSDK.GnLogOptions options = new GracenoteSDK.GnLogOptions();
                log.Options(options.MaxSize(0).Archive(false));

                log.Enable(GnLogPackageType.kLogPackageAllButGDO);
                // GetUser stores the user in gnuser, which the query methods use; the returned
                // value is the same object.
                GnUser user = GetUser(manager, clientId, clientIdTag, Application.ProductVersion, lookupMode);
                user.Options().LookupMode(lookupMode);
                // Must come after the user exists, because the locale is loaded for that user.
                LoadLocale(user);

                // Reached only if every step above succeeded; an exception leaves isInit false so
                // the next query tries Init again.
                isInit = true;
                Trace.WriteLine("GNSDKHelper Init Finished");
            }
            catch (Exception exp)
            {
                // Only the message is traced; the failure shows to callers as an unchanged tag or
                // an empty list.
                Trace.WriteLine(string.Format("GNSDKHelper Init Except:{0}", exp.Message));
            }
        }

        /****
         * Registers Application with Gracenote Service.
         * 
         * This method accepts lookup mode to determine which type of registration
         * mode to use (i.e. regular vs local only)
         * 
         * Note that in order to get options specific to local lookups, you must call
         * GnUser.Options().LookupMode(LookupMode) after calling this method.
         ****/
        static GnUser GetUser(GnManager manager, string clientId, string clientIdTag, string applicationVersion, GnLookupMode lookupMode)
        {
            // Stays empty when user.txt is missing, which forces a new registration below.
            string serializedUser = String.Empty;

            // Online mode is the default; only a local lookup mode switches to local-only
            // registration.
            GnUserRegisterMode userRegisterMode = GnUserRegisterMode.kUserRegModeOnline;
            if (lookupMode == GnLookupMode.kLookupModeLocal)
                userRegisterMode = GnUserRegisterMode.kUserRegModeLocalOnly;

            // user.txt sits in the per-user GNSDK config folder and holds the serialized user from
            // an earlier registration.
            if (File.Exists(GNSDKUserPath))
            {
                using (StreamReader sr = new StreamReader(GNSDKUserPath))
                {
                    serializedUser = sr.ReadToEnd();
                }
            }

            if (serializedUser.Length > 0)
            {
                // Rebuilds the saved user instead of registering again on each start.
                gnuser = new GnUser(serializedUser, clientId);

                // A stored local-only user is reused only when local-only registration is wanted;
                // for example, in online mode a stored local-only user falls through and a new
                // online user is registered.
                if (userRegisterMode == GnUserRegisterMode.kUserRegModeLocalOnly || !gnuser.IsLocalOnly())
                    return gnuser;

            }

            // Registers with the service and overwrites user.txt, so the next start restores this
            // user from disk.
            serializedUser = manager.UserRegister(userRegisterMode, clientId, clientIdTag, applicationVersion).c_str();

            using (StreamWriter sw = new StreamWriter(GNSDKUserPath))
            {
                sw.Write(serializedUser);
                sw.Close();
            }

            // Built from the fresh string and kept in gnuser for later lookups.
            gnuser = new GnUser(serializedUser, clientId);

            return gnuser;
        }

        /// <summary>
        /// Sets up the music locale as the group default for the given user.
        /// </summary>
        static void LoadLocale(GnUser user)
        {
            using (new LookupStatusEvents())
            {
                // English music locale with default region and simplified descriptors;
                // SetGroupDefault makes it the locale for later music lookups.
                GnLocale locale = new GnLocale(GnLocaleGroup.kLocaleGroupMusic, GnLanguage.kLanguageEnglish, GnRegion.kRegionDefault, GnDescriptor.kDescriptorSimplified, user, null);
                locale.SetGroupDefault();
            }
        }

        /// <summary>
        /// Trace-only status sink with no link to a query task.
        /// </summary>
        public class LookupStatusEvents : GnStatusEventsDelegate
        {
            //Writes the lookup status events to the trace output.
            public override void StatusEvent(GnStatus status, uint percentComplete, uint bytesTotalSent, uint bytesTotalReceived, IGnCancellable canceller)
            {
                // Writes a line holding "status (", then the status name; a status not listed in
                // the switch leaves the parentheses empty before the counters.
                Trace.WriteLine("status (");

                switch (status)
                {
                    case GnStatus.kStatusUnknown:
                        Trace.Write("Unknown");
                        break;
                    case GnStatus.kStatusBegin:
                        Trace.Write("Begin");
                        break;
                    case GnStatus.kStatusConnecting:
                        Trace.Write("Connecting");
                        break;
                    case GnStatus.kStatusSending:
                        Trace.Write("Sending");
                        break;
                    case GnStatus.kStatusReceiving:
                        Trace.Write("Receiving");
                        break;
                    case GnStatus.kStatusDisconnected:
                        Trace.Write("Disconnected");
                        break;
                    case GnStatus.kStatusComplete:
                        Trace.Write("Complete");
                        break;
                }

                // Ends the same trace line with the percentage and byte counters, e.g. "),
                // complete (40%), sent (120), received (900)".
                Trace.Write(string.Format("), complete ({0:D}%), sent ({1:D}), received ({2:D})\n", percentComplete, bytesTotalSent, bytesTotalReceived));
            }
        }

        /// <summary>
        /// Bridges SDK callbacks to a GNSDKQueryTask for progress and signals the shared completion
        /// event when a lookup ends.
        /// </summary>
        public class MusicIDFileEvents : GnMusicIdFileEventsDelegate
        {
            /// <summary>
            /// May be null, as in QueryAllMatchMediaInfo; StatusEvent then reports nothing.
            /// </summary>
            private GNSDKQueryTask owner;

            public MusicIDFileEvents(GNSDKQueryTask owner)
            {
                this.owner = owner;
            }

            /// <summary>
            /// Converts SDK status callbacks into progress reports on the owner; statuses not named
            /// in the switch are dropped.
            /// </summary>
            public override void StatusEvent(GnStatus status, uint percentComplete, uint bytesTotalSent, uint bytesTotalReceived, IGnCancellable canceller)
            {
                if (owner == null) return;

                switch (status)
                {
                    // Lookup status
                    case GnStatus.kStatusUnknown:
                        // Unknown status reports only the percentage through the integer overload,
                        // while the other cases pass ProgressChangedEventArgs with a text.
                        owner.OnProgress(Convert.ToInt32(percentComplete));
                        break;
                    case GnStatus.kStatusBegin:
                        {
                            owner.OnProgress(new System.ComponentModel.ProgressChangedEventArgs(Convert.ToInt32(percentComplete), "Begin query GNSDK database"));
                            break;
                        }
                    case GnStatus.kStatusComplete:
                        {
                            owner.OnProgress(new System.ComponentModel.ProgressChangedEventArgs(Convert.ToInt32(percentComplete), "query GNSDK database complete"));
                            break;
                        }
                    case GnStatus.kStatusConnecting:
                        {
                            owner.OnProgress(new System.ComponentModel.ProgressChangedEventArgs(Convert.ToInt32(percentComplete), "connectiong GNSDK database"));
                            break;
                        }
                    case GnStatus.kStatusDisconnected:
                        {
                            owner.OnProgress(new System.ComponentModel.ProgressChangedEventArgs(Convert.ToInt32(percentComplete), "disconnected"));
                            break;
                        }
                    case GnStatus.kStatusErrorInfo:
                        {
                            owner.OnProgress(new System.ComponentModel.ProgressChangedEventArgs(Convert.ToInt32(percentComplete), "gnsdk_status_error_info"));
                            break;
                        }
                    case GnStatus.kStatusProgress:
                        {
                            owner.OnProgress(new System.ComponentModel.ProgressChangedEventArgs(Convert.ToInt32(percentComplete), "gnsdk_status_progress"));
                            break;
                        }
                    case GnStatus.kStatusReading:
                        {
                            owner.OnProgress(new System.ComponentModel.ProgressChangedEventArgs(Convert.ToInt32(percentComplete), "gnsdk_status_reading"));
                            break;
                        }
                    case GnStatus.kStatusReceiving:
                        {
                            owner.OnProgress(new System.ComponentModel.ProgressChangedEventArgs(Convert.ToInt32(percentComplete), "gnsdk_status_receiving"));
                            break;
                        }
                    case GnStatus.kStatusSending:
                        {
                            owner.OnProgress(new System.ComponentModel.ProgressChangedEventArgs(Convert.ToInt32(percentComplete), "gnsdk_status_sending"));
                            break;
                        }
                    case GnStatus.kStatusWriting:
                        {
                            owner.OnProgress(new System.ComponentModel.ProgressChangedEventArgs(Convert.ToInt32(percentComplete), "gnsdk_status_writing"));
                            break;
                        }
                }
            }

            /// <summary>
            /// Status names held in a static list that the code here never reads.
            /// </summary>
            public static List<string> statusString = new List<string>() { "Unknown", "Begin", "Progress", "Complete", "ErrorInfo", "Connecting", "Sending", "Recieving", "Disconnected", "Reading", "Writing" };

            public override void MusicIdFileStatusEvent(GnMusicIdFileInfo fileinfo, GnMusicIdFileCallbackStatus status, uint currentFile, uint totalFiles, IGnCancellable canceller)
            {
            }

            public override void GatherFingerprint(GnMusicIdFileInfo fileInfo, uint currentFile, uint totalFiles, IGnCancellable canceller)
            {
                // should not be called when using pre-calculated fingerprints
            }

            public override void GatherMetadata(GnMusicIdFileInfo fileInfo, uint currentFile, uint totalFiles, IGnCancellable canceller)
            {
            }

            public override void MusicIdFileAlbumResult(GnResponseAlbums albumResult, uint currentAlbum, uint totalAlbums, IGnCancellable canceller)
            {
            }


            public override void MusicIdFileMatchResult(GnResponseDataMatches matchesResult, uint currentAlbum, uint totalAlbums, IGnCancellable canceller)
            {
            }

            public override void MusicIdFileResultNotFound(GnMusicIdFileInfo fileInfo, uint currentFile, uint totalFiles, IGnCancellable canceller)
            {
            }

            /// <summary>
            /// Called once the lookup ends, with or without an error; setting the event releases
            /// the query method waiting in WaitOne before its timeout.
            /// </summary>
            public override void MusicIdFileComplete(GnError completeError)
            {
                Outlog("GNSDKHelper MusicIdFileComplete");
                autoReset.Set();
            }

            /// <summary>
            /// Needs a non-null owner; it asks the owner to cancel and always returns false.
            /// </summary>
            public bool cancel_check()
            {
                owner.Cancel();
                return false;
            }
        }

        /**Writes the album results to the console.
        * */
        public static void DisplayAlbums(GnResponseAlbums response, GnMusicIdFileInfoStatus status)
        {
            int i = 0;
            if (status == GnMusicIdFileInfoStatus.kMusicIdFileInfoStatusSingle)
            {
                Console.WriteLine("\n\tSingle result.");
            }
            else if (status == GnMusicIdFileInfoStatus.kMusicIdFileInfoStatusMultiple)
            {
                Console.WriteLine("\n\tMultiple results.");
            }

            Console.WriteLine("\tAlbum count: " + response.Albums.count());

            //  Fully enumerate all results to output window.
            var title = response.Albums.GetEnumerator();
            while (title.hasNext())
            {
                GnTitle locale = title.next().Title;
                Console.WriteLine("\tMatch " + (++i) + " - Album title:\t\t" + locale.Display);
            }
        }

        /// <summary>
        /// Feeds the audio data that follows the 44-byte WAV header to the fingerprinter.
        /// </summary>
        /// <param name="fileInfo"></param>
        /// <param name="inputStream"></param>
        /// <returns>True when enough audio has been written to complete the fingerprint.</returns>
        static bool FillFileFinger(GnMusicIdFileInfo fileInfo, Stream inputStream)
        {
            bool complete = false;
            // Writes track to fingerprinter
            using (BinaryReader _binaryReader = new BinaryReader(inputStream))
            {
                _binaryReader.BaseStream.Position = 0;
                _binaryReader.BaseStream.Seek(44, SeekOrigin.Begin);
                var audioData = _binaryReader.ReadBytes(2048);
                //create a fingerprint for our audio sample
                fileInfo.FingerprintBegin(44100, 16, 2);
                while (audioData.Length != 0)
                {
                    complete = fileInfo.FingerprintWrite(audioData, (uint)audioData.Length);

                    //If fingerprinting is complete, we are done.
                    if (complete)
                        break;

                    audioData = _binaryReader.ReadBytes(2048);
                }
                // Called on both exits of the loop, whether the fingerprinter reported completion
                // or the data ran out.
                fileInfo.FingerprintEnd();
            }

            // False means the data ran out before the fingerprinter had enough; the query methods
            // ignore this result.
            return complete;
        }
        /**Determine the folder location where the GNSDK will write to.
         * 
         * The logs and user.txt are written in this folder.
         */
        static string GNSDKConfigPath
        {
            get
            {
                // Lives under the per-user application data path and is created on first access,
                // so the log and user.txt can be written without checks.
                string configPath = System.IO.Path.Combine(TunesGo.TGConfig.MyAppDataPath, "GNSDK");
                if (!System.IO.Directory.Exists(configPath))
                {
                    System.IO.Directory.CreateDirectory(configPath);
                }
                return configPath;
            }
        }

        static string GNSDKLibPath
        {
            get
            {
                // Folder next to the application that holds the SDK libraries and license.txt; it
                // is created if missing, though the SDK still needs its files there.
                string configPath = System.IO.Path.Combine(ZALRELIN.Configuration.BaseConfig.AppPath, "GNSDK");
                if (!System.IO.Directory.Exists(configPath))
                {
                    System.IO.Directory.CreateDirectory(configPath);
                }
                return configPath;
            }
        }
        static string GNSDKLogPath
        {
            get { return System.IO.Path.Combine(GNSDKConfigPath, "GNSDK.Log"); }
        }
        static string GNSDKSerializedLocalePath
        {
            // Path for a saved locale in the config folder; no code in this class reads or writes
            // it.
            get { return System.IO.Path.Combine(GNSDKConfigPath, "serialized_locale.txt"); }
        }

        static string GNSDKUserPath
        {
            get { return System.IO.Path.Combine(GNSDKConfigPath, "user.txt"); }
        }

        /// <summary>
        /// Returns its argument unchanged; the fill methods route SDK strings through it.
        /// </summary>
        static string GetString(string value)
        {
            return value;
        }

        /// <summary>
        /// Chooses the merge rule: fillAll overwrites tag fields with SDK values, otherwise only
        /// empty fields are filled.
        /// </summary>
        private static MediaID3Info FillTag(MediaID3Info tag, GnResponseAlbums response, bool fillAll =false)
        {
            if (fillAll)
            {
                tag = FillAllTag(tag, response);
            }
            else
            {
                tag = FillNoneField(tag, response);
            }

            return tag;
        }

        /// <summary>
        /// Overwrites the tag with any non-empty album and track value, walking the albums in order
        /// and, in each, the matched tracks. Each album starts from a copy of the tag built so far,
        /// and each track starts from the previous track's values, so later values win. The walk
        /// stops at the first track whose tag passes IsCompleted; otherwise the tag holds the last
        /// matched track seen.
        /// </summary>
        private static MediaID3Info FillAllTag(MediaID3Info tag, GnResponseAlbums response)
        {
            var album = response.Albums.GetEnumerator();
            while (album.hasNext())
            {
                GnAlbum g_album = album.next();
                // A copy keeps the caller's object untouched until a track result is assigned to
                // tag.
                MediaID3Info lastAlbumTag = tag.Copy();
                if (!string.IsNullOrEmpty(g_album.Title.Display))
                {
                    lastAlbumTag.Album_name = GetString(g_album.Title.Display);
                }

                if (!String.IsNullOrEmpty(g_album.Artist.Name.Display))
                {
                    lastAlbumTag.AlbumArtist = GetString(g_album.Artist.Name.Display);
                }

                if (!String.IsNullOrEmpty(g_album.Year))
                    lastAlbumTag.Album_year = GetString(g_album.Year);

                if (!String.IsNullOrEmpty(g_album.Genre(GnDataLevel.kDataLevel_1)))
                    lastAlbumTag.Album_genre = g_album.Genre(GnDataLevel.kDataLevel_1);


                var trackenum = g_album.TracksMatched.GetEnumerator();
                bool bMatchedAlbum = false;
                while (trackenum.hasNext())
                {
                    MediaID3Info lastTrackTag = lastAlbumTag.Copy();
                    GnTrack curTrack = trackenum.next();
                    string artistName = GetString(curTrack.Artist.Name.Display);
                    if (!String.IsNullOrEmpty(artistName))
                        lastTrackTag.Artist = artistName;

                    if (!String.IsNullOrEmpty(curTrack.Title.Display.Trim()))
                        lastTrackTag.Track_title = curTrack.Title.Display.Trim();

                    if (!String.IsNullOrEmpty(curTrack.TrackNumber.Trim()))
                        lastTrackTag.Track_trackNum = curTrack.TrackNumber.Trim();

                    // Carries this track's values into the next track of the same album.
                    lastAlbumTag = lastTrackTag.Copy();

                    // Tag becomes a new object only after a matched track is seen; with no matched
                    // tracks, the caller's own object is returned.
                    tag = lastTrackTag.Copy();
                    if (lastTrackTag.IsCompleted())
                    {
                        bMatchedAlbum = true;
                        break;
                    }
                }
                if (bMatchedAlbum)
                {
                    break;
                }
            }
            // Falls back to the album artist when no track artist was set; this changes the
            // returned object in place, which may be the caller's tag.
            if (!String.IsNullOrEmpty(tag.AlbumArtist) && String.IsNullOrEmpty(tag.Artist))
                tag.Artist = tag.AlbumArtist;

            return tag;
        }

        /// <summary>
        /// Fills only fields that are empty in the incoming tag and keeps the rest. Each album
        /// starts from a copy of the original tag, because tag changes only on success. It tries
        /// the album's matched tracks first, then all its tracks, and stops at the first album that
        /// yields a tag passing IsCompleted. If none does, the original object is returned
        /// unchanged.
        /// </summary>
        private static MediaID3Info FillNoneField(MediaID3Info tag, GnResponseAlbums response)
        {
            var album = response.Albums.GetEnumerator();
            while (album.hasNext())
            {
                GnAlbum g_album = album.next();
                MediaID3Info lastAlbumTag = tag.Copy();
                if (String.IsNullOrEmpty(lastAlbumTag.Album_name))
                    lastAlbumTag.Album_name = GetString(g_album.Title.Display);

                if (String.IsNullOrEmpty(lastAlbumTag.AlbumArtist))
                    lastAlbumTag.AlbumArtist = GetString(g_album.Artist.Name.Display);

                if (String.IsNullOrEmpty(lastAlbumTag.Album_year))
                    lastAlbumTag.Album_year = GetString(g_album.Year);

                if (String.IsNullOrEmpty(lastAlbumTag.Album_genre))
                    lastAlbumTag.Album_genre = g_album.Genre(GnDataLevel.kDataLevel_1);

                GnTrackEnumerator matchedTrackEnum = g_album.TracksMatched.GetEnumerator();
                bool bMatchedAlbum = false;

                // 先从专辑查找Track
                while (matchedTrackEnum.hasNext())
                {
                    MediaID3Info lastTrackTag = lastAlbumTag.Copy();
                    GnTrack curTrack = matchedTrackEnum.next();
                    string artistName = GetString(curTrack.Artist.Name.Display);
                    // Tested against the incoming tag, not the copy, so a track artist is taken
                    // only when the caller gave none.
                    if (!String.IsNullOrEmpty(artistName) && String.IsNullOrEmpty(tag.Artist))
                        lastTrackTag.Artist = artistName;

                    // Trim runs only in this test; a title of spaces counts as empty and is
                    // replaced, but titles are stored untrimmed.
                    if (String.IsNullOrEmpty(lastTrackTag.Track_title.Trim()))
                        lastTrackTag.Track_title = GetString(curTrack.Title.Display);

                    if (String.IsNullOrEmpty(lastTrackTag.Track_trackNum))
                        lastTrackTag.Track_trackNum = GetString(curTrack.TrackNumber);

                    if (lastTrackTag.IsCompleted())
                    {
                        // Only a complete result is kept; an incomplete matched track leaves
                        // lastAlbumTag at album-level values for the fallback below.
                        lastAlbumTag = lastTrackTag.Copy();
                        tag = lastTrackTag.Copy();
                        bMatchedAlbum = true;
                        break;
                    }
                }

                if (bMatchedAlbum)
                {
                    break;
                }

                // 如果是多专辑，没有找到Track的。从该专辑中选用track
                GnTrackEnumerator trackenum = g_album.Tracks.GetEnumerator();
                while (trackenum.hasNext())
                {
                    // Each track starts again from the album-level values, since lastAlbumTag
                    // changes only on completion; a title given by the caller stays and only
                    // missing fields come from the track.
                    MediaID3Info lastTrackTag = lastAlbumTag.Copy();
                    GnTrack curTrack = trackenum.next();
                    // Writes the album and track fields to the console for each candidate track.
                    Console.WriteLine(g_album.Title.Display + "_" + g_album.Artist.Name.Display + "_" + g_album.Year.ToString() + "_" + g_album.Genre(GnDataLevel.kDataLevel_1)
                        + "_" + curTrack.Title.Display + "_" + curTrack.Artist.Name.Display + "_" + curTrack.TrackNumber.ToString());

                    string artistName = GetString(curTrack.Artist.Name.Display);
                    if (!String.IsNullOrEmpty(artistName) && String.IsNullOrEmpty(tag.Artist))
                        lastTrackTag.Artist = artistName;

                    if (String.IsNullOrEmpty(lastTrackTag.Track_title))
                        lastTrackTag.Track_title = GetString(curTrack.Title.Display);

                    if (String.IsNullOrEmpty(lastTrackTag.Track_trackNum))
                        lastTrackTag.Track_trackNum = GetString(curTrack.TrackNumber);

                    if (lastTrackTag.IsCompleted())
                    {
                        lastAlbumTag = lastTrackTag.Copy();
                        break;
                    }
                }

                // True only if a track above completed the tag; otherwise the next album is tried
                // from the original tag again.
                if (lastAlbumTag.IsCompleted())
                {
                    tag = lastAlbumTag.Copy();
                    break;
                }
            }
            return tag;
        }

        /// <summary>
        /// Runs one fingerprint lookup and returns the filled tag, or the same tag object it was
        /// given when nothing matched, which GNSDKQueryTask tests by reference. Failures go into
        /// FixFailedReason, either as the file status name or as an exception message.
        /// </summary>
        public static MediaID3Info GetTag(Stream inputStream, GNSDKQueryTask task, MediaID3Info tag, ref string FixFailedReason, bool fillAll = false)
        {
            try
            {
                // Retries Init if the static constructor's attempt failed, and returns the tag
                // unchanged if it fails again.
                if (!isInit)
                {
                    Init();
                }

                if (!isInit)
                {
                    return tag;
                }

                // The delegate reports progress to the task and signals autoReset when the lookup
                // ends; it is disposed when the block ends.
                using (GnMusicIdFileEventsDelegate fileEvents = new MusicIDFileEvents(task))
                {
                    GnMusicIdFile musicFile = new GnMusicIdFile(gnuser, fileEvents);
                    // One file entry under a fixed name; the same name is later looked for in
                    // info.Identifier to confirm the entry holds the result.
                    GnMusicIdFileInfo info = musicFile.FileInfos.Add("QueryMusic.wav");
                    info.FileName = "QueryMusic.wav";

                    // Reads the whole stream and closes it, so the stream is used up after one
                    // call.
                    FillFileFinger(info, inputStream);

                    // Looks up by fingerprint only and asks for album responses.
                    musicFile.DoTrackId(GnMusicIdFileProcessType.kQueryProcessingOption_Lookup_FP_Only, GnMusicIdFileResponseType.kResponseAlbums);

                    // Waits up to 60000 ms, which is 60 seconds, for MusicIdFileComplete; on
                    // timeout the code goes on and reads whatever status the entry has.
                    autoReset.WaitOne(60000);

                    if (info.Identifier.Contains("QueryMusic.wav"))
                    {
                        GnMusicIdFileInfoStatus status = info.Status();
                        if ((status == GnMusicIdFileInfoStatus.kMusicIdFileInfoStatusSingle ||
                            status == GnMusicIdFileInfoStatus.kMusicIdFileInfoStatusMultiple))
                        {
                            // A match status with no albums leaves the tag as given and
                            // FixFailedReason unset.
                            if (info.AlbumResponse.Albums.count() > 0)
                            {
                                tag = FillTag(tag, info.AlbumResponse, fillAll);
                            }
                        }
                        else
                        {
                            // Any other status, such as no match, is returned to the caller as its
                            // enum name.
                            FixFailedReason = status.ToString();
                            Trace.WriteLine(string.Format("GNSDKHelper GetTag :{0}", FixFailedReason));
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                FixFailedReason = exp.Message;
                Trace.WriteLine(string.Format("GNSDKHelper GetTag except :{0}", exp.Message));
            }

            return tag;
        }

        /// <summary>
        /// Writes to the application log at INFO level and flushes the Trace listeners.
        /// </summary>
        private static void Outlog(string text)
        {
            Loger.WriteLine(text, LogLevel.INFO);
            Trace.Flush();
        }

        /// <summary>
        /// Runs one fingerprint lookup and returns up to listNum new tags, one per album, without
        /// reading any existing tag. An empty list comes back when Init fails, the entry check
        /// fails, the lookup throws or nothing matches. For example, with listNum 2 and three
        /// albums, the first two albums each add one tag, and the check at the top of the loop
        /// stops before the third.
        /// </summary>
        public static List<MediaID3Info> QueryAllMatchMediaInfo(Stream inputStream, ref string FixFailedReason, int listNum = 1)
        {
            List<MediaID3Info> lids = new List<MediaID3Info>();
            try
            {
                if (!isInit)
                {
                    Init();
                }

                if (!isInit)
                {
                    return lids;
                }

                string sname = "QueryMusic.wav";
                Outlog("GNSDKHelper QueryAllMatchMediaInfo 1");
                // A null owner makes StatusEvent return at once, so no progress is reported;
                // completion still signals autoReset.
                using (GnMusicIdFileEventsDelegate nullFileEvent = new MusicIDFileEvents(null))
                {
                    Outlog("GNSDKHelper QueryAllMatchMediaInfo 2");
                    GnMusicIdFile musicFile = new GnMusicIdFile(gnuser, nullFileEvent);
                    GnMusicIdFileInfo info = musicFile.FileInfos.Add(sname);
                    info.FileName = sname;

                    Outlog("GNSDKHelper QueryAllMatchMediaInfo FillFileFinger Begin");
                    FillFileFinger(info, inputStream);
                    Outlog("GNSDKHelper QueryAllMatchMediaInfo FillFileFinger end");

                    // Checked before the lookup as well as after it; returns the empty list
                    // without setting FixFailedReason.
                    if (!info.Identifier.Contains(sname))
                        return lids;

                    Outlog("GNSDKHelper QueryAllMatchMediaInfo DoTrackId begin");
                    // A failing lookup returns the empty list without setting FixFailedReason,
                    // unlike the outer catch.
                    try
                    {
                        musicFile.DoTrackId(GnMusicIdFileProcessType.kQueryProcessingOption_Lookup_FP_Only, GnMusicIdFileResponseType.kResponseAlbums);
                    }
                    catch (Exception exp)
                    {
                        Trace.WriteLine(string.Format("QueryAllMatchMediaInfo except: {0}", exp.Message));
                        return lids;
                    }
                    Outlog("GNSDKHelper QueryAllMatchMediaInfo DoTrackId end");
                    // Half of GetTag's wait: up to 30000 ms, or 30 seconds.
                    autoReset.WaitOne(30000);
                    Outlog("GNSDKHelper QueryAllMatchMediaInfo autoReset.WaitOne end");


                    if (info.Identifier.Contains(sname))
                    {
                        GnMusicIdFileInfoStatus status = info.Status();
                        if (status == GnMusicIdFileInfoStatus.kMusicIdFileInfoStatusSingle ||
                            status == GnMusicIdFileInfoStatus.kMusicIdFileInfoStatusMultiple)
                        {
                            Outlog("GNSDKHelper QueryAllMatchMediaInfo 3");
                            if (info.AlbumResponse.Albums.count() > 0)
                            {
                                GnAlbumEnumerator aEnumerator = info.AlbumResponse.Albums.GetEnumerator();
                                while (aEnumerator.hasNext())
                                {
                                    // Caps the result at listNum; a listNum of zero or less gives
                                    // an empty list.
                                    if (lids.Count >= listNum)
                                    {
                                        break;
                                    }
                                    GnAlbum ga = aEnumerator.next();
                                    // Album fields are copied as given, empty values included,
                                    // unlike the fill methods.
                                    MediaID3Info lmi = new MediaID3Info();
                                    lmi.Album_name = ga.Title.Display;
                                    lmi.AlbumArtist = ga.Artist.Name.Display;
                                    lmi.Album_year = ga.Year;
                                    lmi.Album_genre = ga.Genre(GnDataLevel.kDataLevel_1);

                                    var enumeratorMatchTrack = ga.TracksMatched.GetEnumerator();
                                    bool bGet = false;
                                    // Takes only the first matched track, since the loop breaks
                                    // after one entry is added.
                                    while (enumeratorMatchTrack.hasNext())
                                    {
                                        GnTrack gt = enumeratorMatchTrack.next();
                                        lmi.Artist = gt.Artist.Name.Display;
                                        lmi.Track_title = gt.Title.Display;
                                        lmi.Track_trackNum = gt.TrackNumber;
                                        lids.Add(lmi);
                                        bGet = true;
                                        break;
                                    }

                                    // Without a matched track, the album's first track is used
                                    // instead; an album with no tracks at all adds no entry.
                                    if (!bGet)
                                    {
                                        var enumerator = ga.Tracks.GetEnumerator();
                                        while (enumerator.hasNext())
                                        {
                                            GnTrack gt = enumerator.next();
                                            lmi.Artist = gt.Artist.Name.Display;
                                            lmi.Track_title = gt.Title.Display;
                                            lmi.Track_trackNum = gt.TrackNumber;
                                            lids.Add(lmi);
                                            break;
                                        }
                                    }
                                }
                            }
                            Outlog("GNSDKHelper QueryAllMatchMediaInfo 4");
                        }
                        else
                        {
                            FixFailedReason = status.ToString();
                        }
                    }
                }
                return lids;
            }
            catch (Exception exp)
            {
                FixFailedReason = exp.Message;
                Trace.WriteLine(string.Format("QueryAllMatchMediaInfo except: {0}", exp.Message));
                // Forces a garbage collection after the failure is recorded.
                GC.Collect();
            }
            return lids;
        }
    }

    /// <summary>
    /// Runs GetTag as an AsyncTask and keeps the merged tag for the caller, who reads it through
    /// Tag once the work ends; FixFailedReason is filled through GetTag's ref parameter.
    /// </summary>
    public class GNSDKQueryTask : AsyncTask
    {
        private Stream inputStream;
        private MediaID3Info tag;
        private bool fillAll;
        public string FixFailedReason = string.Empty;


        public GNSDKQueryTask(Stream inputStream, MediaID3Info tag, bool fillAll = false)
        {
            this.inputStream = inputStream;
            this.tag = tag;
            this.fillAll = fillAll;
        }

        public MediaID3Info Tag
        {
            get
            {
                return tag;
            }
        }

        /// <summary>
        /// Works on a copy so that a thrown exception leaves tag as it was; the two branches differ
        /// in what counts as success.
        /// </summary>
        protected override bool OnWork(object workUserState)
        {
            try
            {
                MediaID3Info src = tag.Copy();
                // This task is passed as owner, so SDK status callbacks reach its OnProgress
                // during the lookup.
                MediaID3Info filledTag = GNSDKHelper.GetTag(inputStream, this, src, ref FixFailedReason, fillAll);
                if (fillAll == true)
                {
                    // GetTag returns the passed copy itself when nothing was filled, which counts
                    // as failure unless that tag is already complete.
                    if (object.ReferenceEquals(filledTag, src) && !filledTag.ID3IsComplete())
                    {
                        return false;
                    }
                    // Any new object from GetTag counts as success, even when it is still
                    // incomplete.
                    tag = filledTag;
                    return true;
                }
                else
                {
                    // Tag is replaced even when the result is incomplete and false is returned.
                    tag = filledTag.Copy();
                    return tag.IsCompleted();
                }
            }
            catch (System.Exception exp)
            {
                // Logs the full exception; tag keeps its earlier value and the task reports
                // failure.
                Trace.WriteLine("GNSDK query Failed:" + exp.ToString());
            }
            return false;
        }
    }

}
