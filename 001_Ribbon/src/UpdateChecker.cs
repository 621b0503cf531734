/*
 * Checks whether a newer release exists. StartDownload fetches a descriptor file on a worker
 * thread with WebClient, and the completion handler parses the file's tagged lines into
 * ReleaseInfo, deletes the file and calls AnalyzeUpdates. AnalyzeUpdates compares the release
 * version with the registry's stored version when the user started the check, or with the pending
 * version when the check runs silently. It then shows a message form that can open the update form
 * or record the release as pending. StartDownload overwrites downloadJob and newThread, which the
 * completion handler of an earlier run still reads.
 */
#region Namespaces
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows.Forms;
#endregion
internal sealed class UpdateChecker
{
  
    #region Members
    /// <summary>
    /// StartDownload copies this form into each DownloadJob as its owner, so set it before calling
    /// StartDownload.
    /// </summary>
    internal Form MainForm;
    private WebClient webClient;
    internal bool isDownloadAborted;
    internal bool isUpdateAvailable;
    private Thread newThread;
    /// <summary>
    /// The slots line up with UpdateTags by index, and only the first seven are filled. The array
    /// is not cleared between parses, so a tag missing from a later file keeps its earlier value.
    /// </summary>
    private string[] tagValues = new string[100];
    private bool wasUserInteraction;
    /// <summary>
    /// lastBytes and totalBytes hold the previous and latest byte counts from progress events.
    /// StartDownload sets lastBytes to -1.
    /// </summary>
    private long lastBytes;
    private long totalBytes;
    private UpdateChecker.DownloadJob downloadJob = default(UpdateChecker.DownloadJob);
    private UpdateChecker.ReleaseInfo releaseData = default(UpdateChecker.ReleaseInfo);
    /// <summary>
    /// The order matters. ProcessVersionFile stores each value at its tag's index, then reads index
    /// 0 as title, 1 as notes, 2 as status, 3 as version, 4 as release date, 5 as download URL and
    /// 6 as help URL.
    /// </summary>
    private string[] UpdateTags = new string[] {
        "AppName: ",
        "ReleaseInfo: ",
        "StatusID: ",
        "TrustedVer: ",
        "ActiveVer: ",
        "DownloadURL: ",
        "HelpURL: "
    };
    #endregion

    #region Constructor
    public UpdateChecker()
    {
    }
    #endregion

    #region Methods

    //*********************************************************************

    internal void StartDownload(string uri, string destination, bool showUserInteraction)
    {
        // The same flag lands in downloadJob.userInteraction; in AnalyzeUpdates the "no update"
        // message shows only when it is true.
        this.wasUserInteraction = showUserInteraction;
        this.newThread = new Thread(new ThreadStart(this.InitiateDownload));
        this.newThread.Name = "AUComm";

        this.downloadJob = default(UpdateChecker.DownloadJob);
        // new Uri throws on a malformed address before the thread starts.
        this.downloadJob.SourceUrl = new Uri(uri);
        this.downloadJob.TargetPath = destination;
        this.downloadJob.userInteraction = showUserInteraction;
        this.downloadJob.owner = this.MainForm;

        this.lastBytes = -1L;
        // The worker only starts the asynchronous download, and the results arrive through
        // DownloadComplete.
        this.newThread.Start();
    }

    //*********************************************************************

    private void AnalyzeUpdates()
    {
        if (this.GarbeLioTrustV())
        {
            Version storedVersion = FileUtilities.ParseVersion(RegistrySettings.GetStoredVersion());
            Version releaseVersion = FileUtilities.ParseVersion(this.releaseData.version);

            MessageForm messageForm = new MessageForm(UpdateState.GetProductTitle());
            messageForm.BringToFront();
            messageForm.TopMost = true;
            if (this.wasUserInteraction)
                messageForm.SetShowOption(false);

            // The message is built from decoded strings, with one marker replaced by line breaks,
            // and the stored and release versions are added after it.
            string text = StringDecoder.DecodeString(-1368689809).Replace(StringDecoder.DecodeString(-1368687701), Environment.NewLine);
            text = string.Concat(new string[] { text, Environment.NewLine, Environment.NewLine, StringDecoder.DecodeString(-1368692707), storedVersion.ToString(), Environment.NewLine, StringDecoder.DecodeString(-1368692614), releaseVersion.ToString() });
            messageForm.SetMessage(text);
            // The update form opens only when the dialog returns OK. The checkbox is read
            // afterwards either way.
            if (messageForm.ShowDialog() == DialogResult.OK)
            {
                UpdateForm updateForm = new UpdateForm(UpdateState.GetProductName(), StringDecoder.DecodeString(-1368692317));
                updateForm.ShowDialog();
            }                
            // Ticking the option stores this release as pending. Silent checks prompt only for
            // releases newer than the pending one, so this release is not offered again unless the
            // user asks.
            if (messageForm.optionCheckBox.Checked)
            {
                RegistrySettings.SetPendingVersion(this.releaseData.version);
                return;
            }
        }
        else if (this.downloadJob.userInteraction)
        {
            MessageForm2 noUpdatesRequiredForm = new MessageForm2();
            // -911 is the status set for an empty downloaded file or a failed download, so it gets
            // its own message.
            if (this.releaseData.statusCode == -911)
                noUpdatesRequiredForm.MessageLabel.Text = StringDecoder.DecodeString(-1368691508);
            else
                noUpdatesRequiredForm.MessageLabel.Text = StringDecoder.DecodeString(-1368691595);
            noUpdatesRequiredForm.ShowDialog();
        }
    }

