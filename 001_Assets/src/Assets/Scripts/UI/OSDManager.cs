/*
 * Static registry that creates and tears down the overlay components on the OSDCamera object for a
 * game session. Init sets the orthographic size globals and initialises OSDElements. It then adds
 * the mode's HUD (classic for classic, pass-and-play and online, arcade for arcade) plus the pause
 * and camera overlays, both hidden. AddGameOver, AddPause and ClassicSetBricks use the stored
 * static references, so Init must run first. Shutdown turns off the mode HUD and the game-over
 * overlay and clears their references.
 */
using UnityEngine; 

[System.Serializable]
public class OSDManager : MonoBehaviour{
	

 [System.NonSerialized]
 public static TaskManagerScript taskMgr;
	
 [System.NonSerialized]
 public static OSDElements OSD;
	
 [System.NonSerialized]
 public static OSDClassic classicOSD;
 [System.NonSerialized]
 public static OSDArcade arcadeOSD ;
 [System.NonSerialized]
 public static OSDPause pauseOSD;
 [System.NonSerialized]
 public static OSDCamera cameraOSD;
 [System.NonSerialized]
 public static OSDGameOver gameOverOSD;


	public static void Init()
	{
		GameObject ApplicationControler = GameObject.Find("ApplicationController");
		
		//set screen resolution globals
        Camera OSDCam = (Camera)GameObject.Find("OSDCamera").GetComponent(typeof(Camera));
			
        // Width is 240 times the camera aspect, and the scale compares it with 160. For example,
        // an aspect of 1.5 gives a width of 360 and a scale of 2.25.
        OSDMeshUtils.orthoWidth = 240f * OSDCam.aspect ;
        OSDMeshUtils.orthoScale = OSDMeshUtils.orthoWidth / 160f;
		
		// Without an ApplicationController, taskMgr keeps its previous static value. Init then
		// adds no mode HUD unless that value is already set.
		if( (bool)ApplicationControler) 
			taskMgr = (TaskManagerScript)ApplicationControler.GetComponent(typeof(TaskManagerScript));
	
		OSD = (OSDElements)GameObject.Find("OSDCamera").GetComponent(typeof(OSDElements)); 
		
		OSD.Initialise();
		
		if( (bool)taskMgr ) {
			
			if(taskMgr.GetGameModeClassic() || taskMgr.GetGameModePassNPlay() || taskMgr.GetGameModeOnlineMultiplayer()) {
				classicOSD = (OSDClassic)GameObject.Find("OSDCamera").AddComponent(typeof(OSDClassic)); 
			} else if (taskMgr.GetGameModeArcade()) {
				arcadeOSD = (OSDArcade)GameObject.Find("OSDCamera").AddComponent(typeof(OSDArcade));
			}
		}
		
		//Initialise other OSD interfaces and Functions.
		pauseOSD = (OSDPause)GameObject.Find("OSDCamera").AddComponent(typeof(OSDPause));
		
		pauseOSD.Hide();
		
		cameraOSD = (OSDCamera)GameObject.Find("OSDCamera").AddComponent(typeof(OSDCamera));
		cameraOSD.Hide();
	}
	
	
	
	/// <summary>
	/// Only the mode HUD and the game-over overlay are turned off here; pauseOSD and cameraOSD are
	/// left in place.
	/// </summary>
	public static void Shutdown()
	{
		if( (bool)taskMgr ) {
		if(taskMgr.GetGameModePassNPlay() ) {
			if(classicOSD) {
				classicOSD.TurnOff();
				classicOSD = null;
			}
		} else  if(taskMgr.GetGameModeClassic() ) {
			if(classicOSD){
				classicOSD.TurnOff();
				classicOSD = null;
			}
		} else  if(taskMgr.GetGameModeOnlineMultiplayer() ) {
			if(classicOSD) {
				classicOSD.TurnOff();
				classicOSD = null;
			}
		} else if(taskMgr.GetGameModeArcade() ) {
			if(arcadeOSD) {
				arcadeOSD.TurnOff();
				arcadeOSD = null;
			}
		}
		}
		
		if(gameOverOSD) {
			gameOverOSD.TurnOff();
			gameOverOSD = null;
		}
	}
	
	
	public static void AddGameOver()
	{
		// AddComponent runs the overlay's Awake immediately, so its elements exist before Show is
		// called.
		gameOverOSD = (OSDGameOver)GameObject.Find("OSDCamera").AddComponent(typeof(OSDGameOver));
		gameOverOSD.Show();
	}
	
	
	public static void AddPause()
	{
		pauseOSD.Show();
	}
	
	/// <summary>
	/// Does nothing when no classic HUD exists, for example in arcade mode.
	/// </summary>
	public static void ClassicSetBricks(int count) {
		if(classicOSD)
			classicOSD.SetBricks(count);
	}
}
