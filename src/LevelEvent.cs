/*
 * A serializable pairing of a Train with a time value.
 */
using System;

[System.Serializable]
public class LevelEvent {
	public Train train;
	public float time;
}
