// Plain stand-in for the Supersonic (ironSource) SDK agent: prints what it is asked.
using UnityEngine;

public interface SupersonicIAgent
{
    void start();
    void reportAppStarted();
    void onPause();
    void onResume();
}

public class Supersonic
{
    /// <summary>
    /// One shared Printer is created with the class and serves every caller; each of its calls only
    /// writes a line to the Unity log.
    /// </summary>
    public static SupersonicIAgent Agent { get; } = new Printer();

    /// <summary>
    /// Private, so callers reach it only through Agent as a SupersonicIAgent.
    /// </summary>
    sealed class Printer : SupersonicIAgent
    {
        public void start()
        {
            Debug.Log("Supersonic: start");
        }

        public void reportAppStarted()
        {
            Debug.Log("Supersonic: app started");
        }

        public void onPause()
        {
            Debug.Log("Supersonic: pause");
        }

        public void onResume()
        {
            Debug.Log("Supersonic: resume");
        }
    }
}
