using UnityEngine;

/// <summary>
/// Coin-fly effect: Amount chips of propType fly one after another from start to end on quadratic
/// Béziers whose control point is p1; each point is picked at random inside its rect.
/// </summary>
public class ChipFly : MonoBehaviour
{
    public PropertyType propType;
    public int Amount;
    public Rect start, p1, end;
    private Transform[] chips;
    private Vector2[] points;
    private float time;

    void Start()
    {
        // The prefab holds one chip per property type, named after it, as the template.
        GameObject chip = transform.Find(propType.ToString()).gameObject;
        chips = new Transform[Amount];
        points = new Vector2[Amount * 3];
        for (int i = 0; i < Amount; i++)
        {
            chips[i] = Instantiate(chip).transform;
            chips[i].SetParent(transform, false);
            points[i * 3] = Pick(start);
            points[i * 3 + 1] = Pick(p1);
            points[i * 3 + 2] = Pick(end);
        }
        chip.SetActive(false);
    }

    Vector2 Pick(Rect r)
    {
        return r.position + new Vector2(Random.Range(0f, r.width), Random.Range(0f, r.height));
    }

    void Update()
    {
        // Unscaled, so chips fly while the game is paused; each leaves 0.05 s after the one before
        // and lands 0.6 s later.
        time += Time.unscaledDeltaTime;
        for (int i = 0; i < Amount; i++)
        {
            float t = Mathf.Max(0, Mathf.Min(1, (time - i * 0.05f) / 0.6f));
            chips[i].position = Bezier.PointOnTriangleBezier(points[i * 3], points[i * 3 + 1], points[i * 3 + 2], t);
        }
        if (time > Amount * 0.05f + 0.6f)
        {
            Destroy(gameObject);
        }
    }
}
