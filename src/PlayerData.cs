/*
 * Plain record of a player's container, computer flag, name and color.
 */
using UnityEngine;

public class PlayerData {
	public Transform container;
	public bool isComputer;
	public string name;
	public Color Color;
}
