/*
 * Holds whether shoot is held and for how long.
 */
namespace Branevia.SuperstarSoccer.Input
{
	public class PlayerInputState
	{
		public bool ShootIsHeld;
		public float ShootHeldTime;
	}
}
