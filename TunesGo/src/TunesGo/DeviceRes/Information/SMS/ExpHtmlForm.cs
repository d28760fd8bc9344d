/*
 * Exports chosen SMS threads from a mobile device to HTML pages and shows the progress in a modal
 * dialog. ExportSmsToHtml copies the thread-to-folder map into a new dictionary and hands it to an
 * ExportSmsToHtmlTask, which ExpHtmlForm registers and starts. The task works through the threads
 * one at a time: it loads a thread's messages when needed, copies the HTML template into that
 * thread's folder, saves contact pictures and attachments beside it, and fills the template's
 * placeholders. Progress, state text and completion reach the form through task events, and the
 * form then turns its cancel button into an OK button and can open the export folder.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text;
using System.Windows.Forms;
using ZALRELIN.TaskManagement;
using ZALRELIN.Device;
using DORLAVIO.Ctrls;
using DORLAVIO.Localization;
using ZALRELIN.UI.Main;
using ZALRELIN.Common;
using TunesGo.DeviceRes.MediaCommon;
using ZALRELIN.Conversion;
using System.Drawing.Imaging;

namespace TunesGo.DeviceRes.Information.SMS
{
    public class ExpHtmlForm : ProgressForm
    {
        private TaskItem task;
        private IContainer components;
        private GButton btnOpen;

        /// <summary>
        /// export sms to html
        /// </summary>
        public static DialogResult ExportSmsToHtml(IWin32Window owner, IMobileDevice device, ICollection exportHtmlFolerInforDic, string exportFolder)
        {
            // Each element is cast to KeyValuePair<ISmsThread, SmsExportHtmlFolerInfor> by the
            // foreach, so the collection must hold exactly those pairs or an InvalidCastException
            // is thrown before any dialog appears.
            int num = exportHtmlFolerInforDic.Count;
            // A real Dictionary is built here because the task's constructor casts its argument to
            // this dictionary type; a repeated thread key makes Add throw ArgumentException.
            IDictionary smsExportHtmlFolerInfors = new Dictionary<ISmsThread, SmsExportHtmlFolerInfor>();
            int index = 0;
            foreach (KeyValuePair<ISmsThread, SmsExportHtmlFolerInfor> forder in exportHtmlFolerInforDic)
            {
                if (index >= num)
                {
                    break;
                }
                smsExportHtmlFolerInfors.Add(forder.Key, forder.Value);
                index++;
            }
            // The form starts the task in its constructor, and ShowDialog blocks until the form
            // closes; disposing afterwards releases the form's components.
            using (ExpHtmlForm expHtmlForm = new ExpHtmlForm(new ExportSmsToHtmlTask(owner, device, smsExportHtmlFolerInfors, exportFolder)))
            {
                return expHtmlForm.ShowDialog(owner);
            }
        }
        public ExpHtmlForm(TaskItem task)
        {
            // The controls must exist before any task event can write to lblTitle or pbProgress,
            // so this call comes before the handlers are attached.
            InitializeComponent();

            // The flag is set while the task runs and cleared in OnTaskCompleted.
            this.quitAskCancel = true;
            this.task = task;

            // Handlers are attached before Start so that no state, progress or completion event
            // raised by the task is missed.
            task.StateTextChanged += new TaskEventHandler(task_StateTextChanged);
            task.Completed += new TaskCompletedEventHandler(task_Completed);
            task.ProgressChanged += new ProgressChangedEventHandler(task_ProgressChanged);

            TaskManager.Instance.Tasks.Add(task);
            task.Start();
        }

        private void MediaOperationForm_Load(object sender, EventArgs e)
        {
            // A button with a DialogResult closes a modal form when clicked; setting None keeps
            // the dialog open so the click can be handled as a cancel request instead.
            this.btnCancel.DialogResult = DialogResult.None;
            this.lblTitle.Text = ML.GetText("INF_Exporting", "Exporting...");
        }

        private void task_StateTextChanged(object sender, TaskEventArgs e)
        {
            // The task raises its events from its own work, so each handler passes the update to
            // an On* method through SafeInvoke rather than touching controls directly.
            this.SafeInvoke(new TaskEventHandler(OnStateTextChanged), sender, e);
        }

        private void task_Completed(object sender, TaskCompletedEventArgs e)
        {
            this.SafeInvoke(new TaskCompletedEventHandler(OnTaskCompleted), sender, e);
        }

        private void task_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            this.SafeInvoke(new ProgressChangedEventHandler(OnTaskProgress), sender, e);
        }

        private void OnStateTextChanged(object sender, TaskEventArgs e)
        {
            this.lblTitle.Text = e.TaskItem.StateText;
        }

        /// <summary>
        /// Only a Finished task keeps the dialog open to show the result; any other completed state
        /// closes the form at once.
        /// </summary>
        private void OnTaskCompleted(object sender, TaskCompletedEventArgs e)
        {
            quitAskCancel = false;
            if (e.CompletedState == TaskState.Finished)
            {
                this.lblTitle.Text = ML.GetText("INF_ExportSuccess", "Export Successful!");
                // A finished task can still contain threads that threw during export; in that case
                // the success title set just above is replaced by the failure text.
                if (task is ExportSmsToHtmlTask && ((ExportSmsToHtmlTask)task).FailedCount > 0)
                {
                    this.lblTitle.Text = string.Format(ML.GetText("INF_ExportFailed", "Export Media Failed. {0}"), string.Empty);
                }
                this.btnCancel.Enabled = true;
                this.btnCancel.Text = ML.GetText("INF_OK", "OK");
                // Tag 1 on the button marks the dialog as done, so a later click closes it rather
                // than cancelling.
                this.btnCancel.Tag = 1;
                this.pbProgress.Value = this.pbProgress.Maximum;
                this.quitAskCancel = false;

                // ExportSmsToHtmlTask implements IExportToPC, so for this export the Open Folder
                // button always appears.
                if (task is IExportToPC)
                {
                    this.btnOpen.Visible = true;
                }

                // The task is removed from the manager here, after a successful finish.
                TaskManager.Instance.Tasks.Remove(task);
            }
            else
            {
                this.Close();
            }
        }

        private void OnTaskProgress(object sender, ProgressChangedEventArgs e)
        {
            // The percentage comes from OnExportProgressChanged, which only raises the value and
            // caps it at 100.
            this.pbProgress.Value = e.ProgressPercentage;
        }

        private void btnOpen_Click(object sender, EventArgs e)
        {
            if (task is IExportToPC)
            {
                // ExportFilePath is the export folder passed to the task; if it names an existing
                // file its directory is opened, otherwise the path itself is opened as a folder.
                var destPath = ((IExportToPC)task).ExportFilePath;
                if (File.Exists(destPath))
                {
                    Global.ExplorerFolder(Global.GetDirectoryName(destPath), false);
                }
                else
                {
                    Global.ExplorerFolder(destPath, false);
                }
            }

            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnOpen = new DORLAVIO.Ctrls.GButton();
            this.SuspendLayout();
            // lblProgress
            this.lblProgress.Visible = false;
            // btnOpen
            this.btnOpen.BackgroundSkin = "BlueButton";
            this.btnOpen.Location = new System.Drawing.Point(216, 60);
            this.btnOpen.Name = "btnOpen";
            this.btnOpen.Size = new System.Drawing.Size(95, 31);
            this.btnOpen.TabIndex = 2;
            this.btnOpen.Text = "Open Folder";
            this.btnOpen.Visible = false;
            this.btnOpen.Click += new System.EventHandler(this.btnOpen_Click);
            // ExpHtmlForm
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(419, 101);
            this.GControls.Add(this.btnOpen);
            this.Name = "ExpHtmlForm";
            this.Text = "Export";
            this.Load += new System.EventHandler(this.MediaOperationForm_Load);
            this.ResumeLayout(false);

        }

        #endregion
    }

    /// <summary>
    /// Per-thread export target: Folder is where the thread's HTML, images and attachments go, and
    /// IsCover true means any folder already there is deleted before the export.
    /// </summary>
    public struct SmsExportHtmlFolerInfor
    {
        public string Folder;
        public bool IsCover;

        public SmsExportHtmlFolerInfor(string folder, bool isCover)
        {
            Folder = folder;
            IsCover = isCover;
        }
    }

    /// <summary>
    /// Runs as a multi-step task; OnWork starts ExportNext, which handles one thread per call and
    /// calls itself until the enumerator runs out, so the call stack grows by one frame per
    /// exported thread.
    /// </summary>
    public class ExportSmsToHtmlTask : MultiStepTaskItem<ExportSmsToHtmlTask, ExportSmsTaskStep>, IExportToPC, IOperateMedia
    {
        /// <summary>
        /// Maps each thread to its target folder; the same dictionary supplies both the enumerator
        /// below and the folder lookups in ExportToHtml, so every lookup finds its key.
        /// </summary>
        private Dictionary<ISmsThread, SmsExportHtmlFolerInfor> exportHtmlFolerInforDic = new Dictionary<ISmsThread, SmsExportHtmlFolerInfor>();
        private IMobileDevice sourceDevice;
        /// <summary>
        /// Enumerator over the dictionary's keys, made once in the constructor; each ExportNext
        /// call advances it by one thread.
        /// </summary>
        private IEnumerator list;
        /// <summary>
        /// Total number of threads, used as the divisor in OnExportProgressChanged.
        /// </summary>
        private int exportCount;
        private string exportFolder;
        /// <summary>
        /// The message-load operation currently awaited, kept so Cancel can stop it.
        /// </summary>
        private IAsyncTask currentlyTask;
        /// <summary>
        /// Set to the current thread's folder; its last path segment becomes the page title.
        /// </summary>
        private string currentPath;

        /// <summary>
        /// Number of threads taken from the enumerator so far, counting skipped and failed ones;
        /// FinishedCount returns it.
        /// </summary>
        int index = 0;
        private int failedCount = 0;
        /// <summary>
        /// Last percentage reported, so progress events are raised only when the value rises.
        /// </summary>
        private int oldPercent = 0;
        private IWin32Window owner;

        /// <summary>
        /// export sms to html
        /// </summary>
        public ExportSmsToHtmlTask(IWin32Window owner, IMobileDevice sourDevice, ICollection exportHtmlFolerInforDic, string exportFolder)
            : base("SmsExport", "SmsExportToHtml")
        {
            this.owner = owner;
            sourceDevice = sourDevice;
            // The cast requires a Dictionary<ISmsThread, SmsExportHtmlFolerInfor>; ExportSmsToHtml
            // always passes one.
            this.exportHtmlFolerInforDic = (Dictionary<ISmsThread, SmsExportHtmlFolerInfor>)exportHtmlFolerInforDic;

            list = this.exportHtmlFolerInforDic.Keys.GetEnumerator();
            exportCount = this.exportHtmlFolerInforDic.Keys.Count;
            this.exportFolder = exportFolder;
        }

        protected override void OnWork(object args)
        {
            this.taskStep = ExportSmsTaskStep.Exporting;
            ExportNext();
        }

        private void ExportNext()
        {
            // Cancellation is checked before each thread; once cancelled, ExportNext returns
            // without reaching Complete.
            if (list != null && !IsCancelled)
            {
                if (list.MoveNext())
                {
                    index++;

                    ISmsThread smsThread = (ISmsThread)list.Current;
                    bool result = false;
                    // On Android the thread's items are used as they are; on other platforms they
                    // are loaded first unless their sync state is already Synced or
                    // LoadedAllItems.
                    if (sourceDevice.DeviceInfo.OSPlatform == MobilePlatformID.Android)
                    {
                        result = true;
                    }
                    else if (smsThread.Items.SyncState != SyncState.Synced && smsThread.Items.SyncState != SyncState.LoadedAllItems)
                    {
                        currentlyTask = smsThread.Items.Load(OnLoadSms, null);
                        // WaitDone blocks this worker until the load ends; a false result skips
                        // the export of this thread without adding to failedCount.
                        result = currentlyTask.WaitDone();
                    }
                    else
                    {
                        result = true;
                    }

                    if (result)
                    {
                        try
                        {
                            // Any exception from ExportToHtml, including folder, file or image
                            // errors, counts this thread as failed and is logged, and the export
                            // goes on with the next thread.
                            ExportToHtml(smsThread);
                            // The commit runs only after a thread was written without an
                            // exception.
                            RegisterHelper.Commit(RegisterHelper.GetCurrentKey("Information"), 1);
                        }
                        catch (Exception ex)
                        {
                            failedCount++;
                            Loger.Write(ex);
                        }
                    }

                    // Progress is reported after every thread, whether it was exported, skipped or
                    // failed.
                    OnExportProgressChanged(this, new ProgressChangedEventArgs(0, null));

                    ExportNext();
                }
                else
                {
                    // When the enumerator has no more threads the step is marked complete and
                    // Complete ends the task; with zero threads this happens on the first call,
                    // before any progress is computed.
                    taskStep = ExportSmsTaskStep.ExportCompleted;
                    Complete();
                }

            }
        }
        private void ExportToHtml(ISmsThread curThread)
        {
            SmsExportHtmlFolerInfor tempInfor;
            // The key is always present, so tempInfor.Folder is the folder chosen for this thread.
            exportHtmlFolerInforDic.TryGetValue(curThread, out tempInfor);
            string exportFolderPath = tempInfor.Folder;

            try
            {
                // Without IsCover, CreateDirectory keeps an existing folder and its files; with
                // IsCover the folder is removed recursively and made again empty. Errors here are
                // ignored, and a folder that could not be made shows up later when the template
                // copy fails.
                if (!tempInfor.IsCover)
                {
                    Directory.CreateDirectory(exportFolderPath);
                }
                else
                {
                    if (Directory.Exists(exportFolderPath))
                    {
                        Directory.Delete(exportFolderPath, true);
                    }
                    Directory.CreateDirectory(exportFolderPath);
                }
            }
            catch
            {

            }

            currentPath = exportFolderPath;
            //create HTML Folder
            // The program's folder, which is also where a test host loads the program from.
            string sourceDestDir = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Template");
            // The template is read from Template\SMS_HTML under the program folder; if CopyFolder
            // returns false nothing is written for this thread and no failure is counted.
            sourceDestDir = Path.Combine(sourceDestDir, "SMS_HTML");
            if (CopyFolder(sourceDestDir, exportFolderPath))
            {
                string strHtmlFile = System.IO.Path.Combine(exportFolderPath, "Messages.html");

                StringBuilder sb = null;
                // Messages.html from the copied template is read as UTF-8, with the byte order
                // mark deciding the encoding if there is one, and then its placeholders are
                // replaced in memory.
                using (FileStream isStream = new FileStream(strHtmlFile, FileMode.Open, FileAccess.ReadWrite))
                {
                    string htmlStr = string.Empty;
                    using (StreamReader sr = new StreamReader(isStream, Encoding.UTF8, true))
                    {
                        htmlStr = sr.ReadToEnd();
                    }

                    sb = new StringBuilder(htmlStr);
                    //replace the contact name
                    string contactStr = string.Empty;
                    StringBuilder sbContact = new StringBuilder(contactStr);

                    for (int i = 0; i < curThread.Names.Length; i++)
                    {
                        SmsContactName smsContactName = curThread.Names[i];
                        string name = string.Empty;
                        if (string.IsNullOrEmpty(smsContactName.ContactName))
                        {
                            // A participant without a contact name shows only the number; newlines
                            // inside a number become spaces. For name "Ann" and number "123" the
                            // other branch gives "<li>Ann&lt;123&gt;; </li>".
                            name = WebUtility.HtmlEncode(smsContactName.Number.Replace("\n", " ")) + ";";
                        }
                        else
                        {
                            name = WebUtility.HtmlEncode(smsContactName.ContactName) + "&lt;" + WebUtility.HtmlEncode(smsContactName.Number.Replace("\n", " ")) + "&gt;; ";
                        }

                        sbContact.AppendLine(string.Format("<li>{0}</li>", name));
                    }

                    string contentStr = string.Empty;
                    StringBuilder contentNamesSB = new StringBuilder(contactStr);

                    foreach (ISmsItem sms in curThread.Items)
                    {
                        contentNamesSB.AppendLine("<div class='clear'></div>");
                        // The date text comes from the item time's default ToString, so its format
                        // follows the current culture.
                        contentNamesSB.AppendLine(string.Format("<div class='date'>Dates:{0}</div>", sms.Time.ToString()));

                        //Get Sender Contact info and handle  HeadImages
                        IContact smsContact = GetSmsItemContactInfo(sms);
                        // The contact's full name is preferred, with the message number as
                        // fallback; characters invalid in file names become '_' because the same
                        // string names the head-image file that ExportAttachMsg looks for.
                        string contactName = (smsContact != null && !string.IsNullOrEmpty(smsContact.FullName)) ? smsContact.FullName : sms.Number;
                        contactName = PathUtils.ReplaceFileNameInvalidChars(contactName, '_');
                        if (smsContact != null && smsContact.PictureData != null)
                        {
                            Stream pictureStream = new MemoryStream(smsContact.PictureData);
                            string headImageFolder = Path.Combine(exportFolderPath, "style\\HeadImages");
                            if (!Directory.Exists(headImageFolder))
                            {
                                Directory.CreateDirectory(headImageFolder);
                            }

                            string curConactHeadFilePath = Path.Combine(headImageFolder, contactName + ".jpg");
                            // Each contact's picture is saved once per export folder; later
                            // messages from the same name reuse the JPEG already written.
                            if (!File.Exists(curConactHeadFilePath))
                            {
                                using (Image picImage = new Bitmap(pictureStream))
                                {
                                    picImage.Save(curConactHeadFilePath, System.Drawing.Imaging.ImageFormat.Jpeg);
                                }
                            }
                        }

                        // A message with attachments produces one block per attachment, separated
                        // by clear divs; a message without attachments produces a single block
                        // holding its body.
                        if (sms.Attachments.Count > 0)
                        {
                            for (int j = 0; j < sms.Attachments.Count; j++)
                            {
                                if (j > 0)
                                {
                                    contentNamesSB.AppendLine("<div class='clear'></div>");
                                }

                                ExportAttachMsg(exportFolderPath, contentNamesSB, sms, contactName, sms.Attachments[j]);
                            }
                        }
                        else
                        {
                            ExportAttachMsg(exportFolderPath, contentNamesSB, sms, contactName, null);
                        }
                    }

                    // The title is the last segment of the thread's folder path, HTML-encoded.
                    sb.Replace("#Title", WebUtility.HtmlEncode(Global.GetFileName(currentPath)));
                    sb.Replace("#ConversationWith", ML.GetText("INF_ConversationWith", "Conversation With"));
                    sb.Replace("#MessagesContent", ML.GetText("INF_MessagesContent", "Messages Content"));
                    sb.Replace("#ContactNames", sbContact.ToString().Trim());
                    // The message content is inserted last, so marker text that happens to appear
                    // inside message bodies is not rewritten by the earlier Replace calls.
                    sb.Replace("#ThreadItems", contentNamesSB.ToString().Trim());
                }

                // The file is opened a second time, after the reader has closed the first stream,
                // to write the filled page back as UTF-8.
                using (FileStream fsStream = new FileStream(strHtmlFile, FileMode.Open, FileAccess.ReadWrite))
                {
                    using (StreamWriter fs = new StreamWriter(fsStream, Encoding.UTF8))
                    {
                        fs.Write(sb.ToString());
                    }
                }
            }
        }

        private void ExportAttachMsg(string folerPath, StringBuilder contentNamesSB, ISmsItem sms, string contactName, IAttachment attach)
        {

            // Received messages are laid out under the 'other' class and sent ones under 'me'; the
            // two closing divs at the end of this method close the message div and this outer div.
            if (sms.SendState == SmsSendState.Received)
            {
                contentNamesSB.AppendLine("<div class='other'>");
                contentNamesSB.AppendLine("<p class='tit'>");
            }
            else
            {
                contentNamesSB.AppendLine("<div class='me'>");
            }

            string contactNameHtml = WebUtility.HtmlEncode(contactName);
            contentNamesSB.AppendLine(string.Format("<div class='user' title='{0}'>", contactNameHtml));
            // Only received messages show the sender's name and picture; the picture file is used
            // if ExportToHtml saved one under this name, otherwise the default logo is shown.
            if (sms.SendState == SmsSendState.Received)
            {
                if (!File.Exists(System.IO.Path.Combine(Path.Combine(folerPath, "style\\HeadImages"), contactName + ".jpg")))
                {
                    contentNamesSB.AppendLine("<div class='img'><img src='style/images/user-logo.jpg'/></div>");
                }
                else
                {
                    contentNamesSB.AppendLine(string.Format("<div class='img'><img src='Style/HeadImages/{0}.jpg' width='70' height='70'/></div>", contactNameHtml));
                }
                contentNamesSB.AppendLine(contactNameHtml);
            }
            else
            {
                contentNamesSB.AppendLine("<div class='img'><img src='style/images/user-logo.jpg'/></div>");
                contentNamesSB.AppendLine("Me");
            }
            contentNamesSB.AppendLine(" </div>");
            contentNamesSB.AppendLine("<div class='message'>");
            contentNamesSB.AppendLine("  <div class='tl'></div><div class='tr'></div><div class='bl'></div><div class='br'></div><div class='dot'></div>");
            // Messages whose SendState is FailedDelivery get an alert icon before their content.
            if (sms.SendState == SmsSendState.FailedDelivery)
            {
                contentNamesSB.AppendLine("   <div class='info'><img src='style/images/alert-icon.png' /></div>");
            }

            if (attach == null)
            {
                // The body is escaped by replacing only '<' and '>' so that text in the message
                // cannot open HTML tags in the page.
                StringBuilder sbPContent = new StringBuilder(sms.Body);
                sbPContent.Replace("<", "&lt;");
                sbPContent.Replace(">", "&gt;");
                contentNamesSB.AppendLine(string.Format(" <p>{0}</p>", sbPContent.ToString()));
            }
            else if (attach.MediaType == MediaType.Contact)
            {
                StringBuilder sbPContent = new StringBuilder(attach.Title);
                sbPContent.Replace("<", "&lt;");
                sbPContent.Replace(">", "&gt;");
                contentNamesSB.AppendLine(string.Format(" <p>{0}</p>", sbPContent.ToString()));
            }
            else
            {
                string attachFileRalatedPath = string.Empty;
                try
                {
                    // Everything from opening the attachment to writing its link is inside this
                    // try; any exception replaces the block with a placeholder image chosen by
                    // media type.
                    Stream attachSM = attach.Open(FileStreamAccess.Read, FileOptions.None);
                    string attachFileName = attach.FileName;
                    if (attach.MediaType == MediaType.Image)
                    {
                        string imagesFolder = System.IO.Path.Combine(folerPath, "Images");
                        if (!Directory.Exists(imagesFolder))
                        {
                            Directory.CreateDirectory(imagesFolder);
                        }
                        // The saved file takes the name returned by Global.GetNewFileName for the
                        // Images folder, and the link is built from that name.
                        string retAttachFileFullName = Global.GetNewFileName(System.IO.Path.Combine(imagesFolder, attachFileName), 1);
                        string retAttachFileName = Global.GetFileName(retAttachFileFullName);
                        SaveAttachFile(attachSM, retAttachFileName, imagesFolder);

                        //convert format HEIC to JPG
                        if (Path.GetExtension(retAttachFileFullName).ToLower().Contains("heic"))
                        {
                            string filePath = Path.Combine(Path.GetDirectoryName(retAttachFileFullName),
                                Path.GetFileNameWithoutExtension(retAttachFileFullName) + "_convert_heic.jpg");

                            bool result = HEIF.ConvertTo(retAttachFileFullName, filePath, ImageFormat.Jpeg);
                            if (result && File.Exists(filePath))
                            {
                                retAttachFileName = Path.GetFileName(filePath);
                            }
                        }

                        // The check is on the saved original file: if it is missing the page shows
                        // the missing-image icon, even when a converted JPEG was chosen above.
                        if (File.Exists(retAttachFileFullName))
                        {
                            attachFileRalatedPath = "Images//" + retAttachFileName;
                        }
                        else
                        {
                            attachFileRalatedPath = "style//images//NoImagFileImg.png";
                        }

                        string attachPathHtml = WebUtility.HtmlEncode(attachFileRalatedPath);
                        contentNamesSB.AppendLine(string.Format("<p><a href='{0}' class='gallery' rel='gallery'><img src='{1}' /></a></p>", attachPathHtml, attachPathHtml));
                    }
                    else
                    {
                        string attachmentFolder = System.IO.Path.Combine(folerPath, "Attachment");
                        if (!Directory.Exists(attachmentFolder))
                        {
                            Directory.CreateDirectory(attachmentFolder);
                        }
                        string retAttachFileFullName = Global.GetNewFileName(System.IO.Path.Combine(attachmentFolder, attachFileName), 1);
                        string retAttachFileName = Global.GetFileName(retAttachFileFullName);
                        // Apostrophes become '_' because the name is placed inside single-quoted
                        // href attributes below; the file is saved under this changed name.
                        retAttachFileName = retAttachFileName.Replace("'", "_");
                        SaveAttachFile(attachSM, retAttachFileName, attachmentFolder);

                        try
                        {
                            string thumbFile = System.IO.Path.Combine(Path.GetDirectoryName(retAttachFileFullName), Path.GetFileNameWithoutExtension(retAttachFileFullName) + "_thumb.jpg");
                            FileConsumer fileConsumer = new FileConsumer(thumbFile);
                            // A 50x50 thumbnail is requested into a _thumb.jpg file next to the
                            // attachment, and WaitDone blocks until the request ends; any error
                            // here is ignored and handled by the icon fallback below.
                            attach.GetThumbnail(fileConsumer, new System.Drawing.Size(50, 50), null, null).WaitDone();
                            if (File.Exists(thumbFile))
                            {
                                Image image = new Bitmap(thumbFile);
                                attachFileRalatedPath = "Attachment//" + Path.GetFileName(thumbFile);
                            }
                        }
                        catch
                        {
                        }

                        // With no thumbnail, a fixed icon stands in: video, audio and vCard
                        // attachments each get their own image and every other type gets the
                        // generic one.
                        if (string.IsNullOrEmpty(attachFileRalatedPath))
                        {
                            switch (attach.MediaType)
                            {
                                case MediaType.Video:
                                    attachFileRalatedPath = "style//images//VideoFileImg.png";
                                    break;
                                case MediaType.Audio:
                                    attachFileRalatedPath = "style//images//AudioFileImg.png";
                                    break;
                                case MediaType.VCard:
                                    attachFileRalatedPath = "style//images//VcfFileImg.png";
                                    break;
                                default:
                                    attachFileRalatedPath = "style//images//OthenFileImg.png";
                                    break;
                            }
                        }

                        contentNamesSB.AppendLine(string.Format("<p><img src='{0}' /></p>", WebUtility.HtmlEncode(attachFileRalatedPath)));
                        string attachNameHtml = WebUtility.HtmlEncode(retAttachFileName);
                        // The link targets the Attachment folder by the saved file name, which is
                        // HTML-encoded for both the href and the visible text.
                        contentNamesSB.AppendLine(string.Format("<div align='center' class='mt10'><a href='Attachment\\{0}'>{1}</a></div>", attachNameHtml, attachNameHtml));
                    }
                }
                catch (Exception)
                {
                    if (attach.MediaType == MediaType.Image)
                    {
                        attachFileRalatedPath = "style//images//NoImagFileImg.png";
                    }
                    else
                    {
                        attachFileRalatedPath = "style//images//NoFileImg.png";
                    }
                    contentNamesSB.AppendLine(string.Format("<p><img src='{0}' /></p>", attachFileRalatedPath, attachFileRalatedPath));
                }
            }

            contentNamesSB.AppendLine(" </div>");
            contentNamesSB.AppendLine(" </div>");
        }

        private void SaveAttachFile(Stream sm, string attachFileName, string imagesFolder)
        {
            // An existing file at the target path is kept and the stream is not copied.
            if (File.Exists(System.IO.Path.Combine(imagesFolder, attachFileName)))
            {
                return;
            }

            StreamHelper.CopyTo(sm, System.IO.Path.Combine(imagesFolder, attachFileName), 0x80000);
        }

        private IContact GetSmsItemContactInfo(ISmsItem sms)
        {
            if (!string.IsNullOrEmpty(sms.ContactId))
            {
                // ContactId must be a decimal integer; other text makes Convert.ToInt32 throw
                // FormatException, which reaches ExportNext and counts the whole thread as failed.
                int id = Convert.ToInt32(sms.ContactId);
                return sourceDevice.ContactManager.Contacts.Find(id);
            }

            return null;
        }

        private void OnLoadSms(object sender, SyncCompletedEventArgs e)
        {

        }

        /// <summary>
        /// State text changes are passed on to listeners except while the step is ScanFolder.
        /// </summary>
        protected override void OnStateTextChanged(TaskEventArgs e)
        {
            if (taskStep != ExportSmsTaskStep.ScanFolder)
            {
                base.OnStateTextChanged(e);
            }
        }

        public override void Cancel()
        {
            // After the base cancel, a message load still in progress is cancelled as well;
            // ExportNext then sees IsCancelled before taking the next thread.
            base.Cancel();

            if (currentlyTask != null && !currentlyTask.IsCompleted)
            {
                currentlyTask.Cancel();
            }
        }

        private void OnExportCompleted(object sender, SyncCompletedEventArgs e)
        {
            if (e.Result != SyncResult.Success)
            {
                saveStateText = string.Format(ML.GetText("INF_ExportFailed", "Export Media Failed. {0}"), e.ErrorText);
            }
        }

        private void OnExportProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // index already counts the thread just handled, so the first thread reports 0; with 4
            // threads the values after each thread are 0, 25, 50 and 75, and the form sets the bar
            // to its maximum on a finished task.
            int per = (index - 1) * 100 / exportCount;
            per = Math.Min(100, per);
            // A lower value is never reported, and an event is raised only when the percentage
            // changes.
            if (oldPercent > per)
            {
                per = oldPercent;
            }
            if (oldPercent != per)
            {
                oldPercent = per;
                this.OnProgressChanged(
                    new CancelableTaskProgressChangedEventArgs(oldPercent, null));
            }
        }

        /// <summary>
        /// Copies the files of sPath into dPath, overwriting files of the same name, and then
        /// copies each subfolder by calling itself.
        /// </summary>
        public bool CopyFolder(string sPath, string dPath)
        {
            bool iscopy = false;
            try
            {
                if (!Directory.Exists(dPath))
                {
                    Directory.CreateDirectory(dPath);
                }

                DirectoryInfo sDir = new DirectoryInfo(sPath);
                foreach (FileInfo sfile in sDir.GetFiles())
                {
                    sfile.CopyTo(Path.Combine(dPath, sfile.Name), true);
                }

                DirectoryInfo dDir = new DirectoryInfo(dPath);
                foreach (DirectoryInfo sDirect in sDir.GetDirectories())
                {
                    CopyFolder(sDirect.FullName, dPath + "//" + sDirect.Name);
                }
                iscopy = true;
            }
            catch (Exception e)
            {
                // Any exception, such as a missing source folder raising
                // DirectoryNotFoundException, is traced and turns the result into false, which
                // makes ExportToHtml skip the page for that thread.
                System.Diagnostics.Trace.WriteLine(e.ToString());
                iscopy = false;
            }
            return iscopy;
        }

        public IMobileDevice SourceDevice
        {
            get { return sourceDevice; }
        }

        public string ExportFilePath
        {
            // Returns the export folder given to the constructor, not a per-thread folder; the
            // form opens it from the Open Folder button.
            get { return exportFolder; }
        }

        public int FinishedCount
        {
            // Counts every thread taken so far, including skipped and failed ones.
            get { return index; }
        }

        public int FailedCount
        {
            // Counts only threads whose export threw an exception; the form shows the failure text
            // when it is above zero.
            get { return failedCount; }
        }
    }
}
