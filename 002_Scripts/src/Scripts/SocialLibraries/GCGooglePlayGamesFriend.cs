using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

/**
A class used to hold data retrieved from the Google Play servers
about a given player and to store their profile image.
*/
public class GCGooglePlayGamesFriend
{
	public event Action<Texture2D> on_picture_updated_event;
	public event Action<string> on_picture_load_failed_event;

	public string Id { get; protected set; }

	public string UserName { get; protected set; }
	public const string DEFAULT_USER_NAME = "Unknown User";

	public bool HasDefaultPicture { get; protected set; }

	private Texture2D m_picture;
	public Texture2D Picture
	{
		get { return m_picture; }
		set
		{
			 m_picture = value;

			 // The update event fires on every assignment, including when the same texture is
			 // assigned again.
			 if (on_picture_updated_event != null)
			 {
				 on_picture_updated_event(m_picture);
			 }
		}
	}

	public bool PictureLoaded
	{
		// This is a reference comparison against the manager's default texture. Any other texture
		// counts as loaded.
		get { return m_picture != GCGooglePlayGamesManager.Instance.DefaultUserImage; }
	}

	// Constructor.  Takes the user data retrieved from GPG.
	public GCGooglePlayGamesFriend(IUserProfile user)
	{
		load_user(user);
	}

	// Resets the friend with updated info for the given user
	public void load_user(IUserProfile user)
	{
		// A null user leaves all existing fields unchanged.
		if (user == null)
		{
			return;
		}

		Id = user.id;

		if (!String.IsNullOrEmpty(user.userName))
		{
			UserName = user.userName;
		}
		else
		{
			UserName = DEFAULT_USER_NAME;
		}

		if (user.image != null)
		{
			Picture = user.image;
		}
		else
		{
			// The default image is written to the field directly, so on_picture_updated_event does
			// not fire for it.
			m_picture = GCGooglePlayGamesManager.Instance.DefaultUserImage;
		}
	}

	public override string ToString()
	{
		return String.Format("[GCGooglePlayGamesFriend: Id={0}, UserName={1}, HasDefaultPicture={2}]",
			Id, UserName, HasDefaultPicture);
	}
}
