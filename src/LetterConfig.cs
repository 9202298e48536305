/*
 * Serializable pairing of a letter's sprite with the dialogue to play for it.
 */
using UnityEngine;

[System.Serializable]
public struct LetterConfig
{
	public Sprite m_sprite;

	public Dialogue m_dialogueToPlay;
}
