using UnityEngine;

[System.Serializable]
public class GroundPlane : MonoBehaviour {
	public GameFlow gameFlow;
	public TowerSetUp towerSetUp;
	public Approx approx;
	public Topple topple;
	public BrickSelect brickSelect;
	public TaskManagerScript taskMgr;
	public AudioManager audioMgr;		// The audio manager
	
	public SoundEffectsIDs collapseSFX;		// Sound ID of the tower collapse audio
	public SoundEffectsIDs dropSFX;			// Sound ID of the brick drop audio
	
	
	// Use this for initialization
	public virtual void Start () {
		// Get the task manager
		GameObject appControl = null;
		appControl = GameObject.Find("ApplicationController");
		if(appControl)
		{
			taskMgr = (TaskManagerScript) appControl.GetComponent(typeof(TaskManagerScript));
			audioMgr = (AudioManager) appControl.GetComponent(typeof(AudioManager));
		}
		
		gameFlow = (GameFlow) GameObject.Find("GameControlObj").GetComponent(typeof(GameFlow));
		approx = (Approx) GameObject.Find("GameControlObj").GetComponent(typeof(Approx));
		topple = (Topple) GameObject.Find("GameControlObj").GetComponent(typeof(Topple));
		brickSelect = (BrickSelect) GameObject.Find("GameControlObj").GetComponent(typeof(BrickSelect));
		
		if(taskMgr.GetEnvironmentIndex() == 0)	// Hardwood table
		{
			collapseSFX = SoundEffectsIDs.TOWER_COLLAPSE_ON_HARDWOOD;
			dropSFX = SoundEffectsIDs.DROP_ON_HARDWOOD_TABLE;
		}
		else								// Tile table
		{
			collapseSFX = SoundEffectsIDs.TOWER_COLLAPSE_ON_TILE;
			dropSFX = SoundEffectsIDs.DROP_ON_TILE_TABLE;
		}
					
		towerSetUp = (TowerSetUp) GameObject.Find("GameControlObj").GetComponent(typeof(TowerSetUp));
	}
	
	public virtual void OnCollisionEnter( Collision collision )
	{
		// Bricks are actually in positions
		BrickData brickCollided = null;
		brickCollided = towerSetUp.BrickGetFromObj(collision.gameObject);
		
		// No brick collided, just return
		if(brickCollided == null)
		{
			return;
		}
		
		// Check whether brick selected is still not lifted from the tower
		// If the right brick is selected, and 
		// If somthing collided with the ground in the tower and the tower is toppling
		// call the topple method
		if((brickCollided.row > 0) || (brickSelect.brickSelected == brickCollided && GameFlow.gamePhase == GamePhases.iREPLACE) )
		{
			float pitch = UnityEngine.Random.Range(0.8f,1.2f);
			
			// play the drop sound if the velocity is high enough
			float velMagSqr = brickCollided.obj.rigidbody.velocity.magnitude * .4f;
			velMagSqr = velMagSqr * velMagSqr;
			
			// Show game over screen
			if((int) gameFlow.GetGamePhase() < 10)
				gameFlow.SetGamePhase_GameOver();
				
			if(brickCollided.row == -1)		// A lifted brick has hit the ground
			{
				if(velMagSqr > .03f)
					AudioManager.PlayAlways(AudioTag.SOUNDFX, (int) dropSFX, pitch, brickCollided.obj.rigidbody.velocity.magnitude * .125f);
			}
			else	// Another block below has collapsed, approximate or toggle the toppling mode, depending on the state of the tower
			{
				if(towerSetUp.layers[brickCollided.row].superApprox)
				{
					approx.SuperApprox_Revert(towerSetUp.layers[brickCollided.row]);
					AudioManager.PlayAlways(AudioTag.SOUNDFX, (int) collapseSFX, 1f, 1f);
				}
				else if(towerSetUp.layers[brickCollided.row].usingApprox)
				{
					towerSetUp.DeApproximateLayer(brickCollided.row);		// De-approximate, don't need to collapse
					
					if(velMagSqr > .03f)
						AudioManager.PlayAlways(AudioTag.SOUNDFX, (int) collapseSFX, pitch, brickCollided.obj.rigidbody.velocity.magnitude * .125f);
				}
				else
				{
					// Something has collapsed, simply play the normal drop sound
					if(velMagSqr > .03f)
						AudioManager.PlayAlways(AudioTag.SOUNDFX, (int) dropSFX, pitch, brickCollided.obj.rigidbody.velocity.magnitude * .125f);
				}
			} // end else (brickCollided.row == -1)
		} // end if brick hits the ground
		else if(brickCollided.row < 0)	// Hitting another brick that has been lifted (e.g. the brick selected from a tower local player, and it is dropped to the ground by an opponent)
		{
			AudioManager.Play(AudioTag.SOUNDFX, (int) dropSFX, 1, 1f, false);
			AudioManager.Volume(AudioTag.SOUNDFX, (int) dropSFX, (brickCollided.obj.rigidbody.velocity.magnitude * .5f));
		} // end else (if it has hit another brick)
	} // end OnCollision
	
	public virtual void  Main ()
	{
	}
}
