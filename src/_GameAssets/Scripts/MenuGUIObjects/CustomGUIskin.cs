/*
 * Serializable holder for the three GUIStyles the skinned LevelIcon uses for its button, name
 * label and score indicators.
 */
using UnityEngine;
using System;

namespace MenuGUIObjects
{
	[Serializable]
    public class CustomGUISkin
    {
		[Serializable]
        public class LevelIconSkin
        {
            [SerializeField]
            public GUIStyle Button;
            [SerializeField]
            public GUIStyle Label;
            [SerializeField]
            public GUIStyle Indicator;
        }
    }
}
