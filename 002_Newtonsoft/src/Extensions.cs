using UnityEngine;

public static class extensions {
	/// <summary>
	/// Ignores the Y axis on a Vector3 and returns only the X and Z axis.
	/// </summary>
	/// <param name="vector3">This Vector3.</param>
	public static Vector2 IgnoreYAxis(this Vector3 vector3) {
		// Height is dropped, and Z moves into the result's Y.
		return new Vector2(vector3.x, vector3.z);
	}
	
	/// <summary>
	/// Ignores the Z axis on a Vector3 and returns only the X and Y axis.
	/// </summary>
	/// <param name="vector3">This Vector3.</param>
	public static Vector2 IgnoreZAxis(this Vector3 vector3) {
		return new Vector2(vector3.x, vector3.y);
	}
		
	/// <summary>
	/// Adds the Z axis to a Vector2 to create a new Vector3.
	/// </summary>
	/// <param name="vector2">This Vector2.</param>
	public static Vector3 AddZAxis(this Vector2 vector2){
		// Z is always 0, so the result lies on the XY plane.
		return new Vector3(vector2.x, vector2.y, 0f);
	}
}
