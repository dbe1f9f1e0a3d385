using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Places fifteen balls in a triangle at Awake and puts them to sleep so the rack stays still until
/// the break.
/// </summary>
public class RackScript : MonoBehaviour
{

    void Awake()
    {
        List<Vector3> list = new List<Vector3>();
        // Rows 1 to 5 hold 1 to 5 spots, 15 in all, with rows one diameter times cos 30 degrees
        // apart in z.
        for (int i = 0; i < 6; i++)
        {
            for (int ii = 0; ii < i; ii++)
            {
                list.Add(new Vector3(PoolGameController.Diameter * ii - (i - 1) * PoolGameController.Diameter * 0.5f, 0.42f, 5.83f + i * PoolGameController.Diameter * Mathf.Cos(0.5235988f)));
            }
        }

        // Fixed balls are placed first; each removal shifts later indices, so indices 14, 10 and 4
        // must be removed in this descending order.
        transform.FindChild("Ball15").position = list[14];
        list.RemoveAt(14);
        transform.FindChild("Ball7").position = list[10];
        list.RemoveAt(10);
        transform.FindChild("Ball8").position = list[4];
        list.RemoveAt(4);
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform ball = transform.GetChild(i);
            if (ball.name != "Ball8" && ball.name != "Ball15" && ball.name != "Ball7")
            {
                // Every other ball takes a random free spot, which assumes exactly twelve such
                // children.
                int index = Random.Range(0, list.Count);
                ball.position = list[index];
                list.RemoveAt(index);
            }
            ball.GetComponent<Rigidbody>().Sleep();
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
