/*
 * Scrolls the credits text upward at speed units per second from a fixed start each time it is
 * enabled. It switches itself off if the menu leaves the Credits state.
 */
using UnityEngine;

public class Credits : MonoBehaviour
{
    public string creditsText;
    public float speed;
    public TextAnchor anchor;
    
    TextMesh text;
    
    public static Credits instance;

    void Awake()
    {
        instance = this;

        text = transform.GetComponent<TextMesh>();
        text.anchor = anchor;

        text.text = creditsText;
    }

    void OnEnable()
    {
        transform.position = new Vector3(8, -6, -9.5f);
    }

    void Update()
    {
        transform.position += Vector3.up * speed * Time.deltaTime;

        if (MainMenuGUI.GUIState != MainMenuGUI.GUIStateOptions.Credits)
        {
            active = false;
        }
    }

    /// <summary>
    /// Once the text has scrolled out of view, the menu goes back to Options.
    /// </summary>
    void OnBecameInvisible()
    {
        active = false;
        MainMenuGUI.SetGUIState(MainMenuGUI.GUIStateOptions.Options);
    }
}
