/*
 * Draws a horizontal progress bar as two flat-colour textures: a darker full-width background and
 * a lighter foreground inset by 2 scaled units on each side. The constructor builds both textures
 * and the two UITextureObject layers, and SetPosition recomputes both rects. SetPct and the move
 * methods route through SetPosition, so the fill width always tracks the latest position and
 * percentage.
 */
using UnityEngine;
using System;

[Serializable]
public class LevelBar : UIObject
{
	public UITextureObject m_barEmpty;
	public UITextureObject m_barFull;
	/// <summary>
	/// Fill fraction applied to the inner bar width; 0.5 fills half the inset area.
	/// </summary>
	public float m_Pct;
	
	
	public Texture2D m_barEmptyTexture;
	public Texture2D m_barFullTexture;
	
	public TaskManagerScript taskMgrScript;
	
	public LevelBar(Rect position, float pct)
	{
		this.taskMgrScript = (TaskManagerScript)GameObject.Find("ApplicationController").GetComponent(typeof(TaskManagerScript));
		var colorArray = new Color[2];
		colorArray[0].r = 0.89f;
		colorArray[0].g = 0.78f;
		colorArray[0].b = 0.66f;
		colorArray[0].a = 0.95f;
		colorArray[1] = colorArray[0];
		// Each texture is 2x1 pixels of one colour, which the texture objects stretch over their
		// rects.
		m_barFullTexture = new Texture2D(2, 1, TextureFormat.ARGB32, false);
		m_barFullTexture.SetPixels(colorArray);
		m_barFullTexture.Apply();
		// The background colour is the fill colour darkened to 66% per channel, with alpha 0.9.
		colorArray[0].r = colorArray[0].r*0.66f;
		colorArray[0].g = colorArray[0].g*0.66f;
		colorArray[0].b = colorArray[0].b*0.66f;
		colorArray[0].a = 0.9f;
		colorArray[1] = colorArray[0];
		m_barEmptyTexture = new Texture2D(2, 1, TextureFormat.ARGB32, false);
		m_barEmptyTexture.SetPixels(colorArray);
		m_barEmptyTexture.Apply();
		m_barEmpty = new UITextureObject(m_position, this.m_barEmptyTexture);
		m_barFull = new UITextureObject(new Rect(m_position.x+2*TaskManagerScript.uiScaleFactor.x, m_position.y+2*TaskManagerScript.uiScaleFactor.y, m_position.width-4*TaskManagerScript.uiScaleFactor.x, m_position.height-4*TaskManagerScript.uiScaleFactor.y), m_barFullTexture);
		m_position = position;
		// SetPct ends in SetPosition, which re-lays out both layers from the rect just assigned.
		this.SetPct(pct);
	}
	
	public virtual void OnDestroy()
	{
		m_barFullTexture = null;
		m_barEmptyTexture = null;
		m_barEmpty = null;
		m_barFull = null;
	}
	
	/// <summary>
	/// Only x and y change; the stored width and height are kept.
	/// </summary>
	public override void  MoveTo(Vector2 newPosition)
	{
		var difference = new Vector2(newPosition.x-m_position.x, newPosition.y-m_position.y);
		m_position.x = m_position.x+difference.x;
		m_position.y = m_position.y+difference.y;
		SetPosition(m_position);
	}
	
	public override void  Move(Vector2 offset)
	{
		m_position.x = m_position.x+offset.x;
		m_position.y = m_position.y+offset.y;
		SetPosition(m_position);
	}
	
	public virtual void SetPosition(Rect position)
	{
		m_position = position;
		m_barEmpty.m_position = position;
		m_barFull.m_position = new Rect(m_position.x+2*TaskManagerScript.uiScaleFactor.x, m_position.y+2*TaskManagerScript.uiScaleFactor.y, m_position.width-4*TaskManagerScript.uiScaleFactor.x, m_position.height-4*TaskManagerScript.uiScaleFactor.y);
		// Scales the inset width by m_Pct, with a floor of 2 scaled units so a tiny sliver still
		// shows. Example: inner width 100 and pct 0.25 give 25; pct 0 gives 2*uiScaleFactor.x.
		m_barFull.m_position.width = Mathf.Max(m_barFull.m_position.width*m_Pct, 2*TaskManagerScript.uiScaleFactor.x);
	}
	
	public override void  SetEnabled(bool flag)
	{
		m_enabled = flag;
		if (m_barEmpty!=null)
		{
			m_barEmpty.SetEnabled(flag);
		}
		if (m_barFull!=null)
		{
			m_barFull.SetEnabled(flag);
		}
	}
	
	public virtual void  SetPct(float pct)
	{
		m_Pct = pct;
		SetPosition(m_position);
	}
	
	public override void  Draw()
	{
		m_barEmpty.Draw();
		m_barFull.Draw();
	}
}
