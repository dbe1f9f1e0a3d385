using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The chip burst of a mini-game win: one chip a frame, Amount in all, thrown from the start area with a speed
/// in pixels a frame drawn from Speed (across between x and y, up between width and height); the chips fall back
/// off the screen and the burst removes itself when the last one is gone.
/// </summary>
public class ChipErupt : MonoBehaviour
{
    public Sprite chip;
    public int Amount;
    public Rect start;
    public Rect Speed;

    private List<Transform> chips = new List<Transform>();
    private List<Vector3> speeds = new List<Vector3>();

    void Update()
    {
        if (Amount > 0)
        {
            Amount--;
            GameObject go = new GameObject("chip");
            go.AddComponent<RectTransform>();
            go.AddComponent<Image>().sprite = chip;
            go.transform.SetParent(transform, false);
            go.transform.position = new Vector3(start.x + Random.Range(0f, start.width), start.y + Random.Range(0f, start.height), 0);
            chips.Add(go.transform);
            speeds.Add(new Vector3(Random.Range(Speed.x, Speed.y), Random.Range(Speed.width, Speed.height), 0));
        }
        for (int i = chips.Count - 1; i >= 0; i--)
        {
            // Gravity takes a 1280th of the screen height off the upward speed each frame.
            speeds[i] += new Vector3(0, -Screen.height / 1280f, 0);
            chips[i].position += speeds[i];
            if (chips[i].position.y < 0)
            {
                Destroy(chips[i].gameObject);
                chips.RemoveAt(i);
                speeds.RemoveAt(i);
            }
        }
        if (Amount <= 0 && chips.Count == 0)
        {
            Destroy(gameObject);
        }
    }
}
