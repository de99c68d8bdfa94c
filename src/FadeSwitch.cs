using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class FadeSwitch : MonoBehaviour
{
    // Declare variables...
    
    public float FadeTime;

    float fadeTimer;

    string nextScene;

    Image image;

    Color color;

    float speed = 1f;


    // Start is called before the first frame update
    void Start()
    {
        // Image comes from UI.Image
        image = this.GetComponent<Image>();

        // Color obtained from the image
        color = image.color;

        fadeTimer = FadeTime;
    }

    // Update is called once per frame
    void Update()
    {
        // Counts down to fade in until a scene is requested, then counts up at the given speed.
        fadeTimer += Time.deltaTime * (nextScene == null ? -1 : 1) * speed;

        if (fadeTimer < 0)
            fadeTimer = 0;

        // FadeTime must be nonzero; FadeTime 2 with timer 0.5 gives alpha 0.25.
        color.a = fadeTimer / FadeTime;

        image.color = color;

        if (nextScene != null && fadeTimer > FadeTime)
            SceneManager.LoadScene(nextScene);
    }

    public void FadeToScene(string scene, float speed)
    {
        // Only the first request counts; later calls are ignored.
        if (nextScene == null)
        {
            nextScene = scene;
            this.speed = speed;
        }
    }
}
