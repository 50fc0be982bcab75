// Engine stand-in (not Unity): Collision, the argument of OnCollisionEnter. There is no solver: the host decides that
// two objects collide (Engine.send_collision_enter). Nothing reads a collision's contacts, so it carries none.
namespace UnityEngine
{
	public class Collision
	{
		internal Collision()
		{
		}
	}
}
