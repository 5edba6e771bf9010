/*
 * Turns the current skybox by setting its _Rotation to elapsed game time times RotationPerSecond.
 */
using UnityEngine;

public class MenuSkyboxRotator : MonoBehaviour
{
    public float RotationPerSecond = 1f;

    protected void Update()
    {
        RenderSettings.skybox.SetFloat("_Rotation", Time.time * RotationPerSecond);
    }
}
