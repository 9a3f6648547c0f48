/*
 * Plays a flipbook animation by moving one material texture's offset across a grid of tiles, set
 * up from a slash-separated parameter string. CommitParameters parses the settings, Finalise takes
 * the renderer's material, and Update advances the frame each tick, with an optional random pause
 * after each full cycle.
 */
using UnityEngine;

[System.Serializable]
public class UVAnim : SceneModifier
{
	public string textureName;
	public int uvAnimationTileX;
	public int uvAnimationTileY; 
	public int maxFrames;
	public float framesPerSecond;
	public int framesBase;
	public bool ignoreSize;
	public float maxRestartDelay;
	public float restartDelay;
	public float frameIndex;
	public Material rendererMaterial;
	
	//----------------------------
	public UVAnim()
	{
		uvAnimationTileX = 24;
		uvAnimationTileY = 1;
		framesPerSecond = 10;
	}
	//----------------------------
	public override void Update()
	{
		int frame;
		float time;
		
		time = Time.deltaTime;
		
		if ( restartDelay > 0 )
			restartDelay -= time;
		else
		{
		  	frameIndex += time * framesPerSecond;
		  	if ( frameIndex > maxFrames ) 
		  		frameIndex = maxFrames;  	
		  	
			frame = (int)frameIndex;
			Vector2 size = new Vector2(1.0f / uvAnimationTileX, 1.0f / uvAnimationTileY);
			int uIndex = frame % uvAnimationTileX;
			int vIndex = frame / uvAnimationTileX;
			// Tiles run left to right, then row by row downward from the top, since v grows
			// upward. Example: 24x1 tiles at frame 5 give size (1/24, 1) and offset (5/24, 0).
			Vector2 offset = new Vector2(uIndex * size.x, 1.0f - size.y - vIndex * size.y);

			rendererMaterial.SetTextureOffset( textureName, offset );
			if ( !ignoreSize )
				rendererMaterial.SetTextureScale( textureName, size );
			
			if ( frameIndex >= maxFrames )
			{
				if ( maxRestartDelay != 0 )
					restartDelay = Random.Range( 0.1f, maxRestartDelay );
				
				// frameIndex was clamped to maxFrames just before, so this restarts at exactly 0
				// instead of carrying over extra time.
				frameIndex -= maxFrames;  	
			}
		}
	}

	public override bool DestroyAfterAdd()
	{
		return false;
	}
	
	public override void CommitParameters()
	{
		string[] values;
		
		// Expects seven fields: texture name, tiles X, tiles Y, frames per second, start frame,
		// ignore-size flag and random-restart flag.
		values = GetParameters().Split( "/"[0] );
		textureName = values[0];
		uvAnimationTileX = MathUtil.IntParseFast( values[1] );
		uvAnimationTileY = MathUtil.IntParseFast( values[2] );
		framesPerSecond = System.Single.Parse( values[3], System.Globalization.CultureInfo.InvariantCulture );
		framesBase = MathUtil.IntParseFast( values[4] );
		ignoreSize = values[5] == "true" ? true : false;
		
		if ( values[6] == "true" )
			maxRestartDelay = ((float)uvAnimationTileX + 0 ) * ((float)uvAnimationTileY + 0 ) / 4;
		else
			maxRestartDelay = 0;

		maxFrames = uvAnimationTileX * uvAnimationTileY;	
		frameIndex = framesBase;
	}

	public override void Finalise()
	{
		// renderer.material gives this renderer its own material instance, so offsets set here
		// don't change other objects that share the original material.
		rendererMaterial = renderer.material;
	}
}
