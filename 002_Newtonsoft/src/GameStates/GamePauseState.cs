/*
 * A game state whose per-frame Update does nothing, so the table idles while it is current.
 */
using UnityEngine;

namespace GameStates
{
	public class GamePauseState : AbstractGameObjectState
	{
		public GamePauseState (MonoBehaviour parent)
			: base (parent)
		{
		}

		public override void Update ()
		{
		}
	}
}
