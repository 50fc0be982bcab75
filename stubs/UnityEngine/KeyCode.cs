// Engine stand-in (not Unity): KeyCode, the keys Input reports (values as Unity's; Escape is Android's back button).
namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Escape = 27,
		Menu = 319,
	}
}
