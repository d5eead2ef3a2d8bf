/*
 * Coroutines run on the World behaviour for downloads and for waiting on conditions. UpdateData
 * walks a list of pack files and skips those that TryLoadPackEntry accepts. For each other file it
 * starts LoadByLink, then polls the link's Priority until it leaves begin, retrying load errors.
 * LoadByLink fetches one file with WWW, checks .pak data with BundleArch.CheckPack, saves it,
 * calls back and advances the shared progress bar. LoadAssetBundle uses World.ResourceLists as a
 * waiting list keyed by name, so later requests for a name already downloading queue up and get
 * the first download's result through their callbacks.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public partial class World : MonoBehaviour
{
	private IEnumerator LoadByLink(WrapLinkData link)
	{
		if(World.UseDebugLog)Debug.LogWarning("===================================================== LoadByLink " + link.LinkName);

		// UpdateData polls this field, and both branches below move it off begin (to loaded or
		// load_error), which ends that wait.
		link.Priority = SaveLoadStatus.begin;

		string cachePath = Path.GetExtension(link.LinkName);

		bool isTextFile = (cachePath == ".txt");

		bool downloadStarted = link.LinkName.Contains("list_bundles");
		
		// Only ".pak" files whose name lacks "list_bundles" are validated with CheckPack after
		// download.
		bool fileExists = (cachePath == ".pak" && downloadStarted == false);
		bool downloadFinished = (cachePath == ".u3d" && downloadStarted == false);

		int retryCount = 0;
		int.TryParse(link.Data.TimeString, out retryCount);

		// The request URL is link.Data.Label with LinkName appended.
		WWW download = new WWW(link.Data.Label + link.LinkName);

		yield return download;
		
		if(download.error == null)
		{
			link.Priority = SaveLoadStatus.loaded;

			if(fileExists == true)
			{
				MemoryStream dataStream = null;

				try
				{
					dataStream = new MemoryStream(download.bytes);

					// A failed check clears the cache and marks load_error, so the save step below
					// is skipped and UpdateData counts it as a failed try.
					if(BundleArch.CheckPack(dataStream)==false)
					{
						Caching.CleanCache();

						link.Priority = SaveLoadStatus.load_error;

						if(download != null)
						{
							download.Dispose();
							download = null;
						}
					}
				}
				catch(Exception exception)
				{
					// An exception during the check also marks load_error; the stream is released
					// in finally either way.
					link.Priority = SaveLoadStatus.load_error;

					ErrorReportException.SentFormattedMSG("Error CheckPack  ? " + exception.Message, string.Empty);
				}
				finally
				{
					if(dataStream!=null)
						dataStream.Dispose();

					dataStream = null;
				}

			}

			// Priority may have been lowered to load_error by the pack check, so only files that
			// passed it, or needed none, are saved.
			if(link.Priority == SaveLoadStatus.loaded)
			{
				// The bytes are written before the download is disposed, because they are read
				// from it.
				SavePackFile(link, download.bytes);

				download.Dispose();
				download = null;

				if(link.Callback != null)
				{
					link.Callback(link, null);
				}

				link.Data.ProgressBar.SetValue(link.Data.ProgressBar.Value+1);
				
				FileInfo cacheFile = new FileInfo(link.PackPath + "/" + link.LinkName);
				// Weight grows by the saved file's size in MB, read back from disk; a
				// 2,621,440-byte file adds 2.5.
				link.Data.Weight += cacheFile.Length/(1024f*1024f);
				// Offset holds the total MB that UpdateData set; zero clears the text, otherwise
				// it reads truncated Weight over Offset, e.g. "2/40 Mb".
				if(link.Data.Offset==0)
				{
					link.Data.ProgressBar.SetCustomText(string.Empty);
				}
				else
				{
					link.Data.ProgressBar.SetCustomText(((int)link.Data.Weight).ToString() + "/"+ link.Data.Offset.ToString() + " Mb");
				}
			}

			yield return new WaitForSeconds(0.05f);
		}
		else
		{
			Caching.CleanCache();

			link.Priority = SaveLoadStatus.load_error;
		}

		// On the success path download is already null here; this releases it after an error or a
		// failed check.
		if(download != null)
		{
			download.Dispose();
			download = null;
		}

		yield return 0;
	}

	private IEnumerator LoadFileFromServer(object source)
	{
		WrapAssignDelegate assignDelegate = (WrapAssignDelegate)source;
		// m_Params must hold the URL string on entry; on success it is replaced by the FileSaver
		// built from the response.
		string url = (string)assignDelegate.m_Params;

		// Each failure decrements retries, so the error dialog is first considered on the fourth
		// consecutive failure, when retries reaches -1.
		int retries = 3;
				
		WWW request = null;
		FileSaver loadedFile = null;
		bool retry = true;
		bool dialogShown = false;
		
		while(retry == true)
		{
			request = new WWW(url);
			
			yield return request;
			
			if( request.error != null )
			{
				string error = request.error;
				retries--;
				
				request.Dispose();
				request = null;
				
				if(retries<0)
				{
					// The dialog is raised only if no window with id 9999 is open, so repeated
					// failures do not stack dialogs.
					if( DialogManager.GetDialogWnd(9999)==null)
					{
						dialogShown = true;
						
						ErrorReportException.SentFormattedMSG("Error : Load file from server " + url + " " + error, "LoadFileFromServer");
						
						string title = string.Empty;
						string message = string.Empty;
						title = Locale.GetText(1174);
						if(title == string.Empty)title = "Internet problem";
						
						message = Locale.GetText(1175);
						if(message == string.Empty)message = "There was a problem with your internet connection. Please check your settings. This is online game and it requires a permanent internet connection.";
						
						ServerHandler.ShowErrorDialog(title, message, false);
					}
					
					// Once a dialog has been shown and window 9999 is no longer open, the counter
					// returns to 3; the loop keeps retrying until a request succeeds.
					if( DialogManager.GetDialogWnd(9999)==null && dialogShown == true)
					{
						retries = 3;
					}
				}
			}
			else
			{
				retry = false;
			}
		}
		
		// The failure path nulls request, so a non-null request here means the last attempt
		// succeeded.
		if(request != null)
		{
			loadedFile = new FileSaver(request.bytes);
			
			loadedFile.StatusText = url;
			
			assignDelegate.m_Params = loadedFile;
			
			request.Dispose();
		}
		
		request = null;

		if(assignDelegate!=null && assignDelegate.Callback != null){

			// The callback receives the delegate, carrying the FileSaver in m_Params, on success
			// and null otherwise.
			if(loadedFile != null)
				assignDelegate.Callback(null, assignDelegate);
			else 
				assignDelegate.Callback(null, null);
		}

		yield return 0;
	}
	
	private IEnumerator LoadLocaleByLink(object source)
	{
		string url = (string)source;

		WWW request = new WWW(url);
		
		yield return request;
		
		if(request.error == null)
		{
			Dictionary<int,string> locale = new Dictionary<int, string>();
			// The downloaded text is parsed into a fresh dictionary, passed to
			// Locale.UpdateLocales, and then UpdateLocale runs; on error only a log entry is
			// written.
			Locale.InitLocaleWeb(request.text, locale);
			
			Locale.UpdateLocales(locale);
			UpdateLocale();
		}
		else Debug.LogError(" LoadLocaleByLink error ------------------------   " + request.error + " " + url);
		
		request.Dispose();
		
		yield return 0;
	}

	public IEnumerator LoadPageProfile()
	{
		string streamingPath = string.Empty;

		streamingPath = Application.streamingAssetsPath;

		// The screen bundle is read from streaming assets into assetBundle; if that fails the
		// cache is cleared and startup continues without it.
		if(World.ShouldUseEditorProofs() == false)
		{
			WWW request = new WWW(streamingPath + "/" + GetScreenBundleName());
			yield return request;

			if(request.error == null)
			{
				assetBundle = request.assetBundle;
			}
			else 
			{
				Debug.LogError(" ERROR LOAD PAGEPROFF" + request.error);
				Caching.CleanCache();
			}

			request.Dispose();
		}

		UIBaseLabel.GameFont = m_Font;

		GameObject menuObject = null;
		// A HUD is created only when none exists, and is hidden before the init screen is shown.
		if(World.Instance.Hud == null)
			menuObject = World.CreateHud();

		World.Instance.Hud.ApplyHudState(ViewVisibilityMode.hide);

		World.ShowScreenWithData(EScreenID.init, new ScreenSaveData(EScreenID.init));

		CheckClonedApps();

		yield return 0;
	}

	private static IEnumerator MoneyChange(object source)
	{
		if(source != null && source is CurrencyPrice)
		{
			CurrencyPrice target = (CurrencyPrice)source;
			target.Target = ProcessState.process;

			// step runs from 1 to 9 and the loop stops once step exceeds |Quantity|. With Quantity
			// 3 it waits three times before Done; with 0 it breaks at once; at most nine waits
			// occur.
			int step = 1;
			int direction = target.Quantity >= 0 ? 1 : -1;

			while(step < 10)
			{
				int delta = direction * step;
				if(Mathf.Abs(delta) > Mathf.Abs(target.Quantity))
					break;

				step++;
				yield return new WaitForSeconds(0.01f);
			}

			target.Target = ProcessState.Done;
		}

		yield return 0;
	}

	private IEnumerator NewsEx(MessageDialog window)
	{
		// Waits until the HUD is visible or IsFromInfoBoard() returns true, checking once a second.
		while(IsHudVisible == false && window.IsFromInfoBoard() == false)
		{
			yield return new WaitForSeconds(1.0f);
		}

		if(window != null)
			window.Show();

		yield return 0;
	}

	private IEnumerator LoadAssetBundle(object source)
	{
		WWW request = null;
		FieldWrapInfo entry = (FieldWrapInfo)source;

		// Cache expiration delay is set to zero on every call.
		Caching.expirationDelay = 0;

		// If the name is already registered, another download of it is running, so this entry is
		// locked, queued, and served by that download's waiting loop. Otherwise an empty list
		// registers this download.
		if(entry.IsReady == false)
		{
			if(World.ResourceLists.ContainsKey(entry.name))
			{
				entry.IsLocked = true;
				World.ResourceLists[entry.name].Add(entry);

				yield return 0;
			}
			else
			{
				World.ResourceLists.Add(entry.name, new List<FieldWrapInfo>());
			}
		}

		if(entry.IsLocked == false)
		{
			// KeyName is used as the request URL.
			request = new WWW(entry.KeyName);

			if(request != null)
			{
				if(request.error != null)
					ErrorReportException.SentFormattedMSG("Error: m_query.error != null 0 ******************" + request.error, string.Empty);

				yield return request;

				if(request.isDone)
				{
					if(request.error == null)
					{
						if(entry.IsVisible)
						{
							// Visible entries load the download as an image into their existing
							// Texture2D and release their waiting-list key.
							request.LoadImageIntoTexture((Texture2D)entry.TargetObject);
							World.ResourceLists.Remove(entry.name);
						}
						else if(request.assetBundle != null && request.assetBundle.mainAsset != null)
						{
							// GameObject main assets are instantiated unless they carry a
							// UIBaseAtlas, in which case the prefab itself is used. Unload(false)
							// drops the bundle but keeps objects already loaded from it.
							if(request.assetBundle.mainAsset.GetType() == typeof(GameObject))
							{
								GameObject prefabObject = (GameObject)request.assetBundle.mainAsset;

								if(prefabObject.GetComponent<UIBaseAtlas>() == null)
								{
									entry.TargetObject = UnityEngine.Object.Instantiate(prefabObject);
									request.assetBundle.Unload(false);
								}
								else
								{
									entry.TargetObject = prefabObject;
									request.assetBundle.Unload(false);
								}

								// The object takes entry.name, and the waiting list is then looked
								// up under its lowercased name.
								entry.TargetObject.name = entry.name;

								if(entry.Assigner != null && entry.Assigner.Callback != null)
									entry.Assigner.Callback(entry.TargetObject, entry.Assigner);

								// Every queued entry receives the same object and its own
								// callback, and the key is removed so later requests download
								// again.
								if(World.ResourceLists.ContainsKey(entry.TargetObject.name.ToLower()))
								{
									List<FieldWrapInfo> waiting = World.ResourceLists[entry.TargetObject.name.ToLower()];

									for(int index = 0; index < waiting.Count; index++)
									{
										waiting[index].TargetObject = entry.TargetObject;

										if(waiting[index].Assigner != null && waiting[index].Assigner.Callback != null)
											waiting[index].Assigner.Callback(entry.TargetObject, waiting[index].Assigner);
									}

									World.ResourceLists.Remove(entry.TargetObject.name.ToLower());
								}
							}
							else
							{
								// Other asset types are loaded by the main asset's name and handed
								// to ResourceHandler.CacheObject before the bundle is unloaded.
								UnityEngine.Object asset = request.assetBundle.Load(request.assetBundle.mainAsset.name);

								if(asset == null)
									ErrorReportException.SentFormattedMSG("obj==null : " + request.assetBundle.mainAsset.name, StackTraceUtility.ExtractStackTrace());

								ResourceHandler.CacheObject(asset);
								request.assetBundle.Unload(false);

								if(entry.Assigner != null && entry.Assigner.Callback != null)
									entry.Assigner.Callback(asset, entry.Assigner);

								// If loading returned null, the waiting list is looked up by
								// entry.name instead of the asset's name.
								string assetKey = (asset != null) ? asset.name.ToLower() : entry.name;

								if(World.ResourceLists.ContainsKey(assetKey))
								{
									List<FieldWrapInfo> waitingList = World.ResourceLists[assetKey];

									for(int waitIndex = 0; waitIndex < waitingList.Count; waitIndex++)
									{
										waitingList[waitIndex].TargetObject = asset;

										if(waitingList[waitIndex].Assigner != null && waitingList[waitIndex].Assigner.Callback != null)
											waitingList[waitIndex].Assigner.Callback(asset, waitingList[waitIndex].Assigner);
									}

									World.ResourceLists.Remove(assetKey);
								}
							}
						}
					}
					else
					{
						// On download failure every queued entry's callback receives null and the
						// key is removed.
						if(World.ResourceLists.ContainsKey(entry.name))
						{
							List<FieldWrapInfo> failedList = World.ResourceLists[entry.name];
							World.ResourceLists.Remove(entry.name);

							for(int failIndex = 0; failIndex < failedList.Count; failIndex++)
							{
								if(failedList[failIndex].Assigner != null && failedList[failIndex].Assigner.Callback != null)
									failedList[failIndex].Assigner.Callback(null, failedList[failIndex].Assigner);
							}
						}

						bool isBlocked = true;
						// The notice is shown only when IsExternalStorageAvailable is true and
						// IsExternalStorageMounted is false, and the coroutine then ends early.
						isBlocked = World.IsExternalStorageMounted();

						if(World.IsExternalStorageAvailable() && !isBlocked)
						{
							WrapWndParams dialogParams = new WrapWndParams();

							dialogParams.NoticeId = "ib_notice";
							dialogParams.Caption = Locale.GetText(1452);
							dialogParams.text = Locale.GetText(1453);
							dialogParams.sound = EDialogSound.ui_negative;

							DialogManager.ShowDialogWindowNGUI(dialogParams);

							entry = null;
							request.Dispose();
							request = null;

							yield break;
						}

						// When no notice is shown, the file named by GetTimeFileName() is deleted from the
						// cache directory.
						string cachePath = ResourcesProc.GetCachedDirectory() + "/" + ResourcesProc.GetTimeFileName();
						if(File.Exists(cachePath))
							File.Delete(cachePath);
					}
				}

				entry = null;
				request.Dispose();
				request = null;
			}
		}

		yield return 0;
	}

	private static IEnumerator WaitForObject(object source)
	{
		WrapAssignDelegate assignDelegate = (WrapAssignDelegate)source;
		GameObject found = null;

		// Polls every 0.05 s for the object named by PanelNames.bln(); the loop ends only when it
		// is found.
		while(found == null)
		{
			found = GameObject.Find(PanelNames.bln());

			yield return new WaitForSeconds(0.05f);
		}

		if(assignDelegate != null && assignDelegate.Callback != null)
			assignDelegate.Callback(found, assignDelegate);

		yield return 0;
	}

	private IEnumerator UpdateData(object source)
	{
		String cacheDir = String.Empty;
		cacheDir = ResourcesProc.GetCachedDirectory() + "/";
		
		String archDir = cacheDir + "/arch/";
		
		WrapData data = (WrapData)source;
				
		// The bar counts files, not bytes; its text shows megabytes separately.
		data.ProgressBar.SetMaxValue(data.Files.Count);
		data.ProgressBar.SetValue(0);
		
		float progress = 0;
		
		// Revision is divided into whole megabytes by integer division, e.g. 52,428,800 gives 50;
		// anything under 1 MB gives 0, which blanks the bar's text.
		int sizeMb = data.Revision/(1024*1024);

		yield return new WaitForSeconds(0.01f);

		int lastVersion = PlayerPrefs.GetInt("LastVersion", -1);
		
		// maxVersion starts at 0 and is raised to the newest version found; the stored value is
		// that maximum cast to int.
		uint maxVersion = 0;
		
		bool anyLoaded = false;
		
		for(int index=0;index<data.Files.Count;index++)
		{
			string fileName = (string)data.Files[index];
			
			string[] parts = fileName.Split('/');
			if(parts.Length>0)
			{
				// The first path segment of each file name is read as a version string.
				uint version = VersionProcess.VersionToNumber(parts[0]);
				maxVersion = version>maxVersion ? version : maxVersion;
			}

			data.Offset = sizeMb;
			// OnPackLoaded is passed as the link callback, so LoadByLink calls it after each saved
			// file.
			WrapLinkData link = new WrapLinkData(data, 1.0f,
			                                     fileName,
			                                     archDir,
			                                     this.OnPackLoaded);
			
			link.Priority = SaveLoadStatus.begin;
			
			// A true result means the entry is handled without downloading; its progress is added
			// unless data.IsLocked is true, and the bar moves to this index.
			if(TryLoadPackEntry(archDir, fileName, ref progress, sizeMb, index, data))
			{
				if(data.IsLocked != true)link.Data.Weight += progress;
				progress = 0;
				data.ProgressBar.SetMaxValue(data.Files.Count);
				data.ProgressBar.SetValue(index);
				
				if(sizeMb==0)
				{
					data.ProgressBar.SetCustomText(string.Empty);
				}
				else
				{
					data.ProgressBar.SetCustomText(((int)link.Data.Weight).ToString() + "/" + sizeMb.ToString() + " Mb");
				}
				anyLoaded = true;
				continue;
			}
			
			// anyLoaded ends true only if the last file processed was handled by TryLoadPackEntry,
			// since a downloaded file resets it.
			anyLoaded = false;
			
			int retriesLeft = 3;
			bool failed = false;
			
			while(link.Priority != SaveLoadStatus.loaded && failed == false)
			{
				// LoadByLink is started by name, and this loop then polls every 0.05 s until it
				// leaves begin.
				StartCoroutine("LoadByLink", link);
				
				while(link.Priority==SaveLoadStatus.begin)
				{
					yield return new WaitForSeconds(0.05f);
				}
				
				switch(link.Priority)
				{
				case SaveLoadStatus.loaded:
					data.IsLocked = false;
					failed = false;
					break;
				case SaveLoadStatus.save_error:
					retriesLeft = -1;
					ShowDiskSpaceDialog();
					break;
				case SaveLoadStatus.check_error:
					break;
				case SaveLoadStatus.load_error:
					// From 3, the fourth load error drops retriesLeft to -1, which marks the file
					// failed, shows the internet dialog, and stops processing the remaining files.
					retriesLeft--;
					break;
				}
				
				if(link.Priority == SaveLoadStatus.load_error && retriesLeft<0)
				{
					failed = true;
					ShowInternetProblemDialog(link);
					break;
				}
			}
			
			if(failed)
				break;
		}

		// The int/uint comparison is done as long, so the default -1 is below any version, and
		// even 0 is stored when no version was read.
		if(lastVersion<maxVersion)
		{
			PlayerPrefs.SetInt("LastVersion", (int)maxVersion);
		}
		
		if(anyLoaded==true){
			// This covers a last file that needed no download, because downloaded files already
			// reach OnPackLoaded through LoadByLink's callback.
			OnPackLoaded(data, null);
		}
		
		yield return new WaitForSeconds(0.1f);
		
		yield return(0);
	}

	private IEnumerator CloseLoadingScreen(WrapAssignDelegate assignDelegate)
	{
		// Polls every 0.5 s while dialog -500 is open, then calls back with a null first argument.
		while(DialogManager.ContainsDialog(-500) == true){

			yield return new WaitForSeconds(0.5f);
		}

		if(assignDelegate!=null && assignDelegate.Callback!=null)
			assignDelegate.Callback(null, assignDelegate);

		yield return 0;
	}
}
