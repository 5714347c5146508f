/*
 * Runs the shop screen: this object's camera slides along x across a row of item colliders, one
 * item is selected at a time, and its description is shown in the player's language. Holding the
 * mouse longer than clickDelayLimit starts a drag that pans the camera, releasing snaps to the
 * nearest item, and otherwise the camera eases toward the selected one. Selecting an item enables
 * its collider, switching away disables it, and dragging disables them all. OnGUI adds arrows,
 * indicator dots, a back button and a restore-purchases prompt.
 */
using UnityEngine;
using System;
using MenuGUIObjects;

public class ShopScreenController : MonoBehaviour
{
    /// <summary>
    /// Items must run left to right by x: panning is clamped to the last item's x and the arrows
    /// and dots step by index.
    /// </summary>
    [SerializeField]
    public Purchasable[] Items;

    [Serializable]
    public class Purchasable
    {
        [SerializeField]
        public Collider Object;
        [SerializeField]
        public string Desctiption;
        [SerializeField]
        public string DesctiptionFrench;
        [SerializeField]
        public string DesctiptionGerman;
        [SerializeField]
        public string DesctiptionSpanish;
        [SerializeField]
        public string DesctiptionItalian;
        [SerializeField]
        public string DesctiptionPortuguese;
        [SerializeField]
        public string DesctiptionRussian;
        [SerializeField]
        public string DesctiptionChinese;
        [SerializeField]
        public string DesctiptionKorean;
        [SerializeField]
        public string DesctiptionJapanese;
	}

    public GUIStyle LeftArrow;
    public GUIStyle RightArrow;
    public GUIStyle BackButton;
    public GUIStyle RestoreButton;
    public TextMesh DescriptionText;
    public int lineWidth = 40;
    public int defaultLineWidth = 40;
    public int chineseLineWidth = 40;
    public int koreanLineWidth = 30;
    public int japaneseLineWidth = 30;
    public int russianLineWidth = 30;
    public int maxLines = 5;

    public GUIStyle IndicatorStyle;
    public GUIStyle YesButton;
    public GUIStyle NoButton;
    /// <summary>
    /// Indexed by State.CurrentLanguage.index, so it needs an entry for every language index in
    /// use.
    /// </summary>
    public string[] RestoreTransactionText = new string[9];

    private enum shopState { Main, Restore, Restored };

    private Vector3 lastMousePos;
    private float clickDelay;
    /// <summary>
    /// Seconds the button must be held before it counts as a drag rather than a tap.
    /// </summary>
    private float clickDelayLimit = .2f;
    /// <summary>
    /// Index of the selected item; it keeps its value across enables.
    /// </summary>
    private int position;

