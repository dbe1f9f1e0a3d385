/*
 * Widens the orthographic camera on screens narrower than 16:9.
 */
using UnityEngine;

public class GameCamera : MonoBehaviour
{
    private float devHeight = 9;
    private float devWidth = 16;

    void Start()
    {
        float size = GetComponent<Camera>().orthographicSize;
        float aspect = Screen.width * 1f / Screen.height;

        // Example: on a 4:3 screen the ratio is 1.778 / 1.333 = 1.333, so a size of 5 becomes
        // about 6.67.
        if (aspect < (devWidth / devHeight))
        {
            size = size * ((devWidth / devHeight) / aspect);
            GetComponent<Camera>().orthographicSize = size;
        }
    }

    // Update is called once per frame
    void Update()
    {
    }
}
