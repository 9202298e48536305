/*
 * Asset holding an avatar's feed sprite and display name.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Avatar", menuName = "Create/Avatar", order = 0)]
public class CharacterAvatar : ScriptableObject
{
	public Sprite m_feedSprite;
	public string m_name;
}
