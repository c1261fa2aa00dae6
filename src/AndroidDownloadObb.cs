/*
 * Checks at startup whether the Google Play expansion (OBB) file must be fetched before Main
 * continues. On Google builds running on Android, a missing expansion path opens the storage
 * alert. If the main OBB is missing, a download starts and a coroutine polls every half second
 * until the file exists, then loads it through the WWW cache. In every other case,
 * startObbDownload calls continueStart at once on the Main it was given.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AndroidDownloadObb : MonoBehaviour
{
	private string _expPath;
	private bool _downloadStarted;
	private Main _main;

	public AndroidDownloadObb()
	{
	}

	void OnDestroy	()
	{
		_main = null;
	}
		
	public void startObbDownload(Main pMain)
	{
		Debug.Log("[AndroidDownloadObb](Start)");
		_main = pMain;
		
		if (ConstantsApp.isGoogleBuild && GooglePlayDownloader.RunningOnAndroid())
		{
			_expPath = GooglePlayDownloader.GetExpansionFilePath();
			Debug.Log(_expPath);
			if (_expPath != null)
			{
				string mainPath = GooglePlayDownloader.GetMainOBBPath(_expPath);
				string patchPath = GooglePlayDownloader.GetPatchOBBPath(_expPath);
				Debug.Log(mainPath);
				Debug.Log(patchPath);
				if (mainPath == null)
				{
					GooglePlayDownloader.FetchOBB();
					StartCoroutine(checkDownloadStatus());
				}
				else
				{
					_main.continueStart();
				}		 
			}
			else
			{
				NativeBridge.OpenStorage();
			}
		}
		else
		{
			_main.continueStart();
		}
	}
	protected IEnumerator checkDownloadStatus()
	{
		string mainPath;
		do 
		{
			yield return new WaitForSeconds(0.5f);
			mainPath = GooglePlayDownloader.GetMainOBBPath(_expPath);
		} while(mainPath == null);
		
		// _downloadStarted begins false, so the first run of this coroutine performs the load; a
		// later run on the same component continues directly.
		if(_downloadStarted == false)
		{
			_downloadStarted = true;
			string uri = "file://" + mainPath;
			// Version 0 is passed to the cache lookup; on error the storage alert opens, as when
			// there is no expansion path, instead of continueStart.
			WWW www = WWW.LoadFromCacheOrDownload(uri, 0);
			yield return www;
			
			if(www.error == null)
			{
				_main.continueStart();
			}
			else
			{
				NativeBridge.OpenStorage();
			}
		}
		else
		{
			_main.continueStart();
		}
	}
}