    //**********************************************************************

    private void DeleteExistingTempFiles()
    {
        try
        {
            // Files that cannot be deleted are skipped. The non-recursive directory delete then
            // throws if anything remains, and the outer catch swallows that.
            string directoryPath = Path.Combine(Path.GetTempPath(), StringDecoder.DecodeString(-1368692306));
            if (Directory.Exists(directoryPath))
            {
                DirectoryInfo di = new DirectoryInfo(directoryPath);
                System.IO.FileInfo[] files = di.GetFiles();
                foreach (System.IO.FileInfo fi in files)
                {
                    try
                    {
                        File.Delete(fi.FullName);
                    }
                    catch (Exception)
                    {
                        // just in case if one of the files is locked and can't be deleted.
                    }
                }
                di.Delete();
            }
        }
        catch
        {
        }
    }

    //**********************************************************************

    private void CloseTopLevelForm(Form owner)
    {
        // This follows the Owner chain upward and closes only the topmost form. For example, form
        // C owned by B owned by A closes A.
        if (owner.Owner != null) 
        {
            this.CloseTopLevelForm(owner.Owner);
            return; 
        }
        owner.Close(); 
    }

    //********************************************************************

    private void InitiateDownload()
    {
        this.webClient = new WebClient();
        this.isDownloadAborted = false;
        this.webClient.DownloadFileCompleted += new AsyncCompletedEventHandler(this.DownloadComplete);
        this.webClient.DownloadProgressChanged += new DownloadProgressChangedEventHandler(this.ProgressUpdate);

        // Deleting any old file first means ProcessVersionFile reads only what this download
        // wrote.
        FileInfo existingAppFile = new FileInfo(this.downloadJob.TargetPath);
        try
        {
            if (existingAppFile.Exists)
                existingAppFile.Delete();
            this.webClient.DownloadFileAsync(this.downloadJob.SourceUrl, this.downloadJob.TargetPath);
        }
        catch (Exception ex)
        {
            // If the delete or the start of the download throws, no completion event follows, so
            // AnalyzeUpdates does not run for this check.
            MessageBox.Show(StringDecoder.DecodeString(-1368692293) + ex.Message);
        }
    }

    //************************************************************************

    private void ProgressUpdate(object sender, DownloadProgressChangedEventArgs e)
    {
        this.lastBytes = this.totalBytes;
        this.totalBytes = e.BytesReceived;
    }

    //***********************************************************************

    private void DownloadComplete(object sender, AsyncCompletedEventArgs e)
    {
        this.newThread.Abort();
        // A new WebClient is created for each run, so this one is disposed once its download has
        // finished.
        this.webClient.Dispose();
        Thread.Sleep(10);
        // A failed or cancelled download leaves no release data, whatever file it left behind.
        if (e.Error == null && !e.Cancelled)
            this.ProcessVersionFile();
        else
        {
            this.releaseData = default(UpdateChecker.ReleaseInfo);
            this.releaseData.statusCode = -911;
            this.releaseData.version = string.Empty;
        }
        Thread.Sleep(10);
        // The descriptor is removed before the analysis, whatever the outcome.
        if (File.Exists(this.downloadJob.TargetPath))
            File.Delete(this.downloadJob.TargetPath);
        this.AnalyzeUpdates();
    }

    //***********************************************************************

