/*
 * Unity component that downloads an asset bundle in a coroutine and loads the GameObject named
 * after the last path segment. The first IBundleable component on that object is told to finish,
 * and the caller's delegate then receives the result.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WMLoader : MonoBehaviour {
	public void loadAsset( string pId, WMAssetManager.LoadCallbackDelegate pDelegate ){
		StartCoroutine(	_beginDownload( pId, pDelegate ));	
	}
	
	private IEnumerator _beginDownload( string pUrl, WMAssetManager.LoadCallbackDelegate pDelegate ){
		GameObject tObject = null;
		AssetBundle tBundle = null;
		// "ui/menu/title" requests AssetbundleBaseURL + "ui/menu/title.flBundle" and loads the
		// object named "title".
		string[] tSplit = pUrl.Split('/');
		string tName = tSplit[tSplit.Length - 1];
		using( WWW www = new WWW( AssetbundleBaseURL + pUrl + ".flBundle"))		
		{
			yield return www;
			if (www.error != null)
			{
				// The throw ends the coroutine, so on a download error the delegate is never
				// called.
				Debug.Log("Error Loading "+pUrl);
				//	throw an exception and stop the loader
				throw new System.Exception( "WWW download had an error:" + www.error );
			}
			
			tBundle = www.assetBundle;                               
			tObject =  tBundle.Load(tName, typeof(GameObject)) as GameObject;
		}		
		
		if(tObject == null ){
			Debug.Log("Error Loading "+pUrl);
		}
		
		
		// Without the object there is nothing to finish; the callback still gets the null object.
		if(tObject != null) foreach( MonoBehaviour item in tObject.GetComponents<MonoBehaviour>() ){
			if( item is IBundleable == true){
				((IBundleable)item).finishLoad( tName );
				break;
			}
		}
		
		pDelegate(tName, pUrl, tBundle, tObject);
		tObject = null;
		tSplit = null;
	}
		
	
	public static string AssetbundleBaseURL
	{
		get
		{
			if( 	Application.platform == RuntimePlatform.OSXWebPlayer || 
					Application.platform == RuntimePlatform.WindowsWebPlayer || 
					Application.platform == RuntimePlatform.FlashPlayer)
			{
				return Application.dataPath + "/AssetBundles/";
			}else{
				return "file://"+Application.dataPath + "/AssetBundles/";
			}
		}
	}
}
