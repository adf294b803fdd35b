using UnityEngine;

public static class VectorExtension {
    /// <summary>
    /// Vector3 有原生的 == 沒有這個功能，有float誤差
    /// </summary>
    /// <param name="v1"></param>
    /// <param name="v2"></param>
    /// <returns></returns>
	public static bool Approximately(this Vector3 v1, Vector3 v2)
	{
		// A squared distance under 0.0001 means the points are closer than 0.01 units.
		return Vector3.SqrMagnitude(v1 - v2) < 0.0001f;
	}
}
