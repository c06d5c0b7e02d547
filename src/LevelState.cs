/*
 * Names the two states a level can be in: normal or lost.
 */
using UnityEngine;

public enum LevelState { Normal, Lost }
