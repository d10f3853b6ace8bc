/*
 * A button that logs a wrong tap; on a correct tap it tilts itself and loads WP4.4.2 after 2
 * seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class WP441AnimationEffects : MonoBehaviour
{
    public bool correct;
    Button button;
    bool StarAnimation;
    int correctTaps;
    // Use this for initialization
    void Awake()
    {
        StarAnimation = false;
        button = GetComponent<Button>();
        button.onClick.AddListener(AnimationEffect);
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (StarAnimation && correctTaps <= 1)
        {
            // Mathf.Lerp clamps t to 1, so this rotates 60 degrees about X. Only the first correct
            // tap rotates, since correctTaps is then 1.
            gameObject.transform.Rotate(new Vector3(Mathf.Lerp(0f, 60f, 1.5f), 0, 0));
            StarAnimation = false;
        }
    }
    public void AnimationEffect()
    {
        if (!correct)
        {
            Debug.Log("哦， 你点错了");
        }
        else
        {
            Debug.Log("哟， 你猜对了");
            StarAnimation = true;
            correctTaps += 1;
            // Every correct tap schedules one more scene load.
            Invoke("ApplicationScence", 2.0f);
        }
    }

    private void ApplicationScence()
    {
        MWTool.loadScene("WP4.4.2");
    }
}
