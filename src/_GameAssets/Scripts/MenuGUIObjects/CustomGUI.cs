/*
 * Immediate-mode widgets for the menus: a level tile with a name and three score indicators, in a
 * plain and a skinned form, and a row of radio-style toggles. Each must run inside OnGUI, lays
 * itself out within the given rect, and returns whether it was clicked or which option is chosen.
 */
using UnityEngine;

namespace MenuGUIObjects
{
    public class CustomGUI
    {

        public static bool LevelIcon(Rect position, LevelData contents, bool Locked)
        {
            // A locked tile still draws an empty button but discards its click, so it can never be
            // selected.
            if (Locked)
            {
                GUI.Button(position, string.Empty);
                return false;
            }
            else
            {
                GUI.BeginGroup(position);
                bool returnBool = GUI.Button(new Rect(0, 0, position.width, position.height), string.Empty);
                GUI.Label(new Rect(0, 0, position.width, position.height * 0.3f), contents.Name);
                // The three toggles light up when Score is above 0, 1 and 2, showing a 0–3 score;
                // their return values are ignored, so they only display.
                GUI.Toggle(new Rect(position.width * 0.1f, position.height * 0.25f, position.height * 0.2f, position.height * 0.2f), (contents.Score > 0), string.Empty);
                GUI.Toggle(new Rect(0, position.height * 0.5f - position.width * 0.1f, position.width * 0.2f, position.width * 0.2f), (contents.Score > 1), string.Empty);
                GUI.Toggle(new Rect(position.width * 0.1f, position.height * 0.75f, position.height * 0.2f, position.height * 0.2f), (contents.Score > 2), string.Empty);
                GUI.EndGroup();
                return returnBool;
            }
        }

        public static bool LevelIcon(Rect position, LevelData contents, bool Locked, CustomGUISkin.LevelIconSkin skin)
        {
            if (Locked)
            {
                GUIStyle inactive = new GUIStyle();
                // The locked tile uses a style built from scratch whose normal background is the
                // focused background of skin.Button.
                inactive.normal.background = skin.Button.focused.background;
                // RectOffset.Add grows the group rect by 30 pixels at the bottom.
                GUI.BeginGroup(new RectOffset(0, 0, 0, 30).Add(position));
                GUI.Button(new Rect(position.width * 0.05f, 0, position.width * 0.9f, position.height * 0.9f), string.Empty, inactive);
                GUI.EndGroup();
                return false;
            }
            else
            {
                GUI.BeginGroup(new RectOffset(0, 0, 0, 30).Add(position));

                bool returnBool;
                if (contents.isBoss)
                {
                    GUIStyle boss = new GUIStyle();
                    // Boss tiles use the skin button's on-states as their normal and pressed
                    // looks; useAlternateIcon picks onHover and onFocused instead of onNormal and
                    // onActive.
                    boss.normal = (contents.useAlternateIcon) ? skin.Button.onHover : skin.Button.onNormal;
                    boss.active = (contents.useAlternateIcon) ? skin.Button.onFocused : skin.Button.onActive;
                    returnBool = GUI.Button(new Rect(position.width * 0.2f, position.height * 0.1f
                        , position.width * 0.8f, position.height * 0.8f), string.Empty, boss);
                }
                else
                {
                    returnBool = GUI.Button(new Rect(position.width * 0.2f, position.height * 0.1f
                                            , position.width * 0.8f, position.height * 0.8f), string.Empty, skin.Button);
                }

                GUI.Label(new Rect(position.width * 0.2f, position.height * 0.1f
                    , position.width * 0.8f, position.height * 0.8f), contents.Name, skin.Label);

                GUI.Toggle(new Rect(position.width * 0.1f, position.height * 0.1f
                    , position.height * 0.2f, position.height * 0.2f), (contents.Score > 0), string.Empty, skin.Indicator);

                GUI.Toggle(new Rect(0, position.height * 0.4F
                    , position.height * 0.2f, position.height * 0.2f), (contents.Score > 1), string.Empty, skin.Indicator);

                GUI.Toggle(new Rect(position.width * 0.1f, position.height * 0.7f
                    , position.height * 0.2f, position.height * 0.2f), (contents.Score > 2), string.Empty, skin.Indicator);

                
                GUI.EndGroup();
                return returnBool;
            }
        }

        public static int Radio(Rect position,int numberOfButtons, int Value,GUIStyle style)
        {
            GUI.BeginGroup(position);
            // Each button owns a cell scale wide: width 200 and 4 buttons give scale 50 and
            // halfScale 25, so button 2 centres at x 125, its active rect spans 100–150, and
            // inactive it is a 33.3 square at x 108.3, y 8.3.
            float scale = position.width / numberOfButtons;
            float halfScale = position.width / (2*numberOfButtons);
            for (int i = 0; i < numberOfButtons; i++)
            {
                bool active = (i == Value);
                float offset = halfScale + i * scale;
                Rect buttonPos;

                if(active)buttonPos = new Rect(offset - halfScale, 0, scale, scale);
                else buttonPos = new Rect(offset-scale/3, halfScale/3, 2*scale/3, 2*scale/3);

                active = GUI.Toggle(buttonPos, active, string.Empty, style);
                // A toggle that flips from its expected state was clicked, so its index becomes
                // Value; with no click Value comes back unchanged.
                if (active != (i==Value))
                {
                    Value = i;
                }
            }
            GUI.EndGroup();
            return Value;
        }
    }
}