    private void ProcessVersionFile()
    {
        try
        {
            string[] delims = new string[] { StringDecoder.DecodeString(-1368687692) };
            FileInfo downloadedFile = new FileInfo(this.downloadJob.TargetPath);
            // An empty file is treated like a failed download and gets status -911.
            if (downloadedFile.Length > 0)
            {
                StreamReader sr = new StreamReader(this.downloadJob.TargetPath);
                string text = sr.ReadToEnd();
                sr.Close();
                // One line-break form is replaced by the delimiter before splitting, and empty
                // lines are dropped.
                string[] sa = text.Replace(StringDecoder.DecodeString(-1368689402), StringDecoder.DecodeString(-1368687692)).Split(delims, StringSplitOptions.RemoveEmptyEntries);
                this.releaseData = default(UpdateChecker.ReleaseInfo);
                int strPos = 0;
                foreach (string st in sa)
                {
                    strPos = 0;
                    foreach (string s in this.UpdateTags)
                    {
                        // A line matches a tag only when it starts with that tag, and the first
                        // matching tag wins. The value is everything after the first separator,
                        // and empty values are ignored.
                        if (st.IndexOf(s) == 0)
                        {
                            string item = st.Substring(st.IndexOf(StringDecoder.DecodeString(-1368689378)) + 1, (st.Length - st.IndexOf(StringDecoder.DecodeString(-1368689378))) - 1);
                            if (item.Length > 0)
                                this.tagValues[strPos] = item;
                            break;
                        }
                        strPos++;
                    }
                }
                strPos = 0;
                if (this.tagValues[strPos] != null)
                    this.releaseData.title = this.tagValues[strPos];
                strPos++;
                if (this.tagValues[strPos] != null)
                    this.releaseData.notes = this.tagValues[strPos];
                strPos++;
                if (this.tagValues[strPos] != null)
                    this.releaseData.statusCode = Convert.ToInt32(this.tagValues[strPos]);
                strPos++;
                if (this.tagValues[strPos] != null)
                    this.releaseData.version = this.tagValues[strPos];
                else
                    this.releaseData.version = string.Empty;
                strPos++;
                if (this.tagValues[strPos] != null)
                {
                    string tempTime = this.tagValues[strPos];
                    // Separators go in at index 4 and then index 7, and the second index counts
                    // the first insertion. A value too short for either index throws, and the
                    // catch swallows it.
                    tempTime = tempTime.Insert(4, StringDecoder.DecodeString(-1368687730));
                    tempTime = tempTime.Insert(7, StringDecoder.DecodeString(-1368687730));
                    this.releaseData.releaseDate = Convert.ToDateTime(tempTime);
                }
                strPos++;
                if (this.tagValues[strPos] != null)
                    this.releaseData.downloadUrl = new Uri(this.tagValues[strPos]);
                strPos++;
                if (this.tagValues[strPos] != null)
                    this.releaseData.infoUrl = new Uri(this.tagValues[strPos]);
                strPos++;
                // This runs last, so when no ReleaseInfo value was found, the null notes throw
                // here only after every other field is set.
                this.releaseData.notes = this.releaseData.notes.Replace(StringDecoder.DecodeString(-1368687701), StringDecoder.DecodeString(-1368687692));
            }
            else
            {
                this.releaseData = default(UpdateChecker.ReleaseInfo);
                this.releaseData.statusCode = -911;
                this.releaseData.version = string.Empty;
            }
        }
        catch
        {
        }
    }

    //*****************************************************************

    private bool GarbeLioTrustV()
    {
        // No version means no update, which also covers the -911 status.
        if (string.IsNullOrWhiteSpace(this.releaseData.version))
        {
            return false;
        }      

        string storedVer = RegistrySettings.GetStoredVersion();
        string pendingVer = RegistrySettings.GetPendingVersion();

        try
        {
            Version storedVersion = FileUtilities.ParseVersion(storedVer);
            Version pendingVersion = FileUtilities.ParseVersion(pendingVer);
            Version releaseVersion = FileUtilities.ParseVersion(this.releaseData.version);

            // Take stored 1.2, pending 1.3 and release 1.3: a user check returns true and a silent
            // check returns false. A release of 1.4 returns true for both.
            if (this.wasUserInteraction)
            {
                return releaseVersion.CompareTo(storedVersion) > 0;
            }
            else
            {
                return releaseVersion.CompareTo(pendingVersion) > 0;
            }
        }
        catch (Exception)
        {
            // An exception from parsing any of the three strings counts as no update.
            return false;
        }
    }

    //*********************************************************************
    #endregion

    #region Inner Types

    private struct DownloadJob
    {
        internal Uri SourceUrl;
        internal string TargetPath;
        internal bool userInteraction;
        internal Form owner;
    }

    /// <summary>
    /// This is a value type, so default() clears every field. DownloadComplete and
    /// ProcessVersionFile use that to drop earlier data before filling it in.
    /// </summary>
    private struct ReleaseInfo
    {
        internal string title;
        internal string notes;
        /// <summary>
        /// The status is -911 for an empty or failed download. Otherwise it holds the parsed
        /// StatusID value, or zero when that tag is absent.
        /// </summary>
        internal int statusCode;
        internal string version;
        internal DateTime releaseDate;
        internal Uri downloadUrl;
        internal Uri infoUrl;
    }
    #endregion
}
