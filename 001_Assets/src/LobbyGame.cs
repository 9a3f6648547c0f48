/*
 * Holds the widgets for one game row in a lobby list: opponent name, rank, win/loss line, tower
 * height, duration, an optional winner message, a divider line and up to four buttons. Create
 * builds and positions every widget and hides the row. FillData loads one game's values and shows
 * it, and SetGameEnable hides or shows it later. MoveTo lays the widgets out again from a new
 * top-left corner, and Copy mirrors another row's text and visibility. Button slots follow Create:
 * 0 play, 2 friend, 3 resign, 4 nudge.
 */
using UnityEngine;
using System;

[Serializable]
public class LobbyGame
{
	public bool m_enabled;
	/// <summary>
	/// Set to -1 whenever the row is disabled, and by Create, so -1 marks a row with no game
	/// loaded.
	/// </summary>
	public int m_gameID;
	public int m_opponentID;
	public int m_opponentWins;
	public int m_opponentLosses;
	public UITextObject m_winnerMessage;
	public UITextObject m_opponentName;
	public UITextObject m_towerHeight;
	public UITextObject m_durationText;
	public UITextObject m_opponentRank;
	public UITextObject m_winsAndLossesText;
	public UIButtonObject[] m_gameButtons;
	public UILineObject m_divisionLine;
	public bool m_hasWinnerMessage;
	
	public virtual bool GetGameEnable()
	{
		return m_enabled;
	}
	
	public virtual void SetHasWinnerMessage(bool flag)
	{
		this.m_hasWinnerMessage = flag;
	}
	
	/// <summary>
	/// The two ignore flags leave the friend (slot 2) and resign (slot 3) buttons untouched.
	/// FillData relies on this so its own choices for those buttons survive. Every other non-null
	/// button simply follows flag.
	/// </summary>
	public virtual void SetGameEnable(bool flag, bool ignoreFriendButton, bool ignoreResignButton)
	{
		m_enabled = flag;
		if (flag==false)
		{
			m_gameID = -1;
		}
		if (m_hasWinnerMessage)
		{
			m_winnerMessage.SetEnabled(flag);
		}
		if (m_opponentName!=null)
		{
			m_opponentName.SetEnabled(flag);
		}
		if (m_opponentRank!=null)
		{
			m_opponentRank.SetEnabled(flag);
		}
		if (m_winsAndLossesText!=null)
		{
			m_winsAndLossesText.SetEnabled(flag);
		}
		if (m_towerHeight!=null)
		{
			m_towerHeight.SetEnabled(flag);
		}
		if (m_durationText!=null)
		{
			m_durationText.SetEnabled(flag);
		}
		m_divisionLine.SetEnabled(flag);
		for (int i = 0; i < m_gameButtons.Length; i++)
		{
			// Slots other than 2 and 3 always follow flag, including the nudge button in slot 4.
			if (m_gameButtons[i]!=null && i!=3 && i!=2)
			{
				m_gameButtons[i].SetEnabled(flag);
			}
			if (m_gameButtons[i]!=null && i==2 && !ignoreFriendButton)
			{
				m_gameButtons[i].SetEnabled(flag);
			}
			if (m_gameButtons[i]!=null && i==3 && !ignoreResignButton)
			{
				m_gameButtons[i].SetEnabled(flag);
			}
		}
	}
	
