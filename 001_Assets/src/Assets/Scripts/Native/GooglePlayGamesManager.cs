/*
 * Connects Google Play Games menu buttons to handlers by registering named callbacks in Awake.
 * Each handler first needs a network connection and shows a localized status message otherwise. It
 * then checks the login state of GCGooglePlayGamesManager: signed-in players get a dialog, the
 * achievements or leaderboards view, or a logout, while signed-out players are sent to login or
 * shown an error. Signing out takes two steps: the sign-out button opens a dialog, and a separate
 * confirm handler logs out.
 */
using UnityEngine;

public class GooglePlayGamesManager : MonoBehaviour
{
	/// <summary>
	/// Dialog opened when a signed-in player presses the Google Play Games button.
	/// </summary>
	[SerializeField]
	private ResourceID	m_google_play_games_dialog_resource_id = null;
	/// <summary>
	/// Dialog opened by the sign-out button when the player is signed in.
	/// </summary>
	[SerializeField]
	private ResourceID	m_sign_out_dialog_resource_id = null;
	
	void Awake()
	{
		// Callbacks are registered under these string names, so anything that invokes them by name
		// must use exactly the same strings.
		DefaultCallbackRegistry.Instance.register_callback("GooglePlayGamesManager.gpg_button_pressed_receiver", gpg_button_pressed_receiver);
		DefaultCallbackRegistry.Instance.register_callback("GooglePlayGamesManager.sign_out_button_pressed_receiver", sign_out_button_pressed_receiver);
		DefaultCallbackRegistry.Instance.register_callback("GooglePlayGamesManager.achievements_button_pressed_receiver", achievements_button_pressed_receiver);
		DefaultCallbackRegistry.Instance.register_callback("GooglePlayGamesManager.leaderboards_button_pressed_receiver", leaderboards_button_pressed_receiver);
		DefaultCallbackRegistry.Instance.register_callback("GooglePlayGamesManager.sign_out_confirmation_button_pressed_receiver", sign_out_confirmation_button_pressed_receiver);
	}
	
	void gpg_button_pressed_receiver(int index_in, GameObject object_in)
	{
		if (NetworkStateManager.isConnected == false)
		{
			StatusMessage.show_message(MultipleLanguageDatabaseAssets.InternetConnectionRequiredLocKey, Constants.STATUS_MESSAGE_SHORT_TIME);
			return;
		}
		
		// A signed-in player gets the dialog; otherwise login(true) is started and no dialog
		// opens.
		if (GCGooglePlayGamesManager.Instance.IsLoggedIn == true)
		{
			MonoBehaviourSingleton<DialogManager>.Instance.open_from_id(m_google_play_games_dialog_resource_id, null);
		}
		else
		{
			GCGooglePlayGamesManager.Instance.login(true);
		}
	}

	void sign_out_button_pressed_receiver(int index_in, GameObject object_in)
	{ 
		if (NetworkStateManager.isConnected == false)
		{
			StatusMessage.show_message(MultipleLanguageDatabaseAssets.InternetConnectionRequiredLocKey, Constants.STATUS_MESSAGE_SHORT_TIME);
			return;
		}
		
		// Signed-out players get no feedback here; only signed-in players see the dialog.
		if (GCGooglePlayGamesManager.Instance.IsLoggedIn == true)
		{
			MonoBehaviourSingleton<DialogManager>.Instance.open_from_id(m_sign_out_dialog_resource_id, null);
		}
	}
	
	void achievements_button_pressed_receiver(int index_in, GameObject object_in)
	{
		if (NetworkStateManager.isConnected == false)
		{
			StatusMessage.show_message(MultipleLanguageDatabaseAssets.InternetConnectionRequiredLocKey, Constants.STATUS_MESSAGE_SHORT_TIME);
			return;
		}
		
		if (GCGooglePlayGamesManager.Instance.IsLoggedIn == true)
		{
			AchievementsManager.show_achievements("GooglePlayGamesAchievementsAdapter");
		}
		else
		{
			// Unlike the main button, no login attempt is made here when signed out; only a
			// message is shown.
			StatusMessage.show_message("Unable to connect to Google Play Games.", 3.0f);
		}
	}
	
	void leaderboards_button_pressed_receiver(int index_in, GameObject object_in)
	{
		if (NetworkStateManager.isConnected == false)
		{
			StatusMessage.show_message(MultipleLanguageDatabaseAssets.InternetConnectionRequiredLocKey, Constants.STATUS_MESSAGE_SHORT_TIME);
			return;
		}

		if (GCGooglePlayGamesManager.Instance.IsLoggedIn == true)
		{
			LeaderboardsManager.show_leaderboards("GooglePlayGamesLeaderboardsAdapter", null);
		}
		else
		{
			StatusMessage.show_message("Unable to connect to Google Play Games.", 3.0f);
		}
	}
	
	void sign_out_confirmation_button_pressed_receiver(int index_in, GameObject object_in)
	{
		if (NetworkStateManager.isConnected == false)
		{
			StatusMessage.show_message(MultipleLanguageDatabaseAssets.InternetConnectionRequiredLocKey, Constants.STATUS_MESSAGE_SHORT_TIME);
			return;
		}
		
		// Logout happens only from this confirm handler, and only if the player is still signed
		// in.
		if (GCGooglePlayGamesManager.Instance.IsLoggedIn == true)
		{
			GCGooglePlayGamesManager.Instance.logout();
		}
	}
}
