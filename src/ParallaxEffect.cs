/*
 * Shifts this object by a fraction of the main camera's movement, so with 0.5 a 2-unit camera step
 * moves it 1 unit.
 */
using UnityEngine;

public class ParallaxEffect : MonoBehaviour
{
    public float parallaxEffectMultiplier = 0.5f;

    private Transform cameraTransform;
    private Vector3 cameraLastPosition;

    private void Start()
    {
        cameraTransform = Camera.main.transform;
        cameraLastPosition = cameraTransform.position;
    }

    /// <summary>
    /// Running after Update lets the camera move before its delta is measured.
    /// </summary>
    private void LateUpdate()
    {
        Vector3 deltaMovement = cameraTransform.position - cameraLastPosition;
        transform.position += deltaMovement * parallaxEffectMultiplier;

        cameraLastPosition = cameraTransform.position;
    }
}