	/// <summary>
	/// MoveTo reads slots 0, 2, 3 and 4 directly, so the button array needs at least five entries.
	/// </summary>
	public virtual void MoveTo(Vector2 newPosition, Vector2 uiScaleFactor, float textHeight, float rowHeight, float rowSpacing, float extraButtonsOffset)
	{
		// Right edge used to right-align the play and nudge buttons: 504 unscaled units from the
		// row's left.
		var num = 504*uiScaleFactor.x;
		var num0 = newPosition.x;
		var num1 = newPosition.y;
		// Mirrors the 12-unit drop from rowTop that Create gives the first text line.
		newPosition.y = newPosition.y+12*uiScaleFactor.y;
		if (m_hasWinnerMessage)
		{
			newPosition.x = num0;
			if (m_winnerMessage!=null)
			{
				m_winnerMessage.MoveTo(newPosition);
			}
			// Tower height sits just right of the name's width on the same line.
			newPosition.x = num0+m_opponentName.m_position.width;
			if (m_towerHeight!=null)
			{
				m_towerHeight.MoveTo(newPosition);
			}
			newPosition.y = newPosition.y+0.7f*textHeight;
			newPosition.x = num0;
			if (m_opponentName!=null)
			{
				m_opponentName.MoveTo(newPosition);
			}
			newPosition.x = num0;
			newPosition.y = newPosition.y+0.7f*textHeight;
			if (m_opponentRank!=null)
			{
				m_opponentRank.MoveTo(newPosition);
			}
			newPosition.x = num0;
			newPosition.y = newPosition.y+0.4f*textHeight;
			if (m_winsAndLossesText!=null)
			{
				m_winsAndLossesText.MoveTo(newPosition);
			}
			newPosition.x = num0;
			newPosition.y = newPosition.y+0.4f*textHeight;
			if (m_gameButtons[2]!=null)
			{
				m_gameButtons[2].MoveTo(newPosition);
			}
			newPosition.x = m_durationText.m_position.x;
			if (m_durationText!=null)
			{
				m_durationText.MoveTo(newPosition);
			}
		}
		else
		{
			if (m_opponentName!=null)
			{
				newPosition.x = num0;
				m_opponentName.MoveTo(newPosition);
			}
			if (m_towerHeight!=null && m_opponentName!=null)
			{
				newPosition.x = num0+m_opponentName.m_position.width;
				m_towerHeight.MoveTo(newPosition);
			}
			newPosition.x = num0;
			newPosition.y = newPosition.y+0.7f*textHeight;
			if (m_opponentRank!=null)
			{
				m_opponentRank.MoveTo(newPosition);
			}
			newPosition.y = newPosition.y+0.4f*textHeight;
			newPosition.x = num0;
			if (m_winsAndLossesText!=null)
			{
				m_winsAndLossesText.MoveTo(newPosition);
			}
			newPosition.y = newPosition.y+0.4f*textHeight;
			if (m_gameButtons[2]!=null)
			{
				newPosition.x = num0;
				m_gameButtons[2].MoveTo(newPosition);
			}
			if (m_durationText!=null && m_gameButtons[2]!=null)
			{
				// Duration text starts where the friend button ends.
				newPosition.x = newPosition.x+m_gameButtons[2].m_position.width;
				m_durationText.MoveTo(newPosition);
			}
		}
		if (m_gameButtons[3]!=null)
		{
			newPosition.x = m_gameButtons[3].m_position.x;
			// Vertically centres the resign button in the row. Example: rowHeight 100 and a
			// 40-high button place it 30 below the row top. It keeps its current x.
			newPosition.y = num1+0.5f*rowHeight-0.5f*m_gameButtons[3].m_position.height;
			m_gameButtons[3].MoveTo(newPosition);
		}
		if (m_gameButtons[0]!=null)
		{
			// Right-aligns the play button against the 504-unit edge, shifted by
			// extraButtonsOffset.
			newPosition.x = num0+num-m_gameButtons[0].m_position.width+extraButtonsOffset;
			newPosition.y = num1+0.5f*rowHeight-0.5f*m_gameButtons[0].m_position.height;
			m_gameButtons[0].MoveTo(newPosition);
		}
		if (m_gameButtons[4]!=null)
		{
			newPosition.x = num0+num-m_gameButtons[4].m_position.width+extraButtonsOffset;
			newPosition.y = num1+0.5f*rowHeight-0.5f*m_gameButtons[4].m_position.height;
			m_gameButtons[4].MoveTo(newPosition);
		}
		newPosition.x = m_divisionLine.m_position.x;
		// The divider sits half a row spacing above the next row's top, matching Create.
		newPosition.y = num1+rowHeight-0.5f*rowSpacing;
		m_divisionLine.MoveTo(newPosition);
	}
	
