using UnityEngine;
using System.Collections;

public class AsyncLoader : UnityEngine.MonoBehaviour{
	private AsyncOperation asyncOp;
	
	public void Start() {
       
    }
  
	public void StartLoading(string pSceneName){
		RalnoTec.instance.setFloat("float_load_progress", 0);
		StartCoroutine(loadScene(pSceneName));
	}
	
    IEnumerator loadScene(string pSceneName) {
		
		asyncOp = Application.LoadLevelAsync(pSceneName);
		
		// Activation is held, so progress stops at 0.9 until it is allowed.
		asyncOp.allowSceneActivation = false;
	
		yield return asyncOp;
    }    
	
    // Update is called once per frame
    public void Update() {
		
        if (asyncOp != null) {
 
            // When the load is still in progress, output the current progress
            if (asyncOp.progress < 0.9f) {
				RalnoTec.instance.setFloat("float_load_progress", asyncOp.progress);
            }
            // When the load is finished, set it to 100%
            else {
                RalnoTec.instance.setFloat("float_load_progress", 1);
				
				ActivateScene();
            }
        }
		
    }
	
	public void ActivateScene(){
		asyncOp.allowSceneActivation = true;
		// Clearing the operation stops Update from activating or reporting again.
		asyncOp = null;
	}
		
}
