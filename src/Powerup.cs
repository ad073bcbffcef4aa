/*
 * Base for powerups, which carry a HUD icon and apply their effect to one creature.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public abstract class Powerup: MonoBehaviour{
	public Sprite icon;

	public abstract void Apply(GameObject creature);
}
