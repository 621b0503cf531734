using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Net.Mime;
using System.Threading.Tasks;
using System.Windows.Forms;

internal sealed class DownloadService
{
	public DownloadService()
	{
	}

	internal static ProgressListener GetListener()
	{
		return DownloadService.listener;
	}

	internal static void SetListener(ProgressListener value)
	{
		DownloadService.listener = value;
	}

	internal static ProgressReporter GetReporter()
	{
		return DownloadService.reporter;
	}

	internal static void SetReporter(ProgressReporter value)
	{
		DownloadService.reporter = value;
	}

	/// <summary>
	/// Returns the number of bytes written, may replace fileName from the Content-Disposition
	/// header, and deletes the file if cancelled.
	/// </summary>
	internal static int DownloadWithProgress(string url, string path, ref string fileName, Cookie cookie)
	{
		string statusPrefix = (AppSettings.GetLocale() == StringDecoder.Decode(-930675098)) ? StringDecoder.Decode(-930670791) : StringDecoder.Decode(-930671413);
		string cancelledPrefix = (AppSettings.GetLocale() == StringDecoder.Decode(-930675098)) ? StringDecoder.Decode(-930670823) : StringDecoder.Decode(-930670808);
		string statusSuffix = (AppSettings.GetLocale() == StringDecoder.Decode(-930675098)) ? StringDecoder.Decode(-930670726) : StringDecoder.Decode(-930670842);
		int percent = 0;
		if (DownloadService.GetReporter() != null)
		{
			DownloadService.GetReporter().SetStatusVisible(true);
		}
		// The reporter is used without a null check here, despite the check above it.
		DownloadService.GetReporter().ReportStatus(statusPrefix + string.Format(StringDecoder.Decode(-930670737) + percent + StringDecoder.Decode(-930670761), 0, DownloadService.GetReporter().TotalBytes, statusSuffix));
		DownloadService.GetReporter().SetCancelVisible(true);
		DownloadService.GetReporter().SetProgressVisible(true);
		DownloadService.GetReporter().IsDownloading = true;
		string directoryName = Path.GetDirectoryName(path);
		if (!Directory.Exists(directoryName))
		{
			Directory.CreateDirectory(directoryName);
		}
		int totalRead = 0;
		Stream responseStream = null;
		Stream fileStream = null;
		WebResponse webResponse = null;
		try
		{
			WebRequest webRequest = WebRequest.Create(url);
			if (cookie != null)
			{
				// A non-HTTP request gives null here, so the cookie can only be set for HTTP.
				HttpWebRequest httpWebRequest = webRequest as HttpWebRequest;
				httpWebRequest.CookieContainer = new CookieContainer();
				httpWebRequest.CookieContainer.Add(cookie);
			}
			if (webRequest != null)
			{
				webResponse = webRequest.GetResponse();
				if (webResponse != null)
				{
					responseStream = webResponse.GetResponseStream();
					string header = webResponse.Headers[StringDecoder.Decode(-930670771)];
					if (header != null)
					{
						fileName = new ContentDisposition(header).FileName;
					}
					fileStream = File.Create(path);
					byte[] buffer = new byte[1024];
					int read = 0;
					int chunkCount = 0;
					do
					{
						chunkCount++;
						try
						{
							// Cancellation interrupts both the pending read and the wait; read
							// then keeps its previous value.
							Task<int> readAsync = responseStream.ReadAsync(buffer, 0, buffer.Length, DownloadService.GetReporter().Token);
							readAsync.Wait(DownloadService.GetReporter().Token);
							read = readAsync.Result;
						}
						catch (OperationCanceledException)
						{
						}
						// Checked before writing, so a cancelled read never writes its data.
						if (DownloadService.GetReporter().Cancelled)
						{
							break;
						}
						fileStream.Write(buffer, 0, read);
						totalRead += read;
						if (DownloadService.GetReporter().Cancelled)
						{
							break;
						}
						// Status is refreshed about every 101 chunks of 1024 bytes; for example,
						// 51200 of 102400 bytes shows 50.
						if (chunkCount > 100)
						{
							chunkCount = 0;
							if (DownloadService.GetReporter() != null)
							{
								// With a total of zero bytes this divides by zero, and converting
								// the resulting double to int gives an undefined value.
								percent = (int)Math.Round((double)totalRead / (double)DownloadService.GetReporter().TotalBytes * 100.0);
								DownloadService.GetReporter().ReportStatus(statusPrefix + string.Format(StringDecoder.Decode(-930670737) + percent + StringDecoder.Decode(-930670761), totalRead, DownloadService.GetReporter().TotalBytes, statusSuffix));
								DownloadService.GetReporter().SetProgress(percent);
							}
						}
					} while (read > 0);

					if (!DownloadService.GetReporter().Cancelled)
					{
						percent = 100;
						DownloadService.GetReporter().ReportStatus(statusPrefix + string.Format(StringDecoder.Decode(-930670737) + percent + StringDecoder.Decode(-930670761), totalRead, DownloadService.GetReporter().TotalBytes, statusSuffix));
						DownloadService.GetReporter().SetProgress(100);
						DownloadService.GetReporter().IsDownloading = false;
					} else
					{
						percent = (int)Math.Round((double)totalRead / (double)DownloadService.GetReporter().TotalBytes * 100.0);
						DownloadService.GetReporter().ReportStatus(cancelledPrefix + string.Format(StringDecoder.Decode(-930670737) + percent + StringDecoder.Decode(-930670761), totalRead, DownloadService.GetReporter().TotalBytes, statusSuffix));
						DownloadService.GetReporter().IsDownloading = false;
					}
				}
			}
        } catch (WebException ex)
        {
            MessageBox.Show(Localizer.Localize(StringDecoder.Decode(-930673314)) + StringDecoder.Decode(-930674068) + ex.Message, AppSettings.GetWindowTitle());
            // The error is shown to the user and then rethrown, so the caller still sees it.
            throw;
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex.Message);
            throw;
        }
        finally
        {
            // Closed in reverse order of use; the partial file is removed only after its stream is
            // closed.
            if (webResponse != null)
            {
                webResponse.Close();
            }
            if (responseStream != null)
            {
                responseStream.Close();
            }
            if (fileStream != null)
            {
                fileStream.Close();
            }
            if (DownloadService.GetReporter().Cancelled)
            {
                File.Delete(path);
            }
        }
		// Hidden only on success, because an exception rethrown above skips this step.
		if (DownloadService.GetReporter() != null)
		{
			DownloadService.GetReporter().SetStatusVisible(false);
		}
		return totalRead;
	}

	internal static string GetRemoteFileName(string url)
	{
		string result = string.Empty;
		WebClient webClient = new WebClient();
		try
		{
			using (webClient.OpenRead(url))
			{
				// Only the header is needed; the body is opened and closed without being read.
				result = new ContentDisposition(webClient.ResponseHeaders[StringDecoder.Decode(-930670771)]).FileName;
			}
		}
		catch (WebException ex)
		{
			if (ex.Response != null)
			{
				using (WebResponse response = ex.Response)
				{
					using (var responseStream = response.GetResponseStream())
					{
						// An error response body becomes the exception message, so the server's
						// text reaches the caller.
						throw DownloadException.Create(new StreamReader(responseStream).ReadToEnd(), StringDecoder.Decode(-930670669), ex);
					}
				}
			}
			throw new Exception(StringDecoder.Decode(-930670630) + ex.Status.ToString() + StringDecoder.Decode(-930671071), ex);
		}
		return result;
	}

	internal static void DownloadFile(string url, string path, ref string fileName)
	{
		string directoryName = Path.GetDirectoryName(path);
		if (!Directory.Exists(directoryName))
		{
			Directory.CreateDirectory(directoryName);
		}
		WebClient webClient = new WebClient();
		try
		{
			using (Stream stream = webClient.OpenRead(url))
			{
				FileStream fileStream = new FileStream(path, FileMode.Create);
				try
				{
					string header = webClient.ResponseHeaders[StringDecoder.Decode(-930670771)];
					// Throws when the header is missing, after the target file has already been
					// created.
					fileName = new ContentDisposition(header).FileName;
					byte[] buffer = new byte[32768];
					// Thirty seconds without data ends the copy with an exception.
					stream.ReadTimeout = 30000;
					int read;
					while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
					{
						fileStream.Write(buffer, 0, read);
						if (DownloadService.GetListener() != null)
						{
							DownloadService.GetListener().Pump();
						}
					}
				}
				finally
				{
					if (fileStream != null)
					{
						fileStream.Dispose();
					}
				}
			}
		}
		catch (WebException ex)
		{
			if (ex.Response != null)
			{
				using (WebResponse response = ex.Response)
				{
					using (Stream responseStream = response.GetResponseStream())
					{
						throw DownloadException.Create(new StreamReader(responseStream).ReadToEnd(), StringDecoder.Decode(-930670966), ex);
					}
				}
			}
			throw new Exception(StringDecoder.Decode(-930670630) + ex.Status.ToString() + StringDecoder.Decode(-930671071), ex);
		}
	}

	/// <summary>
	/// Returns the first matching name=value pair, or null; the value may contain further '='
	/// characters.
	/// </summary>
	internal static Cookie ParseCookie(string name, string cookieString)
	{
		if (string.IsNullOrEmpty(cookieString.Trim()))
		{
			return null;
		}
		Cookie cookie = null;
		foreach (string part in cookieString.Split(new char[]
		{
			';'
		}))
		{
			string partName = part.Split(new char[]
			{
				'='
			})[0];
			if (partName.Trim() == name)
			{
				// Skips the name and its '=', so a part with no '=' throws here.
				string value = part.Substring(partName.Length + 1);
				cookie = new Cookie(partName.Trim(), value.Trim());
				break;
			}
		}
		return cookie;
	}

	internal static CookieContainer BuildCookieContainer(string url, string cookieString)
	{
		CookieContainer cookieContainer = new CookieContainer();
		foreach (string part in cookieString.Split(new char[]
		{
			';'
		}))
		{
			string partName = part.Split(new char[]
			{
				'='
			})[0].Trim();
			// A part with no '=' has IndexOf -1, so the whole part becomes the value.
			string value = part.Substring(part.IndexOf('=') + 1);
			cookieContainer.Add(new Uri(url), new Cookie(partName.Trim(), value.Trim()));
		}
		return cookieContainer;
	}

	/// <summary>
	/// Starts the download and returns at once; both handlers do nothing, so completion and errors
	/// go unreported.
	/// </summary>
	internal static void DownloadFileAsync(string url, string path)
	{
		string directoryName = Path.GetDirectoryName(path);
		if (!Directory.Exists(directoryName))
		{
			Directory.CreateDirectory(directoryName);
		}
		WebClient webClient = new WebClient();
		webClient.DownloadFileCompleted += new AsyncCompletedEventHandler(DownloadService.OnDownloadFileCompleted);
		webClient.DownloadProgressChanged += new DownloadProgressChangedEventHandler(DownloadService.OnDownloadProgressChanged);
		// An existing file is removed first so the new download starts from empty.
		if (File.Exists(path))
		{
			File.Delete(path);
		}
		webClient.DownloadFileAsync(new Uri(url), path);
	}

	private static void OnDownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
	{
	}

	private static void OnDownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
	{
	}

	private static ProgressListener listener;

	private static ProgressReporter reporter;
}
