/*
 * Declares Difficulty in the order WinScreen steps through with +1, and TileColor.
 */
using UnityEngine;

public enum Difficulty { Basic, Easy, Medium, Hard, None };

public enum TileColor { White, Black, Neutral, Background };
