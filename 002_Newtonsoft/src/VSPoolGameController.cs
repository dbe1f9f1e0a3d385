/*
 * Registers a static instance on Awake, then sets up the game peer and connects it on Start.
 */
using UnityEngine;

public class VSPoolGameController : MonoBehaviour {
	
	public static VSPoolGameController Instance;
	
	void Awake () {
		Instance = this;
	}
	
	void Start () {
		Intial ();
	}
	
	public void Intial () {
		PhotonPeerGameBehaviour.Intial ();
        PhotonPeerGameBehaviour.Instance.Connect();
	}
	
	void Update () {
		
	}
}