	/// <summary>
	/// numberButtons must exceed every slot index used: at least 3 for the friend button, 4 with
	/// resign, and 5 with nudge. Every widget starts hidden, and the row only shows after FillData.
	/// </summary>
	public virtual void Create(Rect paperPosition, float rowTop, float rowXOffset, float rowHeight, float rowSpacing, float textHeight, float topSectionOffset, int numberButtons, bool hasWinnerMessage, bool useNudgeButton, bool usePlayButton, bool useResignButton, Vector2 uiScaleFactor, Vector2 uiPositionOffset, Texture2D friendButtonTexture, Texture2D playButtonTexture, Texture2D resignButtonTexture, Texture2D nudgeButtonTexture, Texture2D boostsWhiteBGBox, float buttonSpeed, Vector2 buttonStartScale)
	{
		m_gameButtons = new UIButtonObject[numberButtons];
		m_gameID = -1;
		var position = paperPosition;
		m_winnerMessage = new UITextObject(position, string.Empty, TextStyle.BLACK, false, 0);
		m_winnerMessage.m_anchor = TextAnchor.UpperLeft;
		m_winnerMessage.SetEnabled(hasWinnerMessage);
		SetHasWinnerMessage(hasWinnerMessage);
		position.x = paperPosition.x+rowXOffset;
		position.y = rowTop+12*uiScaleFactor.y;
		// The name takes the left 70% of the paper width minus the indent, leaving room for the
		// right-anchored tower height.
		position.width = paperPosition.width*0.7f-rowXOffset;
		position.height = textHeight;
		m_opponentName = new UITextObject(position, string.Empty, TextStyle.BLACK, false, 0);
		m_opponentName.m_anchor = TextAnchor.UpperLeft;
		m_opponentName.SetEnabled(false);
		position.x = 478*uiScaleFactor.x-rowXOffset;
		position.width = rowXOffset;
		position.height = textHeight;
		m_towerHeight = new UITextObject(position, string.Empty, TextStyle.BLACK, false, 0);
		m_towerHeight.m_anchor = TextAnchor.UpperRight;
		m_towerHeight.SetEnabled(false);
		position.x = paperPosition.x+rowXOffset;
		position.y = position.y+0.6f*textHeight;
		position.width = paperPosition.width-rowXOffset;
		position.width = paperPosition.width-rowXOffset;
		m_opponentRank = new UITextObject(position, string.Empty, TextStyle.BLACK_SMALL, false, 0);
		m_opponentRank.m_anchor = TextAnchor.UpperLeft;
		m_opponentRank.SetEnabled(false);
		position.x = paperPosition.x+rowXOffset;
		position.y = position.y+0.4f*textHeight;
		position.width = paperPosition.width*1f-rowXOffset;
		m_winsAndLossesText = new UITextObject(position, string.Empty, TextStyle.BLACK_SMALL, false, 0);
		m_winsAndLossesText.m_anchor = TextAnchor.UpperLeft;
		m_winsAndLossesText.SetEnabled(false);
		position.x = paperPosition.x+rowXOffset;
		position.y = position.y+0.4f*textHeight;
		position.width = friendButtonTexture.width*uiScaleFactor.x;
		position.height = friendButtonTexture.height*uiScaleFactor.y;
		// The friend button is always created, whatever the flags, so later code uses slot 2
		// without null checks.
		m_gameButtons[2] = new UIButtonObject(position, position, 0, string.Empty, TextStyle.BLACK, friendButtonTexture, buttonSpeed, 0f, buttonStartScale);
		m_gameButtons[2].SetEnabled(false);
		position.x = position.x+position.width;
		position.width = 200*uiScaleFactor.x;
		position.height = textHeight;
		m_durationText = new UITextObject(position, string.Empty, TextStyle.BLACK_SMALL, false, 0);
		m_durationText.m_anchor = TextAnchor.UpperRight;
		m_durationText.SetEnabled(false);
		if (useResignButton)
		{
			position.x = paperPosition.x+rowXOffset-uiPositionOffset.x;
			position.height = resignButtonTexture.height*uiScaleFactor.y;
			position.y = rowTop+0.5f*rowHeight-0.5f*position.height;
			position.width = resignButtonTexture.width*uiScaleFactor.x;
			// The resign button gets twice the speed of the other buttons.
			m_gameButtons[3] = new UIButtonObject(position, position, 0, string.Empty, TextStyle.BLACK, resignButtonTexture, 2*buttonSpeed, 0f, buttonStartScale);
			m_gameButtons[3].SetEnabled(false);
		}
		// Nudge and play are mutually exclusive. Each is created only when its flag is on and the
		// other's is off, so both flags on yields neither button.
		if (useNudgeButton && !usePlayButton)
		{
			position.x = 478*uiScaleFactor.x;
			position.height = nudgeButtonTexture.height*uiScaleFactor.y;
			position.y = rowTop+0.5f*rowHeight-0.5f*position.height;
			position.width = nudgeButtonTexture.width*uiScaleFactor.x;
			// The nudge button is not hidden here; the final SetGameEnable(false, ...) hides it
			// with the rest.
			m_gameButtons[4] = new UIButtonObject(position, position, 0, string.Empty, TextStyle.BLACK, nudgeButtonTexture, buttonSpeed, 0f, buttonStartScale);
			m_gameButtons[4].m_textObject.m_anchor = TextAnchor.MiddleLeft;
		}
		if (usePlayButton && !useNudgeButton)
		{
			position.x = 478*uiScaleFactor.x;
			position.height = playButtonTexture.height*uiScaleFactor.y;
			position.y = rowTop+0.5f*rowHeight-0.5f*position.height;
			position.width = playButtonTexture.width*uiScaleFactor.x;
			m_gameButtons[0] = new UIButtonObject(position, position, 0, string.Empty, TextStyle.BLACK, playButtonTexture, buttonSpeed, 0f, buttonStartScale);
			m_gameButtons[0].SetEnabled(false);
		}
		position.x = paperPosition.x+rowXOffset;
		position.y = rowTop+rowHeight-0.5f*rowSpacing;
		position.width = paperPosition.width-2*rowXOffset;
		position.height = 4*uiScaleFactor.y;
		m_divisionLine = new UILineObject(position, boostsWhiteBGBox);
		m_divisionLine.SetColor(Color.black);
		// Hides every widget and resets m_gameID to -1. Passing false for both ignore flags makes
		// the friend and resign buttons hide too.
		SetGameEnable(false, false, false);
	}
	
