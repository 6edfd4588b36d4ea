/*
 * Boot screen that checks that the Android expansion (OBB) file exists before loading the main
 * scene. If the file is missing, it fetches it and polls until it appears. The screen survives the
 * scene change through DontDestroyOnLoad, so OnLevelWasLoaded can fade it out once main is loaded.
 */
using UnityEngine;

public class UIGameLoader : MonoBehaviour {
	public GameObject welmeniaSplash;
	public UILabel messageLabel;
	
	void Awake() {
		ImmersiveMode.AddCurrentActivity();
		
		DontDestroyOnLoad( this.gameObject );
		
		messageLabel.text = string.Empty;
		
		welmeniaSplash.SetActive(false);
		
		CheckForObbFile();
		this.gameObject.SetActive( true );
	}
	
	
	void RunGame() {
		Application.LoadLevel("main");
	}
	
	void OnLevelWasLoaded(int sceneId) {
		if(Application.loadedLevelName == "main")
			Close();
	}
	
	void Close() {
		UIPanel panel = GetComponent<UIPanel>();
		// Fades the panel alpha to 0 over 0.3 seconds after a 0.2 second delay, then deactivates
		// the loader.
		Go.to(panel,0.3f,new GoTweenConfig()
			.setDelay(0.2f)
			.floatProp("alpha",0f,false)
			.setEaseType(GoEaseType.Linear)
			.onComplete( (thisTween) => {
				this.gameObject.SetActive(false);
			})
		);
	}
	
	void CheckForObbFile() {
		
		
		// if running in editor, bypass obb downloader
		if (Application.isEditor) {
			Debug.Log("ignoring Android OBB downloader because running in editior");
			RunGame();
			
			return;
		}
		
		string expPath = GooglePlayDownloader.GetExpansionFilePath();
		
		// With no expansion path, the message stays up and RunGame is not reached.
		if (expPath == null) {
			messageLabel.text = "Unable to download\nPlease ensure you have an SD Card or external storage";
			
		} else {
			
			string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
			
			if (mainPath == null) {
				Debug.Log("Downloading Update...");
				
				messageLabel.text = "Loading...";
				GooglePlayDownloader.FetchOBB();
				// Polls every 0.3 seconds, starting now, until the main OBB path exists.
				InvokeRepeating("CheckForDownloadCompleted", 0f, 0.3f);
			} else {
				Debug.Log("Obb file found. Running game...");
				RunGame();
			}
		}
		
		
	}
	
	void CheckForDownloadCompleted() {
		Debug.Log("Checking for download completed...");
		string expPath = GooglePlayDownloader.GetExpansionFilePath();
		
		string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
		
		if (mainPath != null) {
			Debug.Log("download completed. Running game...");
			// Cancels the repeat before loading, so RunGame is called once.
			CancelInvoke("CheckForDownloadCompleted");
			RunGame();
		}
		
	}
	
}
