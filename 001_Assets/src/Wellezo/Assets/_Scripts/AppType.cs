/// <summary> An app that an ad, banner or puzzle board can send the player to: DEFAULT is this app itself, the others
/// are the Coin Dozer variants (Platforms.App names them in lower case). </summary>
public enum AppType
{
	DEFAULT,
	STANDARD,
	HAUNTED,
	JACKPOT,
	PIRATES
}
