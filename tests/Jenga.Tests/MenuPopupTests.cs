/*
 * Checks the popup texts in MenuControllerScript.PopupMessageString, indexed by PopupMessageType,
 * so that popups defined without a message of their own still show readable text. Five texts are
 * compared exactly and the Terms entry must be empty. Every type in the listed group must only
 * have text that is not empty and holds no "Dummy".
 */
using Xunit;

// A popup defined without a message of its own shows MenuControllerScript.PopupMessageString[(int)type].
public class MenuPopupTests
{
	/// <summary>
	/// The enum value cast to int is the index, so the table's order must follow the enum's order.
	/// A value past the table's end throws IndexOutOfRangeException and fails the test.
	/// </summary>
	static string Text(PopupMessageType type) { return MenuControllerScript.PopupMessageString[(int)type]; }

	[Fact]
	public void PopupsWithoutTheirOwnMessageShowTheirText()
	{
		Assert.Equal("Are you sure you want to quit?", Text(PopupMessageType.QUIT_ARE_YOU_SURE));
		Assert.Equal("New to Jenga?\nTry Classic mode!", Text(PopupMessageType.SUGGESTION_TRY_CLASSIC_MODE));
		Assert.Equal("You have unlocked a new environment!", Text(PopupMessageType.UNLOCKED_ENVIRONMENT));
		Assert.Equal("Cannot connect right now. Check your internet connection.", Text(PopupMessageType.CONNECTION_FAILED));
		Assert.Equal("You cannot play against yourself.", Text(PopupMessageType.CAN_NOT_PLAY_YOURSELF));
		Assert.Equal(string.Empty, Text(PopupMessageType.ACCEPT_TOS)); // its text is drawn line by line

		// every popup the code defines with a null message (see the DefinePopup callers)
		PopupMessageType[] withoutMessage = {
			PopupMessageType.CONNECTING_JENGA_ONLINE, PopupMessageType.REGISTERING,
			PopupMessageType.USERNAME_UNAVAILABLE_WITH_SUGGESTIONS, PopupMessageType.USERNAME_UNAVAILABLE_NO_SUGGESTIONS,
			PopupMessageType.USERNAME_UNAVAILABLE_FORCED_FIRST_CLOSEST_MATCH, PopupMessageType.EMAIL_UNAVAILABLE,
			PopupMessageType.INVALID_PASSWORD, PopupMessageType.CONFIRM_RESIGN_GAME, PopupMessageType.FAILED_EMAIL_INVITATION,
			PopupMessageType.APPLICATION_OUTDATED, PopupMessageType.FEATURE_NOT_ENABLED, PopupMessageType.REGISTER_USING_FACEBOOK,
			PopupMessageType.CHOOSE_OPPONENT_FROM_SEARCH, PopupMessageType.SERVER_DOWN_MAINTENANCE,
			PopupMessageType.SIGNING_INTO_GAMECENTER, PopupMessageType.LOADING_GAME, PopupMessageType.FILL_USER_EMAIL,
			PopupMessageType.SUGGESTION_TRY_ONLINE_MODE, PopupMessageType.GC_ACCOUNT_LINKED_TO_DIFF_DEVICE,
			PopupMessageType.GETTING_FACEBOOK_DETAILS };
		// The type name passed as the assertion message makes a failure name the popup at fault.
		foreach (PopupMessageType type in withoutMessage)
		{
			Assert.False(string.IsNullOrEmpty(Text(type)), type.ToString());
			Assert.DoesNotContain("Dummy", Text(type));
		}
	}
}