	/// <summary>
	/// Order matters: the friend and resign buttons are set first, then SetGameEnable(true, true,
	/// true) shows everything else without overriding them. Nudge is set last because SetGameEnable
	/// would otherwise force it on.
	/// </summary>
	public virtual void FillData(int gameID, string opponentName, int opponentID, string durationString, string winnerText, int height, int opponentWins, int opponenetLosses, string opponentRank, bool isInFriendsList, bool enableResignButton, bool enableNudgeButton)
	{
		m_gameID = gameID;
		m_opponentID = opponentID;
		m_opponentWins = opponentWins;
		m_opponentLosses = opponenetLosses;
		SetOpponentName(opponentName);
		SetOpponentRank(opponentRank);
		// Builds the plain record line without a title or streak, from the stored wins and losses.
		SetWinsLossesText(string.Empty, m_opponentWins, m_opponentLosses, 0, false, false);
		m_towerHeight.SetText(string.Empty+height);
		m_durationText.SetText(durationString);
		if (m_hasWinnerMessage)
		{
			m_winnerMessage.SetText(winnerText);
		}
		if (m_gameButtons[0]!=null)
		{
			m_gameButtons[0].SetEnabled(true);
		}
		// The friend button shows only for opponents not already in the friends list.
		if (isInFriendsList==false)
		{
			m_gameButtons[2].SetEnabled(true);
		}
		else
		{
			m_gameButtons[2].SetEnabled(false);
		}
		if (m_gameButtons[3]!=null)
		{
			m_gameButtons[3].SetEnabled(enableResignButton);
		}
		SetGameEnable(true, true, true);
		if (m_gameButtons[4]!=null)
		{
			m_gameButtons[4].SetEnabled(enableNudgeButton);
		}
	}
	
