/*
 * Keeps the first instance alive across scene loads and destroys later duplicates.
 */
using UnityEngine;

public class GlobalScript : MonoBehaviour {

	public static GlobalScript Init;

	void Awake()
	{
		if(Init==null)
		{
			DontDestroyOnLoad(gameObject);
			Init=this;
		}else if(Init!=this)
		{
			Destroy (gameObject);
		}
	}
}