    private shopState state;

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // Taken only at press time and on drag frames, so the first drag frame applies all
            // pointer movement made during the hold delay at once.
            lastMousePos = MiscMethods.WorldMousePos();
        }

        if (Input.GetMouseButton(0))
        {
            if (clickDelay > clickDelayLimit)
            {
                DescriptionText.text = string.Empty;
                Vector3 currentMousePos = MiscMethods.WorldMousePos();
                // The camera moves opposite the pointer at twice its speed: a pointer moving 0.5
                // right moves the camera 1 left.
                Vector3 offset =  Vector3.left * 2 * (currentMousePos.x - lastMousePos.x);

                transform.position += offset;
                if (transform.position.x < 0)
                {
                    // Clamping also resets y to 1 and z to -10.
                    transform.position = new Vector3(0, 1, -10);
                }
                if (transform.position.x > Items[Items.Length - 1].Object.transform.position.x)
                {
                    transform.position = new Vector3(Items[Items.Length-1].Object.transform.position.x, 1, -10);
                }
                lastMousePos = currentMousePos;
                foreach (Purchasable item in Items)
                {
                    // All colliders are off during a drag; releasing re-enables only the nearest
                    // item's.
                    item.Object.enabled = false;
                }
            }
            else
            {
                clickDelay += Time.deltaTime;
            }
        }
        else
        {
            // Closes 10% of the remaining x gap each frame, so a 4-unit gap shrinks by 0.4, then
            // 0.36.
            transform.position += (Items[position].Object.transform.position.x - transform.position.x) * .1f * Vector3.right;
        }

        if (Input.GetMouseButtonUp(0))
        {
            if ((clickDelay > clickDelayLimit))
            {
                // Starting at 100 means an item more than 100 units away is never chosen, and >=
                // hands ties to the later item.
                float distance = 100;
                for (int i = 0; i < Items.Length; i++)
                {
                    if (distance >= Mathf.Abs(Items[i].Object.transform.position.x - transform.position.x))
                    {
                        distance = Mathf.Abs(Items[i].Object.transform.position.x - transform.position.x);
                        position = i;
                    }
                }
                Items[position].Object.enabled = true;
                SetDescription();
            }
            // Reset on every release, so the next press must again outlast the delay to pan.
            clickDelay = 0;
        }
    }

    void OnEnable()
    {
        SetDescription();
        // Only the selected collider is switched on; the others keep whatever state they had.
        Items[position].Object.enabled = true;
    }

    void SetDescription()
    {
        // A position past the end of Items leaves the text as it was.
        if (position < Items.Length)
        {
            string desc;
            // Each language picks its description field and line width; any language not listed
            // falls back to Desctiption with defaultLineWidth.
            switch (State.CurrentLanguage.systemLanguage)
            {
                case SystemLanguage.French:
                    lineWidth = defaultLineWidth;
                    desc = Items[position].DesctiptionFrench;
                    break;
                case SystemLanguage.German:
                    lineWidth = defaultLineWidth;
                    desc = Items[position].DesctiptionGerman;
                    break;
                case SystemLanguage.Spanish:
                    lineWidth = defaultLineWidth;
                    desc = Items[position].DesctiptionSpanish;
                    break;
                case SystemLanguage.Italian:
                    lineWidth = defaultLineWidth;
                    desc = Items[position].DesctiptionItalian;
                    break;
                case SystemLanguage.Portuguese:
                    lineWidth = defaultLineWidth;
                    desc = Items[position].DesctiptionPortuguese;
                    break;
                case SystemLanguage.Russian:
                    lineWidth = russianLineWidth;
                    desc = Items[position].DesctiptionRussian;
                    break;
                case SystemLanguage.Chinese:
                    lineWidth = chineseLineWidth;
                    desc = Items[position].DesctiptionChinese;
                    break;
                case SystemLanguage.Korean:
                    lineWidth = koreanLineWidth;
                    desc = Items[position].DesctiptionKorean;
                    break;
                case SystemLanguage.Japanese:
                    lineWidth = japaneseLineWidth;
                    desc = Items[position].DesctiptionJapanese;
                    break;
                default:
                    lineWidth = defaultLineWidth;
                    desc = Items[position].Desctiption;
                    break;
            }
            // lineWidth is overwritten on each call, so a value set in the inspector does not
            // last.
            DescriptionText.text = MiscMethods.WordWrap(desc, lineWidth, maxLines);
        }
    }

    void OnGUI()
    {
        GUI.skin = MainMenuGUI.instance.skin;
        switch (state)
        {
            case shopState.Main:
                // Arrows hide once a hold has passed the delay, that is, during a drag.
                if (clickDelay < clickDelayLimit)
                {
                    if (position > 0)
                    {
                        if (GUI.Button(new Rect(Screen.width * .05f, Screen.height * .35f
                            , Screen.width * .1f, Screen.height * .3f), string.Empty, LeftArrow))
                        {
                            // Post-decrement disables the old item before position moves, then the
                            // new one is enabled.
                            Items[position--].Object.enabled = false;
                            Items[position].Object.enabled = true;
                            SetDescription();
                        }
                    }
                    // Shown only while position is below 3, so the arrows reach index 3 at most.
                    if (position < 3)
                    {
                        if (GUI.Button(new Rect(Screen.width * .85f, Screen.height * .35f
                            , Screen.width * .1f, Screen.height * .3f), string.Empty, RightArrow))
                        {
                            Items[position++].Object.enabled = false;
                            Items[position].Object.enabled = true;
                            SetDescription();
                        }
                    }
                }
                // Both corner buttons are squares a tenth of the screen width, inset by 1% of the
                // width from the bottom corners.
                if (GUI.Button(new Rect(Screen.width * .01f, Screen.height - Screen.width * .11f
                    , Screen.width * .1f, Screen.width * .1f), string.Empty, BackButton))
                {
                    SoundController.instance.PlayClip("GB_Audio_Sound Effects_Button Press", 1f);
                    MainMenuGUI.SetGUIState(MainMenuGUI.GUIStateOptions.Start);
                }
                if (GUI.Button(new Rect(Screen.width * .89f, Screen.height - Screen.width * .11f
                    , Screen.width * .1f, Screen.width * .1f), string.Empty, RestoreButton))
                {
                    SoundController.instance.PlayClip("GB_Audio_Sound Effects_Button Press", 1f);
                    state = shopState.Restore;
                    // The shop camera is off while the restore prompt is up; every way back to
                    // Main turns it on again.
                    camera.enabled = false;
                }
                // One indicator per item; picking a different dot moves the selection the same way
                // the arrows do.
                int temp = CustomGUI.Radio(new Rect(Screen.width * .4f, Screen.height * .85f
                                , Screen.width * .2f, Screen.height * .2f), Items.Length, position, IndicatorStyle);
                if (temp != position)
                {
                    Items[position].Object.enabled = false;
                    position = temp;
                    Items[position].Object.enabled = true;
                    SetDescription();
                }
                break;
            case shopState.Restore:
                GUI.Label(new Rect(Screen.width * .25f, Screen.height * .3f
                    , Screen.width * .5f, Screen.width * .1f), RestoreTransactionText[State.CurrentLanguage.index]);
                if (GUI.Button(new Rect(Screen.width * .35f, Screen.height * .5f
                    , Screen.width * .1f, Screen.width * .1f), string.Empty, YesButton))
                {
                    // Moves to Restored straight after the call, without waiting for any result.
                    PurchaseManager.RestoreTransactions();
                    state = shopState.Restored;
                }
                if (GUI.Button(new Rect(Screen.width * .55f, Screen.height * .5f
                    , Screen.width * .1f, Screen.width * .1f), string.Empty, NoButton))
                {
                    state = shopState.Main;
                    camera.enabled = true;
                }
                break;
            case shopState.Restored:
                GUI.Label(new Rect(Screen.width * .25f, Screen.height * .3f
                    , Screen.width * .5f, Screen.width * .1f), "Transactions Restored");
                if (GUI.Button(new Rect(Screen.width * .45f, Screen.height * .5f
                    , Screen.width * .1f, Screen.width * .1f), string.Empty, BackButton))
                {
                    state = shopState.Main;
                    camera.enabled = true;
                }
                break;
        }
    }
}
