/*
 * Lays the object balls out in a triangle at Awake: Ball15, Ball7 and Ball8 take fixed spots, and
 * the other children take random remaining ones.
 */
using UnityEngine;
using System.Collections.Generic;

public class RackScript : MonoBehaviour
{

    void Awake()
    {
        List<Vector3> spots = new List<Vector3>();
        // Row r holds r spots, giving 15 in rows 1 to 5. x centres each row (row 3 gives -D, 0,
        // D), and rows step back by D times cos(0.5235988), about 0.866 D.
        for (int row = 0; row < 6; row++)
        {
            for (int spot = 0; spot < row; spot++)
            {
                spots.Add(new Vector3(PoolGameController.Diameter * spot - (row - 1) * PoolGameController.Diameter * 0.5f, 0.42f, 5.83f + row * PoolGameController.Diameter * Mathf.Cos(0.5235988f)));
            }
        }

        // Indexes refer to the shrinking list: 14 is the last spot of row 5, then 10 is the first
        // spot of row 5, then 4 is the middle of row 3.
        transform.FindChild("Ball15").position = spots[14];
        spots.RemoveAt(14);
        transform.FindChild("Ball7").position = spots[10];
        spots.RemoveAt(10);
        transform.FindChild("Ball8").position = spots[4];
        spots.RemoveAt(4);
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform ball = transform.GetChild(i);
            if (ball.name != "Ball8" && ball.name != "Ball15" && ball.name != "Ball7")
            {
                int index = Random.Range(0, spots.Count);
                ball.position = spots[index];
                spots.RemoveAt(index);
            }
            ball.GetComponent<Rigidbody>().Sleep();
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
