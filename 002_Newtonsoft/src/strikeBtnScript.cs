/*
 * When pressed while its Button is enabled, switches the game to the striking state and disables
 * the Button, so further presses do nothing until it is re-enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class strikeBtnScript : MonoBehaviour
{
	private void Start()
	{
		EventTriggerListener.Get(base.gameObject).onDown += new EventTriggerListener.VectorDelegate(this.OnClickDown);
		EventTriggerListener.Get(base.gameObject).onUp += new EventTriggerListener.VectorDelegate(this.OnClickUp);
	}

	private void OnClickDown(GameObject go, Vector2 pos)
	{
		if (base.GetComponent<Button>().enabled)
		{
			PoolGameController.GameInstance.currentState = new GameStates.StrikingState(PoolGameController.GameInstance);
			base.GetComponent<Button>().enabled = false;
		}
	}

	private void OnClickUp(GameObject go, Vector2 pos)
	{
	}

	private void Update()
	{
	}
}
