/*
 * Spins its object about the back axis at 300 degrees per second, independent of frame rate.
 */
using UnityEngine;

public class RotateProgress : MonoBehaviour
{
    float rotateY = 0;

	void Update()
    {
        rotateY += Time.deltaTime * 300f;
        transform.localRotation = Quaternion.AngleAxis(rotateY, Vector3.back);
	}
}
