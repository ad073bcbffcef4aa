/*
 * After the shared death handling, removes this creature from GameManager's groups.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PlayerCreatureDeath: CreatureDeath{

	protected override void OnDeath(){
		base.OnDeath();

		GameManager.Get().RemoveCreature(gameObject);
	}
}
