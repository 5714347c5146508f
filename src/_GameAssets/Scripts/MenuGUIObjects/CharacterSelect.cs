/*
 * Draws a wrap-around vertical carousel of character portraits, using the locked texture for
 * locked ones, and returns the selected character. A press records the pointer's y, a drag offsets
 * every portrait by the distance moved, and the release turns that distance into whole slots. Drag
 * state sits in static fields shared by every call, and the caller must pass the result back as
 * currentCharacter.
 */
using UnityEngine;
using System;

namespace MenuGUIObjects
{
	[Serializable]
    public class CharacterSelect
    {
        public static PlayerController.Characters Draw(Rect position, MainMenuGUI.CharacterSelectData[] Characters,Texture2D locked, PlayerController.Characters currentCharacter)
        {
            int current = (int)currentCharacter;
            if (Event.current.type == EventType.MouseDown)
            {
                clickPixelValue = (int)Event.current.mousePosition.y;
            }
            else if (Event.current.type == EventType.MouseUp)
            {
                // Rounded slots dragged move the selection the opposite way: 4 characters, height
                // 100, current 0 and a 120-pixel drag down give -1 % 4 = -1, which is wrapped to 3
                // after drawing.
                current = (current - Mathf.RoundToInt(1f * pixelOffset / position.height))%Characters.Length;
                pixelOffset = 0;
            }
            else if (Event.current.type == EventType.MouseDrag)
            {
                pixelOffset = (int)(Event.current.mousePosition.y - clickPixelValue);
            }

            GUI.BeginGroup(position);
            for (int i = 0; i < Characters.Length; i++)
            {
                float drawingPos = position.height * (i - current) + pixelOffset;
                // Portraits more than a slot off the visible area are shifted by the whole strip
                // length so the list wraps.
                if (drawingPos < -position.height)
                {
                    drawingPos += Characters.Length * position.height;
                }
                if (drawingPos > 2 * position.height)
                {
                    drawingPos -= Characters.Length * position.height;
                }

                if (drawingPos <= 0)
                {
                    GUI.DrawTexture(new Rect(0, 0, position.width, (drawingPos + position.height) > 0 ? (drawingPos + position.height) : 0), Characters[i].Unlocked?Characters[i].IngameTexture:locked,ScaleMode.ScaleToFit);
                }
                else if (drawingPos + position.height >= position.height)
                {
                    GUI.DrawTexture(new Rect(0, drawingPos, position.width, Mathf.Abs(position.height - drawingPos)), Characters[i].Unlocked ? Characters[i].IngameTexture : locked, ScaleMode.ScaleToFit);
                }
            }
            GUI.EndGroup();

            if (current < 0) current += Characters.Length;
            current = Mathf.Abs(current);
            // Steps forward past locked characters, but stops at index 0 when it wraps there.
            while (!Characters[current].Unlocked)
            {
                current = (current + 1) % Characters.Length;
                if (current == 0) break;
            }

            return Characters[current].character;
        }

        static int pixelOffset;
        static int clickPixelValue;
    }
}
