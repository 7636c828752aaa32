/*
 * Makes a light flicker by adding smooth Perlin noise, scaled by amount, to its starting intensity
 * each frame; the random offset keeps separate lights out of step.
 */
using UnityEngine;
public class LightFlicker : MonoBehaviour
{
    [SerializeField]
    private float amount;
    [SerializeField]
    private float speed;
    Light localLight;
    float intensity;
    float offset;

    void Start()
    {
        localLight = GetComponent<Light>();
        intensity = localLight.intensity;
        offset = Random.Range(0, 10000);
    }
    void Update()
    {
        float noise = Mathf.PerlinNoise(Time.time * speed + offset, Time.time * speed + offset) * amount;
        localLight.intensity = intensity + noise;
    }
}
