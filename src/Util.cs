/*
 * Static angle helpers for horizontal force vectors and angle gaps.
 */
using UnityEngine;

public class Util  {
    public Util() {    }

    /// <summary>
    /// 根据角度和力值计算该角度上的力量值
    /// </summary>
    /// <param name="angles">角度</param>
    /// <param name="force">力</param>
    /// <returns></returns>
    public static Vector3 GetForceByAngles( float angles = 0f, float force = 0f) {
		float angle = angles * Mathf.Deg2Rad;
        // Zero degrees points along +Z and 90 along +X, so 90 with force 10 gives about (10, 0,
        // 0).
        float x = force * Mathf.Sin(angle);
        float z = force * Mathf.Cos(angle);
        return new Vector3(x, 0, z);
	}

    //two angle get angle
    public static float GetMinAngleByAngles( float angleA, float angleB) {
        float difference = Mathf.Abs(angleA - angleB);
		// Wraps the gap around the circle: 350 and 10 differ by 340, which is returned as 20.
		if (difference > 180f) {
            return 360f - difference;
		}
        return difference;
    }

 
}
