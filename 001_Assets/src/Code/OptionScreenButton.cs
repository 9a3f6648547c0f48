using System;

// A button of the options menu and the screen it opens.
[Serializable]
public class OptionScreenButton
{
	public UIButtonObject button;
	public OptionsScreenType optionScreenType;
}
