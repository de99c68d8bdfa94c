/*
 * Shakes the camera by adding random rotation on top of its starting local rotation.
 */
using UnityEngine;

public class ScreenShake : MonoBehaviour {
    public float ShakeTime;
    public float ShakeIntensity;

    float shakeTimer;
    Quaternion rotation;

	void Start () {
        rotation = transform.localRotation;
	}
	
	void Update () {
        shakeTimer -= Time.deltaTime;

        // Strength fades linearly from ShakeIntensity degrees to zero over ShakeTime; calling
        // Shake again restarts it at full strength.
        float intensity = Mathf.Max(shakeTimer, 0) * ShakeIntensity / ShakeTime;

        transform.localRotation = rotation * Quaternion.Euler(
            randomValue(1f) * intensity,
            randomValue(1f) * intensity,
            randomValue(1f) * intensity);
	}

    float randomValue(float range) {
        return Random.Range(-range, range);
    }

    public void Shake() {
        shakeTimer = ShakeTime;
    }
}
