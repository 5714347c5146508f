/*
 * Describes levels for the level select: LevelData holds one level's fixed details, and LevelGroup
 * fills a fixed-size array through Add while keeping a running score total and maximum. Lock state
 * and textures are stored for the menu to read.
 */
using UnityEngine;
using System;

namespace MenuGUIObjects
{
	[System.Serializable]
    public struct LevelData
    {
        public readonly string Name;
        public readonly int LevelNumber;
        public readonly int Score;
        public readonly string Description;
        public readonly int ScoreRequirement;

        public readonly bool isBoss;
        public readonly bool useAlternateIcon;
        public readonly bool isHidden;

        /// <summary>
        /// Score and ScoreRequirement arrive as strings and go through int.Parse, so text that
        /// isn't a whole number throws FormatException.
        /// </summary>
        public LevelData(string Name, int LevelNumber, string Score, string Description, bool IsBoss, string ScoreRequirement = "0", bool AlternateIcon = false)
        {
            this.Name = Name;
            this.LevelNumber = LevelNumber;
            this.Score = int.Parse(Score);
            this.Description = Description;
            this.ScoreRequirement = int.Parse(ScoreRequirement);
            isBoss = IsBoss;
            useAlternateIcon = AlternateIcon;
            // An empty name marks a level hidden unless it is a boss.
            isHidden = Name == String.Empty && !isBoss;
        }
    }

	[Serializable]
    public class LevelGroup
    {
        public enum LockStates { unlocked, locked, unpurchased }

        private LevelData[] Levels;
        private int count;
        public readonly int Length;
        private Texture2D IconTexture;
        private Texture2D TitleTexture;
        public readonly string Name;
        private LockStates lockState = LockStates.locked;

        //scoring
        private int totalScore;
        private int maxScore;

        public LevelGroup(int length, string name, Texture2D icon, Texture2D title)
        {
            Length = length;
            IconTexture = icon;
            TitleTexture = title;
            Levels = new LevelData[length];
            Name = name;
        }

        public int Count { get { return count; } }
        public LockStates LockState { get { return lockState; } }
        public int TotalScore { get { return totalScore; } }
        public int MaxScore { get { return maxScore; } }

        public void Add(LevelData level)
        {
            // Levels beyond Length are dropped without error.
            if (count < Length)
            {
                Levels[count] = level;
                count++;
                if (!level.isHidden)
                {
                    // Visible levels add their score, with -1 counted as 0, and 3 to the maximum;
                    // visible scores 2, -1 and 3 give totalScore 5 of maxScore 9.
                    totalScore += (level.Score == -1) ? 0 : level.Score;
                    maxScore += 3;
                }
            }
        }

        public LevelData this[int index]
        {
            get { return Levels[index]; }
            // The setter replaces a level without touching count or the score totals.
            set { Levels[index] = value; }
        }

        public Texture2D Icon() { return IconTexture; }
        public Texture2D Title() { return TitleTexture; }
        public void SetLockState(LockStates state) { lockState = state; }
    }
}
