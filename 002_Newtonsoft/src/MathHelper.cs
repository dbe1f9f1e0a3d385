/*
 * Finds where a straight line crosses a circle in the ground plane. LinearEquation gives the line
 * as y = kx + c, and GetPointOfIntersection substitutes it into the circle equation and solves the
 * quadratic for x.
 */
using UnityEngine;
using System.Collections.Generic;

public class MathHelper
{
	public static void LinearEquation (Vector2 startVe2, Vector2 endVe2, out float k, out float c)
	{
		k = 0;
		
		c = startVe2.y;

        // For a vertical line, k stays 0 and c is start.y, which yields the horizontal line
        // through the start point.
        if (endVe2.x != startVe2.x)
        {
            k = (endVe2.y -
                startVe2.y) /
                (endVe2.x -
                startVe2.x);
		
            c = startVe2.y -
                k * startVe2.x;
        }
	}
	
	public static List<Vector2> GetPointOfIntersection(float k, float c, Vector3 point, float r)
	{
		float a, b;
		
		//目标点圆心坐标
		a = point.x;
		b = point.z;
		
		float A, B, C;
		
		A = Mathf.Pow (k, 2) + 1;
		B = 2 * k * (c - b) - 2 * a;
		C = Mathf.Pow (c - b, 2) + Mathf.Pow (a, 2) - Mathf.Pow (r, 2);
		
		// Example: k 0, c 0, centre (0,0) and r 1 give A 1, B 0, C -1 and delta 4, so the points
		// are (1,0) and (-1,0).
		float delta = Mathf.Pow (B, 2.0f) - 4.0f * A * C;
		
		if (delta < 0)
			return null; //no result
		
		if (delta == 0) {
			float x0 = -B / (2 * A);
			float y0 = k * x0 + c;
			
			return new List<Vector2>(){new Vector3(x0, y0)};
		}
		
		float x1 = (0 - B + Mathf.Sqrt (delta)) / (2 * A);
		
		float y1 = k * x1 + c;
		
		float x2 = (0 - B - Mathf.Sqrt (delta)) / (2 * A);
		
		float y2 = k * x2 + c;
		
		return new List<Vector2>() {new Vector3(x1, y1), new Vector3(x2, y2)};
	}
}
