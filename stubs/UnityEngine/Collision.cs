// Engine stand-in (not Unity): Collision, the argument of OnCollisionEnter. There is no solver and nothing here sends
// collision messages, so no Collision is ever made: the type is there for the scripts' message signatures.
namespace UnityEngine
{
	public class Collision
	{
	}
}