	/// <summary>
	/// Null button slots are skipped. The winner message is added only when the row uses one.
	/// </summary>
	public virtual void AddToCollection(ScreenCollection collection)
	{
		var i = default(int);
		i = 0;
		for (; i < m_gameButtons.Length; i++)
		{
			if (m_gameButtons[i]!=null)
			{
				collection.AddItem(m_gameButtons[i]);
			}
		}
		collection.AddItem(m_opponentName);
		collection.AddItem(m_opponentRank);
		if (m_hasWinnerMessage)
		{
			collection.AddItem(m_winnerMessage);
		}
		collection.AddItem(m_winsAndLossesText);
		collection.AddItem(m_towerHeight);
		collection.AddItem(m_durationText);
		collection.AddItem(m_divisionLine);
	}
	
	/// <summary>
	/// Copies state from another row. Button visibility is copied only for slots the source row
	/// has, yet this row's slot is used unguarded. Both rows therefore need the same button setup
	/// from Create.
	/// </summary>
	public virtual void Copy(LobbyGame gameInfo)
	{
		m_enabled = gameInfo.m_enabled;
		m_gameID = gameInfo.m_gameID;
		m_opponentID = gameInfo.m_opponentID;
		m_opponentWins = gameInfo.m_opponentWins;
		m_opponentLosses = gameInfo.m_opponentLosses;
		m_hasWinnerMessage = gameInfo.m_hasWinnerMessage;
		m_winnerMessage.m_text = gameInfo.m_winnerMessage.m_text;
		m_winnerMessage.SetEnabled(gameInfo.m_winnerMessage.m_enabled);
		// Name and rank go through the setters so their text is fitted to this row's bounds. The
		// other texts are copied as-is.
		SetOpponentName(gameInfo.m_opponentName.m_text);
		m_opponentName.SetEnabled(gameInfo.m_opponentName.m_enabled);
		SetOpponentRank(gameInfo.m_opponentRank.m_text);
		m_opponentRank.SetEnabled(gameInfo.m_opponentRank.m_enabled);
		m_winsAndLossesText.m_text = gameInfo.m_winsAndLossesText.m_text;
		m_winsAndLossesText.SetEnabled(gameInfo.m_winsAndLossesText.m_enabled);
		m_towerHeight.m_text = gameInfo.m_towerHeight.m_text;
		m_towerHeight.SetEnabled(gameInfo.m_towerHeight.m_enabled);
		m_durationText.m_text = gameInfo.m_durationText.m_text;
		m_durationText.SetEnabled(gameInfo.m_durationText.m_enabled);
		if (gameInfo.m_gameButtons[2]!=null)
		{
			m_gameButtons[2].SetEnabled(gameInfo.m_gameButtons[2].m_enabled);
		}
		if (gameInfo.m_gameButtons[3]!=null)
		{
			m_gameButtons[3].SetEnabled(gameInfo.m_gameButtons[3].m_enabled);
		}
		if (gameInfo.m_gameButtons[0]!=null)
		{
			m_gameButtons[0].SetEnabled(gameInfo.m_gameButtons[0].m_enabled);
		}
		if (gameInfo.m_gameButtons[4]!=null)
		{
			m_gameButtons[4].SetEnabled(gameInfo.m_gameButtons[4].m_enabled);
		}
		m_divisionLine.SetEnabled(gameInfo.m_divisionLine.m_enabled);
	}
	
	public virtual void SetWinsLossesText(string title, int wins, int losses, int streak, bool useStreak, bool swapResults)
	{
		var str = default(string);
		var num = default(int);
		// Swapping reports the record from the other player's side and flips the streak's sign.
		// Example: wins 3, losses 5, streak 2 gives "Won: 5 Lost: 3 Streak: Lost 2".
		if (swapResults)
		{
			num = wins;
			wins = losses;
			losses = num;
			streak = -streak;
		}
		str = title+"Won: "+wins+" Lost: "+losses;
		// A zero streak adds nothing, even when useStreak is true.
		if (useStreak)
		{
			if (streak>0)
			{
				str = str+" Streak: Won "+streak;
			}
			else
			{
				if (streak<0)
				{
					str = str+" Streak: Lost "+-streak;
				}
			}
		}
		m_winsAndLossesText.SetTextWithinBounds(str);
	}
	
	public virtual void SetOpponentRank(string rank)
	{
		m_opponentRank.SetTextWithinBounds(rank);
	}
	
	public virtual void SetOpponentName(string name)
	{
		m_opponentName.SetTextWithinBounds(name);
	}
}
