/*
 * Starts the Supersonic agent once and forwards pause and resume to it.
 */
using UnityEngine;

public class SupersonicBehaviour : MonoBehaviour {
    bool init;
	void Start () {
        if (!init)
        {
            init = true;
            Supersonic.Agent.start();
            Supersonic.Agent.reportAppStarted();
        }
    }

    void OnApplicationPause(bool isPaused)
    {
        if (isPaused)
        {
            Supersonic.Agent.onPause();
        }
        else
        {
            // The init flag makes this a no-op after the first start. If resume arrives before
            // Start has run, the agent is started first and then resumed.
            Start();
            Supersonic.Agent.onResume();
        }
    }
}
